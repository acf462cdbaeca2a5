using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pedidoven of the ERP database.</summary>
    public partial class pedidoven
    {
        public int id { get; set; }
    }
}
