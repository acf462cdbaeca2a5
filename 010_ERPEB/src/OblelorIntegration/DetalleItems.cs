/*
 * Defines one item line of a pipe-separated record as a FileHelpers record. Each public field, in
 * declaration order, is one column, so field order is the column layout: inserting, removing or
 * moving a field shifts every later column. Amounts marked with the Decimal converter use "." as
 * the decimal separator, and dates use the yyyy-MM-dd pattern. Nullable fields take an empty
 * column as null. FacturaOblelor.ItemFactura holds an array of these records.
 */
using System;
using FileHelpers;

namespace ERP.EB.OblelorIntegration
{
    [DelimitedRecord("|")]
    public class DetalleItems
    {
        public string Linea_Descripcion;
        /// <summary>
        /// Linea_Cantidad has no converter attribute, so FileHelpers' default decimal conversion
        /// parses it, not the explicit "." setting used for Linea_PrecioUnitario and Linea_Importe.
        /// </summary>
        public decimal? Linea_Cantidad;
        public string Linea_Unidad;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Linea_PrecioUnitario;
        [FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Linea_Importe;
        public string Linea_Aduana_NumDoc;
        /// <summary>
        /// The Date converter expects the exact yyyy-MM-dd pattern, and because the field is
        /// nullable an empty column gives null.
        /// </summary>
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? Linea_Aduana_FechaDoc;
        public string Linea_Aduana_Nombre;
        public string Linea_CuentaPredial_Numero;
        public string Linea_FraccionArancelaria;
        public string Linea_Notas;
        public string Linea_Cod_UPC;
        public decimal? Linea_Piezas_Empaque;
        public string Linea_Cod_DUN;
        public string Linea_Cod_Barras;
        public string Linea_Cod_Articulo;
        public int? Linea_Cod_Desc;
        public int? Linea_Porc_Desc;
        public int? Linea_Monto_Desc;
        public int? Linea_PrecioUnitario_SinDesc;
        public decimal? Linea_Cant_Empaques_Fac;
        public int? Linea_Cant_Empaques_Emb;
        public decimal? Linea_Porc_IVA;
        /// <summary>
        /// Linea_Monto_IVA is a non-nullable decimal, unlike most amounts here, so a new instance
        /// holds 0 and an absent value cannot be represented as null.
        /// </summary>
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Linea_Monto_IVA;
        public int? Linea_Porc_IEPS;
        public int? Linea_Monto_IEPS;
        public int? Linea_PrecioUnitario_ConImp;
        public int? Linea_Importe_ConImp;
        public string Linea_Frontera;
        public string Linea_PaisOrigen;
        public string Linea_EAN_Aduana;
        public string Linea_BrandName;
        /// <summary>
        /// Most Linea_Misc columns are plain strings copied without conversion; Linea_Misc22 is the
        /// only decimal among them, non-nullable and without a converter attribute.
        /// </summary>
        public string Linea_Misc02;
        public string Linea_Misc03;
        public string Linea_ModelName;
        public string Linea_Misc05;
        public string Linea_Misc06;
        public string Linea_Misc07;
        public string Linea_Misc08;
        public string Linea_Misc09;
        public string Linea_Misc10;
        public string Linea_Misc11;
        public string Linea_Misc12;
        public string Linea_Misc13;
        public string Linea_Misc14;
        public string Linea_Misc15;
        public string Linea_Misc16;
        public string Linea_Misc17;
        public string Linea_Misc18;
        public string Linea_Misc19;
        public string Linea_Misc20;
        public string Linea_Misc21;
        public decimal Linea_Misc22;
        public string Linea_Misc23;
        public string Linea_Misc24;
        public string Linea_Misc25;
        public string Linea_Misc26;
        public string Linea_Misc27;
        public string Linea_Misc28;
        public string Linea_Misc29;
        public string Linea_Misc30;
        public string Linea_Misc31;
        public string Linea_Misc32;
        public string Linea_Misc33;
        public string Linea_Misc34;
        public string Linea_Misc35;
        public string Linea_Misc36;
        public string Linea_Misc37;
        public string Linea_Misc38;
        public string Linea_Misc39;
        public string Linea_Misc40;
        public string Linea_Misc41;
        public string Linea_Misc42;
        public string Linea_Misc43;
        public string Linea_Misc44;
        public string Linea_Misc45;
        public string Linea_Misc46;
        public string Linea_Misc47;
        public string Linea_Misc48;
        public string Linea_Misc49;
        public string Linea_MotivoDescuento;
        public int? Linea_MedicionSecundaria;
        public string Linea_TipoIdent_Adicional;
        public string Linea_DescripIdioma;
        public int? Linea_Cant_Adicional;
        public string Linea_Cant_Adicional_Tipo;
        public string Linea_Tipo_Referencia;
        public string Linea_Calif_NumIdentidad;
        public string Linea_TipoEmpaquetado;
        public string Linea_Metodo_Pago;
        public string Linea_Numero_Lote;
        [FileHelpers.FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? Linea_Fecha_ProdLote;
        public string Linea_Ind_CargoDescuento;
        public string Linea_Inf_CargoDescuento;
        public int? Linea_Secuencia_Calculo;
        public int? Linea_Tipo_ServiciosEsp;
        public string Linea_Ident_Impuesto;
        public string Linea_Cod_EAN;
        public string Linea_NoIdentificacion;
        /// <summary>
        /// The Variacion_* fields follow the line fields in the same record; Variacion_Porc and
        /// Variacion_Monto are non-nullable with the "." converter, while Variacion_Misc01 is
        /// nullable.
        /// </summary>
        public string Variacion_Modo;
        public string Variacion_Tipo;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Variacion_Porc;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Variacion_Monto;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Variacion_Misc01;
        public string Variacion_Misc02;
        public string Variacion_Misc03;
        public string Variacion_Misc04;
        /// <summary>
        /// FieldDelimiter(" ") gives this column a space delimiter instead of the record's '|',
        /// which changes where Variacion_Misc05 ends and Variacion_Modo_IC begins.
        /// </summary>
        [FileHelpers.FieldDelimiter(" ")]
        public string Variacion_Misc05;
        /// <summary>
        /// The *_IC fields repeat the Variacion_* layout one-to-one, with the same converters and
        /// nullability and the same space delimiter on Variacion_Misc05_IC, which is the record's
        /// last column.
        /// </summary>
        public string Variacion_Modo_IC;
        public string Variacion_Tipo_IC;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Variacion_Porc_IC;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal Variacion_Monto_IC;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Variacion_Misc01_IC;
        public string Variacion_Misc02_IC;
        public string Variacion_Misc03_IC;
        public string Variacion_Misc04_IC;
        [FieldDelimiter(" ")]
        public string Variacion_Misc05_IC;

    }
}
