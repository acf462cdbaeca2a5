/*
 * Maps one row of the itpedreladoccedi table: a required int itpedID, five optional int IDs and
 * four virtual itart references.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itpedreladoccedi of the ERP database.</summary>
    public partial class itpedreladoccedi
    {
        public int id { get; set; }
        public int? itcompraID { get; set; }
        public int? itdevolremidespID { get; set; }
        public int? itordcompraID { get; set; }
        public int itpedID { get; set; }
        /// <summary>
        /// Unlike the other optional IDs, this one has no itart property with a similar name beside
        /// it.
        /// </summary>
        public int? itremicompraID { get; set; }
        public int? itremidespID { get; set; }
        public virtual itart itcompra { get; set; }
        public virtual itart itdevolremidesp { get; set; }
        public virtual itart itordcompra { get; set; }
        public virtual itart itremidesp { get; set; }
    }
}
