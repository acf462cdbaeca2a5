using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artvalortexto of the ERP database.</summary>
    public partial class artvalortexto
    {
        public int id { get; set; }
        public string valortexto { get; set; }
        public virtual artvalor artvalor { get; set; }
    }
}
