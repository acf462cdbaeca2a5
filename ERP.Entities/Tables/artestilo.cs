using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artestilo of the ERP database.</summary>
    public partial class artestilo
    {
        public long id { get; set; }
        public string nombre { get; set; }
    }
}
