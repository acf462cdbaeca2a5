using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table niifxbrlc of the ERP database.</summary>
    public partial class niifxbrlc
    {
        public int id { get; set; }
    }
}
