/*
 * Holds one contrato row with its dates, cargo, tercero and nomina links and its cotizante and
 * liquidacion fields as strings.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table contrato of the ERP database.</summary>
    public partial class contrato
    {
        public int id { get; set; }
        public int? areadatosID { get; set; }
        public string ccostoID { get; set; }
        public string cargoID { get; set; }
        /// <summary>
        /// fechafin is non-nullable, so an open-ended contract still holds some date,
        /// DateTime.MinValue if never set.
        /// </summary>
        public DateTime fechafin { get; set; }
        public DateTime fechaini { get; set; }
        public string numcontrato { get; set; }
        public string subtipocotizante { get; set; }
        public string terceroID { get; set; }
        public string tipocontrato { get; set; }
        public string tipocotizante { get; set; }
        public string tipoliquidacion { get; set; }
        public virtual cargo cargo { get; set; }
        /// <summary>
        /// No nominaID property appears beside this navigation.
        /// </summary>
        public virtual nomina nomina { get; set; }
        /// <summary>
        /// Named tercero1, while the scalar beside it is terceroID.
        /// </summary>
        public virtual tercero tercero1 { get; set; }
    }
}
