using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table alca of the ERP database.</summary>
    public partial class alca
    {
        public int id { get; set; }
    }
}
