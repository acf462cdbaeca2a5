/*
 * Row type for table itimptorete, keyed by an int id: one withholding line with a tareteID, a
 * porcevalor rate, a base and an amount. It belongs to a required documento and optionally to one
 * itart line.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itimptorete of the ERP database.</summary>
    public partial class itimptorete
    {
        public int id { get; set; }
        /// <summary>
        /// documentoID is required, while itartID is nullable. A row can therefore apply to the
        /// whole document rather than to one item line.
        /// </summary>
        public int documentoID { get; set; }
        public int empresaID { get; set; }
        public int orden { get; set; }
        public decimal porcevalor { get; set; }
        public string tareteID { get; set; }
        public decimal vrbaseimponible { get; set; }
        /// <summary>
        /// vrimpuesto is stored as given; nothing in this class derives it from vrbaseimponible and
        /// porcevalor.
        /// </summary>
        public decimal vrimpuesto { get; set; }
        public int? itartID { get; set; }
        public virtual documento documento { get; set; }
        public virtual itart itart { get; set; }
        public virtual tarete tarete { get; set; }
    }
}
