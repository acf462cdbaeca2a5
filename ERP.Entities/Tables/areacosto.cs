using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table areacosto of the ERP database.</summary>
    public partial class areacosto
    {
        public string codigo { get; set; }
        public string nombre { get; set; }
    }
}
