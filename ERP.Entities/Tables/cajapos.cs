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
        /// <summary>SQL login of the POS box's database (with servidor, empresabd, contrasena).</summary>
        public string usuario { get; set; }
    }
}
