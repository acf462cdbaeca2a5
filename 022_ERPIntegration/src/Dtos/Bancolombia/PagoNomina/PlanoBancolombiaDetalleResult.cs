/*
 * Describes one beneficiary line of a fixed-width payroll payment file that FileHelpers reads or
 * writes. The FieldOrder numbers set the column order. The FieldFixedLength widths add up to 264
 * characters per line, the same width as the header record PlanoBancolombiaEncabezadoResult. Text
 * columns are padded with spaces on the right, while BancoID, ValorTransaccion and OficinaEntrega
 * are zero-filled on the left.
 */
using ERP.Constants.Bancolombia;
using ERP.Constants;
using FileHelpers;

namespace ERP.Integration.Dtos.Bancolombia.PagoNomina
{
    [FixedLengthRecord]
    public class PlanoBancolombiaDetalleResult
    {
        /// <summary>
        /// Unlike the header's TipoRegistro, this has no default value, so it stays 0 unless the
        /// caller sets it.
        /// </summary>
        [FieldFixedLength(1)]
        [FieldOrder(1)]
        public int tipoRegistro { get; set; }

        [FieldFixedLength(15)]
        [FieldAlign(AlignMode.Left, ' ')]
        [FieldOrder(2)]
        public string IdBeneficiario { get; set; }

        [FieldFixedLength(30)]
        [FieldAlign(AlignMode.Left, ' ')]
        [FieldOrder(3)]
        public string NombreBeneficiario { get; set; }

        /// <summary>
        /// A short code is zero-filled on the left, so "7" becomes "000000007".
        /// </summary>
        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        [FieldOrder(4)]
        public string BancoID { get; set; }

        [FieldFixedLength(17)]
        [FieldAlign(AlignMode.Left, ' ')]
        [FieldOrder(5)]
        public string NumeroCuentaBeneficiacio { get; set; }

        [FieldFixedLength(1)]
        [FieldAlign(AlignMode.Left, ' ')]
        [FieldOrder(6)]
        public string IndicadorLugarPago { get; set; }

        [FieldFixedLength(2)]
        [FieldOrder(7)]
        public string TipoTransaccion { get; set; }

        /// <summary>
        /// Right-aligned with '0', so the zeros are added on the left. For example, "1500" is
        /// written as "00000000000001500". Any decimal digits must already be inside the string.
        /// </summary>
        [FieldFixedLength(17)]
        [FieldAlign(AlignMode.Right, '0')]
        [FieldOrder(8)]
        public string ValorTransaccion { get; set; }

        /// <summary>
        /// This is a plain string with no date converter, so the caller formats the date. A shorter
        /// value gets spaces on the right from FileHelpers' default left alignment.
        /// </summary>
        [FieldFixedLength(8)]
        [FieldOrder(9)]
        public string FechaAplicacionTransaccion { get; set; }

        [FieldFixedLength(21)]
        [FieldAlign(AlignMode.Left, ' ')]
        [FieldOrder(10)]
        public string Referencia { get; set; }

        [FieldFixedLength(1)]
        [FieldOrder(11)]
        public string TipoDocumentoIdentificacion { get; set; }

        [FieldFixedLength(5)]
        [FieldAlign(AlignMode.Right, '0')]
        [FieldOrder(12)]
        public string OficinaEntrega { get; set; }

        /// <summary>
        /// Right-aligned with spaces, so "123" is written as 12 spaces followed by "123".
        /// </summary>
        [FieldFixedLength(15)]
        [FieldAlign(AlignMode.Right, ' ')]
        [FieldOrder(13)]
        public string NumeroFax { get; set; }

        [FieldFixedLength(80)]
        [FieldAlign(AlignMode.Left, ' ')]
        [FieldOrder(14)]
        public string EMail { get; set; }

        [FieldFixedLength(15)]
        [FieldAlign(AlignMode.Right, ' ')]
        [FieldOrder(15)]
        public string NumeroIdentificacionAutorizado { get; set; }

        /// <summary>
        /// Brings the line to its full 264-character width.
        /// </summary>
        [FieldFixedLength(27)]
        [FieldAlign(AlignMode.Right, ' ')]
        [FieldOrder(16)]
        public string Filler { get; set; }

    }
}
