/*
 * Holds one referenced document: its number, a typed reference code and an issue date.
 */
using Fennetix.EDocuments.Constants.DianUbl;

namespace Fennetix.EDocuments.Entities.Client;

public class Additionaldocument
{
    public string DocumentNumber { get; set; }
    public AdditionalDocumentReferenceTypeCode DocumentCode { get; set; }
    public DateTime IssueDate { get; set; }
}
