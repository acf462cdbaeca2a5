/*
 * Common payload for client e-documents, inherited by Invoice and Note. It holds the customer,
 * item lines, tax totals, invoice totals, payment means, document-level allowances and charges,
 * delivery data, and many free-form header, footer and note fields. The constructor creates the
 * four lists and the Delivery object, so a new instance can be filled by adding to them directly.
 * The other reference properties, such as CustomerInformation, InvoiceTotal and
 * AdditionalDocuments, start as null until a caller sets them.
 */
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Constants.DianUbl;

namespace Fennetix.EDocuments.Entities.Client;

public class BaseDocument
{
    public OriginClientApplication OriginClientApp { get; set; }
    public CustomerInformation CustomerInformation { get; set; }
    public List<ItemInformation> DocumentItems { get; set; }
    public List<Invoicetaxtotal> TotalInvoiceTaxes { get; set; }
    public Invoicetotal InvoiceTotal { get; set; }
    public Additionaldocuments AdditionalDocuments { get; set; }
    public Additionalproperty AdditionalProperty { get; set; }
    public ManufacturerSoftware ManufacturerSoftware { get; set; }
    public BenefitsBuyer BenefitsBuyer { get; set; }
    public PointSale PointSale { get; set; }
    public bool isEquivalentDocument { get; set; }
    public List<PaymentMean> PaymentMeans { get; set; }
    public List<Invoiceallowancecharge> InvoiceAllowanceCharges { get; set; }
    public DocumentType DocumentType { get; set; }
    /// <summary>
    /// IssueDate and IssueDateTime are separate DateTime values, and nothing here keeps them in
    /// step, so each must be set on its own.
    /// </summary>
    public DateTime IssueDate { get; set; }
    public DateTime IssueDateTime { get; set; }
    public string SalespersonName { get; set; }
    public string? DocumentFooterText { get; set; }
    public string SalesOrderPrefixNumber { get; set; }
    public string OrderId { get; set; }
    public string DocumentHeaderText1 { get; set; }
    public bool IsGiftInvoice { get; set; }
    public string ElectronicSignature { get; set; }
    public string CreatedBy { get; set; }
    public string PurchaseOrderNumber { get; set; }
    public string StoreHouse { get; set; }
    public decimal TotalBoxes { get; set; }
    public decimal TotalVarious { get; set; }
    public decimal TotalDiscount { get; set; }
    public decimal TotalGrossValue { get; set; }
    public decimal Bag { get; set; }
    public string Zone { get; set; }
    public decimal? Weight { get; set; }
    public string DocumentName { get; set; }
    public int DocumentID { get; set; }
    public Delivery Delivery { get; set; }
    public TypeOperation TypeOperation { get; set; }
    public string Note1 { get; set; }
    public string Note2 { get; set; }
    public string Note3 { get; set; }
    public string Note4 { get; set; }
    public string Note5 { get; set; }
    public string Note6 { get; set; }
    public string Note7 { get; set; }
    public string Note8 { get; set; }
    public DateTime? BilledPeriod { get; set; }
    public string CostCenter { get; set; }
    public bool IsExportNote { get; set; }

    /// <summary>
    /// Creates empty DocumentItems, TotalInvoiceTaxes, PaymentMeans and InvoiceAllowanceCharges
    /// lists and a blank Delivery. Assigning any of these properties later replaces the instance
    /// made here.
    /// </summary>
    public BaseDocument()
    {
        DocumentItems = new List<ItemInformation>();
        TotalInvoiceTaxes = new List<Invoicetaxtotal>();
        PaymentMeans = new List<PaymentMean>();
        InvoiceAllowanceCharges = new List<Invoiceallowancecharge>();
        Delivery = new Delivery();
    }
}
