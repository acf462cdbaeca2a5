/*
 * Holds one line of a seguimiento dimension group's setup: dimensionid, numerolinea and activo. It
 * has the same inventory, price, coverage and blank flags as artgrupodimalmacenamientoconfig, plus
 * activoprecioventa, existenciaprincipales and transferir.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimseguimientoconfig of the ERP database.</summary>
    public partial class artgrupodimseguimientoconfig
    {
        public long id { get; set; }
        public bool activo { get; set; }
        public bool activoprecioventa { get; set; }
        public int dimensionid { get; set; }
        public bool existenciaprincipales { get; set; }
        public long grupodimseguimientoID { get; set; }
        public bool inventariofinanciero { get; set; }
        public bool inventariofisico { get; set; }
        public int numerolinea { get; set; }
        public bool plancoberturadimension { get; set; }
        public bool preciocompra { get; set; }
        public bool precioventa { get; set; }
        public bool recepcionblanco { get; set; }
        public bool salidablanco { get; set; }
        public bool transferir { get; set; }
    }
}
