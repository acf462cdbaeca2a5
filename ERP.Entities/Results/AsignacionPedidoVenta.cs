/*
 * Pairs an int ID with a string ConsecutivoItem.
 */
namespace ERP.Entities.Results;

public partial class AsignacionPedidoVenta
{
    public string ConsecutivoItem { get; set; }
    public int ID { get; set; }
}
