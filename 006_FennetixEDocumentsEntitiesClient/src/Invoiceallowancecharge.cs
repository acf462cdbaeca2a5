/*
 * Document-level allowance or charge kept in BaseDocument.InvoiceAllowanceCharges. Its fields
 * match Allowancecharge one for one, but the two are separate types and cannot be used in place of
 * each other.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class Invoiceallowancecharge
{
    public int Id { get; set; }
    public bool ChargeIndicator { get; set; }
    public string AllowanceChargeReasonCode { get; set; }
    public string AllowanceChargeReason { get; set; }
    public decimal MultiplierFactorNumeric { get; set; }
    public decimal Amount { get; set; }
    public decimal BaseAmount { get; set; }
}
