/*
 * Holds one reglaart row: a reglaID, string ids for articulo, bodega, linea, marca and proveedor,
 * any of which can be null, and a nullable metaID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table reglaart of the ERP database.</summary>
    public partial class reglaart
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        public string lineaID { get; set; }
        public string marcaID { get; set; }
        public string proveedorID { get; set; }
        /// <summary>
        /// Nullable, so a reglaart can have no meta; reglaID below is a plain int and reads 0 when
        /// unset.
        /// </summary>
        public int? metaID { get; set; }
        public int reglaID { get; set; }
        public virtual meta meta { get; set; }
    }
}
