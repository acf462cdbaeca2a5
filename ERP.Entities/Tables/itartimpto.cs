/*
 * Row type for table itartimpto, keyed by an int id. It holds one tax amount as tasa, vrbase and
 * vrimpuesto for an optional itart line and documento, and points to an optional imptoimpuesto.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itartimpto of the ERP database.</summary>
    public partial class itartimpto
    {
        public int id { get; set; }
        /// <summary>
        /// documentID, imptoimpuestoID and itartID are all nullable, so a row may point to none of
        /// them.
        /// </summary>
        public int? documentID { get; set; }
        public int? imptoimpuestoID { get; set; }
        public decimal imptoundcantidad { get; set; }
        public decimal imptoundvalor { get; set; }
        public int? itartID { get; set; }
        /// <summary>
        /// All amounts are stored as given; nothing in this class checks vrimpuesto against vrbase
        /// and tasa.
        /// </summary>
        public decimal tasa { get; set; }
        public decimal vrbase { get; set; }
        public decimal vrimpuesto { get; set; }
        public virtual documento documento { get; set; }
        public virtual itart itart { get; set; }
        public virtual imptoimpuesto imptoimpuesto { get; set; }
    }
}
