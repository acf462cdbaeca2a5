using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimarticuloarticulo of the ERP database.</summary>
    public partial class artgrupodimarticuloarticulo
    {
        public int id { get; set; }
        public int? articulobaseID { get; set; }
        public int grupodimarticuloID { get; set; }
    }
}
