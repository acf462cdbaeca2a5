/*
 * Holds a purchase-order article line with its selection flag and its related sales-order lines.
 */
namespace ERP.Entities.Results.Purchase;

public partial class ItartOrdenCompraResult
{
    /// <summary>
    /// This flag is kept beside ItartsPedidoVentaResults, which starts empty either way. An empty
    /// list alone therefore does not tell whether the related lines were loaded.
    /// </summary>
    public bool CargadosItartsPedidoVentaRelacionados { get; set; }
    public int id { get; set; }
    public bool Sel { get; set; }
    public string articuloID { get; set; }
    public string nomarticulo { get; set; }
    public List<ERP.Entities.Results.Document.ItartPedidoVentaResult> ItartsPedidoVentaResults { get; set; } = new List<ERP.Entities.Results.Document.ItartPedidoVentaResult>();
}
