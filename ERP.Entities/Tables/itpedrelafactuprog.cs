/*
 * Maps one row of the itpedrelafactuprog table: a decimal factordistrib and three optional IDs,
 * alongside three virtual itart references.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itpedrelafactuprog of the ERP database.</summary>
    public partial class itpedrelafactuprog
    {
        public int id { get; set; }
        /// <summary>
        /// This decimal is not nullable, so a new instance starts at zero.
        /// </summary>
        public decimal factordistrib { get; set; }
        public int? itfacturaID { get; set; }
        public int? itpedID { get; set; }
        public int? itprefacturaID { get; set; }
        public virtual itart itfactura { get; set; }
        public virtual itart itped { get; set; }
        public virtual itart itprefactura { get; set; }
    }
}
