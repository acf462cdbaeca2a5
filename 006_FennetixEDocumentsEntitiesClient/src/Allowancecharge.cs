/*
 * One allowance or charge entry attached to an item line, with a reason code and text, a boolean
 * ChargeIndicator flag, and decimal factor, amount and base amount.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class Allowancecharge
{
    public int Id { get; set; }
    public bool ChargeIndicator { get; set; }
    public string AllowanceChargeReasonCode { get; set; }
    public string AllowanceChargeReason { get; set; }
    public decimal MultiplierFactorNumeric { get; set; }
    public decimal Amount { get; set; }
    public decimal BaseAmount { get; set; }
}
