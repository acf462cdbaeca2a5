using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table varformula of the ERP database.</summary>
    public partial class varformula
    {
        public string codigo { get; set; }
        public string expresion { get; set; }
        public string tipo { get; set; }
    }
}
