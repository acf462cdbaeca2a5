using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table conceptofijo of the ERP database.</summary>
    public partial class conceptofijo
    {
        public int id { get; set; }
    }
}
