/*
 * Row with docrelaID, terceroID, fechavence and a nullable saldo.
 */
namespace ERP.Entities.Results.Payments;

public partial class PaymentsResult
{
    public int docrelaID { get; set; }
    public DateTime fechavence { get; set; }
    public decimal? saldo { get; set; }
    public string terceroID { get; set; }
}
