using System;
using System.Collections.Generic;

namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
        /// <summary>
        /// Backing field for DiasProyectados. Being static, it holds one value for the whole
        /// process, so every calculation reads whatever was assigned last until someone assigns it
        /// again.
        /// </summary>
        private static decimal? _diasProyectados;
        private string _nombre;
        private string _descripcion;

        /// <summary>
        /// Each of these static fields holds one named payroll function. They are shared by every
        /// caller in the process and begin as null, because nothing here assigns them.
        /// </summary>
        private static FuncionNomi _SalarioBasico;
        private static FuncionNomi _SalarioBasicoPeriodo;
        private static FuncionNomi _Salario;
        private static FuncionNomi _PromedioSalarioVariable;
        private static FuncionNomi _EsSalarioVariable;
        private static FuncionNomi _PromedioSalarioVariablePrima;
        private static FuncionNomi _PromedioSalarioVariableSinAuxTrans;
        private static FuncionNomi _PromedioSalarioVariableSinAuxTransPrima;
        private static FuncionNomi _HorasPeriocidad;
        private static FuncionNomi _HorasLaboradas;
        private static FuncionNomi _DiasLaborados;
        private static FuncionNomi _DiasPrimaPagasAno;
        private static FuncionNomi _HorasLaboradasMes;
        private static FuncionNomi _DiasLaboradosMes;
        private static FuncionNomi _HorasNoLaboradas;
        private static FuncionNomi _HorasNoLaboradasMes;
        private static FuncionNomi _DiasNoLaborados;
        private static FuncionNomi _DiasNoLaboradosMes;
        private static FuncionNomi _HorasNoLaboradasSoloPorIncapacidad;
        private static FuncionNomi _HorasNovedades;
        private static FuncionNomi _ValorHoraOrdinaria;
        private static FuncionNomi _HorasExtra;
        private static FuncionNomi _HorasExtraMensual;        
        private static FuncionNomi _DiasIncProrrogaEnfGeneralEmpresa;
        private static FuncionNomi _HorasIncProrrogaEnfGeneralEmpresa;
        private static FuncionNomi _DiasIncProrrogaEnfGeneralEPS;
        private static FuncionNomi _HorasIncProrrogaEnfGeneralEPS;
        private static FuncionNomi _HorasIncapacidades;
        private static FuncionNomi _DiasIncapacidades;
        private static FuncionNomi _DiasIncapacidad;
        private static FuncionNomi _HorasIncapacidad;
        private static FuncionNomi _DiasNovedad;
        private static FuncionNomi _HorasNovedad;
        private static FuncionNomi _HorasConcepto;
        private static FuncionNomi _DiasConcepto;
        private static FuncionNomi _DiasIncEnfProfesionalArp;
        private static FuncionNomi _HorasIncEnfProfesionalArp;
        private static FuncionNomi _DiasIncEnfProfesionalEmpresa;
        private static FuncionNomi _HorasIncEnfProfesionalEmpresa;
        private static FuncionNomi _DiasIncEnfermedadGeneralEmpresa;
        private static FuncionNomi _HorasIncEnfermedadGeneralEmpresa;
        private static FuncionNomi _DiasIncEnfGeneralEPS;
        private static FuncionNomi _HorasIncEnfGeneralEPS;
        private static FuncionNomi _HorasIncEnfermedadGeneral;
        private static FuncionNomi _DiasIncLicenciaMaternidad;
        private static FuncionNomi _HorasIncLicenciaMaternidad;
        private static FuncionNomi _LicenciaMaternidadValor;
        private static FuncionNomi _LicenciaRemuneradaValor; //Licencia remunerada valor.
        private static FuncionNomi _Embargos;
        private static FuncionNomi _Libranzas;
        private static FuncionNomi _Prestamos;
        private static FuncionNomi _PrestamosEmpleadoDC;
        private static FuncionNomi _PrestamoEducativo;
        private static FuncionNomi _RetencionEnLaFuente;
        private static FuncionNomi _PorceNivelRiesgo;
        private static FuncionNomi _TipoCotizante;
        private static FuncionNomi _TipoContrato;
        private static FuncionNomi _HorasItnomi;          
        private static FuncionNomi _TipoVincula;
        private static FuncionNomi _ValorBaseVacaciones;
        private static FuncionNomi _HorasVacaciones;
        private static FuncionNomi _HorasVacacionesPagasEnDinero;
        private static FuncionNomi _DiasLaboradosParaVacaciones;
        private static FuncionNomi _DiasVacacionesPendientes;
        private static FuncionNomi _DiasLaboradosSemestre;
        private static FuncionNomi _DiasLaboradosAno;
        private static FuncionNomi _IngresoBaseParaPrimaLiquidada;
        private static FuncionNomi _IngresoBaseFijoOVariableUltimoSueldo;
        private static FuncionNomi _IngresoBaseFijoOVariableUltimoSueldoPrima;
        //Función para obtener el ingreso base por si para cesantias de último sueldo sin auxilio de transporte.
        private static FuncionNomi _IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans;
        private static FuncionNomi _IngresoBaseFijoOVariablePromUltimoAño;
        private static FuncionNomi _ComisionesMensualesLiquidadas;
        private static FuncionNomi _ComisionesPorPagar;
        private static FuncionNomi _VrComisiones;
        private static FuncionNomi _BonificacionesPorPagar;
        private static FuncionNomi _ValorIncapacidades;
        private static FuncionNomi _ValorIncapacidad;
        private static FuncionNomi _AplicarRedondeosEspeciales;
        
        /// <summary>
        /// The only thing identifying the document kind. Other code relies on it to tell individual
        /// payroll from special payroll.
        /// </summary>
        private static FuncionNomi _SubTipoDocumento; // Se requiere para saber si es nomina individual o especial


        // Funciones para Liquidacion de Prestaciones

        private static FuncionNomi _AuxilioTransporteBasePrestaciones;
        private static FuncionNomi _AuxilioTransporteBase;
        private static FuncionNomi _SalarioAcumuladoMes;
        private static FuncionNomi _FactorPrestacionalAcumuladoMes;
        private static FuncionNomi _DiasCesantias;
        private static FuncionNomi _DiasPrima;
        private static FuncionNomi _DiasVacaciones;
        private static FuncionNomi _HorasVacacionesCumplidas;
        private static FuncionNomi _HorasVacacionesDisfrutadas;
        private static FuncionNomi _DiasHabilesVacacionesDisfrutadasUltimoAno;        
        private static FuncionNomi _HorasHabilesVacacionesDisfrutadas;
        private static FuncionNomi _CantidadHorasLaboradasRadicadas;
        private static FuncionNomi _VrVacaciones;
        private static FuncionNomi _VrVacacionesLiquidadasDisfrutadas;
        private static FuncionNomi _VrVacacionesPagasEnDinero;
        private static FuncionNomi _VrCesantias;
        private static FuncionNomi _VrIntCesantias;
        private static FuncionNomi _VrPrima;
        
        private static FuncionNomi _VrBaseVacaciones;
        private static FuncionNomi _VrBaseCesantias;
        private static FuncionNomi _VrBaseIntCesantias;
        private static FuncionNomi _VrBasePrima;
        
        private static FuncionNomi _valorConsolAñosAntVL;
        private static FuncionNomi _valorprovVA;
        private static FuncionNomi _valorprovPR;
        private static FuncionNomi _valorprovCE;
        private static FuncionNomi _valorprovIC;
        
        /// <summary>
        /// Holds accumulated severance values for P2.
        /// </summary>
        private static FuncionNomi _Salfacprest; //Se agrega para dejar acumulado valores Cesantías por P2

        private static FuncionNomi _AcumulaFondoSolidaridadPensional;
        private static FuncionNomi _BeneficioNoSalarial;
        private static FuncionNomi _TipoLiquidacion;
        private static FuncionNomi _HayIngresoORetiro;
        private static FuncionNomi _CesantiasConsolidadasAnosAnteriores;
        private static FuncionNomi _CantidadContratosVigentes;
        private static FuncionNomi _InteresesCesantiasConsolidadasAnosAnteriores;
        
        /// <summary>
        /// Marks a payroll run that covers time only.
        /// </summary>
        private static FuncionNomi _SoloTiempo;//Para identificar la nomina de solo tiempos
        
        /// <summary>
        /// Indicates whether the item being processed is a novelty.
        /// </summary>
        private static FuncionNomi _EsNovedad;//Para identificar si es novedad
        private static FuncionNomi _CotizarDiasDeIncapacidadConEl100DelSalario;
        private static FuncionNomi _RealizarAportesParafiscalesEnDiasDeIncapacidad;
        private static FuncionNomi _LiquidarATarifaPlenaPensionXLicenciaNoRemunerada;
        private static FuncionNomi _LiquidarPensionEnLicenciasNoRemuneradas;
        private static FuncionNomi _EsConceptoDependienteDeOtro;
        private static FuncionNomi _EsConceptoVacacionesPagasEnDinero;
        private static FuncionNomi _EsConceptoDependienteDeVacacionesPagasEnDinero;
        private static FuncionNomi _HorasTurnoLaboral;
        private static FuncionNomi _HorasMesLaboral;
        private static FuncionNomi _DiasMesLaboral;
        private static FuncionNomi _HorasTurnoLaboralAPagar;
        private static FuncionNomi _HorasLicenciaNoRemunerada;
        private static FuncionNomi _ValorLicenciaNoRemunerada;        
        private static FuncionNomi _HorasLicenciaRemunerada;
        private static FuncionNomi _HorasLicenciaMaternidad;
        private static FuncionNomi _PromediarPorDias;
        private static FuncionNomi _DiasLaboradosContrato;
        private static FuncionNomi _DiasLaboradosBaseParaConcepto;
        /// <summary>
        /// The five numbered sets (devengado base, sumatoria and promedio 1 to 5) are parallel
        /// slots. An index in one set is meant to match the same index in the other two.
        /// </summary>
        private static FuncionNomi _ValorDevengadoBase1;
        private static FuncionNomi _ValorDevengadoBase2;
        private static FuncionNomi _ValorDevengadoBase3;
        private static FuncionNomi _ValorDevengadoBase4;
        private static FuncionNomi _ValorDevengadoBase5;
        private static FuncionNomi _Sumatoria1;
        private static FuncionNomi _Sumatoria2;
        private static FuncionNomi _Sumatoria3;
        private static FuncionNomi _Sumatoria4;
        private static FuncionNomi _Sumatoria5;
        private static FuncionNomi _ValorPromedio1;
        private static FuncionNomi _ValorPromedio2;
        private static FuncionNomi _ValorPromedio3;
        private static FuncionNomi _ValorPromedio4;
        private static FuncionNomi _ValorPromedio5;
        // fin Promedio salarios especiales
        private static FuncionNomi _ValorEsteConcepto;  //Sentencias dinámicas.
        private static FuncionNomi _TomarElMayorValorEntrePromedioYBasicoDelContrato;
        private static FuncionNomi _SueldoPorcenPasantesEtapaProductiva;
        private static FuncionNomi _SueldoPorcenPasantesEtapaLectiva;
        private static FuncionNomi _ValorAcmululadoIncapacidadesMes;

        //Función _Cada para ajustar redondeos.
        private static FuncionNomi _Cada;

        private static FuncionNomi _SalarioBasicoMasAuxilioTransporteAplica;
        private static FuncionNomi _ValorIndemnizacionContratoTerminoIndefinido;
        private static FuncionNomi _ValorIndemnizacionContratoTerminoFijo;
        private static FuncionNomi _ValorIndemnizacionContrato;
        //Otros Ingresos Laborales Empleado.
        private static FuncionNomi _ValorOtrosIngresosLaborales;
        //Otros Ingresos Laborales del Mes Actual Empleado.
        private static FuncionNomi _ValorOtrosIngresosLaboralesMesActual;
        //Otros Ingresos No Laborales Empleado.
        private static FuncionNomi _ValorOtrosIngresosNoLaborales;
        //Otros Ingresos No Laborales del Mes Actual Empleado.
        private static FuncionNomi _ValorOtrosIngresosNoLaboralesMesActual;
        //Validar si es nómina de pago anticipado comisiones para mirar las comisiones segun el grupo
        //de pago
        private static FuncionNomi _YaSePagaronComisionesEnPrimeraQuincena;
        private static FuncionNomi _IBCPensionMesAnterior;
        private static FuncionNomi _IBCSaludMesAnterior;
        private static FuncionNomi _PorcentajeTotalSaludMesAnterior;
        private static FuncionNomi _PorcentajeTotalPensionMesAnterior;
        
        // Funciones para Promediar Prestaciones Según Concepto de Liquidación de Conceptos.
        private static FuncionNomi _DiasLaboradosDesdeMesesDadosCE;
        private static FuncionNomi _ValorDiasLaboradosDesdeMesesDadosCE;
        private static FuncionNomi _DiasIncapacidadesYLicRemDesdeMesesDadosCE;
        private static FuncionNomi _ValorIncapacidadesYLicRemDesdeMesesDadosCE;
        private static FuncionNomi _DiasLicNoRemunYSuspensionDesdeMesesDadosCE;

        private static FuncionNomi _DiasLaboradosDesdeMesesDadosVA;
        private static FuncionNomi _ValorDiasLaboradosDesdeMesesDadosVA;
        private static FuncionNomi _DiasIncapacidadesYLicRemDesdeMesesDadosVA;
        private static FuncionNomi _ValorDiasIncapacidadesYLicRemDesdeMesesDadosVA;
        private static FuncionNomi _DiasLicNoRemunYSuspensionDesdeMesesDadosVA;

        private static FuncionNomi _DiasLaboradosDesdeMesesDadosPR;
        private static FuncionNomi _ValorDiasLaboradosDesdeMesesDadosPR;
        private static FuncionNomi _DiasIncapacidadesYLicRemDesdeMesesDadosPR;
        private static FuncionNomi _ValorIncapacidadesYLicRemDesdeMesesDadosPR;
        private static FuncionNomi _DiasLicNoRemunYSuspensionDesdeMesesDadosPR;
        // Funciones para Promediar Prestaciones Según Concepto de Liquidación de Conceptos fin.
        private static FuncionNomi _ModeloPromedioSalBasicoMasPromSalVariable;

        private static FuncionNomi _SalarioBasicoContrato;

        /// <summary>
        /// Static slot holding the parent base. It is shared process-wide like the rest.
        /// </summary>
        private static FuncionNomi _BasePadre;

        /// <summary>
        /// Static list, so a single instance is shared across the whole process. Nothing in this
        /// part of the class fills it or reads it.
        /// </summary>
        private static List<FuncionNomi> _Coleccion;

        /// <summary>
        /// Nullable month boundaries that mark how far back to go when averaging variable salary.
        /// Null means no boundary has been set.
        /// </summary>
        public static DateTime? MesAtrasParaPromediarSueldoVariable { get; set; }
        public static DateTime? MesAtrasParaPromediarSueldoVariable2 { get; set; }
        /// <summary>
        /// Nullable and shared across the process. It keeps its last value between calculations
        /// until it is reset.
        /// </summary>
        public static DateTime? fvacacionespagas { get; set; }

        /// <summary>
        /// Passes straight through to the static backing field with no validation. Null is a legal
        /// value, so callers must handle a missing projection.
        /// </summary>
        public static decimal? DiasProyectados
        {
            get
            {
                return FuncionNomi._diasProyectados;
            }
            set
            {
                FuncionNomi._diasProyectados = value;
            }
        }
        /// <summary>
        /// Like every static date and counter below, this is shared state for the process. Any two
        /// calculations that run at once will see and overwrite each other's values.
        /// </summary>
        public static DateTime? FechaFinCorte { get; set; }
        /// <summary>
        /// Nullable day count. Null means "not provided", which is different from zero days.
        /// </summary>
        public static int? DiasSalario { get; set; }
        public static DateTime? FechaFinPeriodo { get; set; }
        public static DateTime? FechaFinContrato { get; set; }
        /// <summary>
        /// Non-nullable, unlike FechaFinContrato, so an unset value reads as DateTime.MinValue
        /// rather than null. Date arithmetic done before assignment will not fail; it will simply
        /// run from that minimum date.
        /// </summary>
        public static DateTime FechaIniContrato { get; set; }

        // <summary>
        // Estas variables "Año, Perinia, Perfin, fechaprima0, FechaConsol0, fechaprom0, 
        // fechavacaciones0; fechaprima, FechaConsol, fechaprom, Fechavacaciones"."
        // se agregan para basar las operaciones de fechas en variables y no llamar las funciones desde la plantilla"."
        // </summary>
        public static int? Año { get; set; }
        /// <summary>
        /// Perini and Perfin have no ordering check. Nothing here stops Perini from being later
        /// than Perfin, so a reversed pair can produce negative spans.
        /// </summary>
        public static DateTime Perini { get; set; }
        public static DateTime Perfin { get; set; }
        /// <summary>
        /// The dates ending in 0 and the ones without it sit side by side as pairs, for example
        /// fechaprima0 and fechaprima. Each one is set on its own and nothing here connects them.
        /// </summary>
        public static DateTime fechaprima0 { get; set; }
        public static DateTime FechaConsol0 { get; set; }
        public static DateTime fechaprom0 { get; set; }
        public static DateTime fechavacaciones0 { get; set; }
        /// <summary>
        /// These values are read by calculations through variables rather than by calling functions
        /// from the template, according to the summary above. Each must therefore be set before a
        /// calculation that uses it is evaluated.
        /// </summary>
        public static DateTime fechaprima { get; set; }
        public static DateTime FechaConsol { get; set; }
        public static DateTime fechaprom { get; set; }
        public static DateTime Fechavacaciones { get; set; }
    }
}
