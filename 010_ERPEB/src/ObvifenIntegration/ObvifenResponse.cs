/*
 * Data types for JSON exchanged with the service. JsonProperty fixes each member's JSON name, so
 * renaming a C# field does not change what is sent or read. Members are public fields, which
 * Newtonsoft.Json serializes.
 */
using Newtonsoft.Json;
using System;

namespace ERP.EB.ObvifenIntegration
{
    public class InvoiceInsertionResponse
    {
        [JsonProperty("DocumentId")]
        public Guid DocumentId;
    }

    public class InvoiceDocumentStatus
    {
        [JsonProperty("DocumentId")]
        public Guid DocumentId;
        [JsonProperty("DocumentType")]
        public int DocumentType;
    }

    public class InvoiceDocumentStatusResponse
    {
        [JsonProperty("DocumentStatus")]
        public DocumentStatus DocumentStatus;
        [JsonProperty("StatusDate")]
        public DateTime StatusDate;
        [JsonProperty("CUFE")]
        public string CUFE;
        [JsonProperty("InvoiceNumber")]
        public string InvoiceNumber;
        [JsonProperty("CustomerParty")]
        public string CustomerParty;
        [JsonProperty("CustomerPartyID")]
        public string CustomerPartyID;
        /// <summary>
        /// Kept as text, so any amount arithmetic needs explicit parsing.
        /// </summary>
        [JsonProperty("PayableAmount")]
        public string PayableAmount;
    }
}
