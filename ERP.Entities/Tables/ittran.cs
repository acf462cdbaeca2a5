/*
 * Maps one row of the ittran table: account, third-party and amount columns stored as
 * auto-properties. It also has virtual navigations to two cuenta rows, a documento and an
 * ittranactivo.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ittran of the ERP database.</summary>
    public partial class ittran
    {
        public int id { get; set; }
        public int areadatosID { get; set; }
        public string cuentacontrapID { get; set; }
        public string cuentaID { get; set; }
        public string detalle { get; set; }
        public int documentID { get; set; }
        public int orden { get; set; }
        public decimal porcenimpuesto { get; set; }
        public string tareteID { get; set; }
        public string terceroID { get; set; }
        /// <summary>
        /// This is a bool, so the column holds only two states and defaults to false.
        /// </summary>
        public bool tipomovcontable { get; set; }
        public decimal vrbase { get; set; }
        public decimal vrcredito { get; set; }
        public decimal vrdebito { get; set; }
        public decimal vrimpuesto { get; set; }
        public virtual cuenta cuenta { get; set; }
        /// <summary>
        /// This is a second navigation of type cuenta, so one row can reference two cuenta rows at
        /// once.
        /// </summary>
        public virtual cuenta cuentacontrap { get; set; }
        public virtual documento documento { get; set; }
        public virtual ittranactivo ittranactivo { get; set; }
    }
}
