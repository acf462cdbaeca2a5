using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artcatalogo of the ERP database.</summary>
    public partial class artcatalogo
    {
        public int id { get; set; }
        public string codigoexterno { get; set; }
        public string nombre { get; set; }
    }
}
