/*
 * Maps one row of the ittranactivo table: required int IDs and a tipotransac code, with virtual
 * navigations to atfactivo and ittran.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ittranactivo of the ERP database.</summary>
    public partial class ittranactivo
    {
        public int id { get; set; }
        public int activoID { get; set; }
        public int tipotransac { get; set; }
        public virtual atfactivo atfactivo { get; set; }
        public int ittranID { get; set; }
        public virtual ittran ittran { get; set; }
    }
}
