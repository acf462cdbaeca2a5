/*
 * Maps one row of the itprestacionsocial table as auto-properties with a single virtual documento
 * navigation. Among the value types, only contratoID is nullable.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itprestacionsocial of the ERP database.</summary>
    public partial class itprestacionsocial
    {
        public int id { get; set; }
        public string claseconcepto { get; set; }
        public int? contratoID { get; set; }
        public decimal dias { get; set; }
        public decimal diasfiscal { get; set; }
        public int documentID { get; set; }
        public virtual documento documento { get; set; }
        public int empresaID { get; set; }
        public DateTime fecha { get; set; }
        /// <summary>
        /// This is spelled itnomiid in lowercase, unlike the ID suffix on the other key-like
        /// members, so lookups by name must match this casing.
        /// </summary>
        public int itnomiid { get; set; }
        public string subclaseconcepto { get; set; }
        public string subtipodoc { get; set; }
        public decimal valor { get; set; }
    }
}
