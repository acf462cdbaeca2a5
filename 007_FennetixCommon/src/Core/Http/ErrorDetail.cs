using System;
using System.Text;
using System.Text.Json.Serialization;

namespace Fennetix.Common.Core.Http
{
    /// <summary>
    /// One entry of Error.Details (Error.cs and 002's HttpModelBase use it with Code and Message,
    /// e.g. one entry per problem+json validation message).
    /// </summary>
    public class ErrorDetail
    {
        [JsonPropertyName("code")]
        public string Code { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }

        /// <summary>
        /// Error.ToString prints each detail after "DetailN:"; the set fields go on that line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if (!String.IsNullOrEmpty(Code))
                builder.AppendFormat(" Code: {0}", Code);
            if (!String.IsNullOrEmpty(Message))
                builder.AppendFormat(" Message: {0}", Message);
            return builder.ToString();
        }
    }
}
