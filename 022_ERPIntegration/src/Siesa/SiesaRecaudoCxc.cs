using System;
using FileHelpers;
namespace ERP.Integration.Siesa
{
    /// <summary>
    /// Format detail record.
    /// </summary>
    /// <seealso cref="FileHelpers.FileHelperEngine{ERP.Integration.Siesa.SiesaRecaudoCxc}" />
    [FixedLengthRecord]
    public class SiesaRecaudoCxc
    {
        /// <summary>
        /// The f numero reg
        /// </summary>
        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Right, '0')]
        public decimal f_numero_reg;

        #region Cabecera Recaudo

        /// <summary>
        /// The f tipo reg
        /// </summary>
        [FieldFixedLength(4)]
        [FieldAlign(AlignMode.Right, '0')]
        public Int16 f_tipo_reg = 357;

        /// <summary>
        /// The f subtipo reg
        /// </summary>
        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public Int16 f_subtipo_reg = 2;

        /// <summary>
        /// The f version reg
        /// </summary>
        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public Int16 f_version_reg = 2;

        /// <summary>
        /// The f cia
        /// </summary>
        [FieldFixedLength(3)]
        [FieldAlign(AlignMode.Right, '0')]
        public Int16 f_cia;

        /// <summary>
        /// Recaudo ID Centro Operaciones Documento
        /// </summary>
        [FieldFixedLength(3)]
        public string F350_ID_CO = "99";

        /// <summary>
        /// Recaudo ID Tipo Documento
        /// </summary>
        [FieldFixedLength(3)]
        public string F350_ID_TIPO_DOCTO = "RC";

        /// <summary>
        /// The f350_ consec_docto
        /// </summary>
        [FieldFixedLength(8)]
        [FieldAlign(AlignMode.Right, '0')]
        public decimal F350_CONSEC_DOCTO = 1;

        #endregion

        /// <summary>
        /// The f35 3_ I d_ AUXILIAR_DOCTO_CRUCE
        /// </summary>
        [FieldFixedLength(20)]
        public string F353_ID_AUXILIAR_DOCTO_CRUCE;

        /// <summary>
        /// The f35 3_ I d_ SUCURSAL
        /// </summary>
        [FieldFixedLength(3)]
        public string F353_ID_SUCURSAL_DOCTO_CRUCE;

        /// <summary>
        /// The f35 3_ I d_ TIPOFACTURA
        /// </summary>
        [FieldFixedLength(3)]
        public string F353_ID_TIPO_DOCTO_CRUCE;

        /// <summary>
        /// The f35 3_ CONSEC_FACTURA
        /// </summary>
        [FieldFixedLength(8)]
        [FieldAlign(AlignMode.Right, '0')]
        public decimal F353_CONSEC_DOCTO_CRUCE;

        /// <summary>
        /// The f35 3_ NR o_ CUOT a
        /// </summary>
        [FieldFixedLength(3)]
        [FieldAlign(AlignMode.Right, '0')]
        public Int16 F353_NRO_CUOTA_CRUCE;

        /// <summary>
        /// The f35 4_ VALO r_ cr
        /// </summary>
        [FieldFixedLength(21)]
        [FieldAlign(AlignMode.Right, '0')]
        [FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F354_VALOR_CR = 0;

        /// <summary>
        /// The f35 4_v a l o r_ a p l i c a d o_ p p
        /// </summary>
        [FieldFixedLength(21)]
        [FieldAlign(AlignMode.Right, '0')]
        [FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F354_VALOR_APLICADO_PP = 0;

        /// <summary>
        /// The f35 4_v a l o r_ a p r o v e c h a
        /// </summary>
        [FieldFixedLength(21)]
        [FieldAlign(AlignMode.Right, '0')]
        [FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F354_VALOR_APROVECHA = 0;

        /// <summary>
        /// The f35 4_v a l o r_ r e t e n c i o n
        /// </summary>
        [FieldFixedLength(21)]
        [FieldAlign(AlignMode.Right, '0')]
        [FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F354_VALOR_RETENCION = 0;

        //c ancelaciones
        [FieldFixedLength(3)]
        public string F353_ID_CO_DOCTO_CRUCE = "99";
        /// <summary>
        /// FileHelpers lays out fixed-length fields in declaration order, so these two
        /// cross-reference fields come after the amount fields on every line, while the record
        /// type and document key come right after the record number. Moving any field shifts every
        /// later column. Here the default "99" is padded to the 20-character width.
        /// </summary>
        [FieldFixedLength(20)]
        public string F353_ID_UN_DOCTO_CRUCE = "99";


    }
}
