/*
 * Holds a purchase order for listing and selection: its id, type, number and date, its state as an
 * enum and as a name, the direct-dispatch flag and dispatch date, and its lines, which start as an
 * empty list.
 */
namespace ERP.Entities.Results.Purchase;

public partial class OrdenCompraResult
{
    public bool DespachoDirecto { get; set; }
    public int documentoID { get; set; }
    public ERP.Constants.EstadoDocumento Estado { get; set; }
    public string estadonom { get; set; }
    /// <summary>
    /// This is non-nullable, so an order with no dispatch leaves it at DateTime.MinValue unless it
    /// is set.
    /// </summary>
    public DateTime FechaSalidaRemisionDespacho { get; set; }
    public List<ItartOrdenCompraResult> ItartsOrdenCompraResults { get; set; } = new List<ItartOrdenCompraResult>();
    public bool Sel { get; set; }
    public string Tipo { get; set; }
    public string Numero { get; set; }
    public DateTime Fecha { get; set; }
}
