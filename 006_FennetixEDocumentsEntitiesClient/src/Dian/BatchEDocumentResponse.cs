/*
 * Batch submission result: a sequence of per-document XmlParamsResponseTrackId entries and a
 * ZipKey string.
 */
namespace Fennetix.EDocuments.Entities.Client.Dian;

public class BatchEDocumentResponse
{
    public IEnumerable<XmlParamsResponseTrackId> ErrorMessageList { get; set; }
    public string ZipKey { get; set; }
}
