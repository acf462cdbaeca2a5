/*
 * Holds one article row as flat properties: codes and names, related ids kept as strings, nullable
 * decimal amounts and two flags. Unlike the other types here, it derives from no entity, so it
 * carries only what it declares.
 */
using System;

namespace ERP.Integration.EntitiesTrack
{
    public class tmpArticuloTrack
    {
        public String codigo { get; set; }
        public String codigo2 { get; set; }
        public String refprovee { get; set; }
        public String refagru { get; set; }
        public String detalle { get; set; }
        public String nombrepres { get; set; }
        public String nommarca { get; set; }
        public String nomgrupo { get; set; }
        public String nomsubgrupo { get; set; }
        public String nomccosto { get; set; }
        public String tipo_inv { get; set; }
        public String grupoID { get; set; }
        public String subgrupo { get; set; }
        public String lineaID { get; set; }
        public String tarivaID { get; set; }
        public String marcaID { get; set; }
        public String grupoctasID { get; set; }
        public String ccostoID { get; set; }
        /// <summary>
        /// These amounts are nullable, so a value that was never given stays null instead of
        /// reading as zero.
        /// </summary>
        public Decimal? sugerido { get; set; }
        public Decimal? sugeridop { get; set; }
        public Decimal? peso { get; set; }
        public Decimal? costo { get; set; }
        /// <summary>
        /// These are plain booleans, so a flag that was never set reads as false.
        /// </summary>
        public Boolean inactivo { get; set; }
        public Boolean facturarconpreciokit { get; set; }

    }
}
