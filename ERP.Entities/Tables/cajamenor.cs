/*
 * Holds one cajamenor row and its itcajamenor items.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table cajamenor of the ERP database.</summary>
    public partial class cajamenor
    {
        /// <summary>
        /// Starts with an empty HashSet, so items can be added to a new instance without a null
        /// check.
        /// </summary>
        public cajamenor()
        {
            itcajamenores = new HashSet<itcajamenor>();
        }

        public int id { get; set; }
        public bool reembolsado { get; set; }
        public string responsableID { get; set; }
        public virtual ICollection<itcajamenor> itcajamenores { get; set; }
    }
}
