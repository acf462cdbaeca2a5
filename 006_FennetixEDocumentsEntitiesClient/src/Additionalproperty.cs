/*
 * A name and value string pair that Newtonsoft.Json maps to the JSON keys Name and Value.
 */
using Newtonsoft.Json;

namespace Fennetix.EDocuments.Entities.Client;

public class Additionalproperty
{
    [JsonProperty("Name")]
    public string Name { get; set; }

    [JsonProperty("Value")]
    public string Value { get; set; }
}
