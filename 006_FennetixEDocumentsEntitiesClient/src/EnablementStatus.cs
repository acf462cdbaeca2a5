/*
 * Three boolean flags reporting enablement for equivalent documents, invoices and payroll.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class EnablementStatus
{
    public bool EquivalentDocumentStatus { get; set; }
    public bool InvoiceDocumentStatus { get; set; }
    public bool PayrollStatus { get; set; }
}
