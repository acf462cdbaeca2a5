/*
 * Defines one pipe-separated tax record whose fields map to columns in declaration order. Every
 * numeric field is nullable, so blank columns become null, and the amount fields use "." as the
 * decimal separator; Impuesto_Tasa has no converter attribute.
 */
using System;
using FileHelpers;

namespace ERP.EB.OblelorIntegration
{
    [DelimitedRecord("|")]
    public class Impuestos
    {
        public string Impuesto_TipoImpuesto;
        public string Impuesto_Descripcion;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Impuesto_Monto_Importe;
        public decimal? Impuesto_Tasa;
        public string Impuesto_BaseUnitMeasure;
        public string Impuesto_UnitCode;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Impuesto_PerUnitAmount;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Impuesto_TaxableAmount;
        [FileHelpers.FieldConverter(ConverterKind.Decimal, ".")]
        public decimal? Impuesto_Monto_TaxTotal;


    }

}
