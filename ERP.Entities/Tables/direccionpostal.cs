/*
 * Holds one direccionpostal row belonging to a dircontactbase, with street parts, postal and
 * region codes, coordinates and a validity window.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table direccionpostal of the ERP database.</summary>
    public partial class direccionpostal
    {
        public long id { get; set; }
        public string building { get; set; }
        public string calle { get; set; }
        /// <summary>
        /// Two ciudad fields coexist: ciudad is a long? and ciudadID a string, matching ciudad.id
        /// and ciudad.codigo by type.
        /// </summary>
        public long? ciudad { get; set; }
        public string ciudadID { get; set; }
        public string cod_tipo { get; set; }
        public string codigoexterno { get; set; }
        public string codigopostal { get; set; }
        public string countryregion { get; set; }
        public long dircontactbaseID { get; set; }
        public string direccion { get; set; }
        public string direccion1 { get; set; }
        /// <summary>
        /// latitud and longitud are non-nullable decimals, so an address with no coordinates reads
        /// 0 and 0.
        /// </summary>
        public decimal latitud { get; set; }
        public decimal longitud { get; set; }
        public string numcalle { get; set; }
        public string state { get; set; }
        public string street { get; set; }
        public string streetnumber { get; set; }
        public int streettype { get; set; }
        /// <summary>
        /// validodesde and validohasta are non-nullable, so an open-ended window still holds a
        /// date, DateTime.MinValue if never set.
        /// </summary>
        public DateTime validodesde { get; set; }
        public DateTime validohasta { get; set; }
        /// <summary>
        /// Paired with the non-nullable long dircontactbaseID, so every address names a
        /// dircontactbase.
        /// </summary>
        public virtual dircontactbase dircontactbase { get; set; }
    }
}
