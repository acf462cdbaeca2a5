/*
 * Builds the catalogue of named payroll functions that formulas can call, and registers it in a
 * shared collection. Each static field creates one FuncionNomi from two strings: the name a
 * formula uses and a Spanish description. The static constructor then adds the entries to
 * Coleccion one at a time. C# runs every static field initializer before the static constructor
 * body, so all fields are built by the time the adds run. Most adds pass members named like the
 * fields without the leading underscore, which are declared elsewhere in the partial class. A few
 * adds pass the fields themselves.
 */
using Fennetix.Common.Core.ProgExtensions;
using ERP.DAL.Entities.Finanzas;
using ERP.DAL.Entities.Nomina;
using ERP.DAL.Entities.Sistema;
using ERP.DAL.Nomina;
using Pritetra.Domain.Funciones;
using Pritetra.Domain.DTO;
using CrudProg.Servicios.Comun;
using Fennetix.Common.WebApi.Client.Methods;
using Pritetra.Tablas.Finanzas;
using Pritetra.Utilidades;
using ERP.DAL.Entities.Compras;
using Pritetra.Tablas.ERP.Compras;
using Pritetra.Tablas.Nomina;
using Pritetra.Entidades.ExpresionesLogicas;
using Pritetra.WelneDor.Nomina;
using ERP.Core;
using ERP.DAL.Entities.Financiera;
using Fennetix.Common.WebApi.Client;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Funciones que se admiten en nómina
    /// </summary>
    public partial class FuncionNomi
    {
        /// <summary>
        /// Declared readonly and set to null with no assignment in the static constructor below, so
        /// its value is always null.
        /// </summary>
        public static readonly decimal? cwb = null;

        /// <summary>
        /// Each entry pairs the name a payroll formula uses to call the function (first argument)
        /// with its Spanish description (second argument). The description is what a user sees when
        /// choosing a function, so it should state the period and the base the value covers.
        /// </summary>
        public static FuncionNomi _SalarioBasico = new FuncionNomi("SalarioBasico", "Salario básico pactado en el contrato de trabajo");
        /// <summary>
        /// By its description, this limits the contract salary to the payroll period being
        /// liquidated. SalarioBasico gives the agreed contract figure as it stands.
        /// SalarioBasicoContrato, near the end of the list, is a third entry whose description also
        /// names the contract salary, so check which one an existing formula calls before swapping
        /// names.
        /// </summary>
        public static FuncionNomi _SalarioBasicoPeriodo = new FuncionNomi("SalarioBasicoPeriodo", "Salario básico pactado en el contrato de trabajo para el periodo de nómina");
        /// <summary>
        /// "Salario" is the calculated salary for the run, while "SalarioBasico" is the agreed
        /// contract figure. Formulas that need the contract amount regardless of absences must use
        /// the latter.
        /// </summary>
        public static FuncionNomi _Salario = new FuncionNomi("Salario", "Salario calculado");
        /// <summary>
        /// The average of variable salary only applies to employees paid a variable salary.
        /// EsSalarioVariable, on the next line, lets a formula test that condition before it uses
        /// the average.
        /// </summary>
        public static FuncionNomi _PromedioSalarioVariable = new FuncionNomi("PromedioSalarioVariable", "Promedio salario variable");
        public static FuncionNomi _EsSalarioVariable = new FuncionNomi("EsSalarioVariable", "Es salario variable");
        /// <summary>
        /// The four average variants differ on two choices: whether the transport allowance is left
        /// out (SinAuxTrans) and whether the average is meant for the service premium (Prima). A
        /// formula picks the name that matches both choices. In the static constructor, the two
        /// Prima variants are added through their underscore fields, while the other two go through
        /// members without the underscore.
        /// </summary>
        public static FuncionNomi _PromedioSalarioVariablePrima = new FuncionNomi("PromedioSalarioVariablePrima", "Promedio salario variable para prima");
        public static FuncionNomi _PromedioSalarioVariableSinAuxTrans = new FuncionNomi("PromedioSalarioVariableSinAuxTrans", "Promedio salario variable sin Auxilio de Transporte");
        public static FuncionNomi _PromedioSalarioVariableSinAuxTransPrima = new FuncionNomi("PromedioSalarioVariableSinAuxTransPrima", "Promedio salario variable sin Auxilio de Transporte para prima");
        /// <summary>
        /// The formula name keeps the spelling "HorasPeriocidad". Renaming the string breaks any
        /// stored formula that calls it by that name.
        /// </summary>
        public static FuncionNomi _HorasPeriocidad = new FuncionNomi("HorasPeriocidad", "Horas del periodo de liquidación");
        /// <summary>
        /// Hours and days come as separate entries for the same measure throughout this list, for
        /// example HorasLaborados and DiasLaborados. Nothing in this file converts one unit into
        /// the other, so a formula must call the entry in the unit it calculates with.
        /// </summary>
        public static FuncionNomi _HorasLaboradas = new FuncionNomi("HorasLaboradas", "Horas laboradas en el periodo a liquidar");
        public static FuncionNomi _DiasLaborados = new FuncionNomi("DiasLaborados", "Dias laborados en el periodo a liquidar");
        /// <summary>
        /// The formula name says days but the description speaks of hours. The value follows
        /// whichever unit the computing code uses, so check that code before relying on either.
        /// </summary>
        public static FuncionNomi _DiasPrimaPagasAno = new FuncionNomi("DiasPrimaPagasAno", "Horas de prima liquidadas durante el año, según primer o segundo semestre");
        /// <summary>
        /// The Mes entries cover the whole month. Their counterparts without the suffix, such as
        /// HorasLaboradas and DiasLaborados, cover only the period being liquidated.
        /// </summary>
        public static FuncionNomi _HorasLaboradasMes = new FuncionNomi("HorasLaboradasMes", "Horas laboradas en el mes");
        public static FuncionNomi _DiasLaboradosMes = new FuncionNomi("DiasLaboradosMes", "Dias laborados en el mes");
        /// <summary>
        /// HorasNoLaboradas counts every absence in the period. HorasNoLaboradasSoloPorIncapacidad,
        /// a few lines down, narrows that count to sick leave only.
        /// </summary>
        public static FuncionNomi _HorasNoLaboradas = new FuncionNomi("HorasNoLaboradas", "Horas no laboradas en el periodo a liquidar");
        /// <summary>
        /// Per its description, this value applies only to fortnightly payrolls and looks at the
        /// previous fortnight. On other periodicities formulas should not expect a meaningful
        /// value.
        /// </summary>
        public static FuncionNomi _HorasNoLaboradasMes = new FuncionNomi("HorasNoLaboradasMes", "Horas no laboradas en la quincena anterior, por incapacidades o vacaciones. Solo aplcia para nóminas quincenales");
        public static FuncionNomi _DiasNoLaborados = new FuncionNomi("DiasNoLaborados", "Dias no laborados en el periodo a liquidar");
        public static FuncionNomi _DiasNoLaboradosMes = new FuncionNomi("DiasNoLaboradosMes", "Dias no laborados en el mes en liquidación");
        public static FuncionNomi _HorasNoLaboradasSoloPorIncapacidad = new FuncionNomi("HorasNoLaboradasSoloPorIncapacidad", "Horas no laboradas en el periodo a liquidar SÓLO por Incapacidades");
        /// <summary>
        /// HorasNovedades and HorasNovedad further down are separate entries under different
        /// formula names. Their descriptions do not tell them apart, so check the code that
        /// computes each one before choosing.
        /// </summary>
        public static FuncionNomi _HorasNovedades = new FuncionNomi("HorasNovedades", "Horas novedades de nómina");
        /// <summary>
        /// Derived as the basic salary divided by the agreed monthly hours. For example, 2,400,000
        /// / 240 hours = 10,000 per ordinary hour.
        /// </summary>
        public static FuncionNomi _ValorHoraOrdinaria = new FuncionNomi("ValorHoraOrdinaria", "Valor o precio de la hora ordinaria equivalente a SalarioBasico/HorasPactadas mensual");
        /// <summary>
        /// Despite the Horas prefix, both HorasExtra and HorasExtraMensual return a money value for
        /// overtime, per their descriptions, not a count of hours.
        /// </summary>
        public static FuncionNomi _HorasExtra = new FuncionNomi("HorasExtra", "Valor horas extra laboradas en el periodo a liquidar");
        /// <summary>
        /// Unlike HorasExtra, this adds up every period of the month when the payroll has several.
        /// With two fortnights of 5,000 and 7,000, the value is 12,000.
        /// </summary>
        public static FuncionNomi _HorasExtraMensual = new FuncionNomi("HorasExtraMensual", "Valor horas extra laboradas en todo el periodo mensual (Si la nómina tiene varios periodos, los suma todos)");
        /// <summary>
        /// The incapacity entries follow one pattern: a Dias entry and an Horas entry for each
        /// cause (general illness, its extension, occupational illness, maternity). Where the
        /// descriptions split the cost, there are separate entries for the company (Empresa) and
        /// for EPS or ARP. A formula that needs the full count must add the split entries together.
        /// </summary>
        public static FuncionNomi _DiasIncProrrogaEnfGeneralEmpresa = new FuncionNomi("DiasIncProrrogaEnfGeneralEmpresa", "Dias incapacidad por prórroga enfermedad general (empresa)");
        public static FuncionNomi _HorasIncProrrogaEnfGeneralEmpresa = new FuncionNomi("HorasIncProrrogaEnfGeneralEmpresa", "Horas incapacidad por prórroga enfermedad general (empresa)");
        public static FuncionNomi _DiasIncProrrogaEnfGeneralEPS = new FuncionNomi("DiasIncProrrogaEnfGeneralEPS", "Dias incapacidad por prórroga enfermedad general (EPS)");
        public static FuncionNomi _HorasIncProrrogaEnfGeneralEPS = new FuncionNomi("HorasIncProrrogaEnfGeneralEPS", "Horas incapacidad por prórroga enfermedad general (EPS)");
        /// <summary>
        /// HorasIncapacidades and DiasIncapacidades, and the singular HorasIncapacidad and
        /// DiasIncapacidad below, are four distinct names. Their descriptions do not say how the
        /// plural and singular forms differ.
        /// </summary>
        public static FuncionNomi _HorasIncapacidades = new FuncionNomi("HorasIncapacidades", "Horas incapacidades");
        public static FuncionNomi _DiasIncapacidades = new FuncionNomi("DiasIncapacidades", "Dias incapacidades");
        public static FuncionNomi _DiasIncapacidad = new FuncionNomi("DiasIncapacidad", "Dias incapacidad");
        public static FuncionNomi _HorasIncapacidad = new FuncionNomi("HorasIncapacidad", "Horas incapacidad");
        public static FuncionNomi _DiasNovedad = new FuncionNomi("DiasNovedad", "Dias novedad");
        public static FuncionNomi _HorasNovedad = new FuncionNomi("HorasNovedad", "Horas novedad");
        public static FuncionNomi _HorasConcepto = new FuncionNomi("HorasConcepto", "Horas concepto");
        public static FuncionNomi _DiasConcepto = new FuncionNomi("DiasConcepto", "Dias concepto");
        public static FuncionNomi _DiasIncEnfProfesionalArp = new FuncionNomi("DiasIncEnfProfesionalArp", "Dias incapacidad por enfermedad profesional (ARP)");
        public static FuncionNomi _HorasIncEnfProfesionalArp = new FuncionNomi("HorasIncEnfProfesionalArp", "Horas incapacidad por enfermedad profesional (ARP)");
        public static FuncionNomi _DiasIncEnfProfesionalEmpresa = new FuncionNomi("DiasIncEnfProfesionalEmpresa", "Dias incapacidad por enfermedad profesional (empresa)");
        public static FuncionNomi _HorasIncEnfProfesionalEmpresa = new FuncionNomi("HorasIncEnfProfesionalEmpresa", "Horas incapacidad por enfermedad profesional (empresa)");
        public static FuncionNomi _DiasIncEnfermedadGeneralEmpresa = new FuncionNomi("DiasIncEnfermedadGeneralEmpresa", "Dias incapacidad por enfermedad general (empresa)");
        public static FuncionNomi _HorasIncEnfermedadGeneralEmpresa = new FuncionNomi("HorasIncEnfermedadGeneralEmpresa", "Horas incapacidad por enfermedad general (empresa)");
        public static FuncionNomi _DiasIncEnfGeneralEPS = new FuncionNomi("DiasIncEnfGeneralEPS", "Dias incapacidad por enfermedad general (EPS)");
        public static FuncionNomi _HorasIncEnfGeneralEPS = new FuncionNomi("HorasIncEnfGeneralEPS", "Horas incapacidad por enfermedad general (EPS)");
        /// <summary>
        /// This entry has no Empresa or EPS qualifier, and no Dias counterpart appears in this
        /// list.
        /// </summary>
        public static FuncionNomi _HorasIncEnfermedadGeneral = new FuncionNomi("HorasIncEnfermedadGeneral", "Horas incapacidad por enfermedad general");
        public static FuncionNomi _DiasIncLicenciaMaternidad = new FuncionNomi("DiasIncLicenciaMaternidad", "Dias incapacidad por licencia de maternidad");
        public static FuncionNomi _HorasIncLicenciaMaternidad = new FuncionNomi("HorasIncLicenciaMaternidad", "Horas incapacidad por licencia de maternidad");
        /// <summary>
        /// Maternity leave has day and hour counts above and this money value.
        /// LicenciaRemuneradaValor is the money value for paid leave; its hours come from
        /// HorasLicenciaRemunerada further down.
        /// </summary>
        public static FuncionNomi _LicenciaMaternidadValor = new FuncionNomi("LicenciaMaternidadValor", "Valor incapacidad por licencia de maternidad");
        public static FuncionNomi _LicenciaRemuneradaValor = new FuncionNomi("LicenciaRemuneradaValor", "Valor por licencia remunerada");
        public static FuncionNomi _Embargos = new FuncionNomi("Embargos", "Embargos");
        public static FuncionNomi _Libranzas = new FuncionNomi("Libranzas", "Libranzas");
        /// <summary>
        /// Per its description, Prestamos returns the instalment due in the current period, not the
        /// outstanding loan balance. PrestamosEmpleadoDC and PrestamoEducativo are separate names
        /// for other loan sources.
        /// </summary>
        public static FuncionNomi _Prestamos = new FuncionNomi("Prestamos", "Cuota préstamo para el periodo actual");
        /// <summary>
        /// Shares its description with Prestamos but is registered under a separate formula name.
        /// Formulas must pick the name that matches the loan source they intend.
        /// </summary>
        public static FuncionNomi _PrestamosEmpleadoDC = new FuncionNomi("PrestamosEmpleadoDC", "Cuota préstamo para el periodo actual");
        public static FuncionNomi _PrestamoEducativo = new FuncionNomi("PrestamoEducativo", "Préstamo educativo");
        public static FuncionNomi _RetencionEnLaFuente = new FuncionNomi("RetencionEnLaFuente", "Retención en la fuente");
        /// <summary>
        /// The field is called _PorceNivelRiesgo, but formulas call it "PorceRiesgo". The
        /// constructor below registers it under that formula name.
        /// </summary>
        public static FuncionNomi _PorceNivelRiesgo = new FuncionNomi("PorceRiesgo", "Porcentaje nivel riesgo del cargo del contrato");
        /// <summary>
        /// TipoCotizante, TipoContrato and TipoVinculacion return classification codes, not
        /// amounts. Of the three, only the link type has its code letters spelled out in the
        /// description.
        /// </summary>
        public static FuncionNomi _TipoCotizante = new FuncionNomi("TipoCotizante", "Tipo cotizante");
        public static FuncionNomi _TipoContrato = new FuncionNomi("TipoContrato", "Tipo contrato");
        public static FuncionNomi _HorasItnomi = new FuncionNomi("HorasItnomi", "Horas aplicadas en itnomi");
        /// <summary>
        /// The field is _TipoVincula, but the formula name is "TipoVinculacion". The returned value
        /// is a one-letter code: T full time, P part time, S service contract, O work order, R
        /// others.
        /// </summary>
        public static FuncionNomi _TipoVincula = new FuncionNomi("TipoVinculacion", "Tipo vinculación del contrato. T Tiempo completo, P Tiempo parcial, S Prestacion serv., O Órden de trabajo, R Otros, etc...");
        /// <summary>
        /// Applies when vacations are paid in advance. The proportional accrued amount then feeds
        /// the social security bases for the period.
        /// </summary>
        public static FuncionNomi _ValorBaseVacaciones = new FuncionNomi("ValorBaseVacaciones", "Valor proporcional devengado de vacaciones para el periodo a liquidar, cuando las vacaciones son pagadas por adelantado, y esto afecta las bases para la seguridad social.");
        /// <summary>
        /// HorasVacaciones covers vacation hours already calculated in the period being liquidated.
        /// HorasVacacionesPagasEnDinero is the separate count for vacation paid in money instead of
        /// taken as time off.
        /// </summary>
        public static FuncionNomi _HorasVacaciones = new FuncionNomi("HorasVacaciones", "Horas vacaciones ya calculadas en el periodo que se está liquidando");
        public static FuncionNomi _HorasVacacionesPagasEnDinero = new FuncionNomi("HorasVacacionesPagasEnDinero", "Horas vacaciones pagas en dinero ya calculadas en el periodo que se está liquidando");
        /// <summary>
        /// Counting starts at the end date of the last vacation actually taken, not at the contract
        /// start.
        /// </summary>
        public static FuncionNomi _DiasLaboradosParaVacaciones = new FuncionNomi("DiasLaboradosParaVacaciones", "Dias laborados para liquidar vacaciones (Cuentan a partir de la fechaDocumento de terminación de las ultimas vacaciones disfrutadas)");
        /// <summary>
        /// DiasVacacionesPendientes counts days earned but not yet taken. DiasLaboradosSemestre
        /// feeds the half-year service premium. DiasLaboradosAno serves severance or its interest,
        /// per the descriptions.
        /// </summary>
        public static FuncionNomi _DiasVacacionesPendientes = new FuncionNomi("DiasVacacionesPendientes", "Dias de vacaciones pendientes por disfrutar.");
        public static FuncionNomi _DiasLaboradosSemestre = new FuncionNomi("DiasLaboradosSemestre", "Dias laborados en el semestre para liquidar la prima semestral de servicios.");
        public static FuncionNomi _DiasLaboradosAno = new FuncionNomi("DiasLaboradosAno", "Dias laborados en el año, puede ser para cesantias o intereses a las mismas.");
        /// <summary>
        /// The IngresoBase entries choose the base for a fixed or variable salary. For a variable
        /// salary they use either the last payment, the last payment for the premium, the last
        /// payment without transport allowance, or the average over the last year.
        /// IngresoBaseParaPrimaLiquidada is specific to paying the half-year premium.
        /// </summary>
        public static FuncionNomi _IngresoBaseParaPrimaLiquidada = new FuncionNomi("IngresoBaseParaPrimaLiquidada", "Calcular el ingreso o salario base para liquidar y pagar la prima de servicios semestral.");
        public static FuncionNomi _IngresoBaseFijoOVariableUltimoSueldo = new FuncionNomi("IngresoBaseFijoOVariableUltimoSueldo", "Calcular el ingreso o salario fijo o variable tomando el último pago si el sueldo es variable.");
        public static FuncionNomi _IngresoBaseFijoOVariableUltimoSueldoPrima = new FuncionNomi("IngresoBaseFijoOVariableUltimoSueldoPrima", "Calcular el ingreso o salario fijo o variable tomando el último pago si el sueldo es variable para prima.");
        public static FuncionNomi _IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans = new FuncionNomi("IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans", "Calcular el ingreso o salario fijo o variable tomando el último pago si el sueldo es variable sin auxilio de transporte.");
        /// <summary>
        /// The formula name contains "ñ" in "Año", so formulas must use that character to match.
        /// </summary>
        public static FuncionNomi _IngresoBaseFijoOVariablePromUltimoAño = new FuncionNomi("IngresoBaseFijoOVariablePromUltimoAño", "Calcular el ingreso o salario fijo o variable tomando el promedio del último año si el sueldo es variable.");
        /// <summary>
        /// Covers commissions already paid in the payroll month and excludes the document being
        /// liquidated. This avoids counting the current run twice when it is added on top.
        /// </summary>
        public static FuncionNomi _ComisionesMensualesLiquidadas = new FuncionNomi("ComisionesMensualesLiquidadas", "Traer las comisiones ya pagadas en el mes del periodo de nómina. No incluye el documento actual");
        /// <summary>
        /// Looks in the current period when commissions are set to be paid in the same month.
        /// Otherwise it reads the previous period from the resulcomi table.
        /// </summary>
        public static FuncionNomi _ComisionesPorPagar = new FuncionNomi("ComisionesPorPagar", "Comisiones calculadas por el sistema para pagar en el periodo. Si está establecido pagar comisiones el mismo mes, las busca en el periodo actual, de lo contrario las busca en el periodo pasado en la tabla resulcomi");
        /// <summary>
        /// VrComisiones is the commission value in the current liquidation, the part that
        /// ComisionesMensualesLiquidadas leaves out. For example, 300,000 already paid this month
        /// plus 200,000 in this run gives a month total of 500,000.
        /// </summary>
        public static FuncionNomi _VrComisiones = new FuncionNomi("VrComisiones", "Valor comisiones en la liquidación actual");
        public static FuncionNomi _BonificacionesPorPagar = new FuncionNomi("BonificacionesPorPagar", "Liquidar bonificaciones por pagar en el la liquidación actual.");
        /// <summary>
        /// ValorIncapacidades covers every sick-leave value recorded in the current liquidation.
        /// ValorIncapacidad is limited to the concept being computed, so a formula inside one
        /// sick-leave concept that wants only its own share uses the singular.
        /// </summary>
        public static FuncionNomi _ValorIncapacidades = new FuncionNomi("ValorIncapacidades", "Valor incapacidades registradas en la liquidación actual");
        public static FuncionNomi _ValorIncapacidad = new FuncionNomi("ValorIncapacidad", "Valor incapacidad en el concepto actual de la liquidación actual");
        /// <summary>
        /// The field is _AplicarRedondeosEspeciales, but formulas call it
        /// "AplicarRedondeoGeneralEnConceptosDeNomina". Both names must stay in step with the
        /// constructor registration.
        /// </summary>
        public static FuncionNomi _AplicarRedondeosEspeciales = new FuncionNomi("AplicarRedondeoGeneralEnConceptosDeNomina", "Aplicar redondeos especiales de ley a los conceptos parafiscales y prestacionales.");
        public static FuncionNomi _SubTipoDocumento = new FuncionNomi("SubTipoDocumento", "Sub tipo de documento a liquidar");
        /// <summary>
        /// Only hires and terminations change this value; sick leave does not. That keeps the
        /// benefits base stable across absences.
        /// </summary>
        public static FuncionNomi _AuxilioTransporteBasePrestaciones = new FuncionNomi("AuxilioTransporteBasePrestaciones", "Auxilio de transporte para base en prestaciones, no lo afectan las incapacidades, solo los ingresos o retiros de empleados");
        /// <summary>
        /// Unlike AuxilioTransporteBasePrestaciones above, this entry's description says nothing
        /// about absences. Do not assume sick leave leaves it unchanged.
        /// </summary>
        public static FuncionNomi _AuxilioTransporteBase = new FuncionNomi("AuxilioTransporteBase", "Auxilio de transporte base");
        /// <summary>
        /// Both values accumulate over a whole month. On a payroll with several periods in the
        /// month, they can therefore include earlier periods of that month, not only the current
        /// one.
        /// </summary>
        public static FuncionNomi _SalarioAcumuladoMes = new FuncionNomi("SalarioAcumuladoMes", "Salario acumulado por el periodo de un mes");
        public static FuncionNomi _FactorPrestacionalAcumuladoMes = new FuncionNomi("FactorPrestacionalAcumuladoMes", "Factor Prestacional acumulado por el periodo de un mes");
        /// <summary>
        /// DiasCesantias, DiasPrima and DiasVacaciones pair by name with the money entries
        /// VrCesantias, VrPrima and VrVacaciones further down. Each of those money entries also has
        /// a VrBase entry.
        /// </summary>
        public static FuncionNomi _DiasCesantias = new FuncionNomi("DiasCesantias", "Dias Cesantias");
        public static FuncionNomi _DiasPrima = new FuncionNomi("DiasPrima", "Dias Prima");
        public static FuncionNomi _DiasVacaciones = new FuncionNomi("DiasVacaciones", "Dias vacaciones");
        /// <summary>
        /// HorasVacacionesCumplidas counts the hours the employee is entitled to.
        /// HorasVacacionesDisfrutadas counts the hours already taken. A formula can subtract one
        /// from the other to get what remains: for instance, 120 earned less 80 taken leaves 40.
        /// </summary>
        public static FuncionNomi _HorasVacacionesCumplidas = new FuncionNomi("HorasVacacionesCumplidas", "Horas vacaciones Cumplidas - a que tiene derecho  ");
        /// <summary>
        /// Counts from the contract start date up to the document date or the contract end,
        /// whichever applies.
        /// </summary>
        public static FuncionNomi _HorasVacacionesDisfrutadas = new FuncionNomi("HorasVacacionesDisfrutadas", "Horas vacaciones disfrutadas - Desde la fechaDocumento de inicio de contrato hasta la fechaDocumento o fin del contrato");
        public static FuncionNomi _DiasHabilesVacacionesDisfrutadasUltimoAno = new FuncionNomi("DiasHabilesVacacionesDisfrutadasUltimoAno", "Dias vacaciones hábiles de vacaciones disfrutadas - Último año");
        /// <summary>
        /// HorasHabilesVacacionesDisfrutadas counts working hours within a vacation already taken.
        /// DiasHabilesVacacionesDisfrutadasUltimoAno counts working days over the last year. They
        /// differ in both unit and window.
        /// </summary>
        public static FuncionNomi _HorasHabilesVacacionesDisfrutadas = new FuncionNomi("HorasHabilesVacacionesDisfrutadas", "Horas vacaciones Hábiles - dentro de unas vacaciones disfrutadas");
        public static FuncionNomi _CantidadHorasLaboradasRadicadas = new FuncionNomi("CantidadHorasLaboradasRadicadas", "Horas laboradas radicadas");
        /// <summary>
        /// The three vacation values are separate entries: VrVacaciones, the amount liquidated for
        /// vacation taken, and the amount paid in money. A formula can isolate one route without
        /// subtracting the others.
        /// </summary>
        public static FuncionNomi _VrVacaciones = new FuncionNomi("VrVacaciones", "Valor Vacaciones");
        public static FuncionNomi _VrVacacionesLiquidadasDisfrutadas = new FuncionNomi("VrVacacionesLiquidadasDisfrutadas", "Valor Vacaciones liquidadas disfrutadas");
        public static FuncionNomi _VrVacacionesPagasEnDinero = new FuncionNomi("VrVacacionesPagasEnDinero", "Vacaciones canceladas en dinero");
        public static FuncionNomi _VrCesantias = new FuncionNomi("VrCesantias", "Valor Cesantias");
        public static FuncionNomi _VrIntCesantias = new FuncionNomi("VrIntCesantias", "Valor Intereses as las cesantias");
        public static FuncionNomi _VrPrima = new FuncionNomi("VrPrima", "Valor Prima");
        /// <summary>
        /// VrBaseVacaciones and ValorBaseVacaciones, declared earlier, are different entries under
        /// different formula names. ValorBaseVacaciones is the accrual for vacation paid in
        /// advance.
        /// </summary>
        public static FuncionNomi _VrBaseVacaciones = new FuncionNomi("VrBaseVacaciones", "Valor Base Vacaciones");
        public static FuncionNomi _VrBaseCesantias = new FuncionNomi("VrBaseCesantias", "Valor Base Cesantias");
        public static FuncionNomi _VrBaseIntCesantias = new FuncionNomi("VrBaseIntCesantias", "Valor Base Intereses as las cesantias");
        public static FuncionNomi _VrBasePrima = new FuncionNomi("VrBasePrima", "Valor Base Prima");

        /// <summary>
        /// The formula name contains "ñ" ("valorConsolAñosAntVL"). Formulas must use that exact
        /// character to match.
        /// </summary>
        public static FuncionNomi _valorConsolAñosAntVL = new FuncionNomi("valorConsolAñosAntVL", "valor Consolidado Años Anteriores vacaciones");
        /// <summary>
        /// The provision entries use the suffixes VA for vacation, PR for the service premium, CE
        /// for severance and IC for interest on severance, per their descriptions. The suffix must
        /// be written exactly as shown, including the lowercase "valorprov" prefix.
        /// </summary>
        public static FuncionNomi _valorprovVA = new FuncionNomi("valorprovVA", "valor provisión vacaciones");
        public static FuncionNomi _valorprovPR = new FuncionNomi("valorprovPR", "valor provisión prima de servicios");
        public static FuncionNomi _valorprovCE = new FuncionNomi("valorprovCE", "valor provisión cesantías");
        public static FuncionNomi _valorprovIC = new FuncionNomi("valorprovIC", "valor provisión intereses ceseantías");

        public static FuncionNomi _Salfacprest = new FuncionNomi("Salfacprest", "Salario factor prestacional");
        public static FuncionNomi _AcumulaFondoSolidaridadPensional = new FuncionNomi("AcumulaFondoSolidaridadPensional", "Acumulado fondo solidaridad pensional");
        /// <summary>
        /// BeneficioNoSalarial is kept apart from salary entries. TipoLiquidacion and
        /// HayIngresoORetiro describe the run itself rather than an amount. HayIngresoORetiro marks
        /// a hire or termination.
        /// </summary>
        public static FuncionNomi _BeneficioNoSalarial = new FuncionNomi("BeneficioNoSalarial", "Beneficio NO Salarial");
        public static FuncionNomi _TipoLiquidacion = new FuncionNomi("TipoLiquidacion", "Tipo liquidación");
        public static FuncionNomi _HayIngresoORetiro = new FuncionNomi("HayIngresoORetiro", "Hay Ingreso o Retiro Empleado");

        /// <summary>
        /// Severance consolidated from previous years and its interest, together with
        /// valorConsolAñosAntVL for vacation, carry balances from earlier years into the current
        /// liquidation.
        /// </summary>
        public static FuncionNomi _CesantiasConsolidadasAnosAnteriores = new FuncionNomi("CesantiasConsolidadasAnosAnteriores", "Cesantias consolidadas años anteriores");
        /// <summary>
        /// Per its description, this is a company-wide count of current contracts, not a
        /// per-employee value.
        /// </summary>
        public static FuncionNomi _CantidadContratosVigentes = new FuncionNomi("CantidadContratosVigentes", "Cantidad contratos vigentes en la empresa");
        public static FuncionNomi _InteresesCesantiasConsolidadasAnosAnteriores = new FuncionNomi("InteresesCesantiasConsolidadasAnosAnteriores", "Intereses cesantias consolidadas años anteriores");
        
        /// <summary>
        /// When this applies, the concept calculates only its time and its liquidation bases, per
        /// the description, without producing its value.
        /// </summary>
        public static FuncionNomi _SoloTiempo = new FuncionNomi("SoloTiempo", "Liquidar solo tiempo y bases de liquidación de un concepto de nómina");
        /// <summary>
        /// Returns 0 when the concept was added as a fixed concept and 1 when it came in as a
        /// novelty.
        /// </summary>
        public static FuncionNomi _EsNovedad = new FuncionNomi("EsNovedad", "Obtiene cómo se agregó el concepto de nómina, 0: concepto fijo, 1: Novedad ");

        /// <summary>
        /// These four are settings a formula reads to decide how contributions behave during sick
        /// leave and unpaid leave. Of the two pension entries, one asks whether to use the full
        /// rate during unpaid leave. The other asks whether to pay the employer's pension share at
        /// all during such leave.
        /// </summary>
        public static FuncionNomi _CotizarDiasDeIncapacidadConEl100DelSalario = new FuncionNomi("CotizarDiasDeIncapacidadConEl100DelSalario", "Cotizar dias de incapacidades con el 100% del Salario");
        public static FuncionNomi _RealizarAportesParafiscalesEnDiasDeIncapacidad = new FuncionNomi("RealizarAportesParafiscalesEnDiasDeIncapacidad", "Realizar el pago de aportes parafiscales en los dias de incapacidades");
        public static FuncionNomi _LiquidarATarifaPlenaPensionXLicenciaNoRemunerada = new FuncionNomi("LiquidarATarifaPlenaPensionXLicenciaNoRemunerada", "Liquidar a tarifa plena pensión por licencia No remunerada");
        public static FuncionNomi _LiquidarPensionEnLicenciasNoRemuneradas = new FuncionNomi("LiquidarPensionEnLicenciasNoRemuneradas", "Liquidar pensión del empleador en licencias no remuneradas");
        /// <summary>
        /// The three EsConcepto entries describe the concept being computed: whether it depends on
        /// a parent concept, whether it is itself vacation paid in money, and whether its parent
        /// is. BasePadre, at the end of the list, gives the parent's base to a dependent concept.
        /// </summary>
        public static FuncionNomi _EsConceptoDependienteDeOtro = new FuncionNomi("EsConceptoDependienteDeOtro", "Este concepto depende de otro concepto Padre");
        public static FuncionNomi _EsConceptoVacacionesPagasEnDinero = new FuncionNomi("EsConceptoVacacionesPagasEnDinero", "Este concepto es de clase vacaciones pagas en dinero");
        public static FuncionNomi _EsConceptoDependienteDeVacacionesPagasEnDinero = new FuncionNomi("EsConceptoDependienteDeVacacionesPagasEnDinero", "Este concepto es dependiente de otro que es de vacaciones pagas en dinero");
        /// <summary>
        /// HorasTurnoLaboral is the shift length worked in a periodic liquidation. HorasMesLaboral
        /// is the monthly hours agreed in the contract, the divisor that ValorHoraOrdinaria's
        /// description calls HorasPactadas. DiasMesLaboral is the day count of the working month.
        /// </summary>
        public static FuncionNomi _HorasTurnoLaboral = new FuncionNomi("HorasTurnoLaboral", "Horas turno laboral en la liquidación periódica de nómina");
        public static FuncionNomi _HorasMesLaboral = new FuncionNomi("HorasMesLaboral", "Horas laborales mensuales acordadas en el contrato de trabajo de acuerdo a la Ley estatal vigente");
        public static FuncionNomi _DiasMesLaboral = new FuncionNomi("DiasMesLaboral", "Dias mes laboral en la liquidación periódica de nómina");
        /// <summary>
        /// Paid hours can exceed worked hours. For example, a 7-hour shift paid as 8 gives
        /// HorasTurnoLaboral = 7 and HorasTurnoLaboralAPagar = 8.
        /// </summary>
        public static FuncionNomi _HorasTurnoLaboralAPagar = new FuncionNomi("HorasTurnoLaboralAPagar", "Horas laborales diarias a pagar en la liquidación periódica de nómina, se puede dar el caso que se trabajen 7 horas y se paguen como si fueran 8");
        /// <summary>
        /// Per the description, this covers unpaid leave, suspension and unpaid commission
        /// together, and only for the current voucher. ValorLicenciaNoRemunerada on the next line
        /// is the money value for the same absences.
        /// </summary>
        public static FuncionNomi _HorasLicenciaNoRemunerada = new FuncionNomi("HorasLicenciaNoRemunerada", "Horas licencia, suspensión o comisión NO remunerada del comprobante actual");
        public static FuncionNomi _ValorLicenciaNoRemunerada = new FuncionNomi("ValorLicenciaNoRemunerada", "Valor licencia, suspensión o comisión NO remunerada del comprobante actual");
        /// <summary>
        /// Unlike most fields, these two are named without the leading underscore, and the static
        /// constructor adds them by these field names. Read together, if the first returned 15 and
        /// the second 360, an employee would earn 15 vacation days for each 360 days worked.
        /// </summary>
        public static FuncionNomi DiasVacacionesReconocidosPorCadaPeriodoLaborado = new FuncionNomi("DiasVacacionesReconocidosPorCadaPeriodoLaborado", "Dias de vacaciones reconocidos por cada nuevo periodo laborado");
        public static FuncionNomi PeriodoEnDiasNecesarioParaAdquirirNuevasVacaciones = new FuncionNomi("PeriodoEnDiasNecesarioParaAdquirirNuevasVacaciones", "Periodo que debe laborar el empleado para acumular nuevas vacaciones");

        /// <summary>
        /// This field is also named without the underscore and is added directly. It tells a
        /// formula whether another identical concept, dependent on a novelty, is already in the
        /// current liquidation.
        /// </summary>
        public static FuncionNomi ExisteOtroConceptoIgualDependienteDeUnaNovedadEnLiqActual = new FuncionNomi("ExisteOtroConceptoIgualDependienteDeUnaNovedadEnLiqActual", "Existen conceptos dependientes de otros en la liquidación actual");
        /// <summary>
        /// Tells a formula that the concept is set up as a dependent in the concept table but was
        /// not added to the current liquidation. The formula can then treat the dependent's share
        /// as absent.
        /// </summary>
        public static FuncionNomi EsteConceptoTambienExisteComoDependienteEnElSistemaPeroNoFueAgregadoAEstaLiquidacion = new FuncionNomi("EsteConceptoTambienExisteComoDependienteEnElSistemaPeroNoFueAgregadoAEstaLiquidacion", "Este concepto también existe como dependiente en el sistema en la tabla de conceptos de nómina, tal concepto no fue agregado en ésta liquidación");

        public static FuncionNomi _HorasLicenciaRemunerada = new FuncionNomi("HorasLicenciaRemunerada", "Horas licencia remunerada");
        public static FuncionNomi _HorasLicenciaMaternidad = new FuncionNomi("HorasLicenciaMaternidad", "Horas licencia maternidad");
        /// <summary>
        /// A setting that tells a formula whether to average by days. DiasLaboradosContrato counts
        /// over the whole contract, while DiasLaboradosBaseParaConcepto is the day base for the
        /// concept being calculated.
        /// </summary>
        public static FuncionNomi _PromediarPorDias = new FuncionNomi("PromediarPorDias", "Promediar por dias");
        public static FuncionNomi _DiasLaboradosContrato = new FuncionNomi("DiasLaboradosContrato", "Dias laborados totales durante el contrato");
        public static FuncionNomi _DiasLaboradosBaseParaConcepto = new FuncionNomi("DiasLaboradosBaseParaConcepto", "Dias laborados base para calcular concepto");
        /// <summary>
        /// Bases 1 to 5 pair with Sumatoria1–5 and ValorPromedio1–5 by number. Each index refers to
        /// the same "Devengos" group set in the payroll parameters.
        /// </summary>
        public static FuncionNomi _ValorDevengadoBase1 = new FuncionNomi("ValorDevengadoBase1", "Valor devengado para base 1");
        public static FuncionNomi _ValorDevengadoBase2 = new FuncionNomi("ValorDevengadoBase2", "Valor devengado para base 2");
        public static FuncionNomi _ValorDevengadoBase3 = new FuncionNomi("ValorDevengadoBase3", "Valor devengado para base 3");
        public static FuncionNomi _ValorDevengadoBase4 = new FuncionNomi("ValorDevengadoBase4", "Valor devengado para base 4");
        public static FuncionNomi _ValorDevengadoBase5 = new FuncionNomi("ValorDevengadoBase5", "Valor devengado para base 5");
        /// <summary>
        /// The Sumatoria descriptions give only their number. The link to a Devengos group is
        /// stated only in the ValorPromedio descriptions.
        /// </summary>
        public static FuncionNomi _Sumatoria1 = new FuncionNomi("Sumatoria1", "Sumatoria 1");
        public static FuncionNomi _Sumatoria2 = new FuncionNomi("Sumatoria2", "Sumatoria 2");
        public static FuncionNomi _Sumatoria3 = new FuncionNomi("Sumatoria3", "Sumatoria 3");
        public static FuncionNomi _Sumatoria4 = new FuncionNomi("Sumatoria4", "Sumatoria 4");
        public static FuncionNomi _Sumatoria5 = new FuncionNomi("Sumatoria5", "Sumatoria 5");
        public static FuncionNomi _ValorPromedio1 = new FuncionNomi("ValorPromedio1", "Valor promedio 1 (de acuerdo a parámetros de nómina: Devengos 1)");
        public static FuncionNomi _ValorPromedio2 = new FuncionNomi("ValorPromedio2", "Valor promedio 2 (de acuerdo a parámetros de nómina: Devengos 2)");
        public static FuncionNomi _ValorPromedio3 = new FuncionNomi("ValorPromedio3", "Valor promedio 3 (de acuerdo a parámetros de nómina: Devengos 3)");
        public static FuncionNomi _ValorPromedio4 = new FuncionNomi("ValorPromedio4", "Valor promedio 4 (de acuerdo a parámetros de nómina: Devengos 4)");
        public static FuncionNomi _ValorPromedio5 = new FuncionNomi("ValorPromedio5", "Valor promedio 5 (de acuerdo a parámetros de nómina: Devengos 5)");
        /// <summary>
        /// Returns the current value of the concept being computed, so a formula can use its own
        /// running value.
        /// </summary>
        public static FuncionNomi _ValorEsteConcepto = new FuncionNomi("ValorEsteConcepto", "Valor actual de este concepto");

        /// <summary>
        /// For example, an average of 2,100,000 against a contract basic of 2,300,000 yields
        /// 2,300,000.
        /// </summary>
        public static FuncionNomi _TomarElMayorValorEntrePromedioYBasicoDelContrato = new FuncionNomi("TomarElMayorValorEntrePromedioYBasicoDelContrato", "Tomar el mayor valor entre el promedio y el salario básico mensual del contrato");
        /// <summary>
        /// The two apprentice entries apply the configured percentage of the basic salary. The
        /// productive stage and the teaching stage each have their own percentage.
        /// </summary>
        public static FuncionNomi _SueldoPorcenPasantesEtapaProductiva = new FuncionNomi("SueldoPorcenPasantesEtapaProductiva", "Liquidar sueldo básico al % establecido de pasantes en etapa productiva");
        public static FuncionNomi _SueldoPorcenPasantesEtapaLectiva = new FuncionNomi("SueldoPorcenPasantesEtapaLectiva", "Liquidar sueldo básico al % establecido para pasantes en etapa lectiva o de aprendizaje");
        /// <summary>
        /// Excludes the current document, like ComisionesMensualesLiquidadas. Add the current run's
        /// sick-leave value separately when a monthly total is needed.
        /// </summary>
        public static FuncionNomi _ValorAcmululadoIncapacidadesMes = new FuncionNomi("ValorAcmululadoIncapacidadesMes", "Valor acumulado de las incapacidades del mes, excluye el documento actual");
        /// <summary>
        /// Returns 0 to calculate in every period, 1 only in the first period of the month, and 2
        /// only in the second.
        /// </summary>
        public static FuncionNomi _Cada = new FuncionNomi("Cada", "Establece Cada cuanto o en que periodo de liquidación se calcula un concepto dentro del mes: 0 En cada periodo, 1: en el primer periodo, 2: En el segundo periodo");
        /// <summary>
        /// The transport allowance is added only when it applies to the employee. Otherwise the
        /// value equals the basic salary alone.
        /// </summary>
        public static FuncionNomi _SalarioBasicoMasAuxilioTransporteAplica = new FuncionNomi("SalarioBasicoMasAuxilioTransporteAplica", "Salario básico del empleado más el auxilio de transporte, siempre y cuando aplique");
        /// <summary>
        /// There are three indemnity entries: one for indefinite-term contracts, one for fixed-term
        /// contracts, and ValorIndemnizacionContrato, whose description is not tied to either term.
        /// </summary>
        public static FuncionNomi _ValorIndemnizacionContratoTerminoIndefinido = new FuncionNomi("ValorIndemnizacionContratoTerminoIndefinido", "Valor indemnización en contratos a termino indefinido");
        public static FuncionNomi _ValorIndemnizacionContratoTerminoFijo = new FuncionNomi("ValorIndemnizacionContratoTerminoFijo", "Valor indemnización en contratos a termino fijo");
        public static FuncionNomi _ValorIndemnizacionContrato = new FuncionNomi("ValorIndemnizacionContrato", "Valor indemnización contrato");
        /// <summary>
        /// Income from the employment relationship (Laborales) and income outside it (NoLaborales)
        /// each come in two windows: the current payroll only, or all payrolls of the current month
        /// (MesActual).
        /// </summary>
        public static FuncionNomi _ValorOtrosIngresosLaborales = new FuncionNomi("ValorOtrosIngresosLaborales", "Valor otros ingresos originados en la relación laboral nómina actual");
        public static FuncionNomi _ValorOtrosIngresosLaboralesMesActual = new FuncionNomi("ValorOtrosIngresosLaboralesMesActual", "Valor otros ingresos originados en la relación laboral nóminas mes actual");
        public static FuncionNomi _ValorOtrosIngresosNoLaborales = new FuncionNomi("ValorOtrosIngresosNoLaborales", "Valor otros ingresos No originados en la relación laboral nómina actual");
        public static FuncionNomi _ValorOtrosIngresosNoLaboralesMesActual = new FuncionNomi("ValorOtrosIngresosNoLaboralesMesActual", "Valor otros ingresos No originados en la relación laboral nóminas mes actual");
        /// <summary>
        /// Tells a formula whether commissions were already paid in the first fortnight, so a
        /// second-fortnight run can avoid paying them again.
        /// </summary>
        public static FuncionNomi _YaSePagaronComisionesEnPrimeraQuincena = new FuncionNomi("YaSePagaronComisionesEnPrimeraQuincena", "Indica si ya se han cancelado las comisiones en la primera quincena del mes");

        /// <summary>
        /// These four read the previous month's IBC and total percentages for pension and health.
        /// The names pair by subject: IBCPensionMesAnterior goes with
        /// PorcentajeTotalPensionMesAnterior, and IBCSaludMesAnterior with
        /// PorcentajeTotalSaludMesAnterior.
        /// </summary>
        public static FuncionNomi _IBCPensionMesAnterior = new FuncionNomi("IBCPensionMesAnterior", "IBC mes anterior pensión");
        public static FuncionNomi _IBCSaludMesAnterior = new FuncionNomi("IBCSaludMesAnterior", "IBC mes anterior salud");
        public static FuncionNomi _PorcentajeTotalSaludMesAnterior = new FuncionNomi("PorcentajeTotalSaludMesAnterior", "Porcentaje total salud pagada mes anterior mes anterior");
        public static FuncionNomi _PorcentajeTotalPensionMesAnterior = new FuncionNomi("PorcentajeTotalPensionMesAnterior", "Porcentaje total pensión pagada mes anterior mes anterior");

        /// <summary>
        /// The "MesesDados" groups come in three sets: CE for severance, VA for vacations and PR
        /// for premiums. Each set counts back the number of months the user gives, up to the
        /// document date.
        /// </summary>
        public static FuncionNomi _DiasLaboradosDesdeMesesDadosCE = new FuncionNomi("DiasLaboradosDesdeMesesDadosCE", "Días netos de los meses atras dados por el usuario, hasta la fechaDocumento, Cesantías");
        /// <summary>
        /// Each MesesDados set has five entries: net days worked, the value of those days, days of
        /// sick leave and paid leave, their value, and days of unpaid leave and suspension. The
        /// month count comes from the user.
        /// </summary>
        public static FuncionNomi _ValorDiasLaboradosDesdeMesesDadosCE = new FuncionNomi("ValorDiasLaboradosDesdeMesesDadosCE", "Valor dias laborados en de los meses atras dados por el usuario, hasta la fechaDocumento, Cesantías");
        public static FuncionNomi _DiasIncapacidadesYLicRemDesdeMesesDadosCE = new FuncionNomi("DiasIncapacidadesYLicRemDesdeMesesDadosCE", "Días incapacidades y licencias de ausencias, maternidad o paternidad remuneradas de los meses atras dados por el usuario, hasta la fechaDocumento, Cesantías");
        public static FuncionNomi _ValorIncapacidadesYLicRemDesdeMesesDadosCE = new FuncionNomi("ValorIncapacidadesYLicRemDesdeMesesDadosCE", "Valor días incapacidades y licencias de ausencias, maternidad o paternidad remuneradas de los meses atras dados por el usuario, hasta la fechaDocumento, Cesantías");
        public static FuncionNomi _DiasLicNoRemunYSuspensionDesdeMesesDadosCE = new FuncionNomi("DiasLicNoRemunYSuspensionDesdeMesesDadosCE", "Días licencias no remuneradas y suspensiones desde meses dados hasta la fechaDocumento, Cesantías");

        /// <summary>
        /// The vacation set follows the same shape as the severance set. Its value entry for sick
        /// leave and paid leave is named ValorDiasIncapacidadesYLicRemDesdeMesesDadosVA, with
        /// "Dias" after "Valor", unlike the CE and PR names.
        /// </summary>
        public static FuncionNomi _DiasLaboradosDesdeMesesDadosVA = new FuncionNomi("DiasLaboradosDesdeMesesDadosVA", "Días laborados de los meses atras dados por el usuario, hasta la fechaDocumento, Vacaciones");
        public static FuncionNomi _ValorDiasLaboradosDesdeMesesDadosVA = new FuncionNomi("ValorDiasLaboradosDesdeMesesDadosVA", "Valor días netos de los meses atras dados por el usuario, hasta la fechaDocumento, Vacaciones");
        public static FuncionNomi _DiasIncapacidadesYLicRemDesdeMesesDadosVA = new FuncionNomi("DiasIncapacidadesYLicRemDesdeMesesDadosVA", "Días incapacidades y licencias de ausencias, maternidad o paternidad remuneradas de los meses atras dados por el usuario, hasta la fechaDocumento, Vacaciones");
        public static FuncionNomi _ValorDiasIncapacidadesYLicRemDesdeMesesDadosVA = new FuncionNomi("ValorDiasIncapacidadesYLicRemDesdeMesesDadosVA", "Días incapacidades y licencias de ausencias, maternidad o paternidad remuneradas de los meses atras dados por el usuario, hasta la fechaDocumento, Vacaciones");
        public static FuncionNomi _DiasLicNoRemunYSuspensionDesdeMesesDadosVA = new FuncionNomi("DiasLicNoRemunYSuspensionDesdeMesesDadosVA", "Días licencias no remuneradas y suspensiones desde meses dados hasta la fechaDocumento, Vacaciones");

        /// <summary>
        /// The premium set mirrors the severance set in naming. Its value entry for sick leave and
        /// paid leave is ValorIncapacidadesYLicRemDesdeMesesDadosPR, without "Dias".
        /// </summary>
        public static FuncionNomi _DiasLaboradosDesdeMesesDadosPR = new FuncionNomi("DiasLaboradosDesdeMesesDadosPR", "Días netos de los meses atras dados por el usuario, hasta la fechaDocumento, Primas");
        public static FuncionNomi _ValorDiasLaboradosDesdeMesesDadosPR = new FuncionNomi("ValorDiasLaboradosDesdeMesesDadosPR", "Días netos de los meses atras dados por el usuario, hasta la fechaDocumento, Primas");
        public static FuncionNomi _DiasIncapacidadesYLicRemDesdeMesesDadosPR = new FuncionNomi("DiasIncapacidadesYLicRemDesdeMesesDadosPR", "Días incapacidades y licencias de ausencias, maternidad o paternidad remuneradas de los meses atras dados por el usuario, hasta la fechaDocumento, Primas");
        public static FuncionNomi _ValorIncapacidadesYLicRemDesdeMesesDadosPR = new FuncionNomi("ValorIncapacidadesYLicRemDesdeMesesDadosPR", "Días incapacidades y licencias de ausencias, maternidad o paternidad remuneradas de los meses atras dados por el usuario, hasta la fechaDocumento, Primas");
        public static FuncionNomi _DiasLicNoRemunYSuspensionDesdeMesesDadosPR = new FuncionNomi("DiasLicNoRemunYSuspensionDesdeMesesDadosPR", "Días licencias no remuneradas y suspensiones desde meses dados hasta la fechaDocumento, Primas");

        /// <summary>
        /// A setting that decides whether the average model, basic salary plus average variable
        /// salary, applies.
        /// </summary>
        public static FuncionNomi _ModeloPromedioSalBasicoMasPromSalVariable = new FuncionNomi("ModeloPromedioSalBasicoMasPromSalVariable", "Aplicar o no el modelo de promedio del salario básico más el valor promedio del salario variable");

        public static FuncionNomi _SalarioBasicoContrato = new FuncionNomi("SalarioBasicoContrato", "Salario básico pactado en el contrato");

        /// <summary>
        /// Gives a dependent concept the base of its parent. It matters together with
        /// EsConceptoDependienteDeOtro.
        /// </summary>
        public static FuncionNomi _BasePadre = new FuncionNomi("BasePadre", "Base padre del concepto actual");

        /// <summary>
        /// Builds the shared collection once, when the type is first used. Only the entries added
        /// here are registered. A new field above does nothing for formulas until it is also added
        /// below.
        /// </summary>
        static FuncionNomi()
        {
            // Each Add passes one entry. Most arguments are members named like the fields without
            // the underscore, declared elsewhere in the partial class. The exceptions pass the
            // fields directly.
            Coleccion.Add(AcumulaFondoSolidaridadPensional);
            Coleccion.Add(AplicarRedondeosEspeciales);
            Coleccion.Add(AuxilioTransporteBasePrestaciones);
            Coleccion.Add(AuxilioTransporteBase);
            Coleccion.Add(BeneficioNoSalarial);
            Coleccion.Add(BonificacionesPorPagar);
            Coleccion.Add(ComisionesMensualesLiquidadas);
            Coleccion.Add(ComisionesPorPagar);
            Coleccion.Add(CantidadContratosVigentes);
            Coleccion.Add(CesantiasConsolidadasAnosAnteriores);
            Coleccion.Add(CotizarDiasDeIncapacidadConEl100DelSalario);
            Coleccion.Add(DiasLaborados);
            Coleccion.Add(DiasPrimaPagasAno);
            Coleccion.Add(DiasLaboradosMes);
            Coleccion.Add(DiasNoLaborados);
            Coleccion.Add(DiasNoLaboradosMes);
            Coleccion.Add(DiasIncEnfermedadGeneralEmpresa);
            Coleccion.Add(DiasIncEnfGeneralEPS);
            Coleccion.Add(DiasIncEnfProfesionalArp);
            Coleccion.Add(DiasIncEnfProfesionalEmpresa);
            Coleccion.Add(DiasIncLicenciaMaternidad);
            Coleccion.Add(DiasIncProrrogaEnfGeneralEmpresa);
            Coleccion.Add(DiasIncProrrogaEnfGeneralEPS);
            Coleccion.Add(DiasIncapacidades);
            Coleccion.Add(DiasLaboradosParaVacaciones);
            Coleccion.Add(DiasVacacionesPendientes);
            Coleccion.Add(DiasLaboradosSemestre);
            Coleccion.Add(DiasLaboradosAno);
            Coleccion.Add(DiasCesantias);
            Coleccion.Add(DiasPrima);
            Coleccion.Add(DiasVacaciones);
            Coleccion.Add(DiasIncapacidad);
            Coleccion.Add(DiasNovedad);
            Coleccion.Add(DiasConcepto);
            Coleccion.Add(DiasHabilesVacacionesDisfrutadasUltimoAno);
            // DiasVacacionesReconocidosPorCadaPeriodoLaborado is declared without an underscore,
            // so this Add passes the field itself. Its companion
            // PeriodoEnDiasNecesarioParaAdquirirNuevasVacaciones is added further down among the P
            // entries.
            Coleccion.Add(DiasVacacionesReconocidosPorCadaPeriodoLaborado);
            Coleccion.Add(DiasLaboradosContrato);
            Coleccion.Add(DiasLaboradosBaseParaConcepto);
            Coleccion.Add(Embargos);
            Coleccion.Add(EsSalarioVariable);
            Coleccion.Add(EsNovedad);
            Coleccion.Add(EsConceptoDependienteDeOtro);
            Coleccion.Add(EsConceptoVacacionesPagasEnDinero);
            Coleccion.Add(EsConceptoDependienteDeVacacionesPagasEnDinero);
            // Both dependency entries here are fields declared without an underscore and are
            // passed directly.
            Coleccion.Add(ExisteOtroConceptoIgualDependienteDeUnaNovedadEnLiqActual);
            Coleccion.Add(EsteConceptoTambienExisteComoDependienteEnElSistemaPeroNoFueAgregadoAEstaLiquidacion);
            Coleccion.Add(FactorPrestacionalAcumuladoMes);
            Coleccion.Add(HorasLaboradas);
            Coleccion.Add(HorasLaboradasMes);
            Coleccion.Add(HorasExtra);
            Coleccion.Add(HorasExtraMensual);
            Coleccion.Add(HorasNoLaboradas);
            Coleccion.Add(HorasNoLaboradasMes);
            Coleccion.Add(HorasNoLaboradasSoloPorIncapacidad);
            Coleccion.Add(HorasVacaciones);
            Coleccion.Add(HorasVacacionesPagasEnDinero);
            Coleccion.Add(HorasIncEnfermedadGeneral);
            // This passes the field _HorasIncEnfermedadGeneralEmpresa itself, unlike the
            // neighbouring adds, which go through members without the underscore.
            Coleccion.Add(_HorasIncEnfermedadGeneralEmpresa);
            Coleccion.Add(HorasIncEnfGeneralEPS);
            Coleccion.Add(HorasIncEnfProfesionalArp);
            Coleccion.Add(HorasIncEnfProfesionalEmpresa);
            Coleccion.Add(HorasIncLicenciaMaternidad);
            Coleccion.Add(HorasIncProrrogaEnfGeneralEmpresa);
            Coleccion.Add(HorasIncProrrogaEnfGeneralEPS);
            Coleccion.Add(HorasIncapacidades);
            Coleccion.Add(HorasIncapacidad);
            Coleccion.Add(HorasNovedad);
            Coleccion.Add(HorasConcepto);
            Coleccion.Add(HorasVacacionesCumplidas);
            Coleccion.Add(HorasVacacionesDisfrutadas);
            Coleccion.Add(HorasHabilesVacacionesDisfrutadas);
            // Passed as the field _CantidadHorasLaboradasRadicadas itself, with the underscore.
            Coleccion.Add(_CantidadHorasLaboradasRadicadas);
            Coleccion.Add(HorasItnomi);
            Coleccion.Add(HorasLicenciaNoRemunerada);
            Coleccion.Add(HorasLicenciaRemunerada);
            Coleccion.Add(HorasLicenciaMaternidad);
            Coleccion.Add(HorasPeriocidad);
            Coleccion.Add(HorasNovedades);
            Coleccion.Add(HayIngresoORetiro);
            Coleccion.Add(HorasTurnoLaboral);
            Coleccion.Add(HorasMesLaboral);
            // DiasMesLaboral sits among the Horas adds next to its shift and month companions, out
            // of alphabetical order.
            Coleccion.Add(DiasMesLaboral);
            Coleccion.Add(HorasTurnoLaboralAPagar);
            Coleccion.Add(IngresoBaseParaPrimaLiquidada);
            Coleccion.Add(IngresoBaseFijoOVariablePromUltimoAño);
            Coleccion.Add(IngresoBaseFijoOVariableUltimoSueldo);
            Coleccion.Add(IngresoBaseFijoOVariableUltimoSueldoPrima);
            Coleccion.Add(IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans);
            Coleccion.Add(InteresesCesantiasConsolidadasAnosAnteriores);
            Coleccion.Add(LicenciaMaternidadValor);
            Coleccion.Add(LicenciaRemuneradaValor);
            Coleccion.Add(Libranzas);
            Coleccion.Add(LiquidarATarifaPlenaPensionXLicenciaNoRemunerada);
            Coleccion.Add(LiquidarPensionEnLicenciasNoRemuneradas);
            Coleccion.Add(PromedioSalarioVariable);
            Coleccion.Add(PromedioSalarioVariableSinAuxTrans);
            // The two Prima averages are passed as the underscore fields themselves. Their
            // non-Prima siblings on the two lines above go through members without the underscore.
            Coleccion.Add(_PromedioSalarioVariablePrima);
            Coleccion.Add(_PromedioSalarioVariableSinAuxTransPrima);
            Coleccion.Add(Prestamos);
            Coleccion.Add(PrestamosEmpleadoDC);
            Coleccion.Add(PrestamoEducativo);
            // Registers the risk-level entry declared above as _PorceNivelRiesgo with formula name
            // "PorceRiesgo".
            Coleccion.Add(PorceRiesgo);
            // The companion of DiasVacacionesReconocidosPorCadaPeriodoLaborado, also a field
            // without an underscore, passed directly.
            Coleccion.Add(PeriodoEnDiasNecesarioParaAdquirirNuevasVacaciones);
            Coleccion.Add(PromediarPorDias);
            Coleccion.Add(RetencionEnLaFuente);
            Coleccion.Add(RealizarAportesParafiscalesEnDiasDeIncapacidad);
            Coleccion.Add(SalarioBasico);
            Coleccion.Add(Salario);
            Coleccion.Add(SalarioBasicoPeriodo);
            Coleccion.Add(SubTipoDocumento);
            Coleccion.Add(SalarioAcumuladoMes);
            Coleccion.Add(Salfacprest);
            Coleccion.Add(SoloTiempo);
            Coleccion.Add(Sumatoria1);
            Coleccion.Add(Sumatoria2);
            Coleccion.Add(Sumatoria3);
            Coleccion.Add(Sumatoria4);
            Coleccion.Add(Sumatoria5);
            Coleccion.Add(TipoCotizante);
            Coleccion.Add(TipoContrato);
            // Registers the link-type entry declared above as _TipoVincula with formula name
            // "TipoVinculacion".
            Coleccion.Add(TipoVinculacion);
            Coleccion.Add(TipoLiquidacion);
            Coleccion.Add(TomarElMayorValorEntrePromedioYBasicoDelContrato);
            Coleccion.Add(ValorHoraOrdinaria);
            // The member keeps its lowercase first letter and the "ñ", matching the field's
            // formula name.
            Coleccion.Add(valorConsolAñosAntVL);
            Coleccion.Add(ValorLicenciaNoRemunerada);

            // The four provisions are added together: vacation, premium, severance and interest on
            // severance.
            Coleccion.Add(valorprovVA);
            Coleccion.Add(valorprovPR);
            Coleccion.Add(valorprovCE);
            Coleccion.Add(valorprovIC);
            // The VrBase adds come before the Vr values. ValorBaseVacaciones, a distinct entry,
            // sits between VrVacaciones and VrVacacionesLiquidadasDisfrutadas.
            Coleccion.Add(VrBaseVacaciones);
            Coleccion.Add(VrBaseCesantias);
            Coleccion.Add(VrBaseIntCesantias);
            Coleccion.Add(VrBasePrima);
            Coleccion.Add(VrVacaciones);
            Coleccion.Add(ValorBaseVacaciones);
            Coleccion.Add(VrVacacionesLiquidadasDisfrutadas);
            Coleccion.Add(VrVacacionesPagasEnDinero);
            Coleccion.Add(VrCesantias);
            Coleccion.Add(VrIntCesantias);
            Coleccion.Add(VrPrima);

            Coleccion.Add(VrComisiones);
            Coleccion.Add(ValorIncapacidades);
            Coleccion.Add(ValorIncapacidad);
            // The five ValorDevengadoBase adds come first, then ValorEsteConcepto, then the five
            // ValorPromedio adds. Sumatoria1 to Sumatoria5 were added earlier with the S entries.
            Coleccion.Add(ValorDevengadoBase1);
            Coleccion.Add(ValorDevengadoBase2);
            Coleccion.Add(ValorDevengadoBase3);
            Coleccion.Add(ValorDevengadoBase4);
            Coleccion.Add(ValorDevengadoBase5);
            Coleccion.Add(ValorEsteConcepto);
            Coleccion.Add(ValorPromedio1);
            Coleccion.Add(ValorPromedio2);
            Coleccion.Add(ValorPromedio3);
            Coleccion.Add(ValorPromedio4);
            Coleccion.Add(ValorPromedio5);

            Coleccion.Add(SueldoPorcenPasantesEtapaLectiva);
            Coleccion.Add(SueldoPorcenPasantesEtapaProductiva);

            // The value that says in which period of the month a concept is calculated.
            Coleccion.Add(Cada);

            Coleccion.Add(ValorAcmululadoIncapacidadesMes);

            Coleccion.Add(SalarioBasicoMasAuxilioTransporteAplica);

            Coleccion.Add(ValorIndemnizacionContratoTerminoIndefinido);
            Coleccion.Add(ValorIndemnizacionContratoTerminoFijo);
            Coleccion.Add(ValorIndemnizacionContrato);

            // The four other-income entries are added out of order: the two current-payroll
            // entries first, the month entries after YaSePagaronComisionesEnPrimeraQuincena.
            Coleccion.Add(ValorOtrosIngresosLaborales);
            Coleccion.Add(ValorOtrosIngresosNoLaborales);
            Coleccion.Add(YaSePagaronComisionesEnPrimeraQuincena);

            Coleccion.Add(ValorOtrosIngresosNoLaboralesMesActual);
            Coleccion.Add(ValorOtrosIngresosLaboralesMesActual);

            // IBC and percentage adds for the previous month, in health–pension and pension–health
            // order.
            Coleccion.Add(IBCSaludMesAnterior);
            Coleccion.Add(IBCPensionMesAnterior);

            Coleccion.Add(PorcentajeTotalPensionMesAnterior);
            Coleccion.Add(PorcentajeTotalSaludMesAnterior);

            // Day counts for each MesesDados set are registered here, and their matching value
            // counterparts further down. Keep the CE, VA and PR groups together when adding a set.
            Coleccion.Add(DiasLaboradosDesdeMesesDadosCE);
            Coleccion.Add(DiasIncapacidadesYLicRemDesdeMesesDadosCE);
            Coleccion.Add(DiasLicNoRemunYSuspensionDesdeMesesDadosCE);

            Coleccion.Add(DiasLaboradosDesdeMesesDadosVA);
            Coleccion.Add(DiasIncapacidadesYLicRemDesdeMesesDadosVA);
            Coleccion.Add(DiasLicNoRemunYSuspensionDesdeMesesDadosVA);

            Coleccion.Add(DiasLaboradosDesdeMesesDadosPR);
            Coleccion.Add(DiasIncapacidadesYLicRemDesdeMesesDadosPR);
            Coleccion.Add(DiasLicNoRemunYSuspensionDesdeMesesDadosPR);
            // ModeloPromedioSalBasicoMasPromSalVariable is added between the day adds and the
            // value adds of the MesesDados sets.
            Coleccion.Add(ModeloPromedioSalBasicoMasPromSalVariable);

            // The value adds use the exact member names per set: ValorIncapacidadesYLicRem for CE
            // and PR, and ValorDiasIncapacidadesYLicRem for VA.
            Coleccion.Add(ValorDiasLaboradosDesdeMesesDadosCE);
            Coleccion.Add(ValorIncapacidadesYLicRemDesdeMesesDadosCE);

            Coleccion.Add(ValorDiasLaboradosDesdeMesesDadosVA);
            Coleccion.Add(ValorDiasIncapacidadesYLicRemDesdeMesesDadosVA);

            Coleccion.Add(ValorDiasLaboradosDesdeMesesDadosPR);
            Coleccion.Add(ValorIncapacidadesYLicRemDesdeMesesDadosPR);

            // SalarioBasicoContrato is added late, separately from SalarioBasico and
            // SalarioBasicoPeriodo.
            Coleccion.Add(SalarioBasicoContrato);

            // BasePadre is the last add in the body.
            Coleccion.Add(BasePadre);
        }
    }


}
