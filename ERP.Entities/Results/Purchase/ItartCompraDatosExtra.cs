namespace ERP.Entities.Results.Purchase;

public partial class ItartCompraDatosExtra
{
    public List<object> ItartsIDPedidoVenta { get; set; }
    public List<ERP.Entities.Results.PediprovdetCantidadBodegaOrdenCompraResult> PediprovdetCantidadesBodegasOrdenCompraResult { get; set; }
    public bool PediProvDetCruzado { get; set; }
}
