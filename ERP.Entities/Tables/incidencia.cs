using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table incidencia of the ERP database.</summary>
    public partial class incidencia
    {
        public int id { get; set; }
        public bool notificado { get; set; }
        public DateTime ultfechanotifica { get; set; }
    }
}
