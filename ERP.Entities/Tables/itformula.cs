/*
 * Row type for table itformula, keyed by an int id: an expresion string for an optional formulaID
 * and año, with a vigente flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itformula of the ERP database.</summary>
    public partial class itformula
    {
        public int id { get; set; }
        /// <summary>
        /// año is a valid C# identifier, because C# allows letters such as ñ in names.
        /// </summary>
        public int? año { get; set; }
        public string expresion { get; set; }
        public int? formulaID { get; set; }
        public bool vigente { get; set; }
        /// <summary>
        /// Both dates are required. Nothing here checks that fechainicio comes before fechafin.
        /// </summary>
        public DateTime fechainicio { get; set; }
        public DateTime fechafin { get; set; }
    }
}
