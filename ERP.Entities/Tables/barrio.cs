using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table barrio of the ERP database.</summary>
    public partial class barrio
    {
        public int id { get; set; }
        public string codigo { get; set; }
    }
}
