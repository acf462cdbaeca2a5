using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gruporegla of the ERP database.</summary>
    public partial class gruporegla
    {
        public int id { get; set; }
        public string tipo { get; set; }
        public string tipocomision { get; set; }
    }
}
