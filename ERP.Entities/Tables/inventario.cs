using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table inventario of the ERP database.</summary>
    public partial class inventario
    {
        public int id { get; set; }
    }
}
