/*
 * Defines one pipe-separated payment record, and FacturaOblelor keeps a list of them. Each record
 * maps its fields to columns in declaration order, and PaymentDueDate uses yyyy-MM-dd and may be
 * blank.
 */
using System;
using FileHelpers;

namespace ERP.EB.OblelorIntegration
{
    [DelimitedRecord("|")]
    public class NotaFormaDePago
    {
        public string TipoPago;
        public string DescripcionTipoPago;
        public string IdPago;
        public string PaymentMeansCode;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? PaymentDueDate;
        public string PaymentID;
        /// <summary>
        /// PaymentValue is a non-nullable decimal without a converter, so a new record holds 0 and
        /// a blank value cannot be represented as null.
        /// </summary>
        public decimal PaymentValue;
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
        /// Only DetalleAux_Misc06 to DetalleAux_Misc16 are set to empty strings here; TipoPago
        /// through PaymentID stay null until assigned.
        /// </summary>
        public NotaFormaDePago()
        {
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
