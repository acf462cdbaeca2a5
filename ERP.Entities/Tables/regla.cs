/*
 * Holds one regla row, with references to two grupoter entries, a transfer tercero and a
 * gruporegla, plus the reglaart rows collected under it.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table regla of the ERP database.</summary>
    public partial class regla
    {
        public regla()
        {
            // Starts reglaarts as an empty set, so code can add to it or loop over it on a new
            // regla without checking for null first.
            reglaarts = new HashSet<reglaart>();
        }

        public int id { get; set; }
        public bool activa { get; set; }
        public string formula { get; set; }
        /// <summary>
        /// Nullable, so a regla can belong to no gruporegla, while the string ids beside it can
        /// also be null.
        /// </summary>
        public int? gruporeglaID { get; set; }
        public string grupoterID { get; set; }
        /// <summary>
        /// Both grupoter and grupovendedor have the type grupoter, so one regla can point at two
        /// different grupoter rows.
        /// </summary>
        public virtual grupoter grupoter { get; set; }
        public virtual grupoter grupovendedor { get; set; }
        public string grupovendID { get; set; }
        public string meta { get; set; }
        public string metaitems { get; set; }
        public string niveldetalle { get; set; }
        public string nombre { get; set; }
        public string tergrupos { get; set; }
        public string tertransferID { get; set; }
        public virtual tercero tertransfer { get; set; }
        public virtual gruporegla gruporegla { get; set; }
        public virtual ICollection<reglaart> reglaarts { get; set; }
    }
}
