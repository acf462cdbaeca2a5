/*
 * Maps one row of the meta table together with its metaitem collection.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table meta of the ERP database.</summary>
    public partial class meta
    {
        public meta()
        {
            // The constructor starts the collection empty, so callers can add items without a null
            // check.
            metaitems = new HashSet<metaitem>();
        }

        public int id { get; set; }
        public virtual ICollection<metaitem> metaitems { get; set; }
    }
}
