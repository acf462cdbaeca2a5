/*
 * Maps one row of the metaitem table: an int id, two decimals that default to zero and a string
 * vendedorID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table metaitem of the ERP database.</summary>
    public partial class metaitem
    {
        public int id { get; set; }
        public decimal valorcumplido { get; set; }
        public decimal valormeta { get; set; }
        public string vendedorID { get; set; }
    }
}
