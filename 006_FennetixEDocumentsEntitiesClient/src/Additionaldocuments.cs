/*
 * Groups a document's order, despatch and receipt references. Each is a string paired with a
 * nullable issue date. It also holds one typed Additionaldocument.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class Additionaldocuments
{
    public string OrderReference { get; set; }
    public DateTime? OrderReferenceIssueDate { get; set; }
    public string DespatchDocumentReference { get; set; }
    public DateTime? DespatchDocumentIssueDate { get; set; }
    public string ReceiptDocumentReference { get; set; }
    public DateTime? ReceiptDocumentIssueDate { get; set; }
    public Additionaldocument AdditionalDocument { get; set; }
}
