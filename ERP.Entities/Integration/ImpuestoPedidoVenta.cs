/*
 * Holds a tax amount with document, row and tax identifiers as plain properties.
 */
namespace ERP.Entities.Integration;

public partial class ImpuestoPedidoVenta
{
    public int documentID { get; set; }
    public int id { get; set; }
    public string impuestoID { get; set; }
    public decimal vrimpuesto { get; set; }
}
