using ERP.Constants.CentralesDeRiesgo;
using ERP.Constants.Comunes;
using ERP.Integration.CentralesDeRiesgo.DataCredito;
using FileHelpers;
using System;

namespace ERP.Integration.CentralesDeRiesgo.DataCredito
{
    /// <summary>
    /// Credit bureau record. The columns follow the declaration order, so moving a field shifts
    /// every column after it.
    /// </summary>
    [FileHelpers.FixedLengthRecord()]
    public class Plano_datacredito
    {
        /// <summary>
        /// C - Cédula de Ciudadanía
        /// N - NIT
        /// P - Pasaporte
        /// 
        /// Si el tipo de identificación es “E” (Extranjería) “T” (Tarjeta de Identidad), “P” (Pasaporte) o “S” (Sin identificación) El campo “Número de identificación” debe ir lleno con
        /// (ceros).
        /// </summary>
        [FileHelpers.FieldFixedLength(1)]
        [FieldAlign(FileHelpers.AlignMode.Left, '0')]
        public string TipoIdentificacion;

        /// <summary>
        /// Right-aligned with '0', so a short number is zero-filled on the left.
        /// </summary>
        [FileHelpers.FieldFixedLength(11)]
        [FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string NumeroIdentificacion;

        /// <summary>
        /// LOS CAMPOS: Nombre y Primer Apellido, Segundo Apellido y Razón Social, sólo podrán excluirse
        /// cuando corresponda a negocio de Leasing Comercial,Leasing Microempresa y SubtipoCuenta = “L
        /// </summary>
        [FileHelpers.FieldFixedLength(45)]
        public string NombreCompleto;

        /// <summary>
        /// No incluir:Letras,Puntos (.), Espacios ,Guiones (-),Separadores Decimales(,),Símbolos ($)
        /// </summary>
        [FileHelpers.FieldFixedLength(18)]
        [FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string NumeroCuenta;

        /// <summary>
        /// The "yyyy-MM-dd" format produces exactly 10 characters, which fills the field. An unset
        /// DateTime is written as 0001-01-01.
        /// </summary>
        [FileHelpers.FieldFixedLength(10)]
        [FileHelpers.FieldConverter(FileHelpers.ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime FechaApertura;

        [FileHelpers.FieldFixedLength(10)]
        [FileHelpers.FieldConverter(FileHelpers.ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime FechaVencimiento;

        [FileHelpers.FieldFixedLength(1)]
        public string Novedad;

        /// <summary>
        /// Siempre debe ser 0 (Cero):Original
        /// </summary>
        [FileHelpers.FieldFixedLength(1)]
        public int EstadoOrigenCuenta = 0;

        /// <summary>
        /// The decimal amounts have no converter or alignment, so their text depends on the default
        /// FileHelpers decimal formatting within 10 characters.
        /// </summary>
        [FileHelpers.FieldFixedLength(10)]
        public decimal ValorInicial;

        [FileHelpers.FieldFixedLength(10)]
        public decimal ValorSaldoDeuda;

        [FileHelpers.FieldFixedLength(10)]
        public decimal ValorDisponible;

        [FileHelpers.FieldFixedLength(10)]
        public decimal ValorCuotaMensual;

        [FileHelpers.FieldFixedLength(10)]
        public decimal ValorSaldoEnMora;

        [FileHelpers.FieldFixedLength(10)]
        public decimal TotalCuotas;

        [FileHelpers.FieldFixedLength(10)]
        public decimal CuotasCanceladas;

        [FileHelpers.FieldFixedLength(10)]
        public decimal CuotasEnMora;

        [FileHelpers.FieldFixedLength(10)]
        [FileHelpers.FieldConverter(FileHelpers.ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime FechaLimiteDePago;

        [FileHelpers.FieldFixedLength(10)]
        [FileHelpers.FieldConverter(FileHelpers.ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime FechaDePago;

        /// <summary>
        /// Fields with a string default of zeros, such as "00", "000" and "00000000", are written
        /// as zeros unless they are set.
        /// </summary>
        [FileHelpers.FieldFixedLength(2)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string Responsable = "00";

        [FileHelpers.FieldFixedLength(45)]
        public string CiudadCorrespondencia;

        [FileHelpers.FieldFixedLength(60)]
        public string DireccionDeCorrespondencia;

        [FileHelpers.FieldFixedLength(60)]
        public string CorreoElectronico;

        [FileHelpers.FieldFixedLength(12)]
        public string Celular;

        /// <summary>
        /// A one-character int, so the value must be between 0 and 9.
        /// </summary>
        [FileHelpers.FieldFixedLength(1)]
        public int SituacionTitular;

        [FileHelpers.FieldFixedLength(2)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string Adjetivo = "00";

        /// <summary>
        /// Nine characters for an int with the default alignment.
        /// </summary>
        [FileHelpers.FieldFixedLength(9)]
        public int EdadDeMora;

        [FileHelpers.FieldFixedLength(9)]
        public int FormaDePago;

        [FileHelpers.FieldFixedLength(10)]
        [FileHelpers.FieldConverter(FileHelpers.ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime FechaEstadoOrigen;

        [FileHelpers.FieldFixedLength(8)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string FechaAdjetivo = "00000000";

        [FileHelpers.FieldFixedLength(3)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string ClausulaPermanencia = "000";

        [FileHelpers.FieldFixedLength(8)]
        [FileHelpers.FieldAlign(FileHelpers.AlignMode.Right, '0')]
        public string FechaClausulaPermanencia = "00000000";

        [FileHelpers.FieldFixedLength(1)]
        public string EstadoDeCuenta;

        /// <summary>
        /// Uses the same 10-character date format as the other DateTime fields.
        /// </summary>
        [FileHelpers.FieldFixedLength(10)]
        [FileHelpers.FieldConverter(FileHelpers.ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime FechaEstadoCuenta;
    }

}
