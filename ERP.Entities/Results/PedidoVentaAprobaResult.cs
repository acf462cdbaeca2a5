namespace ERP.Entities.Results;

public partial class PedidoVentaAprobaResult
{
    public string articuloID { get; set; }
    public string Bodega { get; set; }
    public string bodega { get; set; }
    public int bodegaID { get; set; }
    public decimal cantidad { get; set; }
    public decimal cantidadfacturada { get; set; }
    public int? ciudadID { get; set; }
    public string ClaseDoc { get; set; }
    public string Doc { get; set; }
    public string docped { get; set; }
    public string doctoid { get; set; }
    public int documentID { get; set; }
    public string estado { get; set; }
    public bool estadofludoc { get; set; }
    public DateTime fecha { get; set; }
    public string invref { get; set; }
    public List<object> Itarts { get; set; }
    public decimal IvaProveedor { get; set; }
    public string numero { get; set; }
    public decimal pdto { get; set; }
    public decimal pedidoventadetid { get; set; }
    public string pediprovdetResult { get; set; }
    public string pedV { get; set; }
    public string pproveedorid { get; set; }
    public string produ { get; set; }
    public int ProveedorID { get; set; }
    public List<object> remPedvs { get; set; }
    public bool sel { get; set; }
    public string tipo { get; set; }
    public string versionfila { get; set; }
}
