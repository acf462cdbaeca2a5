/*
 * Response for a sent document: a validity flag, status code, description and message, an array of
 * error strings, the XML as two byte arrays (XmlBytes and XmlBase64Bytes), and its document key
 * and file name.
 */
namespace Fennetix.EDocuments.Entities.Client.Dian;

public class DianSentDocumentResponse
{
    public string[] ErrorMessage { get; set; }
    public bool IsValid { get; set; }
    public string StatusCode { get; set; }
    public string StatusDescription { get; set; }
    public string StatusMessage { get; set; }
    public byte[] XmlBase64Bytes { get; set; }
    public byte[] XmlBytes { get; set; }
    public string XmlDocumentKey { get; set; }
    public string XmlFileName { get; set; }
}
