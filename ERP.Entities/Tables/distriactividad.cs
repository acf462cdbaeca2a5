using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table distriactividad of the ERP database.</summary>
    public partial class distriactividad
    {
        public int id { get; set; }
        public string nombre { get; set; }
        public string tipo { get; set; }
    }
}
