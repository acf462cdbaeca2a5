namespace ERP.Entities.Results.Purchase;

public partial class ItartOrdenCompraResult
{
    public bool CargadosItartsPedidoVentaRelacionados { get; set; }
    public int id { get; set; }
    public List<object> ItartsPedidoVentaResults { get; set; }
}
