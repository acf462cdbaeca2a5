/*
 * Invoice payload: BaseDocument plus invoice general information and an untyped mandate object.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class Invoice : BaseDocument
{
    public Invoicegeneralinformation InvoiceGeneralInformation { get; set; }
    public object InvoiceMandateInformation { get; set; }
}
