/*
 * Maps one row of the periodonomi table: a date range, four bool flags and period numbering, with
 * a required periocidadnominaID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table periodonomi of the ERP database.</summary>
    public partial class periodonomi
    {
        public int id { get; set; }
        public int? diasapagar { get; set; }
        public DateTime fechafin { get; set; }
        public DateTime fechainicio { get; set; }
        /// <summary>
        /// The names finaño and inicioaño use the character ñ, which C# accepts in identifiers.
        /// </summary>
        public bool finaño { get; set; }
        public bool finmes { get; set; }
        public bool inicioaño { get; set; }
        public bool iniciomes { get; set; }
        public int numeroperiodo { get; set; }
        public int periocidadnominaID { get; set; }
    }
}
