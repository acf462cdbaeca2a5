/*
 * Holds one conceptonov row for a contratoID and a conceptonominaID, with horas, cuotas, two
 * values, a base and an optional date range and periodonomi.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table conceptonov of the ERP database.</summary>
    public partial class conceptonov
    {
        public int id { get; set; }
        public int? docrelaID { get; set; }
        public decimal horas { get; set; }
        public decimal horasfiscal { get; set; }
        public string nota { get; set; }
        public int cada { get; set; }
        public string conceptonominaID { get; set; }
        /// <summary>
        /// Non-nullable here, unlike conceptofijo.contratoID, so every conceptonov row carries a
        /// contrato id.
        /// </summary>
        public int contratoID { get; set; }
        public string cuotadocr { get; set; }
        public int cuotas { get; set; }
        /// <summary>
        /// fechadesde and fechahasta are nullable, so either end of the range can be left open as
        /// null.
        /// </summary>
        public DateTime? fechadesde { get; set; }
        public DateTime? fechahasta { get; set; }
        public bool liquidar { get; set; }
        public string ncuota { get; set; }
        public string nominaID { get; set; }
        public int? periodonomiID { get; set; }
        public string tipodocID { get; set; }
        public decimal valor { get; set; }
        public decimal valor2 { get; set; }
        public virtual conceptonomina conceptonomina { get; set; }
        public virtual periodonomi periodonomi { get; set; }
        /// <summary>
        /// The @ prefix lets the property be named base, which is otherwise a C# keyword.
        /// </summary>
        public decimal @base { get; set; }
    }
}
