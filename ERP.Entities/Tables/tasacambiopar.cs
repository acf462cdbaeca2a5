using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tasacambiopar of the ERP database.</summary>
    public partial class tasacambiopar
    {
        public int id { get; set; }
        public decimal factor { get; set; }
    }
}
