/*
 * Links a refarchivo to a row of another table, which is named by nombretablarelacionada and
 * picked out by filarelacionadaID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table refarchivoadjunto of the ERP database.</summary>
    public partial class refarchivoadjunto
    {
        public int id { get; set; }
        public int filarelacionadaID { get; set; }
        public string nombretablarelacionada { get; set; }
        /// <summary>
        /// Nullable, so a link row can hold no refarchivo id at all.
        /// </summary>
        public int? refarchivoID { get; set; }
        public virtual refarchivo refarchivo { get; set; }
    }
}
