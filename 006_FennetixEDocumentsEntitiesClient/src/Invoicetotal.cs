/*
 * Document totals: line extension, tax-exclusive and tax-inclusive amounts, allowance and charge
 * totals, prepaid, payable and rounding amounts, and their foreign-currency counterparts. No total
 * is computed here; every value is set by the caller.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class Invoicetotal
{
    public decimal LineExtensionAmount { get; set; }
    public decimal TaxExclusiveAmount { get; set; }
    public decimal TaxInclusiveAmount { get; set; }
    public decimal AllowanceTotalAmount { get; set; }
    public decimal ChargeTotalAmount { get; set; }
    public decimal PrePaidAmount { get; set; }
    public decimal PayableAmount { get; set; }
    public decimal PayableRoundingAmount { get; set; }
    public decimal ForeignTaxInclusiveAmount { get; set; }
    public decimal ForeignLineExtensionAmount { get; set; }
    public decimal ForeignTaxExclusiveAmount { get; set; }
    public decimal ForeignPayableAmount { get; set; }
    /// <summary>
    /// Starts true on every new instance, so a caller that never sets it gets true rather than the
    /// bool default of false.
    /// </summary>
    public bool AllowedRecalculatePayableAmount { get; set; } = true;
}
