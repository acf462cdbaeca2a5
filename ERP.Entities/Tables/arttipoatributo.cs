using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table arttipoatributo of the ERP database.</summary>
    public partial class arttipoatributo
    {
        public int id { get; set; }
    }
}
