/*
 * Holds one refarchivo row keyed by an int id; every field except id and uriesabsoluto is a
 * string, so tamano is also kept as text.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table refarchivo of the ERP database.</summary>
    public partial class refarchivo
    {
        public int id { get; set; }
        public string categoria { get; set; }
        public string miniatura { get; set; }
        public string nombre { get; set; }
        public string operacion { get; set; }
        public string reladocnumero { get; set; }
        public string reladoctipo { get; set; }
        public string tamano { get; set; }
        public string tipo { get; set; }
        public string uri { get; set; }
        /// <summary>
        /// A plain bool, so a new instance reads false here until it is set.
        /// </summary>
        public bool uriesabsoluto { get; set; }
    }
}
