using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artconfiguracion of the ERP database.</summary>
    public partial class artconfiguracion
    {
        public long id { get; set; }
        public string nombre { get; set; }
    }
}
