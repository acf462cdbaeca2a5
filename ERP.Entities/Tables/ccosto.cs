/*
 * Holds one ccosto row keyed by the string codigo, with an optional areadatos link.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ccosto of the ERP database.</summary>
    public partial class ccosto
    {
        public string codigo { get; set; }
        public int? areadatosID { get; set; }
        /// <summary>
        /// A string of the same type as codigo.
        /// </summary>
        public string ccostopadre { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
        public virtual areadatos areadatos { get; set; }
    }
}
