/*
 * Holds one docnomicontrato row linking a contratoID to an optional documento, a cune string, an
 * estadone int and its itestadofe rows.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table docnomicontrato of the ERP database.</summary>
    public partial class docnomicontrato
    {
        /// <summary>
        /// Starts with an empty HashSet, so itestadofe rows can be added at once.
        /// </summary>
        public docnomicontrato()
        {
            itestadofes = new HashSet<itestadofe>();
        }

        public int id { get; set; }
        public int contratoID { get; set; }
        public string cune { get; set; }
        /// <summary>
        /// Nullable int, matching documento.id, so the row can exist before any documento is
        /// linked.
        /// </summary>
        public int? documentID { get; set; }
        public int estadone { get; set; }
        public virtual documento documento { get; set; }
        public virtual ICollection<itestadofe> itestadofes { get; set; }
    }
}
