using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimalmacenamientoarticulo of the ERP database.</summary>
    public partial class artgrupodimalmacenamientoarticulo
    {
        public int id { get; set; }
        public int? articulobaseID { get; set; }
        public int grupodimalmacenamientoID { get; set; }
    }
}
