using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table empleado of the ERP database.</summary>
    public partial class empleado
    {
        public string id { get; set; }
    }
}
