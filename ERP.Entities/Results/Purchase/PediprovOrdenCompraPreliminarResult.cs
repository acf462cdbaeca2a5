namespace ERP.Entities.Results.Purchase;

public partial class PediprovOrdenCompraPreliminarResult
{
    public bool BodegaID { get; set; }
    public bool BodegaOrigenID { get; set; }
    public string nomproveedor { get; set; }
    public string observacion { get; set; }
    public string pediprovdetResults { get; set; }
    public string proveedorID { get; set; }
    public string tipodocID { get; set; }
}
