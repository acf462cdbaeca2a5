/*
 * Defines fixed-width text line layouts for the FileHelpers library. Each class marked
 * FixedLengthRecord describes one line of a file, with its fields written in declaration order at
 * the widths their attributes give. Order headers, two variants of order lines, tax lines,
 * discount lines, SiesaRecaudo and SiesaRecaudoCaja all begin with the same prefix: record number,
 * subtype, type, version and company, each zero-filled. Two converters format decimals with four
 * decimals; the second also adds a sign and zero padding itself to fill 21-character fields.
 * Callers fill the public fields, while the field initializers here supply the record type codes
 * and fixed flags.
 */
using FileHelpers;
using System;
using System.Globalization;
using System.Linq;

namespace ERP.Integration.Siesa
{
    /// <summary>
    /// Formats decimals for every field that names it in FieldConverter. The field's own FieldAlign
    /// then zero-fills the text, so f430_tasa_conv = 1 at width 13 becomes "1.0000" and then
    /// "00000001.0000".
    /// </summary>
    internal class MoneyConverter4Decimals : ConverterBase
    {
        public override object StringToField(string from)
        {
            // Reading divides the parsed number by 100, so the text "1250" becomes 12.50. The text
            // is parsed with decimal.Parse, which uses the current culture, not the invariant one
            // used for writing.
            return Convert.ToDecimal(decimal.Parse(from) / 100);
        }

        public override string FieldToString(object fieldValue)
        {
            // Always writes four decimals, so 12.5 becomes "12.5000". Padding to the field width
            // comes from the FieldAlign attribute on each field, not from here. The decimal
            // separator is always a point, because the invariant culture is used.
            return Convert.ToDecimal(fieldValue).ToString("0.0000", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Used by the 21-character amount fields of SiesaRecaudo and SiesaRecaudoCaja, which carry no
    /// FieldAlign, so this converter has to build the full width itself.
    /// </summary>
    internal class MoneyLedgerConverter4Decimals : ConverterBase
    {
        public override object StringToField(string from)
        {
            return Convert.ToDecimal(decimal.Parse(from) / 100);
        }

        public override string FieldToString(object fieldValue)
        {
            // Prefixes a plus sign and left-pads the four-decimal text with zeros to 20
            // characters, giving 21 in all to match FieldFixedLength(21). For example, 12.5
            // becomes "+0000000000000012.5000".
            return "+" + Convert.ToDecimal(fieldValue).ToString("0.0000", CultureInfo.InvariantCulture).PadLeft(20, '0');
        }
    }

    /// <summary>
    /// Plain holder of four strings with no FileHelpers attributes, so unlike the classes below it
    /// does not describe a fixed-width line.
    /// </summary>
    public class terceroExtendSiesa
    {
        public string co_movto_fact;
        public string un_movto_fact;
        public string sucursalID;
        public string NombreSucursal;
    }

    #region factura
    #region encabezado
    /// <summary>
    /// One instance is one fixed-width line. FileHelpers writes fields in declaration order, so
    /// moving a field here moves its column in the file. The f419 fields after the header region
    /// belong to this same line, not to a separate record.
    /// </summary>
    [FixedLengthRecord()]
    public class siesa_pedido
    {

        #region ENCABEZADO PEDIDO
        /// <summary>
        /// Right-aligned with '0' fill, so 15 is written as "0000015". This prefix of record
        /// number, subtype, type, version and company recurs at the start of every layout in this
        /// file.
        /// </summary>
        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(7)]
        public decimal f_numero_reg;

        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(2)]
        public short f_subtipo_reg;
        /// <summary>
        /// Defaults to 430, which zero fill at width 4 writes as "0430". Each layout sets its own
        /// default for this field.
        /// </summary>
        [FieldFixedLength(4), FieldAlign(AlignMode.Right, '0')]
        public short f_tipo_reg = 430;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_version_reg = 2;
        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f_cia;
        /// <summary>
        /// Fields with no FieldAlign use the FileHelpers default of left alignment with space fill.
        /// A one-character numeric like this one is written as its single digit, and wider numeric
        /// fields without FieldAlign get trailing spaces.
        /// </summary>
        [FieldFixedLength(1)]
        public short F_CONSEC_AUTO_REG;
        [FieldFixedLength(3)]
        public string f430_id_co;
        [FieldFixedLength(1)]
        public short F_LIQUIDA_IMPUESTO = 1;
        [FieldFixedLength(1)]
        public short F_IND_CONTACTO = 1;
        [FieldFixedLength(3)]
        public string f430_id_tipo_docto;
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public decimal f430_consec_docto;
        /// <summary>
        /// Dates use the yyyyMMdd converter, so an unset DateTime is written as its default value,
        /// "00010101".
        /// </summary>
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime f430_id_fecha;
        /// <summary>
        /// The default 502 fills the three-character width exactly, so no padding is added.
        /// </summary>
        [FieldFixedLength(3)]
        public short f430_id_clase_docto = 502;
        [FieldFixedLength(1)]
        public short f430_ind_estado = 2;
        [FieldFixedLength(1)]
        public short f430_ind_backorder;
        [FieldFixedLength(15)]
        public string f430_id_tercero_fact;
        [FieldFixedLength(3)]
        public string f430_id_sucursal_fact;
        [FieldFixedLength(15)]
        public string f430_id_tercero_rem;
        [FieldFixedLength(3)]
        public string f430_id_sucursal_rem;
        /// <summary>
        /// Both rates default to 1, which is written as "00000001.0000" through
        /// MoneyConverter4Decimals and zero fill to 13 characters.
        /// </summary>
        [FieldFixedLength(13), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f430_tasa_conv = 1;
        [FieldFixedLength(13), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f430_tasa_local = 1;
        [FieldFixedLength(4)]
        public string f430_id_tipo_cli_fact;
        [FieldFixedLength(3)]
        public string f430_id_co_fact;
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime f430_fecha_entrega;
        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f430_num_dias_entrega;
        [FieldFixedLength(15)]
        public string f430_num_docto_referencia;
        [FieldFixedLength(10)]
        public string f430_referencia;
        [FieldFixedLength(10)]
        public string f430_id_cargue;
        [FieldFixedLength(3)]
        public string f430_id_moneda_docto;
        [FieldFixedLength(3)]
        public string f430_id_moneda_conv;
        [FieldFixedLength(3)]
        public string f430_id_moneda_local;
        [FieldFixedLength(3)]
        public string f430_id_cond_pago;
        [FieldFixedLength(1)]
        public short f430_ind_impresion;
        /// <summary>
        /// The widest field in the record. Shorter text is space-filled to all 2000 characters, so
        /// every line of this layout has the same length whatever its content.
        /// </summary>
        [FieldFixedLength(2000)]
        public string f430_notas;
        [FieldFixedLength(15)]
        public string f430_id_cli_contado;
        [FieldFixedLength(3)]
        public string f430_id_punto_envio;
        [FieldFixedLength(15)]
        public string f430_id_tercero_vendedor;

        #endregion

        /// <summary>
        /// The f419 group continues on the same line, directly after f430_id_tercero_vendedor.
        /// </summary>
        [FieldFixedLength(50)]
        public string f419_contacto;
        [FieldFixedLength(40)]
        public string f419_direccion1;
        [FieldFixedLength(40)]
        public string f419_direccion2;
        [FieldFixedLength(40)]
        public string f419_direccion3;
        [FieldFixedLength(3)]
        public string f419_id_pais;
        [FieldFixedLength(2)]
        public string f419_id_depto;
        [FieldFixedLength(3)]
        public string f419_id_ciudad;
        [FieldFixedLength(40)]
        public string f419_id_barrio;
        [FieldFixedLength(20)]
        public string f419_telefono;
        [FieldFixedLength(20)]
        public string f419_fax;
        [FieldFixedLength(10)]
        public string f419_cod_postal;
        [FieldFixedLength(50)]
        public string f419_email;
        [FieldFixedLength(1)]
        public short f419_ind_descuento;

    }
    #endregion
    #region detalleventa
    /// <summary>
    /// SOLO EN COLOMBIA
    /// </summary>
    [FixedLengthRecord()]
    public class siesa_movpedidov2
    {
        #region DETALLE MOVIMIENTO
        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(7)]
        public decimal f_numero_reg;

        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(2)]
        public short f_subtipo_reg;
        [FieldFixedLength(4), FieldAlign(AlignMode.Right, '0')]
        public short f_tipo_reg = 431;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_version_reg = 2;
        /// <summary>
        /// In this layout f431_nro_registro sits between version and company and takes 10
        /// zero-filled characters, so the default 1 is written as "0000000001". siesa_movimpuesto
        /// carries a field with the same name.
        /// </summary>
        [FieldFixedLength(10), FieldAlign(AlignMode.Right, '0')]
        public long f431_nro_registro = 1;

        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f_cia;
        [FieldFixedLength(3)]
        public string f431_id_co;
        [FieldFixedLength(3)]
        public string f431_id_tipo_docto;
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public decimal f431_consec_docto;
        /// <summary>
        /// The item id is a long right-aligned in 7 characters, so 123 becomes "0000123".
        /// </summary>
        [FieldFixedLength(7), FieldAlign(AlignMode.Right, '0')]
        public long f431_id_item;
        [FieldFixedLength(50)]
        public string f431_referencia_item;
        [FieldFixedLength(20)]
        public string f431_codigo_barras;
        [FieldFixedLength(20)]
        public string f431_id_ext1_detalle;
        [FieldFixedLength(20)]
        public string f431_id_ext2_detalle;
        [FieldFixedLength(5)]
        public string f431_id_bodega;
        [FieldFixedLength(2)]
        public string f431_id_motivo;
        [FieldFixedLength(1)]
        public short f431_ind_obsequio;
        [FieldFixedLength(3)]
        public string f431_id_co_movto;
        [FieldFixedLength(20)]
        public string f431_id_un_movto;
        [FieldFixedLength(15)]
        public string f431_id_ccosto_movto;
        [FieldFixedLength(15)]
        public string f431_id_proyecto;
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime f431_fecha_entrega;
        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f431_num_dias_entrega;
        [FieldFixedLength(3)]
        public string f431_id_lista_precio;
        /// <summary>
        /// No FieldAlign is set, but 501 fills the three characters exactly.
        /// </summary>
        [FieldFixedLength(3)]
        public short f431_id_concepto = 501;
        [FieldFixedLength(4)]
        public string f431_id_unidad_medida;
        /// <summary>
        /// Quantities share the price converter, so a quantity of 3 is written as "3.0000" and
        /// zero-filled to 20 characters: "000000000000003.0000".
        /// </summary>
        [FieldFixedLength(20), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f431_cant_pedida_base;
        [FieldFixedLength(20), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f431_cant2_pedida;
        [FieldFixedLength(20), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f431_precio_unitario;
        /// <summary>
        /// One-character flags default to 0 unless an initializer says otherwise.
        /// </summary>
        [FieldFixedLength(1)]
        public short f431_ind_impto_asumido;
        [FieldFixedLength(255)]
        public string f431_notas;
        [FieldFixedLength(2000)]
        public string f431_detalle;
        [FieldFixedLength(1)]
        public short f431_ind_backorder;
        [FieldFixedLength(1)]
        public short f431_ind_precio;
        #endregion
    }
    #endregion

    #region detalleventaNIT
    /// <summary>
    /// SOLO EN COLOMBIA, AUNQUE EL NIT NO SE AFECTA CON ESTA VARIACIÓN
    /// </summary>
    [FixedLengthRecord()]
    public class siesa_movpedidov3
    {
        #region DETALLE MOVIMIENTO
        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(7)]
        public decimal f_numero_reg;

        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(2)]
        public short f_subtipo_reg;
        [FieldFixedLength(4), FieldAlign(AlignMode.Right, '0')]
        public short f_tipo_reg = 431;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_version_reg = 2;

        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f_cia;
        [FieldFixedLength(3)]
        public string f431_id_co;
        [FieldFixedLength(3)]
        public string f431_id_tipo_docto;
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public decimal f431_consec_docto;
        [FieldFixedLength(7), FieldAlign(AlignMode.Right, '0')]
        public long f431_id_item;
        [FieldFixedLength(50)]
        public string f431_referencia_item;
        [FieldFixedLength(20)]
        public string f431_codigo_barras;
        /// <summary>
        /// siesa_movpedidov3 has no f431_nro_registro. It uses f431_codigo_paquete in place of the
        /// two ext detail ids and moves f431_id_concepto ahead of the warehouse. Its columns
        /// therefore do not line up with siesa_movpedidov2.
        /// </summary>
        [FieldFixedLength(20)]
        public string f431_codigo_paquete;
        [FieldFixedLength(3)]
        public short f431_id_concepto = 501;
        [FieldFixedLength(5)]
        public string f431_id_bodega;
        [FieldFixedLength(2)]
        public string f431_id_motivo;
        [FieldFixedLength(3)]
        public string f431_id_co_movto;
        [FieldFixedLength(20)]
        public string f431_id_un_movto;
        [FieldFixedLength(15)]
        public string f431_id_ccosto_movto;
        [FieldFixedLength(15)]
        public string f431_id_proyecto;
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime f431_fecha_entrega;
        /// <summary>
        /// Unlike siesa_movpedidov2, this field has no FieldAlign, so the day count is left-aligned
        /// and space-filled.
        /// </summary>
        [FieldFixedLength(3)]
        public short f431_num_dias_entrega;
        [FieldFixedLength(3)]
        public string f431_id_lista_precio;
        [FieldFixedLength(4)]
        public string f431_id_unidad_medida;
        /// <summary>
        /// The package quantity uses the same four-decimal, zero-filled 20-character form as the
        /// quantities in siesa_movpedidov2.
        /// </summary>
        [FieldFixedLength(20), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f431_cant_paquete;
        [FieldFixedLength(255)]
        public string f431_notas;
        [FieldFixedLength(2000)]
        public string f431_detalle;
        [FieldFixedLength(1)]
        public short f431_ind_backorder;

        #endregion

    }
    #endregion

    #region Impuestos

    /// <summary>
    /// The tax line defaults to type 433 and identifies its document through the f430 fields
    /// followed by f431_nro_registro.
    /// </summary>
    [FixedLengthRecord()]
    public class siesa_movimpuesto
    {

        #region ENCABEZADO PROPIEDADES FACTURA

        [FieldFixedLength(7), FieldAlign(AlignMode.Right, '0')]
        public decimal f_numero_reg;

        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_subtipo_reg;
        [FieldFixedLength(4), FieldAlign(AlignMode.Right, '0')]
        public short f_tipo_reg = 433;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_version_reg = 2;
        [FieldFixedLength(10), FieldAlign(AlignMode.Right, '0')]
        public long f431_nro_registro = 1; //DEBE COINCIDIR CON EL REGISTRO DEL DETALLE DE LA FACTURA

        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f_cia;
        [FieldFixedLength(3)]
        public string f430_id_co;
        [FieldFixedLength(3)]
        public string f430_id_tipo_docto;
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public decimal f430_consec_docto;
        [FieldFixedLength(4)]
        public string F433_ID_LLAVE_IMPUESTO;
        /// <summary>
        /// Percentages fit in 8 characters: 19 becomes "19.0000", then "019.0000" after zero fill.
        /// That leaves room for at most three integer digits.
        /// </summary>
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F433_PORCENTAJE_BASE;
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F433_TASA;
        /// <summary>
        /// The unit value gets 20 characters, the same width as the prices in siesa_movpedidov2.
        /// </summary>
        [FieldFixedLength(20), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F433_VLR_UNI;
        [FieldFixedLength(1)]
        public short F433_IND_DESCONTABLE;
        /// <summary>
        /// F433_IND_CALCULO defaults to 1, while the other indicator fields here start at 0.
        /// </summary>
        [FieldFixedLength(1)]
        public short F433_IND_CALCULO = 1;
        [FieldFixedLength(1)]
        public short F433_IND_ACCION;
        [FieldFixedLength(4)]
        public string F433_ID_LLAVE_IMPUESTO_DESC;
        /// <summary>
        /// The _DESC fields repeat the base, rate and percentage layout above in the same 4- and
        /// 8-character widths.
        /// </summary>
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F433_PORCENTAJE_BASE_DESC;
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F433_TASA_DESC;
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal F433_PORC_IMP_VALOR_DESC;

        #endregion
    }
    #endregion

    #region Descuentos
    /// <summary>
    /// The discount line shares the default type 431 with the order-line layouts. After the
    /// document number it continues with order, kind, rate and unit value.
    /// </summary>
    [FixedLengthRecord()]
    public class siesa_movdescuento
    {

        #region ENCABEZADO PROPIEDADES FACTURA          

        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(7)]
        public decimal f_numero_reg;

        [FieldAlign(AlignMode.Right, '0')]
        [FieldFixedLength(2)]
        public short f_subtipo_reg;
        [FieldFixedLength(4), FieldAlign(AlignMode.Right, '0')]
        public short f_tipo_reg = 431;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_version_reg = 2;
        [FieldFixedLength(10), FieldAlign(AlignMode.Right, '0')]
        public long f431_nro_registro = 1;

        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f_cia;
        [FieldFixedLength(3)]
        public string f430_id_co;
        [FieldFixedLength(3)]
        public string f430_id_tipo_docto;
        /// <summary>
        /// Like f430_consec_docto in the other layouts, this field is right-aligned and padded
        /// with leading zeros.
        /// </summary>
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public decimal f430_consec_docto;
        /// <summary>
        /// No FieldAlign is set, so an order of 1 is written left-aligned as "1" followed by a
        /// space.
        /// </summary>
        [FieldFixedLength(2)]
        public Int16 f432_orden;

        [FieldFixedLength(1)]
        public Int16 f432_ind_tipo_dscto = 1;

        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f432_tasa;

        /// <summary>
        /// 15 characters with four decimals and a point leave ten integer digits.
        /// </summary>
        [FieldFixedLength(15), FieldAlign(AlignMode.Right, '0'), FieldConverter(typeof(MoneyConverter4Decimals))]
        public decimal f432_vlr_uni;

        #endregion
    }
    #endregion

    #endregion

    #region recaudo

    /// <summary>
    /// The initializers on this layout supply company, document type, cash box, currency and unit
    /// codes. A caller only has to set numbers, dates, the third party and amounts to produce a
    /// complete line.
    /// </summary>
    [FixedLengthRecord()]
    public class SiesaRecaudo
    {
        #region ENCABEZADO PROPIEDADES FACTURA



        [FieldFixedLength(7), FieldAlign(AlignMode.Right, '0')]
        public decimal f_numero_reg;

        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_subtipo_reg;
        [FieldFixedLength(4), FieldAlign(AlignMode.Right, '0')]
        public short f_tipo_reg = 357;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public short f_version_reg = 2;

        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f_cia;
        /// <summary>
        /// String defaults shorter than their width are left-aligned and space-filled, so "99" is
        /// written as "99 ".
        /// </summary>
        [FieldFixedLength(3)]
        public string F350_ID_CO = "99";
        [FieldFixedLength(3)]
        public string F350_ID_TIPO_DOCTO = "RC";
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public decimal F350_CONSEC_DOCTO;
        [FieldFixedLength(1)]
        public short F_CONSEC_AUTO_REG;
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime F350_FECHA;
        [FieldFixedLength(3)]
        public string F357_ID_CAJA = "001";
        [FieldFixedLength(3)]
        public string F357_ID_MONEDA_INGRESO = "COP";
        [FieldFixedLength(3)]
        public string F357_ID_MONEDA_APLICAR = "COP";
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime F357_FECHA_RECAUDO;
        [FieldFixedLength(20)]
        public string F357_ID_UN = "99";
        [FieldFixedLength(15)]
        public string F350_ID_TERCERO;
        /// <summary>
        /// Width 5 with zero fill writes the default 14 as "00014".
        /// </summary>
        [FieldFixedLength(5), FieldAlign(AlignMode.Right, '0')]
        public Int16 F350_ID_CLASE_DOCTO = 14;
        [FieldFixedLength(1)]
        public Int16 F350_IND_ESTADO = 1;
        /// <summary>
        /// No FieldAlign is needed here because MoneyLedgerConverter4Decimals itself produces all
        /// 21 characters, sign included.
        /// </summary>
        [FieldFixedLength(21), FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F357_VALOR_INGRESO;
        [FieldFixedLength(21), FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F357_VALOR_APLICAR_REAL;
        /// <summary>
        /// An empty default is written as three spaces, keeping the columns after it in place.
        /// </summary>
        [FieldFixedLength(3)]
        public string F351_ID_SUCURSAL_OTRO_ING = "";
        [FieldFixedLength(3)]
        public string F351_ID_CO_OTRO_ING = "";
        [FieldFixedLength(20)]
        public string F351_ID_UN_OTRO_ING = "99";
        [FieldFixedLength(4)]
        public string F357_ID_COBRADOR;
        [FieldFixedLength(15)]
        public string F357_ID_CCOSTO;
        [FieldFixedLength(13)]
        public string F357_ID_FE;
        [FieldFixedLength(1)]
        public short F350_IND_IMPRESION;
        /// <summary>
        /// Notes are space-filled to 255 characters, the same width as f431_notas in the order
        /// lines.
        /// </summary>
        [FieldFixedLength(255)]
        public string F350_NOTAS;
        [FieldFixedLength(20)]
        public string F351_ID_AUXILIAR_AJUSTE;
        [FieldFixedLength(15)]
        public string F351_ID_CCOSTO_AJUSTE;
        [FieldFixedLength(20)]
        public string F351_ID_AUXILIAR_PP;
        [FieldFixedLength(15)]
        public string F351_ID_CCOSTO_PP;
        [FieldFixedLength(20)]
        public string F351_ID_AUXILIAR_OTRO_ING;
        [FieldFixedLength(15)]
        public string F351_ID_TERCERO_OTRO_ING;
        [FieldFixedLength(15)]
        public string F351_ID_CCOSTO_OTRO_ING;
        [FieldFixedLength(1)]
        public short F357_IND_VALIDA_MEDPAGO = 1;
        [FieldFixedLength(20)]
        public string F357_REFERENCIA;

        #endregion
    }

    /// <summary>
    /// Declares f_tipo_reg before f_subtipo_reg, the reverse of the other layouts, and defaults
    /// both subtype and version to 1. Because FileHelpers writes in declaration order, the type
    /// code comes first on this line.
    /// </summary>
    [FixedLengthRecord()]
    public class SiesaRecaudoCaja
    {
        #region ENCABEZADO PROPIEDADES FACTURA



        [FieldFixedLength(7), FieldAlign(AlignMode.Right, '0')]
        public decimal f_numero_reg;

        [FieldFixedLength(4), FieldAlign(AlignMode.Right, '0')]
        public Int16 f_tipo_reg = 357;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public Int16 f_subtipo_reg = 1;
        [FieldFixedLength(2), FieldAlign(AlignMode.Right, '0')]
        public Int16 f_version_reg = 1;

        [FieldFixedLength(3), FieldAlign(AlignMode.Right, '0')]
        public short f_cia;
        /// <summary>
        /// These defaults match SiesaRecaudo, so lines of both layouts written with defaults carry
        /// the same company and document type.
        /// </summary>
        [FieldFixedLength(3)]
        public string F350_ID_CO = "99";
        [FieldFixedLength(3)]
        public string F350_ID_TIPO_DOCTO = "RC";
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public decimal F350_CONSEC_DOCTO;
        [FieldFixedLength(3)]
        public string F358_ID_MEDIOS_PAGO;
        /// <summary>
        /// Uses the same signed 21-character form as the amounts in SiesaRecaudo.
        /// </summary>
        [FieldFixedLength(21), FieldConverter(typeof(MoneyLedgerConverter4Decimals))]
        public decimal F358_VALOR;
        [FieldFixedLength(10)]
        public string F358_ID_BANCO;
        /// <summary>
        /// The cheque number is an Int32 zero-filled to 8 characters, so an unset value of 0 is
        /// written as "00000000".
        /// </summary>
        [FieldFixedLength(8), FieldAlign(AlignMode.Right, '0')]
        public Int32 F358_NRO_CHEQUE;
        [FieldFixedLength(25)]
        public string F358_NRO_CUENTA;
        [FieldFixedLength(3)]
        public string F358_COD_SEGURIDAD;
        [FieldFixedLength(10)]
        public string F358_NRO_AUTORIZACION;
        /// <summary>
        /// Unlike the other date fields in this file, the two dates in this layout are nullable
        /// DateTime values.
        /// </summary>
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime? F358_FECHA_VCTO;
        [FieldFixedLength(30)]
        public string F358_REFERENCIA_OTROS;
        [FieldFixedLength(8), FieldConverter(ConverterKind.Date, "yyyyMMdd")]
        public DateTime? F358_FECHA_CONSIGNACION;
        [FieldFixedLength(3)]
        public string F358_ID_CAUSALES_DEVOLUCION;
        [FieldFixedLength(15)]
        public string F358_ID_TERCERO;
        [FieldFixedLength(255)]
        public string F358_NOTAS;
        [FieldFixedLength(15)]
        public string F358_ID_CCOSTO;


        #endregion
    }

    #endregion

}
