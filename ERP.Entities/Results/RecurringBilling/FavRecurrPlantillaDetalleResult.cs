/*
 * Holds one recurring-billing template line: the article and its name, the quantity, the value, an
 * optional resource, and the id of the parent template.
 */
namespace ERP.Entities.Results.RecurringBilling;

public partial class FavRecurrPlantillaDetalleResult
{
    public string ArticuloID { get; set; }
    public decimal Cantidad { get; set; }
    /// <summary>
    /// This holds the template key, while FavRecurrPlantillaResult holds the template object;
    /// nothing here keeps the two in step.
    /// </summary>
    public int FavRecurrPlantillaID { get; set; }
    public int Id { get; set; }
    public string NomArticulo { get; set; }
    public int? RecursoID { get; set; }
    public decimal Valor { get; set; }
    /// <summary>The template the line belongs to.</summary>
    public FavRecurrPlantillaResult FavRecurrPlantillaResult { get; set; }
}
