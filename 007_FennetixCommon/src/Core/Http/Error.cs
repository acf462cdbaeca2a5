using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;

namespace Fennetix.Common.Core.Http
{

    /// <summary>
    /// Error information.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Gets or sets one of a server-defined set of error codes.
        /// </summary>
        [JsonPropertyName("code")]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets a human-readable representation of the error.
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the target of the particular error (for example, the name of the property in error).
        /// </summary>
        [JsonPropertyName("target")]
        public string Target { get; set; }

        /// <summary>
        /// Gets or sets the error details.
        /// </summary>
        [JsonPropertyName("details")]
        public IEnumerable<ErrorDetail> Details { get; set; }

        /// <summary>
        /// Gets or sets an object containing more specific information than the
        /// current object about the error.
        /// </summary>
        [JsonPropertyName("innererror")]
        public Error InnerError { get; set; }

        /// <summary>
        /// Gets or sets throw site where the error was thrown on the server.
        /// </summary>
        public string ThrowSite { get; internal set; }

        /// <summary>
        /// Gets or sets client request Id.
        /// </summary>
        public string ClientRequestId { get; internal set; }

        /// <summary>
        /// Gets or sets additional error info.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, object> AdditionalData { get; set; }

        /// <summary>
        /// Returns the JSON representation of this instance.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.String"/> containing the JSON representation of this instance.
        /// </returns>
        public override string ToString()
        {
            // Each field is written only when set, one per line. Unset values leave no label
            // behind.
            StringBuilder builder = new StringBuilder();

            if (!String.IsNullOrEmpty(Code))
            {
                builder.AppendFormat("Code: {0}", Code);
                builder.Append(Environment.NewLine);
            }

            if (!String.IsNullOrEmpty(Message))
            {
                builder.AppendFormat("Message: {0}", Message);
                builder.Append(Environment.NewLine);
            }

            if (!String.IsNullOrEmpty(Target))
            {
                builder.AppendFormat("Target: {0}", Target);
                builder.Append(Environment.NewLine);
            }

            // MoveNext on a fresh enumerator checks for at least one item without counting. An
            // empty Details list prints no header.
            if (this.Details != null && this.Details.GetEnumerator().MoveNext())
            {
                builder.Append("Details:");
                builder.Append(Environment.NewLine);

                // Numbering starts at zero, so the first entry prints as "Detail0:".
                int index = 0;
                foreach (var detail in this.Details)
                {
                    builder.AppendFormat("\tDetail{0}:{1}", index, detail.ToString());
                    builder.Append(Environment.NewLine);
                    index++;
                }
            }

            if (this.InnerError != null)
            {
                builder.Append("Inner error:");
                builder.Append(Environment.NewLine);
                // The inner error is rendered recursively. Only its first line gets the tab, and
                // its own trailing newline ends this section.
                builder.Append("\t" + this.InnerError.ToString());
            }

            if (!String.IsNullOrEmpty(ThrowSite))
            {
                builder.AppendFormat("Throw site: {0}", ThrowSite);
                builder.Append(Environment.NewLine);
            }

            if (!String.IsNullOrEmpty(ClientRequestId))
            {
                builder.AppendFormat("ClientRequestId: {0}", ClientRequestId);
                builder.Append(Environment.NewLine);
            }

            // Same empty check as Details. Null values print as the text "null".
            if (this.AdditionalData != null && this.AdditionalData.GetEnumerator().MoveNext())
            {
                builder.Append("AdditionalData:");
                builder.Append(Environment.NewLine);
                foreach (var entry in this.AdditionalData)
                {
                    builder.AppendFormat("\t{0}: {1}", entry.Key, (entry.Value == null ? "null" : entry.Value.ToString()));
                    builder.Append(Environment.NewLine);
                }
            }

            // Returns an empty string when no field is set.
            return builder.ToString();
        }
    }
}
