using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table formatodian of the ERP database.</summary>
    public partial class formatodian
    {
        public int id { get; set; }
        public string codigo { get; set; }
        public string nombre { get; set; }
    }
}
