namespace ERP.Entities.Results.Purchase;

public partial class OrdenCompraResult
{
    public string articuloID { get; set; }
    public bool DespachoDirecto { get; set; }
    public int documentoID { get; set; }
    public bool Estado { get; set; }
    public string estadonom { get; set; }
    public DateTime FechaSalidaRemisionDespacho { get; set; }
    public int id { get; set; }
    public List<object> ItartsOrdenCompraResults { get; set; }
    public int itordcomprarelaitpedidos_itordcompraID { get; set; }
    public string Key { get; set; }
    public string nomarticulo { get; set; }
    public string nroordencompra { get; set; }
    public string numero { get; set; }
    public int? ordenpadre { get; set; }
    public bool Sel { get; set; }
    public string tipo { get; set; }
}
