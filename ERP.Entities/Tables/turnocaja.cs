/*
 * Holds one turnocaja row keyed by a Guid, with fechainicio, fechacierre, fpagoID, pc, usuario and
 * a sincronizado flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table turnocaja of the ERP database.</summary>
    public partial class turnocaja
    {
        public Guid id { get; set; }
        /// <summary>
        /// fechacierre is nullable while fechainicio is not, so only fechacierre can be left null.
        /// </summary>
        public DateTime? fechacierre { get; set; }
        public DateTime fechainicio { get; set; }
        public string fpagoID { get; set; }
        public string pc { get; set; }
        public bool sincronizado { get; set; }
        public string usuario { get; set; }
    }
}
