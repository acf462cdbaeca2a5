using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licenciamovil of the ERP database.</summary>
    public partial class licenciamovil
    {
        public int id { get; set; }
        public string licencia { get; set; }
        public string pda { get; set; }
    }
}
