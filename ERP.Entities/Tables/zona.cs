/*
 * Holds one zona row keyed by a string codigo, with nombre, codigoPadre, pjlFile and TargetOps
 * strings; pjlFile and TargetOps also appear on tariva.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table zona of the ERP database.</summary>
    public partial class zona
    {
        public string codigo { get; set; }
        public string codigoPadre { get; set; }
        public string nombre { get; set; }
        public string pjlFile { get; set; }
        public string TargetOps { get; set; }
    }
}
