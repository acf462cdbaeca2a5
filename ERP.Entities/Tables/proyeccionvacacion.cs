/*
 * Maps one row of the proyeccionvacacion table as plain auto-properties with no navigation
 * references. It holds contract and person identifiers, contract dates, a fechacorte and many
 * decimal day counts.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table proyeccionvacacion of the ERP database.</summary>
    public partial class proyeccionvacacion
    {
        public int id { get; set; }
        public decimal cantidadcumplealcorte { get; set; }
        public int? contratoID { get; set; }
        /// <summary>
        /// This day count and contratoID are the only nullable values. The other decimals default
        /// to zero.
        /// </summary>
        public decimal? diascalendariodisfrutadosperiodo { get; set; }
        public decimal diascompletosdisfrutados { get; set; }
        public decimal diasdescontablesdisfrutadosperiodo { get; set; }
        public decimal diashabilescumplidosalcorte { get; set; }
        public decimal diashabilescumplidoshistorico { get; set; }
        public decimal diashabilesdisfrutados { get; set; }
        public decimal diaspendientes { get; set; }
        /// <summary>
        /// estadocontrato is a free string, and nothing here restricts its values.
        /// </summary>
        public string estadocontrato { get; set; }
        public DateTime fechacorte { get; set; }
        public DateTime fechafincontrato { get; set; }
        public DateTime fechainicontrato { get; set; }
        public int nominaID { get; set; }
        /// <summary>
        /// nomnomina and nomter are stored strings, kept beside the nominaID and terceroID values.
        /// </summary>
        public string nomnomina { get; set; }
        public string nomter { get; set; }
        public string numcontrato { get; set; }
        public string terceroID { get; set; }
        public decimal valor { get; set; }
    }
}
