/*
 * Defines one pipe-separated discount record, and FacturaOblelor keeps a list of them. Fields map
 * to columns in declaration order, and the three numeric fields are nullable decimals without a
 * converter attribute, so blank columns become null.
 */
using FileHelpers;

namespace ERP.EB.OblelorIntegration
{
    [DelimitedRecord("|")]
    public class NotaDescuento
    {
        public string TipoDescuento;
        public string DescripcionTipoDescuento;
        public string IdDescuento;
        public string ChargeIndicator;
        public string AllowanceChargeCode;
        public string AllowanceCharge;
        public decimal? MultiplierFactorNumeric;
        public decimal? Amount;
        public decimal? BaseAmount;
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
        /// The constructor fills DetalleAux_Misc08 to DetalleAux_Misc16 with empty strings, while
        /// the descriptive and numeric fields before them start null.
        /// </summary>
        public NotaDescuento()
        {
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
