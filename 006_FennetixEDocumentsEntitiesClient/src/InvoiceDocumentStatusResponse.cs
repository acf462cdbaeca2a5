/*
 * Status lookup result for one invoice: status enum and date, CUFE, invoice number, customer party
 * name and id, and payable amount. PayableAmount is a string, so its text is kept exactly as
 * received with no numeric parsing. StatusDate is non-nullable and stays DateTime.MinValue when
 * absent.
 */
using Newtonsoft.Json;

namespace Fennetix.EDocuments.Entities.Client;

public class InvoiceDocumentStatusResponse
{
    [JsonProperty("DocumentStatus")]
    public DocumentStatus DocumentStatus { get; set; }

    [JsonProperty("StatusDate")]
    public DateTime StatusDate { get; set; }

    [JsonProperty("CUFE")]
    public string CUFE { get; set; }

    [JsonProperty("InvoiceNumber")]
    public string InvoiceNumber { get; set; }

    [JsonProperty("CustomerParty")]
    public string CustomerParty { get; set; }

    [JsonProperty("CustomerPartyID")]
    public string CustomerPartyID { get; set; }

    [JsonProperty("PayableAmount")]
    public string PayableAmount { get; set; }
}
