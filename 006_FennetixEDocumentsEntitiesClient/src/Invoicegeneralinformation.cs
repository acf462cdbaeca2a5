/*
 * Invoice-specific general information added to the shared currency and note fields. It holds
 * invoice, preinvoice and authorization numbers, the salesperson, an optional due date and period
 * range, a customization document type and the ExternalGR flag.
 */
using Fennetix.EDocuments.Constants.DianUbl;

namespace Fennetix.EDocuments.Entities.Client;

public class Invoicegeneralinformation : BaseDocumentGeneralInformation
{
    public string InvoiceNumber { get; set; }
    public string PreinvoiceNumber { get; set; }
    public string InvoiceAuthorizationPrefix { get; set; }
    public string InvoiceAuthorizationNumber { get; set; }
    public int? DaysOff { get; set; }
    public string SalesPerson { get; set; }
    public DateTime? InvoiceDueDate { get; set; }
    public DateTime? InvoicePeriodFrom { get; set; }
    public DateTime? InvoicePeriodTo { get; set; }
    public DocumentType CustomizationID { get; set; }
    public bool ExternalGR { get; set; }
}
