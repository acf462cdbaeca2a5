using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimseguimientoconfig of the ERP database.</summary>
    public partial class artgrupodimseguimientoconfig
    {
        public int id { get; set; }
        public bool activo { get; set; }
        public bool activoprecioventa { get; set; }
        public int dimensionid { get; set; }
        public string existenciaprincipales { get; set; }
        public int grupodimseguimientoID { get; set; }
        public string inventariofinanciero { get; set; }
        public string inventariofisico { get; set; }
        public string numerolinea { get; set; }
        public string plancoberturadimension { get; set; }
        public decimal preciocompra { get; set; }
        public decimal precioventa { get; set; }
        public string recepcionblanco { get; set; }
        public string salidablanco { get; set; }
        public string transferir { get; set; }
    }
}
