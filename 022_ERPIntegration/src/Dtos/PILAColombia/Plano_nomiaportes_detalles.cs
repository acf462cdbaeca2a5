/*
 * Describes one detail line (record type 02) of the fixed-width PILA file, which FileHelpers
 * writes or reads field by field in declaration order. Each width comes from FieldFixedLength.
 * Numeric fields are padded with leading zeros through FieldAlign, rate decimals get trailing
 * zeros, and other strings take FileHelpers' default right-side space padding. Fields whose names
 * start with Fecha use a yyyy-MM-dd converter, and the int? fields may be left null. The widths
 * add up to a 693-character line, so inserting, removing or reordering a field shifts every later
 * column.
 */
using FileHelpers;
using System;


namespace ERP.Integration.Dtos.PILAColombia
{
    /// <summary>
    /// Position in the line is the sum of the widths declared above each field. For example,
    /// Secuencia takes characters 1-5, tipoRegistro 6-7 and TipoDocumento 8-9.
    /// </summary>
    [FixedLengthRecord]
    public class Plano_nomiaportes_detalles
    {
        /// <summary>
        /// A sequence of 7 is written as 00007. A value above 99999 does not fit the five
        /// characters.
        /// </summary>
        [FieldFixedLength(5)]
        [FieldAlign(AlignMode.Right, '0')]
        public int Secuencia;

        /// <summary>
        /// Initialised to 2, so each new detail line writes 02 here unless the value is changed.
        /// The header record class starts its own TipoRegistro at 1.
        /// </summary>
        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int tipoRegistro=2;

        [FieldFixedLength(2)]
        public string TipoDocumento;

        [FieldFixedLength(16)]
        public string NIdentificacionCotizante;

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int TipoCotizante;

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int SubTipoCotizante;

        [FieldFixedLength(1)]
        public string ExtranjeroNoObligadoCotizarPension;

        [FieldFixedLength(1)]
        public string ColombianoExterior;

        [FieldFixedLength(2)]
        public string CodigoDepartamentoUbicacionLaboral;

        /// <summary>
        /// This is a string but right-aligned with zeros, so a code of 1 becomes 001 and any
        /// leading zeros already in the text are kept.
        /// </summary>
        [FieldFixedLength(3)]
        [FieldAlign(AlignMode.Right, '0')]
        public string CodigoMunicipioUbicacionLaboral;

        [FieldFixedLength(20)]
        public string PrimerApellido;

        [FieldFixedLength(30)]
        public string SegundoApellido;

        [FieldFixedLength(20)]
        public string PrimerNombre;

        [FieldFixedLength(30)]
        public string SegundoNombre;

        /// <summary>
        /// Fifteen one-character flags run from Ingreso to VariacionCentroTrabajo, ending at
        /// character 151. Each must be at most one character, and shorter text is space-padded.
        /// </summary>
        [FieldFixedLength(1)]
        public string Ingreso;

        [FieldFixedLength(1)]
        public string Retiro;

        [FieldFixedLength(1)]
        public string TrasladoDesdeOtraEPS;

        [FieldFixedLength(1)]
        public string TrasladoAOtraEPS;

        [FieldFixedLength(1)]
        public string TrasladoDesdeAdminPensiones;

        [FieldFixedLength(1)]
        public string TrasladoAAdminPensiones;

        [FieldFixedLength(1)]
        public string VariacionPermanenteSalarios;

        [FieldFixedLength(1)]
        public string Correcciones;

        [FieldFixedLength(1)]
        public string VariacionTransitoriaSalario;

        [FieldFixedLength(1)]
        public string SuspenciontemporalContratoTrabajo;

        [FieldFixedLength(1)]
        public string IncapacidadTemporalenfermedadGeneral;

        [FieldFixedLength(1)]
        public string LicenciaMaternidadPaternidad;

        [FieldFixedLength(1)]
        public string VacacionesLicenciaRemunerada;

        [FieldFixedLength(1)]
        public string AporteVoluntario;

        [FieldFixedLength(1)]
        public string VariacionCentroTrabajo;

        /// <summary>
        /// Two zero-padded digits, so 3 days becomes 03.
        /// </summary>
        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int DiaIncapacidadAccidenteTrabajo;

        /// <summary>
        /// The five administrator codes are six-character strings written as given, not
        /// zero-padded.
        /// </summary>
        [FieldFixedLength(6)]
        public string CodigoAdministradoraFondosPensionesPertenece;

        [FieldFixedLength(6)]
        public string CodigoAdministradoraFondosPensionesSeTraslada;

        [FieldFixedLength(6)]
        public string CodigoEPSPerteneceAfiliado;

        [FieldFixedLength(6)]
        public string codigoEPSTrasladaAfiliado;

        [FieldFixedLength(6)]
        public string CodigoCCFPerteneceAfiliado;

        /// <summary>
        /// The four day counts share the two-digit zero-padded format, so values from 0 to 99 fit.
        /// </summary>
        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int NDiasCotizadosPension;

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int NDiasCotizadosSalud;

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int NDiasCotizadosRiesgosLAborales;

        [FieldFixedLength(2)]
        [FieldAlign(AlignMode.Right, '0')]
        public int NDiasCotisadosCajaCompensacionFamiliar;

        /// <summary>
        /// Amounts in this record are whole ints in nine zero-padded digits. An int can have ten
        /// digits, so anything above 999,999,999 does not fit the column.
        /// </summary>
        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int SalarioBasicos;

        [FieldFixedLength(1)]
        public string TipoSalario;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int IBCPension;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int IBCSalud;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int IBCRiesgosLAborales;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int IBC_CCF;

        /// <summary>
        /// Rates are decimals aligned left and padded with '0' on the right, which lengthens the
        /// fraction without changing the value. For example, 0.16 becomes 0.16000 in seven
        /// characters.
        /// </summary>
        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAportesPensiones;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int CotizacionObligatoriaPensiones;

        /// <summary>
        /// These are nullable, unlike the neighbouring totals, so these contributions can be left
        /// unset instead of being forced to zero.
        /// </summary>
        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int? AporteVoluntarioAfiliadoFondoPensiones;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int? AporteVoluntarioAportanteFondoPensiones;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int TotalCotizacionGeneralPensiones;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int? AportesFondoSolidaridadPensionalSolidaridad;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int? AportesFondoSolidaridadPensionalSubsistencia;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int? ValorNoRetenidoAportesVoluntarios;

        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAportesSalud;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int CotizacionObligatoriaSalud;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorUPCAdicional;

        /// <summary>
        /// Authorization numbers are fifteen-character space-padded strings, while the amounts
        /// paired with them stay nine-digit ints.
        /// </summary>
        [FieldFixedLength(15)]
        public string NAutorizacionIncapacidadEnfermedadGeneral;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorIncapacidadenfermedadGeneral;

        [FieldFixedLength(15)]
        public string NAutorizacionLicenciaMaternidadPaternidad;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorLicenciaMaternidad;

        /// <summary>
        /// This rate has nine characters instead of the seven used by the other rates, so 0.00522
        /// becomes 0.0052200.
        /// </summary>
        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAportesRiesgosLaborales;

        /// <summary>
        /// Stored as a zero-padded number, so 1 becomes 000000001.
        /// </summary>
        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int CentroTrabajoCT;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int CotizacionObligatoriaSistemaRiesgosLaborales;

        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAportesCCF;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorAporteCCF;

        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAporteSena;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorAporteSena;

        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAportesICBF;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorAportanteICBF;

        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAportesESAP;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorAportesESAP;

        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Left, '0')]
        public decimal TarifaAportesMEN;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int ValorAportesMEN;

        /// <summary>
        /// Uses the same 2- and 16-character string layout as TipoDocumento and
        /// NIdentificacionCotizante near the start of the line.
        /// </summary>
        [FieldFixedLength(2)]
        public string TipoDocCotizantePrincipal;

        [FieldFixedLength(16)]
        public string NIdentificacionCotizantePrincipal;

        [FieldFixedLength(1)]
        public string CotizanteExoneradoPagoAportesSaludSenaICBF;

        [FieldFixedLength(6)]
        public string CodigoAdministradorariesgosLaboralesAfiliado;

        [FieldFixedLength(1)]
        public string ClaseriesgosEncuentraAfiliado;

        [FieldFixedLength(1)]
        public string IndicadorTarifaEspecialPensiones;

        /// <summary>
        /// Each date field is a nullable DateTime written as yyyy-MM-dd, which fills the ten
        /// characters exactly. Fifteen such fields run from FechaIngreso to FechaFinIRL and cover
        /// characters 515 to 664.
        /// </summary>
        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaIngreso;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaRetiro;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaInicioVSP;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaInicioSLN;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaFinSLN;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaInicioIGE;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaFinIGE;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaInicioLMA;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaFinLMA;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaInicioVAC_LR;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaFinVAC_LR;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaInicioVCT;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaFinVCT;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaInicioIRL;

        [FieldFixedLength(10)]
        [FieldConverter(ConverterKind.Date, "yyyy-MM-dd")]
        public DateTime? FechaFinIRL;

        [FieldFixedLength(9)]
        [FieldAlign(AlignMode.Right, '0')]
        public int IBCOtrosParafiscalesDiferentesCCF;

        /// <summary>
        /// Three zero-padded digits, so 8 becomes 008 and 240 stays 240.
        /// </summary>
        [FieldFixedLength(3)]
        [FieldAlign(AlignMode.Right, '0')]
        public int NHorasLaboradas;

        /// <summary>
        /// Ten characters of plain text that hold ActividadEconomicaNumero at its offset. Shorter
        /// or unset text is padded with spaces.
        /// </summary>
        [FieldFixedLength(10)]
        public String Fill;

        /// <summary>
        /// Last column, characters 687 to 693. It is a string right-aligned with zeros, so shorter
        /// codes gain leading zeros.
        /// </summary>
        [FieldFixedLength(7)]
        [FieldAlign(AlignMode.Right, '0')]
        public string ActividadEconomicaNumero;

    }
}
