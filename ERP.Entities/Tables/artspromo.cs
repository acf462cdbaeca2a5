/*
 * Holds one artspromo row that ties an optional promocion to any mix of articulo, articulobase,
 * bodega, grupo, linea, listprecio, marca and proveedor keys. Each scalar key sits beside a
 * virtual navigation that a subclass can override.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artspromo of the ERP database.</summary>
    public partial class artspromo
    {
        public int id { get; set; }
        public int articulobasevarianteID { get; set; }
        /// <summary>
        /// articulobaseID is a nullable long, but articulobasevarianteID is a non-nullable int, so
        /// an unset variante reads 0 rather than null.
        /// </summary>
        public long? articulobaseID { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string grupoID { get; set; }
        public string lineaID { get; set; }
        public string listprecioID { get; set; }
        public string marcaID { get; set; }
        /// <summary>
        /// Nullable, so a row can exist with no promocion attached.
        /// </summary>
        public int? promocionID { get; set; }
        public string proveedorID { get; set; }
        public virtual articulo articulo { get; set; }
        public virtual articulobase articulobase { get; set; }
        public virtual bodega bodega { get; set; }
        public virtual grupo grupo { get; set; }
        public virtual linea linea { get; set; }
        public virtual listprecio listprecio { get; set; }
        public virtual marca marca { get; set; }
        public virtual promocion promocion { get; set; }
        public virtual tercero tercero { get; set; }
    }
}
