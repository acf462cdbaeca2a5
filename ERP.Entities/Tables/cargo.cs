/*
 * Holds one cargo row keyed by the string codigo, with a riesgoID string and its riesgo
 * navigation.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table cargo of the ERP database.</summary>
    public partial class cargo
    {
        public string codigo { get; set; }
        public string nombre { get; set; }
        public string riesgoID { get; set; }
        public string tipo { get; set; }
        public virtual riesgo riesgo { get; set; }
    }
}
