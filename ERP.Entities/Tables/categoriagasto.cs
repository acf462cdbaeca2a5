/*
 * Holds one categoriagasto row with a long id, a codigo and three usage flags.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table categoriagasto of the ERP database.</summary>
    public partial class categoriagasto
    {
        public long id { get; set; }
        public string codigo { get; set; }
        public int empresaID { get; set; }
        public bool esDieta { get; set; }
        public string nombre { get; set; }
        public string notaGasto { get; set; }
        public string tipo { get; set; }
        public string updating { get; set; }
        /// <summary>
        /// usogasto, usoproduccion and usoproyecto are independent bools, so a row can be flagged
        /// for several uses at once, and each is false until set.
        /// </summary>
        public bool usogasto { get; set; }
        public bool usoproduccion { get; set; }
        public bool usoproyecto { get; set; }
    }
}
