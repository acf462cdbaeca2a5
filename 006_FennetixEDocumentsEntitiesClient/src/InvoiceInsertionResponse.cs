/*
 * Holds only a Guid DocumentId, mapped to the JSON key DocumentId.
 */
using Newtonsoft.Json;

namespace Fennetix.EDocuments.Entities.Client;

public class InvoiceInsertionResponse
{
    [JsonProperty("DocumentId")]
    public Guid DocumentId { get; set; }
}
