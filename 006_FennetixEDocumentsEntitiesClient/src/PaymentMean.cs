/*
 * One payment mean of a document: payment type and means code, optional due date, note, lead time,
 * conditional discount percent and value, local and foreign payment amounts, and a method string.
 */
using Fennetix.EDocuments.Constants;

namespace Fennetix.EDocuments.Entities.Client;

public class PaymentMean
{
    public PaymentType PaymentType { get; set; }
    public string PaymentMeansCode { get; set; }
    public DateTime? PaymentDueDate { get; set; }
    public string PaymentNote { get; set; }
    public int LeadTime { get; set; }
    public decimal ConditionalDiscountPercent { get; set; }
    public decimal ConditionalDiscountValue { get; set; }
    public decimal PaymentAmount { get; set; }
    public string PaymentMethod { get; set; }
    public decimal ForeignPaymentAmount { get; set; }
}
