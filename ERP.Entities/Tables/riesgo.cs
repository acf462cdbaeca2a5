using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table riesgo of the ERP database.</summary>
    public partial class riesgo
    {
        public string codigo { get; set; }
        public string nombre { get; set; }
        public decimal porcen_empleador { get; set; }
    }
}
