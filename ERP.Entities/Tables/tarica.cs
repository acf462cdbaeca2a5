/*
 * Holds one tarica row with a string codigo, decimal monto and pica, and navigations to a cuenta
 * and a tarbomb.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tarica of the ERP database.</summary>
    public partial class tarica
    {
        public string codigo { get; set; }
        public string ctareticaID { get; set; }
        public string detalle { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public decimal monto { get; set; }
        /// <summary>
        /// monto and pica are decimals, so they keep exact base-10 values with no binary
        /// floating-point rounding.
        /// </summary>
        public decimal pica { get; set; }
        public string tarbombID { get; set; }
        public virtual cuenta cuenta { get; set; }
        public virtual tarbomb tarbomb { get; set; }
    }
}
