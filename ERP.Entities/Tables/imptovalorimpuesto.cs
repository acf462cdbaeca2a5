using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table imptovalorimpuesto of the ERP database.</summary>
    public partial class imptovalorimpuesto
    {
        public int id { get; set; }
    }
}
