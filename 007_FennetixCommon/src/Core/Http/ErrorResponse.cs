/*
 * JSON error envelope with the Error object under "error".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Fennetix.Common.Core.Http
{
    /// <summary>
    /// Error response.
    /// </summary>
    public class ErrorResponse
    {
        [JsonPropertyName("error")]
        public Error Error { get; set; }

        /// <summary>
        /// Collects any other top-level JSON members not mapped to a property.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, object> AdditionalData { get; set; }
    }
}
