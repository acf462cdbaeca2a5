/*
 * Describes the header line of the same fixed-width payroll payment file whose beneficiary lines
 * are PlanoBancolombiaDetalleResult. There are no FieldOrder attributes, so the columns follow the
 * field declaration order, and their widths add up to 264 characters. Several fields start from
 * the Codigo values of constant classes, so a new instance already carries record type 1, the
 * application, transaction class, day sequence and payer account type. The caller fills in the
 * payer, dates, count and totals.
 */
using ERP.Constants;
using ERP.Constants.Bancolombia;
using FileHelpers;

namespace ERP.Integration.Dtos.Bancolombia.PagoNomina
{
    [FileHelpers.FixedLengthRecord()]
    public class PlanoBancolombiaEncabezadoResult
    {
        [FileHelpers.FieldFixedLength(1)]
        public int TipoRegistro = 1;

        [FileHelpers.FieldFixedLength(15)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string IdPagador;

        [FileHelpers.FieldFixedLength(15)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, ' ')]
        public string Filler;

        [FileHelpers.FieldFixedLength(1)]
        public string Aplicacion = TipoAplicacionPlanoBanco.Inmediato.Codigo;

        [FileHelpers.FieldFixedLength(3)]
        public string ClaseTransaccion = ClaseTransaccionPlanoBanco.PagoNomina.Codigo;

        [FileHelpers.FieldFixedLength(10)]
        public string Descripcion;

        /// <summary>
        /// This and FechaAplicacionTransacciones are plain 8-character strings with no date
        /// converter, so the caller formats both dates.
        /// </summary>
        [FileHelpers.FieldFixedLength(8)]
        public string FechaTransmision;

        [FileHelpers.FieldFixedLength(8)]
        public string FechaAplicacionTransacciones;

        [FileHelpers.FieldFixedLength(2)]
        public string SecuenciaDia = SecuenciaLetras.SecuenciaA.Codigo;

        /// <summary>
        /// The record count is zero-filled on the left to six digits, so 25 becomes "000025".
        /// </summary>
        [FileHelpers.FieldFixedLength(6)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public int NumeroRegistros;

        [FileHelpers.FieldFixedLength(17)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Left, '0')]
        public string SumDebitos;

        [FileHelpers.FieldFixedLength(17)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Left, '0')]
        public string SumCreditos;

        [FileHelpers.FieldFixedLength(11)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Left, '0')]
        public string NumeroCuentaClientePagador;

        [FileHelpers.FieldFixedLength(1)]
        public string TipoCuentaClientePagador = TipoCuentaBancariaPlanoBanco.AhorrosBancolombia.Codigo;

        [FileHelpers.FieldFixedLength(149)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Left, ' ')]
        public string Filler2;
    }
}
