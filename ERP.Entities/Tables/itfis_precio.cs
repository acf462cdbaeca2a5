/*
 * Row type for table itfis_precio, keyed by an int id: a required precioprinc and an optional
 * ivaprecio for one listprecioID. It optionally belongs to a fisico row.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itfis_precio of the ERP database.</summary>
    public partial class itfis_precio
    {
        public int id { get; set; }
        public int? fisicoID { get; set; }
        public decimal? ivaprecio { get; set; }
        /// <summary>
        /// listprecioID is a string with no navigation property, so the price list row must be
        /// looked up separately.
        /// </summary>
        public string listprecioID { get; set; }
        public decimal precioprinc { get; set; }
        public virtual fisico fisico { get; set; }
    }
}
