/*
 * Holds a recurring-billing template with its id, its name and its lines, which start as an empty
 * list.
 */
namespace ERP.Entities.Results.RecurringBilling;

public partial class FavRecurrPlantillaResult
{
    public List<FavRecurrPlantillaDetalleResult> FavRecurrPlantillaDetalleResults { get; set; } = new List<FavRecurrPlantillaDetalleResult>();
    public int Id { get; set; }
    public string Name { get; set; }
}
