/*
 * Order line row holding line values, the state of its document, and links to related purchase,
 * remission and dispatch lines. It can refer to its itart entity twice (ItartFull and itart), to a
 * parent line of the same type, and to the PedidoVentaResult whose list may contain it. Instances
 * can therefore form reference cycles, and code that serializes or walks them recursively must
 * guard against that. None of the nested objects is initialized, so each is null until set.
 */
namespace ERP.Entities.Results.Document;

public partial class ItartPedidoVentaResult
{
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal cantidad { get; set; }
    public decimal cantidadpres { get; set; }
    public decimal cantidadsugerida { get; set; }
    public string clienteID { get; set; }
    public string datosextra { get; set; }
    public string descripcion { get; set; }
    public bool DespachoDirecto { get; set; }
    public int DiasEstadoActual { get; set; }
    public int documentID { get; set; }
    /// <summary>
    /// Estado is the EstadoDocumento enum, while estadonom holds a text and estadoproceso a plain
    /// int; the three are set independently.
    /// </summary>
    public ERP.Constants.EstadoDocumento Estado { get; set; }
    public string estadonom { get; set; }
    public int estadoproceso { get; set; }
    public DateTime fecha { get; set; }
    public int id { get; set; }
    public int iddocPadre { get; set; }
    public ERP.Entities.itart ItartFull { get; set; }
    public ItartPedidoCyrivikDatosExtraResult ItartPedidoCyrivikExtraResult { get; set; }
    public ItartPedidoVentaResult ItartPedidoVentaPadreResult { get; set; }
    /// <summary>
    /// ItCompraID, ItDevoRemiDespID, ItOrdCompraID, ItRemiDespachoID and ItRemisionCompraID are
    /// int?, so null means no value is set, distinct from 0.
    /// </summary>
    public int? ItCompraID { get; set; }
    public int? ItDevoRemiDespID { get; set; }
    public int itemID { get; set; }
    public int? ItOrdCompraID { get; set; }
    public string ItOrdCompraTipoNumero { get; set; }
    public int? ItRemiDespachoID { get; set; }
    public int? ItRemisionCompraID { get; set; }
    /// <summary>
    /// iva is decimal?, whereas vriva and piva further down are plain decimals that default to 0.
    /// </summary>
    public decimal? iva { get; set; }
    public string nomarticulo { get; set; }
    public string nombodega { get; set; }
    public string Numero { get; set; }
    public string numeroDocPadre { get; set; }
    public string NumExterno { get; set; }
    public int orden { get; set; }
    public DateTime? OrdenCompraFecha { get; set; }
    public int? OrdenPadre { get; set; }
    /// <summary>
    /// originalvringresopuntos and vringresopuntos are separate values, so changing one leaves the
    /// other as it was.
    /// </summary>
    public decimal originalvringresopuntos { get; set; }
    public PedidoVentaResult PedidoVentaResult { get; set; }
    public string presentacion { get; set; }
    public string refprovee { get; set; }
    public bool sel { get; set; }
    public string Tipo { get; set; }
    public string tipoComprobantePadre { get; set; }
    public string tiponumeropedido { get; set; }
    public decimal vrcosto { get; set; }
    public decimal? vrcostoestimadototal { get; set; }
    public decimal vrcostototal { get; set; }
    public decimal vringresopuntos { get; set; }
    public decimal vrprecio { get; set; }
    public decimal vrsubtotal { get; set; }
    public decimal vrtotal { get; set; }
    /// <summary>Extra data of a line of the Valemas loyalty program (same fields as the Cyrivik one).</summary>
    public ItartPedidoCyrivikDatosExtraResult ItartPedidoValemasExtraResult { get; set; }
    public decimal vrunit { get; set; }
    public decimal vriva { get; set; }
    public decimal piva { get; set; }
    public string listprecioID { get; set; }
    public string nomlistprecio { get; set; }
    /// <summary>Id of the order line (itart.id).</summary>
    public int itartID { get; set; }
    /// <summary>The order line entity, when it was read with the result.</summary>
    public ERP.Entities.itart itart { get; set; }
}
