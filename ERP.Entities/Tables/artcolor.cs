using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artcolor of the ERP database.</summary>
    public partial class artcolor
    {
        public long id { get; set; }
        public string nombre { get; set; }
    }
}
