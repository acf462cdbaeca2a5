/*
 * Holds a grupo row identified by string codes: grupopadre is a parent code kept as a string, and
 * grupos is a collection of rows of the same type.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table grupo of the ERP database.</summary>
    public partial class grupo
    {
        /// <summary>
        /// Sets grupos to an empty set so a new grupo can take items without a null check.
        /// </summary>
        public grupo()
        {
            grupos = new HashSet<grupo>();
        }

        public string codigo { get; set; }
        public string action { get; set; }
        public int empresaID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string grupopadre { get; set; }
        public string nombre { get; set; }
        public string TargetOps { get; set; }
        public virtual ICollection<grupo> grupos { get; set; }
    }
}
