using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Core.Extensions;
using ERP.Entities.DTO.Payroll;
using ERP.Constants;
using ERP.Core;

namespace Pritetra.WelneDor;

public partial class FuncionNomi
{

    /// <summary>
    /// Works out the first date of the window used to average a settlement base for the concept
    /// being calculated in the given info. Depending on the concept class, the window starts at a
    /// prima date, a configured number of months back, or twelve months back by default. The date
    /// is then raised to the contract start and to the first accrual period of the contract.
    /// Callers can rely on the result never being earlier than either of those two dates.
    /// </summary>
    private static DateTime GetFechaPromedio(DatosFNomi info)
    {

        // Contract start date, read first because no averaging window may begin before the
        // contract existed.
        DateTime FechaContrato = info.ContratoDTO.fechaini;
        // Default start for every concept class not handled below: twelve months back from the
        // period end date. Classes that match no branch keep this value.
        DateTime FechaPromedio = info.periodonomiDTO.fechafin.FechaMesesAtras(12);
        string claseConcepto = info.ConceptonominaDTO.clase;
        if (claseConcepto == ClaseConceptoNomina.PrimaLiquidada.Codigo)
        {
            // Month 6 is the split between the two halves of the year: a document dated June or
            // earlier uses fechaprima1 and any later month uses fechaprima2.
            if (info.DocumentoNomina.fecha.Month <= 6)
            {
                try
                {
                    // Stops averaging at the first prima date of the final-adjustment data when
                    // the document falls in January to June, so a first-half prima settlement
                    // averages only from that date. A missing value throws
                    // InvalidOperationException from Value, which is rethrown with the contract,
                    // period and document ids so the failing record can be traced.
                    FechaPromedio = info.ContratoDTO.InfoAjusteFinal.fechaprima1.Value;
                }
                catch (Exception ex)
                {
                    throw new Exception($"Error en la fechaprima1, revise el procedimiento " +
                    $"almacenado spNomiAjustesFinales para el empleado {info.ContratoDTO.id} " +
                    $"periodo Id: {info.periodonomiDTO.periodonomi.id} documento Id: {info.DocumentoNomina.id} ", ex);
                }
            }
            else
            {
                try
                {
                    // Same rule as the first half, using the second prima date for documents dated
                    // July to December. A null fechaprima2 throws and is wrapped with the same
                    // identifying ids.
                    FechaPromedio = info.ContratoDTO.InfoAjusteFinal.fechaprima2.Value;
                }
                catch (Exception ex)
                {
                    throw new Exception($"Error en la fechaprima2, revise el procedimiento " +
                   $"almacenado spNomiAjustesFinales para el empleado {info.ContratoDTO.id} " +
                   $"periodo Id: {info.periodonomiDTO.periodonomi.id} documento Id: {info.DocumentoNomina.id} ", ex);
                }
            }
        }
        else if (claseConcepto == ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
        {
            // The month count for vacation settlements comes from the payroll settings and is
            // dereferenced with Value, so a settings row without it throws
            // InvalidOperationException. Counting back is done from the period end date, not the
            // document date.
            FechaPromedio = info.periodonomiDTO.fechafin.FechaMesesAtras(info.PayRollSettings.MesesParaPromediarLiquidacionesVacaciones!.Value);
            // One day is added so the averaging window starts the day after the date reached by
            // counting back. For example, counting 12 months back from a period end lands on the
            // matching day a year earlier, and the window then begins the following day, which
            // keeps that earlier day out of the average.
            FechaPromedio = FechaPromedio.AddDays(1);
        }
        else if (claseConcepto == ClaseConceptoNomina.CesantiasLiquidadas.Codigo)
        {
            // Severance settlements count back from the document date of the current item, using
            // their own configured month count. That count is also dereferenced with Value and
            // throws when it is not set.
            FechaPromedio = info.Itnomi.documento.fecha.FechaMesesAtras(info.PayRollSettings.MesesParaPromediarLiquidacionesCesantias!.Value);
            // Severance is averaged only within the calendar year of the period. If counting back
            // crosses into the previous year, the start is clamped to the first of January of the
            // period start year. For example, a period starting in March with a 12-month lookback
            // that reaches the year before starts on January 1 of the March year.
            if (FechaPromedio.Year != info.periodonomiDTO.fechainicio.Year)
            {
                FechaPromedio = info.periodonomiDTO.fechainicio.FechaConMesEneroPrimerDia();
            }
        }
        else if (claseConcepto == ClaseConceptoNomina.Salario.Codigo)
        {
            // Salary settlements count back from the document date, using the salary month count
            // from settings, with no year clamp. A missing setting throws.
            FechaPromedio = info.Itnomi.documento.fecha.FechaMesesAtras(info.PayRollSettings.MesesParaPromediarLiquidacionesSalario!.Value);
        }

        // Takes the earliest period start among the accrual rows for this contract. The field is
        // nullable, so FirstOrDefault returns null both when the list holds no rows for the
        // contract and when the earliest row itself has no date. In either case the step below is
        // skipped.
        DateTime? fechaPrimerPagoEnFuturoPeriodoLiquidado =
            info.itnomiDevengosDesdeFechaTodoResult
                .Where(t => t.contratoID == info.ContratoDTO.id)
                .OrderBy(t => t.FechaInicioPeriodonomi)
                .Select(t => t.FechaInicioPeriodonomi)
                .FirstOrDefault();

        // First lower bound: the start is never earlier than the contract start date. This
        // comparison runs after the class-specific branches, so it overrides even the prima dates
        // read from the final-adjustment data.
        FechaPromedio = FechaContrato > FechaPromedio ? FechaContrato : FechaPromedio;
        // Second lower bound: when accrual rows exist for this contract, the start is pushed
        // forward to the earliest period that has one. The window therefore never reaches back
        // into months without paid accruals. The result is the later of the computed date, the
        // contract start and that first period start.
        if (fechaPrimerPagoEnFuturoPeriodoLiquidado.HasValue)
        {
            FechaPromedio = fechaPrimerPagoEnFuturoPeriodoLiquidado.Value > FechaPromedio ? fechaPrimerPagoEnFuturoPeriodoLiquidado.Value : FechaPromedio;
        }
        return FechaPromedio;
    }

    /// <summary>
    /// Fills in pending and fulfilled vacation days on each item of one contract, in date order,
    /// and returns the filtered and sorted list rather than the full input. The same item objects
    /// are mutated in place, so the caller's objects change too. The contract parameter is declared
    /// optional, but its id and shift hours are dereferenced unconditionally, so a null contract
    /// throws NullReferenceException.
    /// </summary>
    public static List<ItNomiDTO> GetVacacionesContrato(List<ItNomiDTO> Itnomis, PayRollSettings ParametrosNomina, DateTime FechaCorte, ContratoDTO? contratoDTO = null)
    {
        // Running total of fiscal hours across the contract's items. Each item's pending days are
        // computed from the hours accumulated up to and including that item.
        decimal AcmuladorHorasVacaciones = 0;
        // Ordering by date is required because the accumulator is cumulative. A different order
        // would assign pending days based on hours from later items. Items with a null fecha sort
        // first and then throw at the Value access inside the loop.
        var ListaEditada = Itnomis.Where(t => t.contratoID == contratoDTO.id).OrderBy(t => t.fecha).ToList();

        foreach (ItNomiDTO Itnomi in ListaEditada)
        {
            // Adds the item's own hours before computing its pending days, so each result already
            // reflects the hours on that item.
            AcmuladorHorasVacaciones = AcmuladorHorasVacaciones + Itnomi.itnomi.horasfiscal;
            // The evaluation date is capped at the cut-off date, so items dated after the cut-off
            // are measured as of the cut-off and never accrue beyond it.
            decimal HorasVacacionesCumplidasVariable = GetHorasVacacionesCumplidas(contratoDTO, contratoDTO.HorasTurnoLaboral, Itnomi.fecha.Value > FechaCorte ? FechaCorte : Itnomi.fecha.Value);

            decimal DiasPendientesVacaVariable = GetDiasPendientesVacaciones(contratoDTO, contratoDTO.HorasTurnoLaboral, Itnomi.fecha.Value > FechaCorte ? FechaCorte : Itnomi.fecha.Value, AcmuladorHorasVacaciones);
            // Pending vacation days depend on both the date reached and the hours accumulated so
            // far, so the value for each item reflects its position in the sequence.
            Itnomi.diasvacpendientes = DiasPendientesVacaVariable;
            // Converts fulfilled vacation hours to whole days by dividing by the contract's shift
            // hours and rounding to zero decimals. For example, 60 hours on an 8-hour shift gives
            // 7.5, which rounds to 8 because Math.Round on decimals uses banker's rounding to the
            // even neighbour. A 7-hour remainder result of 6.5 would round to 6. A shift of zero
            // hours throws DivideByZeroException.
            Itnomi.DiasVacCumplidos = Math.Round(HorasVacacionesCumplidasVariable / contratoDTO.HorasTurnoLaboral, 0);
        }


        return ListaEditada;
    }

    #region Funciones De Nomina
    /// <summary>
    /// Esta función retorna el valor correspondiente al salario básico tipo int del contrato, no recibe ningún parámetro, simplememte llamando la función <c>#SalarioBasico</c> se obtiene el valor.
    /// <para> <b>Realiza una mala aproximación que no es acertada por la regla de los decimales.</b></para>
    /// <para> <b>Example: Para calcular la nómina de mínimo salario se utilizo esta función.</b></para>
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi SalarioBasico => _SalarioBasico;

    /// <summary>
    /// Esta función retorna el valor correspondiente al salario básico tipo decimal del contrato, no recibe ningún parámetro, simplememte llamando la función <c>#SalarioBasicoPeriodo</c> se obtiene el valor.
    /// <para> <b>Example: En la fook se utilizo para calcular la seguridad social de un trabajador.</b></para>
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi SalarioBasicoPeriodo => _SalarioBasicoPeriodo;

    /// <summary>
    /// Esta función retorna el valor correspondiente al salario base del trabajador, no recibe ningún parámetro, simplememte llamando la función <c>#Salario</c> se obtiene el valor del salario base del trabajador.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi Salario => _Salario;

    /// <summary>
    /// Variable-salary averaging functions. The Prima variants serve the prima calculation, and the
    /// SinAuxTrans variants leave out the transport allowance, as their names indicate.
    /// </summary>
    public static FuncionNomi PromedioSalarioVariable => _PromedioSalarioVariable;
    public static FuncionNomi EsSalarioVariable => _EsSalarioVariable;
    public static FuncionNomi PromedioSalarioVariablePrima => _PromedioSalarioVariablePrima;
    public static FuncionNomi PromedioSalarioVariableSinAuxTrans => _PromedioSalarioVariableSinAuxTrans;
    public static FuncionNomi PromedioSalarioVariableSinAuxTransPrima => _PromedioSalarioVariableSinAuxTransPrima;

    /// <summary>
    /// es la cantidad de HORAS laborales que componen un periodo de nomina. Cantidad de horas que trabaja una persona a la semana por la cantidad de semanas del mes dependiendo de la forma de pago
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasPeriocidad => _HorasPeriocidad;

    /// <summary>
    /// es la cantidad de HORAS FISCALES trabajadas por el trabajador contando el mismo los conceptos novedad que afectan las horas laboradas que tengan actividad fiscal. Exljuíto también los dias que no se labora como: vacaciones, cesantías, int. Cesantías y prima
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasLaboradas => _HorasLaboradas;

    /// <summary>
    /// es la cantidad de DIAS fiscales laborados del   trabajador según su contrato y la forma de pago. si el contrato del colaborador es medio tiempo realizara el ajuste necesario. Cantidad de dios # de la semana * la cantidad de semanas del mes, algunas empresas y trabajadores requieren aproximadamente este funcionalidad del good.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasLaborados => _DiasLaborados;

    /// <summary>
    /// Exposes the backing function for the prima days paid in the year.
    /// </summary>
    public static FuncionNomi DiasPrimaPagasAno => _DiasPrimaPagasAno;

    /// <summary>
    /// es la cantidad de HORAS que contiene un mes de trabajo. Cantidad de horas que trabaja una persona a la semana por la cantidad de semanas del mes.  Esta función en español hasta hoy  (por defecto viene en inglés)
    /// </summary>
    public static FuncionNomi HorasLaboradasMes => _HorasLaboradasMes;

    /// <summary>
    /// es la cantidad de DÍAS que contiene un mes de trabajo simulado de 30 días así el mes tenga 28,29 o 31 días. cantidad de días * la cantidad de semanas del mes.  (Esta función en español hasta hoy  (por defecto viene en inglés))
    /// </summary>
    public static FuncionNomi DiasLaboradosMes => _DiasLaboradosMes;

    /// <summary>
    /// es la cantidad de HORAS NO laborales (incapacidades, lic remuneradas) trabajadas por el trabajado. Cantidad de horas que trabaja una persona a la semana por la cantidad de semanas del mes. Lo contrario de #HorasLaboradas
    /// </summary>
    public static FuncionNomi HorasNoLaboradas => _HorasNoLaboradas;


    /// <summary>
    /// es la cantidad de HORAS NO laborales (incapacidades, lic remuneradas) trabajadas por el trabajado que afectan bases prestacionales (Pen B, CE, VA, PR) para efectos de correcto cálculo prestacional apórele.  Cantidad de horas que trabaja una persona a la semana por la cantidad de semanas del mes. Lo contrario de #HorasLaboradas
    /// </summary>
    public static FuncionNomi HorasNoLaboradasMes => _HorasNoLaboradasMes;
    /// <summary>
    /// es la cantidad de DIAS NO laborales (incapacidades, lic remuneradas) trabajadas por el trabajador
    /// </summary>
    public static FuncionNomi DiasNoLaborados => _DiasNoLaborados;


    /// <summary>
    /// es la cantidad de DIAS NO laborales (incapacidades, lic remuneradas) trabajadas por el trabajador que afectan bases prestacionales (Pen B, CE, VA, PR) para efectos de correcto cálculo prestacional
    /// </summary>
    public static FuncionNomi DiasNoLaboradosMes => _DiasNoLaboradosMes;

    /// <summary>
    /// es la cantidad de DIAS de incapacidad más la cantidad de DIAS de la licencia de maternidad.
    /// Esta función solo recorre las incapacidades generadas por el departamento de NOMINA y MERMAS   y  LIC MATERNIDAD.    
    /// es la cantidad de HORAS de incapacidad más la cantidad de HORAS de la licencia de maternidad.
    /// Esta función solo recorre las incapacidades generadas por el departamento de NOMINA y MERMAS    y  LIC MATERNIDAD.    
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasNoLaboradasSoloPorIncapacidad => _HorasNoLaboradasSoloPorIncapacidad;

    /// <summary>
    /// Esta función calcula el total de horas de novedades de cada concepto que existan en el empleado periodo, si este existe en el itnomi actúa, si no no funciona.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasNovedades => _HorasNovedades;

    /// <summary>
    /// Esta función calcula el valor de hora ordinaria del trabajador, para calcularlo multiplica el sueldo base por 12 (meses) y divide
    /// el resultado entre la jornada laboral multiplicada por 52 semanas que hay en un año
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi ValorHoraOrdinaria => _ValorHoraOrdinaria;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo hora extra que no estén registradas aún en ningún periodo
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasExtra => _HorasExtra;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo hora extra del mes actual
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasExtraMensual => _HorasExtraMensual;
    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad y la prórroga sean por enfermedad general o maternidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncProrrogaEnfGeneralEmpresa => _DiasIncProrrogaEnfGeneralEmpresa;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad y la prórroga sean por enfermedad general o maternidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncProrrogaEnfGeneralEmpresa => _HorasIncProrrogaEnfGeneralEmpresa;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad y la prórroga sean por enfermedad general o maternidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncProrrogaEnfGeneralEPS => _DiasIncProrrogaEnfGeneralEPS;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad y la prórroga sean por enfermedad general o maternidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncProrrogaEnfGeneralEPS => _HorasIncProrrogaEnfGeneralEPS;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncapacidades => _HorasIncapacidades;

    /// <summary>
    /// Esta función suma los días de todos los eventos que son tipo incapacidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncapacidades => _DiasIncapacidades;

    /// <summary>
    /// Esta función suma los días de todas las incapacidades y licencias de maternidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncapacidad => _DiasIncapacidad;

    /// <summary>
    /// Esta función suma las horas de todas las incapacidades y licencias de maternidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncapacidad => _HorasIncapacidad;

    /// <summary>
    /// Esta función suma los días de todos los eventos que son tipo novedad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasNovedad => _DiasNovedad;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo novedad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasNovedad => _HorasNovedad;

    /// <summary>
    /// Suma las horas del documento nomi x concepto si existe
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasConcepto => _HorasConcepto;

    /// <summary>
    /// Suma los días del documento nomi x concepto si existe
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasConcepto => _DiasConcepto;

    /// <summary>
    /// Esta función suma los días de todos los eventos que son tipo incapacidad por enfermedad laboral que a cargo del ARP
    /// MODICADO 06-09-2023: Este concepto es el súmatiglobal de 
    /// dias.IncapacidadPorEnfermedadLaboralAsumidaPorARP + IncapacidadPorEnfermedadLaboralMayorADosDias
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncEnfProfesionalArp => _DiasIncEnfProfesionalArp;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad por enfermedad laboral que a cargo del ARP.
    /// Suma las horas de todos las licencias que tengan como subdocumento "incapacidad por enfermedad laboral" y que esta sea asumida por el ARP. 
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncEnfProfesionalArp => _HorasIncEnfProfesionalArp;

    /// <summary>
    /// Esta función suma los días de todos los eventos que son tipo incapacidad por enfermedad laboral que a cargo de la EMPRESA
    /// IncapacidadPorEnfermedadLaboralAsumidaPorEPS
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncEnfProfesionalEmpresa => _DiasIncEnfProfesionalEmpresa;

    /// <summary>
    /// Esta función suma las HORAS de todos los eventos que son tipo incapacidad por enfermedad laboral que a cargo de la EMPRESA
    /// IncapacidadPorEnfermedadLaboralAsumidaPorEPS
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncEnfProfesionalEmpresa => _HorasIncEnfProfesionalEmpresa;
    /// <summary>
    /// Esta función suma los días de todos los eventos que son tipo incapacidad que son asumidos por la empresa por enfermedad general:
    /// Pay Empresa Enfermedad General (+2 dias disfrutados) + Pago Empresa enfermedad General
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncEnfermedadGeneralEmpresa => _DiasIncEnfermedadGeneralEmpresa;

    /// <summary>
    /// Esta función suma las HORAS de todos los eventos que son tipo incapacidad que son asumidos por la empresa por enfermedad general:
    /// Pay Empresa Enfermedad General (+2 dias disfrutados) + Pago Empresa enfermedad General
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncEnfermedadGeneralEmpresa => _HorasIncEnfermedadGeneralEmpresa;

    /// <summary>
    /// Esta función suma los DIAS de todos los eventos que son tipo incapacidad por enfermedad general que a cargo de la EPS
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncEnfGeneralEPS => _DiasIncEnfGeneralEPS;

    /// <summary>
    /// Esta función suma las HORAS de todos los eventos que son tipo incapacidad por enfermedad general que a cargo de la EPS
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncEnfGeneralEPS => _HorasIncEnfGeneralEPS;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad por enfermedad general que a cargo de la EPS
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncEnfermedadGeneral => _HorasIncEnfermedadGeneral;

    /// <summary>
    /// Esta función suma los días de todos los eventos que son tipo incapacidad por Licencia de maternidad.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasIncLicenciaMaternidad => _DiasIncLicenciaMaternidad;

    /// <summary>
    /// Esta función suma las horas de todos los eventos que son tipo incapacidad por Licencia de maternidad.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasIncLicenciaMaternidad => _HorasIncLicenciaMaternidad;

    /// <summary>
    /// Esta función calcula el valor de la licencia por maternidad de un trabajador.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi LicenciaMaternidadValor => _LicenciaMaternidadValor;


    /// <summary>
    /// Esta función calcula el valor de la licencia remunerada de un trabajador.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi LicenciaRemuneradaValor => _LicenciaRemuneradaValor;

    /// <summary>
    /// Esta función retorna  el valor del embargo si existe.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi Embargos => _Embargos;

    /// <summary>
    /// Esta función retorna  el valor de la libranza si existe.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi Libranzas => _Libranzas;

    /// <summary>
    /// Esta función retorna el valor de los prestamos si existen.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi Prestamos => _Prestamos;

    /// <summary>
    /// Esta función retorna el valor de los prestamos si existen.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi PrestamosEmpleadoDC => _PrestamosEmpleadoDC;

    /// <summary>
    /// Esta función retorna el valor del préstamo educativo si existe.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi PrestamoEducativo => _PrestamoEducativo;

    /// <summary>
    /// Esta función calcula la retención en la fuente de cada persona.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi RetencionEnLaFuente => _RetencionEnLaFuente;

    /// <summary>
    /// Esta función calcula lo que va a pagar el trabajador de ARP teniendo en cuenta el porcentaje de riesgo y el valor de la base otros aportes.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi PorceRiesgo => _PorceNivelRiesgo;

    /// <summary>
    /// Esta función trae el tipo de cotizante del trabajador
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi TipoCotizante => _TipoCotizante;

    /// <summary>
    /// Esta función trae el tipo de contrato del trabajador
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi TipoContrato => _TipoContrato;

    /// <summary>
    /// Esta función devuelve la cantidad de horas del eventoTrabajo del itnomi que se esté calculando en el momento.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasItnomi => _HorasItnomi;

    /// <summary>
    /// Esta función trae el tipo de vinculación del trabajador
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi TipoVinculacion => _TipoVincula;

    /// <summary>
    /// Vacation base value and vacation hour functions, including hours paid in money instead of
    /// enjoyed.
    /// </summary>
    public static FuncionNomi ValorBaseVacaciones => _ValorBaseVacaciones;

    public static FuncionNomi HorasVacaciones => _HorasVacaciones;
    public static FuncionNomi HorasVacacionesPagasEnDinero => _HorasVacacionesPagasEnDinero;

    /// <summary>
    /// Worked days counted toward vacation entitlement.
    /// </summary>
    public static FuncionNomi DiasLaboradosParaVacaciones => _DiasLaboradosParaVacaciones;
    /// <summary>
    /// Suma los días que entran a cálcular las vacaciones, se usa para condiciones en bonificaciones y para saber si se permitira el pago de vacaciones, días a los que tiene derecho el trabajador
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasVacacionesPendientes => _DiasVacacionesPendientes;

    /// <summary>
    /// Worked days in the current semester, the counterpart of DiasLaboradosAno below.
    /// </summary>
    public static FuncionNomi DiasLaboradosSemestre => _DiasLaboradosSemestre;

    /// <summary>
    /// Calcula los días laborados en el año en curso.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasLaboradosAno => _DiasLaboradosAno;

    /// <summary>
    /// ingreso Base Para Prima Liquidada
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi IngresoBaseParaPrimaLiquidada => _IngresoBaseParaPrimaLiquidada;


    /// <summary>
    /// Esta función retorna el último sueldo si el promedio de los sueldos variables es menor que el salario básico si no retornará el promedio de los sueldos variables (modelo de aproximación que disminuye el sueldo hacia el valor inferior). Promedio Sueldo # de componentes variables ultimo mes si el promedio es menor al salario básico se retorna el salario básico
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi IngresoBaseFijoOVariableUltimoSueldo => _IngresoBaseFijoOVariableUltimoSueldo;

    /// <summary>
    /// Esta función retorna
    /// el último sueldo si el promedio de los sueldos variables es menor que el salario básico si no retornará el promedio de los sueldos variables (modelo de aproximación que disminuye el sueldo hacia el valor inferior). Promedio Sueldo # de componentes variables ultimo mes si el promedio es menor al salario básico se retorna el salario básico
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi IngresoBaseFijoOVariableUltimoSueldoPrima => _IngresoBaseFijoOVariableUltimoSueldoPrima;

    /// <summary>
    /// Esta función retorna el último sueldo si el promedio de los sueldos variables es menor que el salario básico si no retornará el promedio de los sueldos variables (modelo de aproximación que disminuye el sueldo hacia el valor inferior). Promedio Sueldo # de componentes variables ultimo mes si el promedio es menor al salario básico se retorna el salario básico
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans => _IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans;

    /// <summary>
    /// Income base computed from the fixed salary or the variable average over the last year.
    /// </summary>
    public static FuncionNomi IngresoBaseFijoOVariablePromUltimoAño => _IngresoBaseFijoOVariablePromUltimoAño;

    /// <summary>
    /// Esta función retorna el valor de las comisiones mensuales liquidadas
    /// </summary>
    public static FuncionNomi ComisionesMensualesLiquidadas => _ComisionesMensualesLiquidadas;

    /// <summary>
    /// Esta función retorna el valor de las comisiones mensuales liquidadas
    /// </summary>
    public static FuncionNomi ComisionesPorPagar => _ComisionesPorPagar;

    /// <summary>
    /// Esta función retorna el valor de las comisiones mensuales liquidadas
    /// </summary>
    public static FuncionNomi VrComisiones => _VrComisiones;

    /// <summary>
    /// Esta función retorna el valor de las bonificaciones por cumpliento de metas
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi BonificacionesPorPagar => _BonificacionesPorPagar;

    /// <summary>
    /// Esta función retorna el valor de todas las incapacidades pagas por la EPS (general y laboral) y por el empleador por enfermedad general. No incluye de maternidad
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi ValorIncapacidades => _ValorIncapacidades;

    /// <summary>
    /// Esta función retorna el valor de las incapacidades guardadas en fichas laborales por días (*ejemplo:2 dias incapacidadEnfermedadComun en dataConsultTmp) o SDevengado TEMporal.
    /// Elabora solo para UnaFicha y un solo concepto por ficha, para muchos conceptos usa: #ValorIncapacidades
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi ValorIncapacidad => _ValorIncapacidad;

    /// <summary>
    /// Con esta función se aplican los redondeos en el neto del cheque
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi AplicarRedondeosEspeciales => _AplicarRedondeosEspeciales;

    /// <summary>
    /// con esta funcion obtenemos el subtipo de documento que esta relacionado con el itnomi en el que se esta calculando el valor
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi SubTipoDocumento => _SubTipoDocumento;

    /// <summary>
    /// Obtener el valor del auxilio de transporte para prestaciones
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi AuxilioTransporteBasePrestaciones => _AuxilioTransporteBasePrestaciones;

    /// <summary>
    /// Obtener el valor del auxilio de transporte actual.o
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi AuxilioTransporteBase => _AuxilioTransporteBase;

    /// <summary>
    /// Obtener el valor acumulado del salario del mes
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi SalarioAcumuladoMes => _SalarioAcumuladoMes;

    // <summary>
    /// Obtener el valor acumulado del factor prestacional del mes
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi FactorPrestacionalAcumuladoMes => _FactorPrestacionalAcumuladoMes;

    // <summary>
    /// Obtener los días de cesantías
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasCesantias => _DiasCesantias;

    // <summary>
    /// Obtener los días de prima
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasPrima => _DiasPrima;

    // <summary>
    /// Obtener los días de vacaciones
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasVacaciones => _DiasVacaciones;

    /// <summary>
    /// Devuelve la Cantidad de Horas que el empleado ha cumplido
    /// según turno de trabajo y contrato
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasVacacionesCumplidas => _HorasVacacionesCumplidas;

    /// <summary>
    /// Devuelve la Cantidad de Horas que el empleado ha disfrutado
    /// según turno de trabajo y contrato
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasVacacionesDisfrutadas => _HorasVacacionesDisfrutadas;

    /// <summary>
    /// Devuelve la Cantidad de **DIAS** que el empleado a disfrutado de vacaciones durante el último año.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi DiasHabilesVacacionesDisfrutadasUltimoAno => _DiasHabilesVacacionesDisfrutadasUltimoAno;

    /// <summary>
    /// Devuelve la Cantidad de Horas habiles que el empleado ha disfrutado
    /// según turno de trabajo y contrato
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HorasHabilesVacacionesDisfrutadas => _HorasHabilesVacacionesDisfrutadas;

    /// <summary>
    /// Devuelve la Cantidad de Horas Laboradas radicadas en el item
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi CantidadHorasLaboradasRadicadas => _CantidadHorasLaboradasRadicadas;

    /// <summary>
    /// Devuelve el valor para pagar de vacaciones.
    /// <para>
    /// Se usa en condiciones on bonos y descuentos</para>
    /// <para>Usable también en entidades V.L. Liquidacion Contratos
    /// </para>
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrVacaciones => _VrVacaciones;

    /// <summary>
    /// Esta función devuelve el subtotal de los valores base sumados (salario + auxTransporte + variable)
    /// De las Vacaciones Liquidadas Disfrutadas
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrVacacionesLiquidadasDisfrutadas => _VrVacacionesLiquidadasDisfrutadas;

    /// <summary>
    /// Devuelve el valor de pago del concepto de novedad de vacaciones pagas en dinero
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrVacacionesPagasEnDinero => _VrVacacionesPagasEnDinero;

    /// <summary>
    /// Esta función devuelve el valor de las cesantias a pagar según los días calculados en la función DiasCesantias.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrCesantias => _VrCesantias;

    /// <summary>
    /// Esta función devuelve el valor total a pagar por intereses de cesantias.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrIntCesantias => _VrIntCesantias;




    /// <summary>
    /// Esta función devuelve el valor total a pagar por prima.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrPrima => _VrPrima;

    /// <summary>
    /// Esta función devuelve el subtotal de los valores base sumados (salario + auxTransporte + variable)
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrBaseVacaciones => _VrBaseVacaciones;

    /// <summary>
    /// Esta función devuelve el subtotal de los valores base sumados (salario + auxTransporte + variable)
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrBaseCesantias => _VrBaseCesantias;

    /// <summary>
    /// Esta función devuelve el subtotal de los valores base sumados (salario + auxTransporte + variable)
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrBaseIntCesantias => _VrBaseIntCesantias;

    /// <summary>
    /// Esta función devuelve el subtotal de los valores base sumados (salario + auxTransporte + variable)
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi VrBasePrima => _VrBasePrima;


    /// <summary>
    /// Esta función devuelve el subtotal de los valores base sumados actuales de vacaciones + lo calculado en el period.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi valorConsolAñosAntVL => _valorConsolAñosAntVL;

    /// <summary>
    /// Esta función devuelve el valor base sumados de las LIQUIDACIONES DE VACACIONES y la suma de las bases a lo largo del periodo
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi valorprovVA => _valorprovVA;

    /// <summary>
    /// Esta función devuelve el valor de las LIQUIDACIONES DE PRIMA y la NOVEDAD de prima que se va provisionando a lo largo de los meses.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi valorprovPR => _valorprovPR;

    /// <summary>
    /// Esta función devuelve el valor del las LIQUIDACIONES DE CESANTIAS y la suma del provisionado titulado como NOVEDAD de cesantias a lo largo de los meses.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi valorprovCE => _valorprovCE;

    /// <summary>
    /// Esta función devuelve el valor de las LIQUIDACIONES DE INTERESES DE CESANTIAS y el NOVEDAD que titula intereses de las cesantias causado a lo largo de los meses.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi valorprovIC => _valorprovIC;

    /// <summary>
    /// Retona el valor pago salario. Funcion solo funciona para el concepto de salario normal.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi Salfacprest => _Salfacprest;

    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi AcumulaFondoSolidaridadPensional => _AcumulaFondoSolidaridadPensional;

    /// <summary>
    /// Devuelve el concepto dependiente a calcular BeneficioNoSalarial
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi BeneficioNoSalarial => _BeneficioNoSalarial;

    /// <summary>
    /// Trae el tipo de liquidacion
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi TipoLiquidacion => _TipoLiquidacion;

    /// <summary>
    /// Devuelve si la liquidacion realizada por el concepto es de ingreso o retiro
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi HayIngresoORetiro => _HayIngresoORetiro;

    /// <summary>
    /// Devuelve el valor de cesantías consolidadas en años anteriores
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi CesantiasConsolidadasAnosAnteriores => _CesantiasConsolidadasAnosAnteriores;

    /// <summary>
    /// Devuelve la cantidad de contratos vigentes de un trabajador en la ultima fecha del periodo
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi CantidadContratosVigentes => _CantidadContratosVigentes;

    /// <summary>
    /// Devuelve el valor de los intereses de cesantías consolidadas en años anteriores
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi InteresesCesantiasConsolidadasAnosAnteriores => _InteresesCesantiasConsolidadasAnosAnteriores;

    /// <summary>
    /// Indica si funciona como un concepto dependiente unicamente de tiempo, si es asi aplica para todo tipo de grupo de empleado e itnomi
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi SoloTiempo => _SoloTiempo;

    /// <summary>
    /// DEVUELVE SI Esto es una novedad o no.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi EsNovedad => _EsNovedad;

    /// <summary>
    /// COTIZAR DIAS DE INCAPACIDAD CON EL 100 % DEL SALARIO, Si el concepto tiene activo el parámetro (1-SI) cálculara por cada incapacidad registrada en el itNomi el valor del salario base + auxilio de transporte en proporción de los días y/o horas del itNomi.
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi CotizarDiasDeIncapacidadConEl100DelSalario => _CotizarDiasDeIncapacidadConEl100DelSalario;

    /// <summary>
    /// COTIZAR EN DÍAS DE INCAPACIDAD, se cotizará un solo día si el concepto tiene activo parámetro (1-SI) que diga COTIZAR EN DIAS *DE INCAPACIDAD*  
    /// </summary>
    // . Se usa en condiciones on bonos y descuentos.
    public static FuncionNomi RealizarAportesParafiscalesEnDiasDeIncapacidad => _RealizarAportesParafiscalesEnDiasDeIncapacidad;

    /// <summary>
    /// LIQUIDAR A TARIFA PLENA PENSIÓN x LICENCIA NO REMUNERADAS, se cotizará y liquidará a tarifa plena los días de:
    /// -Licencia No Remunerada
    /// -Ausentismo Suspensión ,
    /// que contengan este concepto en el ITNOMI
    /// </summary>
    public static FuncionNomi LiquidarATarifaPlenaPensionXLicenciaNoRemunerada => _LiquidarATarifaPlenaPensionXLicenciaNoRemunerada;

    /// <summary>
    /// NO LIQUIDAR  PENSIÓN EN LICENCIAS NO REMUNERADAS, se aplicaran días descontados de pension para Licencia No Remuneradas y suspensiones que contengan este concepto.
    /// </summary>
    public static FuncionNomi LiquidarPensionEnLicenciasNoRemuneradas => _LiquidarPensionEnLicenciasNoRemuneradas;

    /// <summary>
    /// Función me devuelve si este concepto es un concepto dependiente de otro
    /// </summary>
    public static FuncionNomi EsConceptoDependienteDeOtro => _EsConceptoDependienteDeOtro;

    /// <summary>
    /// Función me devuelve si este concepto es un concepto Vacaciones Pagas en Dinero DIRECTAMENTE.
    /// </summary>
    public static FuncionNomi EsConceptoVacacionesPagasEnDinero => _EsConceptoVacacionesPagasEnDinero;

    /// <summary>
    /// Función me devuelve si este concepto es un concepto dependiente del concepto Vacaciones Pagas en Dinero DIRECTAMENTE.
    /// </summary>
    public static FuncionNomi EsConceptoDependienteDeVacacionesPagasEnDinero => _EsConceptoDependienteDeVacacionesPagasEnDinero;

    /// <summary>
    /// Funcion cuenta cuantas horas tiene un turno libre usado para el cálculo de vacaciones
    /// </summary>
    public static FuncionNomi HorasTurnoLaboral => _HorasTurnoLaboral;

    /// <summary>
    /// Devuelve la cantidad de horas segun la jornada, parametro usado unicamente en la forma de pago horas.
    /// </summary>
    public static FuncionNomi HorasMesLaboral => _HorasMesLaboral;

    /// <summary>
    /// Devuelve la cantidad de dias segun la jornada, parametro usado unicamente en la forma de horas.
    /// </summary>
    public static FuncionNomi DiasMesLaboral => _DiasMesLaboral;

    /// <summary>
    /// Devuelve las horas de turno contadas desde las fechas de pago de vacaciones que se agregan en el formulario de liquidación de contrato
    /// </summary>
    public static FuncionNomi HorasTurnoLaboralAPagar => _HorasTurnoLaboralAPagar;

    /// <summary>
    /// Función que suma las horas totales ya sea de Licencias No Remuneradas y Suspensiones
    /// </summary>
    public static FuncionNomi HorasLicenciaNoRemunerada => _HorasLicenciaNoRemunerada;
    /// <summary>
    /// Paid-leave and maternity-leave hour functions, matching HorasLicenciaNoRemunerada above.
    /// </summary>
    public static FuncionNomi HorasLicenciaRemunerada => _HorasLicenciaRemunerada;
    public static FuncionNomi HorasLicenciaMaternidad => _HorasLicenciaMaternidad;

    /// <summary>
    /// Value of unpaid leave.
    /// </summary>
    public static FuncionNomi ValorLicenciaNoRemunerada => _ValorLicenciaNoRemunerada;
    /// <summary>
    /// Unlike the other entries, these are get-only auto-properties with no backing field. They
    /// stay null unless they are assigned in a static constructor or initializer of this partial
    /// class.
    /// </summary>

    /// <summary>
    /// Get-only auto-properties for detecting a dependent concept that is repeated, or one that
    /// exists elsewhere but was left out of the current settlement. Like the two above, they are
    /// null unless assigned during static initialization.
    /// </summary>

    /// <summary>
    /// Retorna la forma de promediar true o false.
    /// </summary>
    public static FuncionNomi PromediarPorDias => _PromediarPorDias;

    /// <summary>
    /// Devuelve la cantidad de dia(s) laborado.
    /// </summary>
    public static FuncionNomi DiasLaboradosContrato => _DiasLaboradosContrato;

    /// <summary>
    /// Promedia los días laborados del concepto base en el último mes para el concepto liquidado.
    /// </summary>
    public static FuncionNomi DiasLaboradosBaseParaConcepto => _DiasLaboradosBaseParaConcepto;

    /// <summary>
    /// Devuelve el valor devengado de la base de  1.
    /// </summary>
    public static FuncionNomi ValorDevengadoBase1 => _ValorDevengadoBase1;

    /// <summary>
    /// Devuelve el valor devengado de la base de  2.
    /// </summary>
    public static FuncionNomi ValorDevengadoBase2 => _ValorDevengadoBase2;

    /// <summary>
    /// Devuelve el valor devengado de la base de  3.
    /// </summary>
    public static FuncionNomi ValorDevengadoBase3 => _ValorDevengadoBase3;

    /// <summary>
    /// Devuelve el valor devengado de la base de  4.
    /// </summary>
    public static FuncionNomi ValorDevengadoBase4 => _ValorDevengadoBase4;
    /// <summary>
    /// Devuelve el valor devengado de la base de  5.
    /// </summary>
    public static FuncionNomi ValorDevengadoBase5 => _ValorDevengadoBase5;

    /// <summary>
    /// Devuelve el valor sumado de las bases en el último año.
    /// </summary>
    public static FuncionNomi Sumatoria1 => _Sumatoria1;

    /// <summary>
    /// Devuelve el valor sumado de las bases en el último año.
    /// </summary>
    public static FuncionNomi Sumatoria2 => _Sumatoria2;

    /// <summary>
    /// Devuelve el valor sumado de las bases en el último año.
    /// </summary>
    public static FuncionNomi Sumatoria3 => _Sumatoria3;

    /// <summary>
    /// Devuelve el valor sumado de las bases en el último año.
    /// </summary>
    public static FuncionNomi Sumatoria4 => _Sumatoria4;

    /// <summary>
    /// Devuelve el valor sumado de las bases en el último año.
    /// </summary>
    public static FuncionNomi Sumatoria5 => _Sumatoria5;

    /// <summary>
    /// Retorna el valor promedio de las bases con historial en el último año.
    /// </summary>
    public static FuncionNomi ValorPromedio1 => _ValorPromedio1;

    /// <summary>
    /// Retorna el valor promedio de las bases con historial en el último año.
    /// </summary>
    public static FuncionNomi ValorPromedio2 => _ValorPromedio2;

    /// <summary>
    /// Retorna el valor promedio de las bases con historial en el último año.
    /// </summary>
    public static FuncionNomi ValorPromedio3 => _ValorPromedio3;

    /// <summary>
    /// Retorna el valor promedio de las bases con historial en el último año.
    /// </summary>
    public static FuncionNomi ValorPromedio4 => _ValorPromedio4;

    /// <summary>
    /// Retorna el valor promedio de las bases con historial en el último año.
    /// </summary>
    public static FuncionNomi ValorPromedio5 => _ValorPromedio5;

    /// <summary>
    /// Retorna el valor promedio de este concepto en el último año.
    /// </summary>
    public static FuncionNomi ValorEsteConcepto => _ValorEsteConcepto;
    /// <summary>
    /// When applied, keeps the larger of the averaged value and the contract's basic salary.
    /// </summary>
    public static FuncionNomi TomarElMayorValorEntrePromedioYBasicoDelContrato => _TomarElMayorValorEntrePromedioYBasicoDelContrato;

    /// <summary>
    /// Devuelve el valor de proporción del sueldo del trabajador como aprendiz en la fase de etapa productiva
    /// </summary>
    public static FuncionNomi SueldoPorcenPasantesEtapaProductiva => _SueldoPorcenPasantesEtapaProductiva;

    /// <summary>
    /// Devuelve el valor de proporción del sueldo del trabajador como aprendiz en la fase de etapa lectiva
    /// </summary>
    public static FuncionNomi SueldoPorcenPasantesEtapaLectiva => _SueldoPorcenPasantesEtapaLectiva;

    /// <summary>
    /// Devuelve el valor de la sumatoria de incapacidades del mes actual.
    /// </summary>
    public static FuncionNomi ValorAcmululadoIncapacidadesMes => _ValorAcmululadoIncapacidadesMes;

    /// <summary>
    /// Funcion se utilizará para redondear en condiciones y en las cuentas.
    /// </summary>
    public static FuncionNomi Cada => _Cada;

    /// <summary>
    /// Basic salary plus transport allowance, for cases where the allowance applies.
    /// </summary>
    public static FuncionNomi SalarioBasicoMasAuxilioTransporteAplica => _SalarioBasicoMasAuxilioTransporteAplica;

    /// <summary>
    /// Severance indemnity values for indefinite-term contracts, for fixed-term contracts, and a
    /// general form.
    /// </summary>
    public static FuncionNomi ValorIndemnizacionContratoTerminoIndefinido => _ValorIndemnizacionContratoTerminoIndefinido;
    public static FuncionNomi ValorIndemnizacionContratoTerminoFijo => _ValorIndemnizacionContratoTerminoFijo;
    public static FuncionNomi ValorIndemnizacionContrato => _ValorIndemnizacionContrato;

    /// <summary>
    /// Devuelve el total de otros ingresos laborales reconocidos en el mes anterior, estos aplica unicamente para los con concepto retencion en la fuente:
    /// 5. Dividendo y/o participaci칩n como socio o accionista de sociedades
    /// </summary>
    public static FuncionNomi ValorOtrosIngresosLaborales => _ValorOtrosIngresosLaborales;

    /// <summary>
    /// Devuelve el total de otros ingresos laborales reconocidos en el mes actual, estos aplica unicamente para los con concepto retencion en la fuente: 
    /// 5. Dividendo y/o participaci침n como socio o accionista de sociedades
    /// </summary>
    public static FuncionNomi ValorOtrosIngresosLaboralesMesActual => _ValorOtrosIngresosLaboralesMesActual;

    /// <summary>
    /// Devuelve el total de otros ingresos no laborales reconocidos en el mes anterior, estos aplica unicamente para los con concepto retencion en la fuente:
    /// 7. Intereses o rendimientos financieros
    /// 78. Loter칤as, premios sorteos y similares
    /// 80. Otros ingresos no laborales
    /// 81. Indemnizaci칩n por da침o emergente
    /// 82. Indemnizaci칩n por lucro cesante
    /// 
    /// </summary>
    public static FuncionNomi ValorOtrosIngresosNoLaborales => _ValorOtrosIngresosNoLaborales;

    /// <summary>
    /// Devuelve el total de otros ingresos no laborales reconocidos en el mes actual, estos aplica unicamente para los con concepto retencion en la fuente: 
    /// 7. Intereses o rendimientos financieros 
    /// 78. Loter칤as, premios sorteos y similares
    /// 80. Otros ingresos no laborales
    /// 81. Indemnizaci칩n por da침o emergente
    /// 82. Indemnizaci칩n por lucro cesante
    /// </summary>
    public static FuncionNomi ValorOtrosIngresosNoLaboralesMesActual => _ValorOtrosIngresosNoLaboralesMesActual;

    /// <summary>
    /// Esta funci칩n un true si un concepto 33,34,36 quincenal se le pago en la primera quincena.
    /// </summary>
    public static FuncionNomi YaSePagaronComisionesEnPrimeraQuincena => _YaSePagaronComisionesEnPrimeraQuincena;

    /// <summary>
    /// Esta funci칩n retorna el IBC del mes anterior de Pensi칩n.
    /// </summary>
    public static FuncionNomi IBCPensionMesAnterior => _IBCPensionMesAnterior;

    /// <summary>
    /// Esta funci칩n retorna el IBC del mes anterior de Salud.
    /// </summary>
    public static FuncionNomi IBCSaludMesAnterior => _IBCSaludMesAnterior;

    /// <summary>
    /// Esta funci칩n retorna el porcentaje total de Salud Independientes del mes anterior.
    /// </summary>
    public static FuncionNomi PorcentajeTotalSaludMesAnterior => _PorcentajeTotalSaludMesAnterior;

    /// <summary>
    /// Esta funci칩n retorna el porcentaje total de Pensi칩n Independientes del mes anterior.
    /// </summary>
    public static FuncionNomi PorcentajeTotalPensionMesAnterior => _PorcentajeTotalPensionMesAnterior;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias laborados para cesant칤as.
    /// </summary>
    public static FuncionNomi DiasLaboradosDesdeMesesDadosCE => _DiasLaboradosDesdeMesesDadosCE;

    /// <summary>
    /// Esta funci칩n retorna el valor de la base laborados para cesant칤as.
    /// </summary>
    public static FuncionNomi ValorDiasLaboradosDesdeMesesDadosCE => _ValorDiasLaboradosDesdeMesesDadosCE;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias de incapacidades y licencia remunerada para cesant칤as.
    /// </summary>
    public static FuncionNomi DiasIncapacidadesYLicRemDesdeMesesDadosCE => _DiasIncapacidadesYLicRemDesdeMesesDadosCE;

    /// <summary>
    /// Esta funci칩n retorna el valor de la base laborados de las incapacidades y licencias remuneradas para cesant칤as.
    /// </summary>
    public static FuncionNomi ValorIncapacidadesYLicRemDesdeMesesDadosCE => _ValorIncapacidadesYLicRemDesdeMesesDadosCE;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias Licencia No Remunerada y Suspensi칩n para cesant칤as.
    /// </summary>
    public static FuncionNomi DiasLicNoRemunYSuspensionDesdeMesesDadosCE => _DiasLicNoRemunYSuspensionDesdeMesesDadosCE;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias laborados para vacaciones.
    /// </summary>
    public static FuncionNomi DiasLaboradosDesdeMesesDadosVA => _DiasLaboradosDesdeMesesDadosVA;

    /// <summary>
    /// Esta funci칩n retorna el valor de la base laborados para vacaciones.
    /// </summary>
    public static FuncionNomi ValorDiasLaboradosDesdeMesesDadosVA => _ValorDiasLaboradosDesdeMesesDadosVA;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias de incapacidades y licencia remunerada para vacaciones.
    /// </summary>
    public static FuncionNomi DiasIncapacidadesYLicRemDesdeMesesDadosVA => _DiasIncapacidadesYLicRemDesdeMesesDadosVA;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias de incapacidades y licencia remunerada para vacaciones.
    /// </summary>
    public static FuncionNomi ValorDiasIncapacidadesYLicRemDesdeMesesDadosVA => _ValorDiasIncapacidadesYLicRemDesdeMesesDadosVA;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias Licencia No Remunerada y Suspensi칩n para vacaciones.
    /// </summary>
    public static FuncionNomi DiasLicNoRemunYSuspensionDesdeMesesDadosVA => _DiasLicNoRemunYSuspensionDesdeMesesDadosVA;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias laborados para prima.
    /// </summary>
    public static FuncionNomi DiasLaboradosDesdeMesesDadosPR => _DiasLaboradosDesdeMesesDadosPR;

    /// <summary>
    /// Esta funci칩n retorna el valor de la base laborados para prima.
    /// </summary>
    public static FuncionNomi ValorDiasLaboradosDesdeMesesDadosPR => _ValorDiasLaboradosDesdeMesesDadosPR;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias de incapacidades y licencia remunerada para prima.
    /// </summary>
    public static FuncionNomi DiasIncapacidadesYLicRemDesdeMesesDadosPR => _DiasIncapacidadesYLicRemDesdeMesesDadosPR;

    /// <summary>
    /// Esta funci칩n retorna el valor las incapacidades remuneradas para prima.
    /// </summary>
    public static FuncionNomi ValorIncapacidadesYLicRemDesdeMesesDadosPR => _ValorIncapacidadesYLicRemDesdeMesesDadosPR;

    /// <summary>
    /// Esta funci칩n retorna el valor de los dias Licencia No Remunerada y Suspensi칩n para prima.
    /// </summary>
    public static FuncionNomi DiasLicNoRemunYSuspensionDesdeMesesDadosPR => _DiasLicNoRemunYSuspensionDesdeMesesDadosPR;
    /// <summary>
    /// Averaging model that combines the basic salary with the average of the variable salary.
    /// </summary>
    public static FuncionNomi ModeloPromedioSalBasicoMasPromSalVariable => _ModeloPromedioSalBasicoMasPromSalVariable;

    /// <summary>
    /// Basic salary as recorded on the contract.
    /// </summary>
    public static FuncionNomi SalarioBasicoContrato => _SalarioBasicoContrato;

    /// <summary>
    /// Base taken from the parent concept.
    /// </summary>
    public static FuncionNomi BasePadre => _BasePadre;

    #endregion
    /// <summary>
    /// Lazily created registry of payroll functions. The getter only creates an empty list when
    /// none exists, so anything that fills it must add to the list returned here. This getter adds
    /// no locking of its own.
    /// </summary>
    public static List<FuncionNomi> Coleccion
    {
        get
        {
            // The null check runs on every access, so the first call creates the list and every
            // later call returns that same list instance.
            if (_Coleccion == null)
            {
                _Coleccion = new List<FuncionNomi>();
            }
            return _Coleccion;
        }
    }
}
