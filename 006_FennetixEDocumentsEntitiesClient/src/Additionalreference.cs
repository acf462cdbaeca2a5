/*
 * A reference code and number pair, both held as double and serialized under their own property
 * names.
 */
using Newtonsoft.Json;

namespace Fennetix.EDocuments.Entities.Client;

public class Additionalreference
{
    [JsonProperty("ReferenceCode")]
    public double ReferenceCode { get; set; }

    [JsonProperty("ReferenceNumber")]
    public double ReferenceNumber { get; set; }
}
