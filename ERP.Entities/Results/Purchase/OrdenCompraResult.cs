namespace ERP.Entities.Results.Purchase;

public partial class OrdenCompraResult
{
    public bool DespachoDirecto { get; set; }
    public int documentoID { get; set; }
    public int Estado { get; set; }
    public string estadonom { get; set; }
    public DateTime FechaSalidaRemisionDespacho { get; set; }
    public List<object> ItartsOrdenCompraResults { get; set; } = new List<object>();
    public bool Sel { get; set; }
}
