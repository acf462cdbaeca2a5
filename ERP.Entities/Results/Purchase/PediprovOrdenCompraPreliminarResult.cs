namespace ERP.Entities.Results.Purchase;

/// <summary>A draft purchase order (or transfer) per supplier and warehouse, built from the selected supplier-order lines.</summary>
public partial class PediprovOrdenCompraPreliminarResult
{
    public string BodegaID { get; set; }
    public string BodegaOrigenID { get; set; }
    public string nomproveedor { get; set; }
    public string observacion { get; set; }
    public List<PediprovdetResult> pediprovdetResults { get; set; } = new List<PediprovdetResult>();
    public string proveedorID { get; set; }
    public string tipodocID { get; set; }
}
