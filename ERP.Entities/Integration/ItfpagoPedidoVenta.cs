/*
 * Holds one payment entry with a payment key, a text number and a decimal amount.
 */
namespace ERP.Entities.Integration;

public partial class ItfpagoPedidoVenta
{
    public int documentID { get; set; }
    public string fpagoID { get; set; }
    public int id { get; set; }
    public string num { get; set; }
    public decimal vrpago { get; set; }
}
