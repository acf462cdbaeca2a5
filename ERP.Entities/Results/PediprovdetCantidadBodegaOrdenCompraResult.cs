namespace ERP.Entities.Results;

/// <summary>How much of a supplier-order line goes to one warehouse (and from which source warehouse for a transfer).</summary>
public partial class PediprovdetCantidadBodegaOrdenCompraResult
{
    public string BodegaID { get; set; }
    public string BodegaOrigenID { get; set; }
    public decimal CantidadPres { get; set; }
    public decimal FactorPres { get; set; }
    public string Presentacion { get; set; }
}
