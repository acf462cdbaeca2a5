/*
 * Holds one tmptercero row keyed by a string codigo, with tercero-like fields plus cupo,
 * dto_comercial, listprecioID, zonaID, cod_subcanal, nom_canal and vendedorID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmptercero of the ERP database.</summary>
    public partial class tmptercero
    {
        public string codigo { get; set; }
        public string apellido1 { get; set; }
        public string apellido2 { get; set; }
        public string ciudadID { get; set; }
        public string claseid { get; set; }
        public string cod_subcanal { get; set; }
        /// <summary>
        /// cupo and dto_comercial are nullable decimals, so absent values stay null instead of
        /// becoming 0.
        /// </summary>
        public decimal? cupo { get; set; }
        /// <summary>
        /// digver is an int here but a string on tercero, so copying it across needs a conversion,
        /// for example 7 to "7".
        /// </summary>
        public int digver { get; set; }
        public string direccion { get; set; }
        public string email { get; set; }
        public string listprecioID { get; set; }
        public string nom_canal { get; set; }
        public string nombre { get; set; }
        public string nombre2 { get; set; }
        public string nombrec { get; set; }
        public string observa { get; set; }
        /// <summary>
        /// perjuridic and inactivo are plain bools and read false when unset.
        /// </summary>
        public bool perjuridic { get; set; }
        public string telefono { get; set; }
        public string vendedorID { get; set; }
        public string zonaID { get; set; }
        public string movil { get; set; }
        public string condipagoID { get; set; }
        public decimal? dto_comercial { get; set; }
        public bool inactivo { get; set; }
    }
}
