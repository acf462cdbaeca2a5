/*
 * Holds one conceptofijo row that gives a conceptonomina a valorfijo, with a repeat count cada and
 * a liquidar flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table conceptofijo of the ERP database.</summary>
    public partial class conceptofijo
    {
        public int id { get; set; }
        public int cada { get; set; }
        public string conceptonominaID { get; set; }
        /// <summary>
        /// Nullable int, matching contrato.id, so a row can stand without any contrato.
        /// </summary>
        public int? contratoID { get; set; }
        public bool liquidar { get; set; }
        public string nominaID { get; set; }
        public string nota { get; set; }
        public string tipo { get; set; }
        public decimal valorfijo { get; set; }
        public virtual conceptonomina conceptonomina { get; set; }
    }
}
