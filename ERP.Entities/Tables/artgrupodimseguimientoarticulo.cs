using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimseguimientoarticulo of the ERP database.</summary>
    public partial class artgrupodimseguimientoarticulo
    {
        public int id { get; set; }
        public int? articulobaseID { get; set; }
        public int grupodimseguimientoID { get; set; }
    }
}
