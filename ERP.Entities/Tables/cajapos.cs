using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table cajapos of the ERP database.</summary>
    public partial class cajapos
    {
        public int id { get; set; }
        public string contrasena { get; set; }
        public string empresabd { get; set; }
        public string servidor { get; set; }
        public virtual usuario usuario { get; set; }
    }
}
