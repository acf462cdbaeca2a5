/*
 * Holds extra data for a purchase line: the related sales-order line IDs, the warehouse quantity
 * splits (both start as empty lists), and the PediProvDetCruzado flag.
 */
namespace ERP.Entities.Results.Purchase;

public partial class ItartCompraDatosExtra
{
    public List<int> ItartsIDPedidoVenta { get; set; } = new List<int>();
    public List<ERP.Entities.Results.PediprovdetCantidadBodegaOrdenCompraResult> PediprovdetCantidadesBodegasOrdenCompraResult { get; set; } = new List<ERP.Entities.Results.PediprovdetCantidadBodegaOrdenCompraResult>();
    public bool PediProvDetCruzado { get; set; }
}
