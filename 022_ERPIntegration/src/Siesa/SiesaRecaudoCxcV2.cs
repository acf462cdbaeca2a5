using System;
using FileHelpers;

namespace ERP.Integration.Siesa
{
    /// <summary>
    /// Format detail record.
    /// </summary>
    /// <seealso cref="FileHelpers.FileHelperEngine{ERP.Integration.Siesa.SiesaRecaudoCxcV2}" />
    [FixedLengthRecord]
    public class SiesaRecaudoCxcV2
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
        public Int16 f_tipo_reg = 351;

        /// <summary>
        /// The f subtipo reg
        /// </summary>
        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public Int16 f_subtipo_reg = 1;

        /// <summary>
        /// The f version reg
        /// </summary>
        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public Int16 f_version_reg = 1;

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
        /// The f35 1_ I d_ AUXILIAR
        /// </summary>
        [FieldFixedLength(20)]
        public string F351_ID_AUXILIAR;

        /// <summary>
        /// The f35 1_ I d_ TERCERO
        /// </summary>
        [FieldFixedLength(15)]
        public string F351_ID_TERCERO;

        /// <summary>
        /// The f35 1_ I d_ C o_ MOV
        /// </summary>
        [FieldFixedLength(3)]
        public string F351_ID_CO_MOV;

        /// <summary>
        /// The f35 1_ I d_ u n
        /// </summary>
        [FieldFixedLength(2)]
        public string F351_ID_UN;

        /// <summary>
        /// The f35 1_ I d_ C COST o
        /// </summary>
        [FieldFixedLength(15)]
        public string F351_ID_CCOSTO;

        /// <summary>
        /// The f35 1_ VALO r_ DB
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F351_VALOR_DB = 0;

        /// <summary>
        /// The f35 1_ VALO r_ cr
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F351_VALOR_CR = 0;

        /// <summary>
        /// The f35 1_ VALO r_ DB_ a l t
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F351_VALOR_DB_ALT = 0;

        /// <summary>
        /// The f35 1_ VALO r_ CR_ a l t
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F351_VALOR_CR_ALT = 0;

        /// <summary>
        /// The f35 1_ NOTAS
        /// </summary>
        [FieldFixedLength(255)]
        public string F351_NOTAS;

        //pago

        /// <summary>
        /// The f35 3_ I d_ SUCURSAL
        /// </summary>
        [FieldFixedLength(3)]
        public string F353_ID_SUCURSAL;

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
        /// The f35 3_ FECH a_ VCT o
        /// </summary>
        [FieldFixedLength(8)]
        [FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime F353_FECHA_VCTO;

        /// <summary>
        /// The f35 3_ FECH a_ D SCT o_ pp
        /// </summary>
        [FieldFixedLength(8)]
        [FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime F353_FECHA_DSCTO_PP;

        /// <summary>
        /// The f35 3_ VL r_ D SCTO_ pp
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F353_VLR_DSCTO_PP = 0;

        /// <summary>
        /// The f35 4_v a l o r_ a p l i c a d o_ p p
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F354_VALOR_APLICADO_PP = 0;

        /// <summary>
        /// The f35 4_v a l o r_ a p l i c a d o_ p p_ a l t
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F354_VALOR_APLICADO_PP_ALT = 0;

        /// <summary>
        /// The f35 4_ valo r_ a p r o veh a
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F354_VALOR_APROVECHA = 0;

        /// <summary>
        /// The f35 4_ valo r_ a p ro veh a_ a l t
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F354_VALOR_APROVECHA_ALT = 0;

        /// <summary>
        /// The f35 4_ valo r_ r e t e n c i on
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F354_VALOR_RETENCION = 0;

        /// <summary>
        /// The f35 4_v a l o r_ r e t e n c i o n_ a l t
        /// </summary>
        [FieldFixedLength(21)]
        [FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F354_VALOR_RETENCION_ALT = 0;

        /// <summary>
        /// The f35 4_ tercer o_ vend
        /// </summary>
        /// <remarks>" tercero vendedor"</remarks>
        [FieldFixedLength(15)]
        public string F354_TERCERO_VEND;

        /// <summary>
        /// The f35 4_ nota s
        /// </summary>
        [FieldFixedLength(255)]
        public string F354_NOTAS;
    }
}
