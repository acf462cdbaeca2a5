namespace ERP.Entities.Results;

public partial class PediprovdetCantidadBodegaOrdenCompraResult
{
    public string BodegaID { get; set; }
    public int? BodegaOrigenID { get; set; }
    public decimal CantidadPres { get; set; }
    public int FactorPres { get; set; }
    public string Presentacion { get; set; }
}
