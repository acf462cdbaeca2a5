/*
 * Holds one conceptonomina row keyed by the string codigo, holding its accounting rows in
 * ctasconceptonomis and an optional formula.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table conceptonomina of the ERP database.</summary>
    public partial class conceptonomina
    {
        public string codigo { get; set; }
        public bool ajustemensual { get; set; }
        public string ccostoID { get; set; }
        public string clase { get; set; }
        public int? coddianID { get; set; }
        /// <summary>
        /// Created inline as an empty List, so it is never null on a new instance, and each
        /// ctasconceptonomi points back here through its conceptonominaID.
        /// </summary>
        public virtual ICollection<ctasconceptonomi> ctasconceptonomis { get; set; } = new List<ctasconceptonomi>();
        public bool esdiaslab { get; set; }
        /// <summary>
        /// Nullable int paired with the formula navigation below, so a row can exist without a
        /// formula.
        /// </summary>
        public int? formulaID { get; set; }
        public string nombre { get; set; }
        public string subclase { get; set; }
        public string terceroID { get; set; }
        public string tipo { get; set; }
        public string tipofondo { get; set; }
        public string varbase { get; set; }
        public string varporcen { get; set; }
        public virtual formula formula { get; set; }
        /// <summary>
        /// Two parallel groups follow: aplicarredondeoparticular, factorparticularredondeo and
        /// formulaparticularredondeo, and the same three ending in base. The flags default to false
        /// and the factors to 0.
        /// </summary>
        public bool aplicarredondeoparticular { get; set; }
        public bool aplicarredondeoparticularbase { get; set; }
        public string conceptosdependientes { get; set; }
        public string nota { get; set; }
        public int factorparticularredondeo { get; set; }
        public int factorparticularredondeobase { get; set; }
        public string formulaparticularredondeo { get; set; }
        public string formulaparticularredondeobase { get; set; }
    }
}
