using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table arttamano of the ERP database.</summary>
    public partial class arttamano
    {
        public long id { get; set; }
        public string nombre { get; set; }
    }
}
