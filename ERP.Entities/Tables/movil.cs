/*
 * Maps one row of the movil table. movil_especial is a nullable bool, so it can be true, false or
 * unset.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table movil of the ERP database.</summary>
    public partial class movil
    {
        public int id { get; set; }
        public bool? movil_especial { get; set; }
        public string serial1 { get; set; }
        public string serial2 { get; set; }
    }
}
