/*
 * Pairs a Guid document id with an int document type, each serialized under its own property name.
 */
using Newtonsoft.Json;

namespace Fennetix.EDocuments.Entities.Client;

public class InvoiceDocumentStatus
{
    [JsonProperty("DocumentId")]
    public Guid DocumentId { get; set; }

    [JsonProperty("DocumentType")]
    public int DocumentType { get; set; }
}
