/*
 * Holds one cuenta row keyed by the string codigo, with a parent code, a nat string and flags.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table cuenta of the ERP database.</summary>
    public partial class cuenta
    {
        public string codigo { get; set; }
        /// <summary>
        /// The same type as codigo, so it can hold another cuenta's code.
        /// </summary>
        public string codigopadre { get; set; }
        public bool corriente { get; set; }
        public int empresaID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public bool inactivo { get; set; }
        public string nat { get; set; }
        public string nombre { get; set; }
        public bool reciproca { get; set; }
        /// <summary>
        /// Each req flag is an independent bool that defaults to false, and most come in pairs with
        /// an acum variant.
        /// </summary>
        public bool reqart { get; set; }
        public bool reqartacum { get; set; }
        public bool reqcant { get; set; }
        public bool reqcco { get; set; }
        public bool reqccoacum { get; set; }
        public bool reqdoc { get; set; }
        public bool reqdocacum { get; set; }
        public bool reqref1 { get; set; }
        public bool reqref2 { get; set; }
        public bool reqref3 { get; set; }
        public bool reqter { get; set; }
        public bool reqteracum { get; set; }
        public bool tienemenor { get; set; }
    }
}
