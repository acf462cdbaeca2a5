/*
 * Holds a confirmed quantity for one line Id within a document.
 */
namespace ERP.Entities.Results;

public partial class SalesOrderConfirmPickingItemResult
{
    public decimal CantidadConfirmada { get; set; }
    public int DocumentID { get; set; }
    public int Id { get; set; }
}
