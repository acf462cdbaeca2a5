using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table enumeracion of the ERP database.</summary>
    public partial class enumeracion
    {
        public int id { get; set; }
        public string descripcion { get; set; }
        public int idenum { get; set; }
    }
}
