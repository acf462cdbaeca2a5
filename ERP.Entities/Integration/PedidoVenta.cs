/*
 * Holds one order record as mutable auto-properties with no validation or logic. The other partial
 * declaration of this class makes it derive from DocumentoBase, so instances also carry the
 * inherited members. The three detail lists start as empty lists, so a new instance can be
 * appended to without a null check. The two tercero references and all string fields start as
 * null.
 */
namespace ERP.Entities.Integration;

public partial class PedidoVenta
{
    public bool anulado { get; set; }
    public string bodegaID { get; set; }
    public string cobradorID { get; set; }
    public string codigoexterno { get; set; }
    public decimal consec { get; set; }
    public bool CrearTer { get; set; }
    public bool CrearTerEstablecimiento { get; set; }
    public string datosextra { get; set; }
    /// <summary>
    /// Each instance gets its own empty list rather than a shared one, though a setter can still
    /// replace it with null.
    /// </summary>
    public List<ImpuestoPedidoVenta> DetallesImpuesto { get; set; } = new List<ImpuestoPedidoVenta>();
    public List<ItfpagoPedidoVenta> DetallesPago { get; set; } = new List<ItfpagoPedidoVenta>();
    public List<ItartPedidoVenta> DetallesPedido { get; set; } = new List<ItartPedidoVenta>();
    public int empresaID { get; set; }
    public int estado { get; set; }
    public short estadoproceso { get; set; }
    public DateTime fechacreacion { get; set; }
    /// <summary>
    /// Nullable, unlike the other numeric keys, so an unset value is null rather than zero;
    /// idexterno below works the same way.
    /// </summary>
    public int? FideProgramaID { get; set; }
    public bool GenerarOrdenDeCompraAutomatica { get; set; }
    public string geocoordenadas { get; set; }
    public int id { get; set; }
    public long? idexterno { get; set; }
    public string monedaext { get; set; }
    public string numexterno { get; set; }
    public string observacion { get; set; }
    public string observacion2 { get; set; }
    public bool OmitirCreacionPorError { get; set; }
    public tercero TerceroPedido { get; set; }
    public tercero TerceroPedidoEstablecimiento { get; set; }
    public string vendedorID { get; set; }
    /// <summary>
    /// Amounts are decimal, so sums keep exact base-ten values; nothing here ties vrtotal to
    /// vrsubtotal, vrimpuesto, vrdescuento or vrenvio, so any relation between them is kept by
    /// whatever fills them.
    /// </summary>
    public decimal vrdescuento { get; set; }
    public decimal vrenvio { get; set; }
    public decimal vrimpuesto { get; set; }
    public decimal vrimpuestoenvio { get; set; }
    public decimal vrsubtotal { get; set; }
    public decimal vrtotal { get; set; }
    public string nombreestado { get; set; }
}
