/*
 * Outcome of submitting one e-document: its Cufe and zip key, status enum and message, a list of
 * errors, a success flag, QR and Cufe text, and an optional fiscal authority issue date held as a
 * DateTimeOffset.
 */
using Fennetix.EDocuments.Constants;

namespace Fennetix.EDocuments.Entities.Client.Dian;

public class SingleEDocumentResponse
{
    public string Cufe { get; set; }
    public string ZipKey { get; set; }
    public EDocumentStatus EDocumentStatus { get; set; }
    public string StatusMessage { get; set; }
    public List<string> ErrorMessages { get; set; }
    public bool IsSuccessful { get; set; }
    public string QRText { get; set; }
    public string CufeText { get; set; }
    public DateTimeOffset? FiscalAuthorityIssueDate { get; set; }
}
