/*
 * Maps one row of the logtransac table as plain auto-properties: an int id, eight strings and two
 * dates.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table logtransac of the ERP database.</summary>
    public partial class logtransac
    {
        public int id { get; set; }
        /// <summary>
        /// fechadoc is nullable but fechaoper is not, so only fechaoper is sure to carry a value.
        /// </summary>
        public DateTime? fechadoc { get; set; }
        public DateTime fechaoper { get; set; }
        public string logpcname { get; set; }
        public string numero { get; set; }
        public string observa { get; set; }
        public string tipo { get; set; }
        public string tipooper { get; set; }
        public string usuario { get; set; }
        public string terceroID { get; set; }
        public string articuloID { get; set; }
    }
}
