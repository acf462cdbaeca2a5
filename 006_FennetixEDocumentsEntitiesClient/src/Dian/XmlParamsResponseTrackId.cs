/*
 * One per-document entry of a batch response: document key, optional processed message, sender
 * code, success flag, XML file name and status.
 */
using Fennetix.EDocuments.Constants;

namespace Fennetix.EDocuments.Entities.Client.Dian;

public class XmlParamsResponseTrackId
{
    public string DocumentKey { get; set; }
    public string? ProcessedMessage { get; set; }
    public string SenderCode { get; set; }
    public bool Success { get; set; }
    public string XmlFileName { get; set; }
    public EDocumentStatus EDocumentStatus { get; set; }
}
