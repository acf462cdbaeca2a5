using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table forpago of the ERP database.</summary>
    public partial class forpago
    {
        public int id { get; set; }
        public bool contraentrega { get; set; }
    }
}
