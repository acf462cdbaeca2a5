using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pventa of the ERP database.</summary>
    public partial class pventa
    {
        public int id { get; set; }
    }
}
