using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table favrecurrplantilla of the ERP database.</summary>
    public partial class favrecurrplantilla
    {
        public int id { get; set; }
        public string nombre { get; set; }
    }
}
