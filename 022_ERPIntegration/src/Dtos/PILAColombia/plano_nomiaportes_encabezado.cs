/*
 * Describes the header line (record type 01) of the same fixed-width PILA file, which FileHelpers
 * writes field by field in declaration order. Its widths add up to 359 characters. Several fields
 * have initialisers that are written unless replaced: TipoRegistro 1, TipoDocumentoAportante NI,
 * ModalidadPlanilla 1 and FormaPresentacion U.
 */
using FileHelpers;
using System;

namespace ERP.Integration.Dtos.PILAColombia
{
    [FixedLengthRecord]
    public class plano_nomiaportes_encabezado
    {
        /// <summary>
        /// NumeroToStringConverter writes this text for a null number and matches it when reading
        /// the value back.
        /// </summary>
        public const string NumeroToString_NULL = "          ";
        [FieldFixedLength(4)]
        [FieldAlign(AlignMode.Right, '0')]
        public int Secuencia;

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int TipoRegistro=1;

        [FieldFixedLength(200)]
        public string RazonSocialAportante;

        [FieldFixedLength(2)]
        public string TipoDocumentoAportante="NI";

        [FieldFixedLength(16)]
        public string NumeroIdentificacionAportante;

        /// <summary>
        /// One character only, so the value must be a single digit from 0 to 9.
        /// </summary>
        [FieldFixedLength(1)]
        public int DigitoVerificacionAportante;

        [FieldFixedLength(1)]
        public string TipoPlanilla;

        [FieldFixedLength(1)]
        public int ModalidadPlanilla =1;

        /// <summary>
        /// Through the custom converter, a null planilla number is written as NumeroToString_NULL.
        /// Other numbers go through ToString and are zero-padded on the left.
        /// </summary>
        [FieldFixedLength(10)]
        [FieldConverter(typeof(NumeroToStringConverter))]
        [FieldAlign(AlignMode.Right,'0')]
        public int? NumeroPlanillaAsociadaAPlanilla;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaPagoPlanillaAsociada;

        [FieldFixedLength(10)]
        public String CodigoSucursalAportante;

        [FieldFixedLength(40)]
        public string NombreSucursal;

        [FieldFixedLength(6)]
        public string CodigoARL;

        /// <summary>
        /// The yyyy-MM format gives exactly seven characters, matching the width. Unlike the dates
        /// around it, this DateTime is not nullable.
        /// </summary>
        [FieldFixedLength(7)]      
        [FieldConverter(ConverterKind.Date, "yyyy-MM")]
        public DateTime PeriodoPagoDiferenteSalud;

        [FieldFixedLength(7)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM")]
        public DateTime PeriodoPagoSalud;

        [FieldFixedLength(10)]        
        [FieldConverter(typeof(NumeroToStringConverter))]
        [FieldAlign(AlignMode.Right, '0')]
        public int NumRadicacion;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaPago;

        [FieldFixedLength(5)]
        [FieldAlign(AlignMode.Right, '0')]
        public int NumEmpleados;

        /// <summary>
        /// The field has twelve digits, but an int has at most ten, so a non-negative total always
        /// starts with at least two zeros.
        /// </summary>
        [FieldFixedLength(12)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorTotalNomina;

        [FieldFixedLength(1)]
        public string FormaPresentacion= "U";

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int TipoAportante;

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int CodigoOperadorInfo;
    }
}
