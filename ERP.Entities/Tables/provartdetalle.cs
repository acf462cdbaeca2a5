/*
 * Maps one row of the provartdetalle table: a required provartID, an optional tarivafleteID, a
 * ciudadID, a date range, an activo flag and two cost decimals.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table provartdetalle of the ERP database.</summary>
    public partial class provartdetalle
    {
        public int id { get; set; }
        public bool activo { get; set; }
        public string ciudadID { get; set; }
        public DateTime fechadesde { get; set; }
        public DateTime fechahasta { get; set; }
        public int? tarivafleteID { get; set; }
        public decimal vrcosto { get; set; }
        public decimal vrcostoflete { get; set; }
        public int provartID { get; set; }
    }
}
