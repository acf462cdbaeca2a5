/*
 * Maps one row of the pdasaldoscxc table as plain auto-properties with no navigation references.
 * The amounts and several IDs are nullable. The dates, mora, empresaID and the sincronizado flag
 * are required value types.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pdasaldoscxc of the ERP database.</summary>
    public partial class pdasaldoscxc
    {
        public int id { get; set; }
        public string action { get; set; }
        public int? areadatosID { get; set; }
        public string codpda { get; set; }
        public string cuentaID { get; set; }
        public string cuota { get; set; }
        public int? docrelaID { get; set; }
        public int empresaID { get; set; }
        public DateTime fechadoc { get; set; }
        public DateTime fechaven { get; set; }
        public int mora { get; set; }
        public string numero { get; set; }
        public string numexterno { get; set; }
        public int? plazo { get; set; }
        /// <summary>
        /// saldo and the three vr amounts are nullable decimals, so a missing value stays null
        /// rather than becoming zero.
        /// </summary>
        public decimal? saldo { get; set; }
        /// <summary>
        /// This flag is false on a new instance.
        /// </summary>
        public bool sincronizado { get; set; }
        public string sucursalID { get; set; }
        public string terceroID { get; set; }
        public string tipo { get; set; }
        public string vendedorID { get; set; }
        public decimal? vriva { get; set; }
        public decimal? vrsubtotal { get; set; }
        public decimal? vrtotal { get; set; }
    }
}
