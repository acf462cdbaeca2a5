namespace ERP.Entities.Results.RecurringBilling;

public partial class FavRecurrPlantillaResult
{
    public string codigo { get; set; }
    public List<FavRecurrPlantillaDetalleResult> FavRecurrPlantillaDetalleResults { get; set; }
    public int FavRecurrPlantillaID { get; set; }
    public string fpago { get; set; }
    public int Id { get; set; }
    public string id { get; set; }
    public int? itartrID { get; set; }
    public List<object> itarts { get; set; }
    public string Name { get; set; }
    public string tarete { get; set; }
    public decimal vrtotal { get; set; }
}
