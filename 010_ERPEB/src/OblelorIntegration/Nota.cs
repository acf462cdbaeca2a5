/*
 * Defines the pipe-separated note record, with fields mapped to columns in declaration order;
 * FacturaOblelor holds a single Nota, or null. The related-document date uses yyyy-MM-dd and may
 * be blank.
 */
using FileHelpers;
using System;

namespace ERP.EB.OblelorIntegration
{
    [DelimitedRecord("|")]
    public class Nota
    {
        public string TipoNota;
        public string DescripcionTipoNota;
        public string NumeroDocumentoRelacionado;
        public string CufeDocumentoRelacionado;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaDocumentoRelacionado;
        public string DetalleAux_Misc04;
        public string DetalleAux_Misc05;
        public string DetalleAux_Misc06;
        public string DetalleAux_Misc07;
        public string DetalleAux_Misc08;
        public string DetalleAux_Misc09;
        public string DetalleAux_Misc10;
        public string DetalleAux_Misc11;
        public string DetalleAux_Misc12;
        public string DetalleAux_Misc13;
        public string DetalleAux_Misc14;
        public string DetalleAux_Misc15;
        public string DetalleAux_Misc16;

        /// <summary>
        /// The constructor sets DetalleAux_Misc04 to DetalleAux_Misc16 to empty strings, so a new
        /// note has non-null auxiliary columns, while TipoNota through FechaDocumentoRelacionado
        /// stay null until they are assigned.
        /// </summary>
        public Nota()
        {
            this.DetalleAux_Misc04 = "";
            this.DetalleAux_Misc05 = "";
            this.DetalleAux_Misc06 = "";
            this.DetalleAux_Misc07 = "";
            this.DetalleAux_Misc08 = "";
            this.DetalleAux_Misc09 = "";
            this.DetalleAux_Misc10 = "";
            this.DetalleAux_Misc11 = "";
            this.DetalleAux_Misc12 = "";
            this.DetalleAux_Misc13 = "";
            this.DetalleAux_Misc14 = "";
            this.DetalleAux_Misc15 = "";
            this.DetalleAux_Misc16 = "";
        }
    }
}
