using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table devolcausal of the ERP database.</summary>
    public partial class devolcausal
    {
        public int id { get; set; }
        public string codigo { get; set; }
    }
}
