using System.Collections.Generic;

namespace Fennetix.Common.Core.Http
{

    /// <summary>
    /// Error information.
    /// </summary>
    public class ProblemDetails
    {
        /// <summary>
        /// Gets or sets one of a server-defined set of error codes.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets a human-readable representation of the error.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Stored as a plain int with no range check.
        /// </summary>
        public int Status { get; set; }

        public string TraceId { get; set; }

        public string Detail { get; set; }
        public string Instance { get; set; }
    }

    /// <summary>
    /// Adds errors grouped by key, with each key holding an array of messages.
    /// </summary>
    public class ProblemDetailsWithErrors : ProblemDetails
    {
        public Dictionary<string, string[]> Errors { set; get; }
    }
}
