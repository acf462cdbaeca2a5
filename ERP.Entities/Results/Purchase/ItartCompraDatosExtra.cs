namespace ERP.Entities.Results.Purchase;

public partial class ItartCompraDatosExtra
{
    public List<object> ItartsIDPedidoVenta { get; set; }
    public List<object> PediprovdetCantidadesBodegasOrdenCompraResult { get; set; }
    public bool PediProvDetCruzado { get; set; }
}
