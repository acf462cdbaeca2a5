using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table reglaart of the ERP database.</summary>
    public partial class reglaart
    {
        public int id { get; set; }
        public virtual meta meta { get; set; }
    }
}
