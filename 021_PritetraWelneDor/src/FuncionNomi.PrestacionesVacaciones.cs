/*
 * Computes payroll day and hour counts: averaging windows and day sums for the CesantiasCausadas,
 * VacacionesCausadas and PrimaCausada concept classes, pending vacation days, semester prima days,
 * and vacation hours or days earned and taken. SetFechasPomModelo2 writes the window and
 * validation dates onto the shared DatosFNomi. GetDiasDesdeMesesDados then reads those same fields
 * to filter ValoresParaSumatoriasList, so the window must be set before the sum. The
 * GetDiasPendientesVacaciones overloads combine an earned-hours helper with a taken-days or
 * taken-hours helper and convert hours to days through HorasTurnoLaboral. DatosFNomi overloads
 * read contract, period and history from info, while list-and-contract overloads use explicit
 * arguments and filter by contract id.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Utils;
using ERP.Entities;
using ERP.Entities.DTO.Payroll;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
        #region Prestaciones

        /// <summary>
        /// Sets FechaIniPromModelo2, FechaFinPromModelo2, FechaValidacionIni and FechaValidacionFin
        /// on info; the three concept branches run identical steps, and any other concepto leaves
        /// those fields as they were. Example, current month included, reference 2024-03-15,
        /// mesesAtras 6: the start is 2023-10-15, or 2024-01-01 when
        /// EstablecerDia1DelAñoDeFechaDocumentoProm is on.
        /// </summary>
        private static void SetFechasPomModelo2(DatosFNomi info, int mesesAtras, string concepto)
        {
            // The reference date is the payroll document date; with no document it is the current
            // date passed through FechaConPrimerDia, so the result then depends on when the code
            // runs.
            DateTime FechaUltIngresoAplicarProm = info.DocumentoNomina is not null ? info.DocumentoNomina.fecha : DateTime.Now.FechaConPrimerDia();

            DateTime FechaUltIngresoMesAnterior = FechaUltIngresoAplicarProm.AddMonths(-1).FechaUltimoDia();

            if (concepto == ClaseConceptoNomina.CesantiasCausadas.Codigo)
            {
                if (info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                {
                    // Counting the reference month itself, the start steps back mesesAtras - 1
                    // months: mesesAtras 1 keeps the reference date, 12 goes back eleven months.
                    info.FechaIniPromModelo2 = FechaUltIngresoAplicarProm.AddMonths(-(mesesAtras - 1));

                    // AddMonths keeps the day unless the target month is shorter, so a day above
                    // 30 can only be 31 and is replaced by 30; reference 2024-08-31 with
                    // mesesAtras 6 gives 2024-03-31, stored as 2024-03-30.
                    if (info.FechaIniPromModelo2.Day > 30)
                    {
                        if (info.FechaIniPromModelo2.Month == 2)
                        {
                            info.FechaIniPromModelo2 = new DateTime(info.FechaIniPromModelo2.Year, info.FechaIniPromModelo2.Month, 28);
                        }
                        else
                        {
                            info.FechaIniPromModelo2 = new DateTime(info.FechaIniPromModelo2.Year, info.FechaIniPromModelo2.Month, 30);
                        }
                    }
                }
                else
                {
                    // Without the current month, the window is counted back from the month end of
                    // the month before the reference date.
                    info.FechaIniPromModelo2 = FechaUltIngresoMesAnterior.AddMonths(-mesesAtras + 1);
                }

                //Si no hay prom del año anterior se calcula desde el 1 de enero.
                if (info.FechaIniPromModelo2.Year != FechaUltIngresoAplicarProm.Year && info.PayRollSettings.EstablecerDia1DelAñoDeFechaDocumentoProm.Value)
                {
                    // The year test uses the start as computed above: 2023-10-15 against reference
                    // 2024-03-15 becomes 2024-01-01, while a start already in the reference year
                    // is kept.
                    info.FechaIniPromModelo2 = FechaUltIngresoAplicarProm.FechaPrimerDiaDelAño();
                }

                //La fecha final es el día del ultimo ingreso que se está aplicando o el mes anterior
                if (info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                {
                    // More than 15 days in the payroll period extends the end to the
                    // FechaUltimoDia of the reference date; otherwise the reference date itself
                    // closes the window.
                    if (info.periodonomiDTO.dias > 15)
                    {
                        info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm.FechaUltimoDia();
                    }
                    else
                    {
                        info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm;
                    }
                }
                else
                {
                    // With the current month excluded, the end is the same day one month earlier,
                    // not a month end: 2024-03-15 gives 2024-02-15.
                    info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm.AddMonths(-1);
                }

                // Validation start is the window start moved forward mesesAtras - 1 months, e.g.
                // 2023-10-15 with mesesAtras 6 gives 2024-03-15; the validation end equals the
                // window end.
                info.FechaValidacionIni = info.FechaIniPromModelo2.AddMonths(mesesAtras - 1);
                info.FechaValidacionFin = info.FechaFinPromModelo2;
            }
            else if (concepto == ClaseConceptoNomina.VacacionesCausadas.Codigo)
            {
                // Same steps as the CesantiasCausadas branch, applied to VacacionesCausadas.
                if (info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                {

                    info.FechaIniPromModelo2 = FechaUltIngresoAplicarProm.AddMonths(-(mesesAtras - 1));
                    if (info.FechaIniPromModelo2.Day > 30)
                    {
                        if (info.FechaIniPromModelo2.Month == 2)
                        {
                            info.FechaIniPromModelo2 = new DateTime(info.FechaIniPromModelo2.Year, info.FechaIniPromModelo2.Month, 28);
                        }
                        else
                        {
                            info.FechaIniPromModelo2 = new DateTime(info.FechaIniPromModelo2.Year, info.FechaIniPromModelo2.Month, 30);
                        }
                    }
                }
                else
                {
                    // AddMonths keeps day 29 from a February month end: if FechaUltimoDia gives
                    // 2024-02-29, mesesAtras 6 yields 2023-09-29, not a month end.
                    info.FechaIniPromModelo2 = FechaUltIngresoMesAnterior.AddMonths(-mesesAtras + 1);
                }

                //Si no hay prom del año anterior se calcula desde el 1 de enero.
                if (info.FechaIniPromModelo2.Year != FechaUltIngresoAplicarProm.Year && info.PayRollSettings.EstablecerDia1DelAñoDeFechaDocumentoProm.Value)
                {
                    info.FechaIniPromModelo2 = FechaUltIngresoAplicarProm.FechaPrimerDiaDelAño();
                }

                //La fecha final es el día del ultimo ingreso que se está aplicando o el mes anterior
                if (info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                {
                    if (info.periodonomiDTO.dias > 15)
                    {
                        info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm.FechaUltimoDia();
                    }
                    else
                    {
                        info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm;
                    }
                }
                else
                {
                    info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm.AddMonths(-1);
                }

                info.FechaValidacionIni = info.FechaIniPromModelo2.AddMonths(mesesAtras - 1);
                info.FechaValidacionFin = info.FechaFinPromModelo2;
            }
            else if (concepto == ClaseConceptoNomina.PrimaCausada.Codigo)
            {
                // Same steps again for PrimaCausada.
                if (info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                {
                    info.FechaIniPromModelo2 = FechaUltIngresoAplicarProm.AddMonths(-(mesesAtras - 1));

                    if (info.FechaIniPromModelo2.Day > 30)
                    {
                        if (info.FechaIniPromModelo2.Month == 2)
                        {
                            info.FechaIniPromModelo2 = new DateTime(info.FechaIniPromModelo2.Year, info.FechaIniPromModelo2.Month, 28);
                        }
                        else
                        {
                            info.FechaIniPromModelo2 = new DateTime(info.FechaIniPromModelo2.Year, info.FechaIniPromModelo2.Month, 30);
                        }
                    }
                }
                else
                {
                    info.FechaIniPromModelo2 = FechaUltIngresoMesAnterior.AddMonths(-mesesAtras + 1);
                }

                //Si no hay prom del año anterior se calcula desde el 1 de enero.
                if (info.FechaIniPromModelo2.Year != FechaUltIngresoAplicarProm.Year && info.PayRollSettings.EstablecerDia1DelAñoDeFechaDocumentoProm.Value)
                {
                    info.FechaIniPromModelo2 = FechaUltIngresoAplicarProm.FechaPrimerDiaDelAño();
                }

                //La fecha final es el día del ultimo ingreso que se está aplicando o el mes anterior
                if (info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                {
                    if (info.periodonomiDTO.dias > 15)
                    {
                        info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm.FechaUltimoDia();
                    }
                    else
                    {
                        info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm;
                    }
                }
                else
                {
                    info.FechaFinPromModelo2 = FechaUltIngresoAplicarProm.AddMonths(-1);
                }

                info.FechaValidacionIni = info.FechaIniPromModelo2.AddMonths(mesesAtras - 1);
                info.FechaValidacionFin = info.FechaFinPromModelo2;
            }
        }

        /// <summary>
        /// Trae los días cuando se le pasa los meses en atrás y la clase del concepto para calcular prestaciones 
        /// </summary>
        /// <param name="info">Datos de la nómina en curso</param>
        /// <param name="clasesCN">Clases de concepto de nómina a sumar</param>
        /// <param name="mesesAtras">Meses en atras de un año DDL MesesAtrasN(1..12)</param>
        /// <param name="concepto">Clase del concepto de la prestación que define el periodo del promedio</param>
        /// <returns></returns>
        public static decimal GetDiasDesdeMesesDados(DatosFNomi info, string clasesCN, int mesesAtras, string concepto)
        {
            decimal r = 0;

            // Must run first because it overwrites the window fields read below; for a concepto
            // outside the three handled classes, the filter uses whatever window info already
            // holds.
            SetFechasPomModelo2(info, mesesAtras, concepto);

            // An empty list returns 0.
            if (info.ValoresParaSumatoriasList.Count > 0)
            {
                if (clasesCN == ClaseConceptoNomina.Salario.Codigo)
                {
                    // Only when clasesCN is exactly the Salario code, cantdiaslab is summed,
                    // falling back to dias when it is 0: entries (cantdiaslab 0, dias 30) and
                    // (cantdiaslab 12, dias 15) give 42.
                    r = Convert.ToDecimal(info.ValoresParaSumatoriasList.Where(itn => itn.fecha >= info.FechaIniPromModelo2 && itn.fecha <= info.FechaFinPromModelo2 && clasesCN.Contains(itn.clasecn) && itn.contratoID == info.ContratoDTO.id)
                                                                        .Sum(t => t.cantdiaslab == 0 ? t.dias : t.cantdiaslab));
                }
                else
                {
                    // clasesCN.Contains is a substring test on the string, so clasesCN can hold
                    // several codes; only the current contract's entries dated inside the
                    // inclusive window count.
                    r = Convert.ToDecimal(info.ValoresParaSumatoriasList.Where(itn => itn.fecha >= info.FechaIniPromModelo2 && itn.fecha <= info.FechaFinPromModelo2 && clasesCN.Contains(itn.clasecn) && itn.contratoID == info.ContratoDTO.id)
                                                                        .Sum(t => t.dias));
                }
            }

            return r;
        }
        #endregion

        #region Vacaciones

        /// <summary>
        /// Trae los días pendientes de vacaciones desde la fecha indicada en ref. a la inicio del contrato. (se asume que la 
        /// base de vacaciones no se ha gestionado ni en el contrato ni en proyección)
        /// </summary>
        /// <param name="info">Datos de la nómina en curso</param>
        /// <param name="FechaCorteCumplidas">Fecha de corte para el cálculo de días pendientes</param>
        /// <param name="FechaCorteDisfrutadas">Fecha de corte para el cálculo de días pendientes</param>
        /// <returns></returns>
        public static decimal GetDiasPendientesVacaciones(DatosFNomi info, DateTime FechaCorteCumplidas, DateTime FechaCorteDisfrutadas)
        {
            // When the contract ends on or before the payroll period end, that end replaces the
            // given cutoff for earned hours; the taken-days cutoff is not replaced.
            FechaCorteCumplidas = info.ContratoDTO.fechafin <= info.periodonomiDTO.fechafin ? info.ContratoDTO.fechafin : FechaCorteCumplidas;
            decimal horasVacacionesCumplidas = GetHorasVacacionesCumplidas(info, FechaCorteCumplidas);
            decimal diasVacacionesDescontablesDisfrutadas = GetDiasVacacionesDescontablesDisfrutadas(info, FechaCorteDisfrutadas);

            // HorasTurnoLaboral must not be 0, or decimal division throws DivideByZeroException;
            // 120 earned hours, an 8-hour shift and 6 days taken give 9.00, rounded to two
            // decimals.
            return Math.Round((horasVacacionesCumplidas / info.ContratoDTO.HorasTurnoLaboral) - diasVacacionesDescontablesDisfrutadas, 2);
        }

        /// <summary>
        /// Trae los días pendientes de vacaciones desde la fecha indicada en ref. a la inicio del contrato. (se asume que la 
        /// base de vacaciones no se ha gestionado ni en el contrato ni en proyección)
        /// </summary>
        /// <returns></returns>
        public static decimal GetDiasPendientesVacaciones(List<ItNomiDTO> Itnomis, ContratoDTO Contrato, decimal HorasTurnoLaboral, DateTime FechaCorteCumplidas, DateTime FechaCorteDisfrutadas)
        {
            // Unlike the DatosFNomi overload, the cutoff is not moved to the contract end, unpaid
            // leave is not deducted, taken days are limited to Contrato.id up to
            // FechaCorteDisfrutadas itself, and the result is not rounded.
            decimal horasVacacionesCumplidas = GetHorasVacacionesCumplidas(Contrato, HorasTurnoLaboral, FechaCorteCumplidas);
            decimal diasVacacionesDescontablesDisfrutadas = GetDiasVacacionesDescontablesDisfrutadas(Itnomis, Contrato, HorasTurnoLaboral, FechaCorteDisfrutadas);

            return horasVacacionesCumplidas / HorasTurnoLaboral - diasVacacionesDescontablesDisfrutadas;
        }

        /// <summary>
        /// Retorna los dias pendientes de vacaciones causadas entre fecha inicio del contrato y <paramref name="FechaCorteCumplidas"/>
        /// </summary>
        /// <param name="FechaCorteCumplidas">Fecha de corte para el cálculo de días pendientes</param>
        /// <returns>Dias pendientes de vacaciones</returns>
        public static decimal GetDiasPendientesVacaciones(DatosFNomi info, DateTime FechaCorteCumplidas, decimal horasVacacionesDisfrutadas)
        {
            decimal horasVacacionesCumplidas = GetHorasVacacionesCumplidas(info, FechaCorteCumplidas);

            // Taken time arrives in hours, so it is subtracted before dividing; Math.Round's
            // default to-even rule makes (125 - 20) / 8 = 13.125 into 13 and 12.5 into 12.
            return Math.Round((horasVacacionesCumplidas - horasVacacionesDisfrutadas) / info.ContratoDTO.HorasTurnoLaboral, 0);
        }

        /// <param name="FechaCorteCumplidas">Fecha de corte para el cálculo de días pendientes</param>
        public static decimal GetDiasPendientesVacaciones(ContratoDTO Contrato, decimal HorasTurnoLaboral, DateTime FechaCorteCumplidas, decimal horasVacacionesDescontablesDisfrutadas = 0m)
        {
            decimal horasVacacionesCumplidas = GetHorasVacacionesCumplidas(Contrato, HorasTurnoLaboral, FechaCorteCumplidas);
            // With the default 0 hours taken, the result is the whole earned entitlement: 120
            // hours on an 8-hour shift gives 15.
            return Math.Round((horasVacacionesCumplidas - horasVacacionesDescontablesDisfrutadas) / HorasTurnoLaboral, 0);
        }
        #endregion

        #region Primas
        public static decimal GetDiasPrima(DatosFNomi info)
        {
            // The FechaUltimoDia of the period start picks the semester: months 1 to 6 use the
            // first half, later months the second.
            DateTime fechaActual = info.periodonomiDTO.fechainicio.FechaUltimoDia().Date;
            DateTime fechaInicioSemestre = fechaActual.FechaConMesEneroPrimerDia().Date;
            DateTime fechaFinSemestre = fechaActual.FechaConMesJunioUltimoDia().Date;
            DateTime fechaUltimoDiaDelAño = fechaActual.FechaUltimoDiaDelAño().Date;

            DateTime fechaInicioContrato = info.ContratoDTO.fechaini;
            DateTime? fechaFinContrato = info.ContratoDTO.fechafin;

            decimal dias = 0;
            DateTime inicioLiquidacionPrima = default;
            DateTime finLiquidacionPrima = default;

            if (fechaActual.Month <= 6)
            {
                // First half runs from the later of contract start and the
                // FechaConMesEneroPrimerDia date to the earlier of contract end and
                // fechaFinSemestre.
                inicioLiquidacionPrima = fechaInicioContrato.Date > fechaInicioSemestre ? fechaInicioContrato.Date : fechaInicioSemestre;
                finLiquidacionPrima = (fechaFinContrato is not null) && fechaFinContrato < fechaFinSemestre ? fechaFinContrato.Value : fechaFinSemestre;
            }
            else
            {
                // Second half starts at the later of contract start and fechaFinSemestre and ends
                // at the earlier of contract end and the year-end date.
                inicioLiquidacionPrima = fechaInicioContrato.Date > fechaFinSemestre ? fechaInicioContrato.Date : fechaFinSemestre;
                finLiquidacionPrima = (fechaFinContrato is not null) && fechaFinContrato < fechaUltimoDiaDelAño ? fechaFinContrato.Value : fechaUltimoDiaDelAño;
            }

            // Contract ending within this payroll period: an end on day 31 is compared one day
            // earlier. This path returns directly, skipping the DiasLiquidar cap, DiasProyectados
            // and the extra day below.
            if (fechaFinContrato is not null && ((fechaFinContrato?.Day <= 30 ? fechaFinContrato : fechaFinContrato?.Date.AddDays(-1)) <= info.periodonomiDTO.fechafin))
            {
                finLiquidacionPrima = fechaFinContrato.Value;
                dias = FuncionesComunes.Getdias360(inicioLiquidacionPrima, finLiquidacionPrima);

                // With SumarDiasSiElContratoTerminaEnFebrero28o29 on, an end on February 28 adds 2
                // days and one on February 29 adds 1.
                if (finLiquidacionPrima.Month == 2 && finLiquidacionPrima.Day == 28)
                {
                    if (info.PayRollSettings.SumarDiasSiElContratoTerminaEnFebrero28o29.Value)
                    {
                        dias = dias + 2;
                    }
                }
                else if (finLiquidacionPrima.Month == 2 && finLiquidacionPrima.Day == 29)
                {
                    if (info.PayRollSettings.SumarDiasSiElContratoTerminaEnFebrero28o29.Value)
                    {
                        dias = dias + 1;
                    }
                }

                return dias;
            }
            else
            {
                dias = FuncionesComunes.Getdias360(inicioLiquidacionPrima, finLiquidacionPrima);
            }

            // DiasLiquidar caps the count; a DiasLiquidar of 0 lowers any positive count to 0
            // before the additions below.
            if (info.ContratoDTO.DiasLiquidar < dias)
            {
                dias = Convert.ToDecimal(info.ContratoDTO.DiasLiquidar);
            }

            if (DiasProyectados is not null && info.ConceptonominaDTO.conceptonomina.clase == ClaseConceptoNomina.PrimaLiquidada.Codigo)
            {
                dias += (decimal)DiasProyectados;
            }

            //Esta condición si aplica solo a liquidación de contratos con menos de 6 meses se adiciona un día.
            if (info.subtipodoc == SubTiposNomina.LiquidacionPrimas.Codigo && dias < 180)
            {
                // The extra day needs subtype LiquidacionPrimas, fewer than 180 days and
                // DiasLiquidar 0, so a count capped to 0 above ends as 1.
                if (info.ContratoDTO.DiasLiquidar == 0)
                {
                    dias++;
                }
            }

            return dias;
        }
        #endregion

        #region Gestión de horas/días

        public static decimal GetHorasVacacionesCumplidas(DatosFNomi info, DateTime FechaCorte, contrato? contrato = null)
        {
            // Unpaid-leave hours for the current info come from
            // HorasLicenciaNoRemunerada.GetValor.
            decimal horasLicenciaNoRemunerada = HorasLicenciaNoRemunerada.GetValor(info);

            // Historic unpaid-leave days count only for this contract and the current concept
            // class; a null dias counts as 0.
            decimal diasLicenciaNoRemuneradaAusente = info.LicenciasNoRemuneradasHistoricoDTO.Where(t => t.contratoID == info.ContratoDTO.id 
                                                                                        && t.clasecn == info.ConceptonominaDTO.clase)
                                                                            .Sum(t => t.dias is null ? 0 : (decimal)t.dias);

            // Leave hours become whole days before adding: 20 hours on an 8-hour shift is 2.5,
            // rounded to-even to 2.
            decimal TotaldiasSobrantesLNR = Math.Round(horasLicenciaNoRemunerada / info.ContratoDTO.HorasTurnoLaboral, 0) + diasLicenciaNoRemuneradaAusente;

            // The +1 makes the 360-day span include both ends; a Getdias360 result of 359 with 4
            // leave days leaves 356 accruing days.
            decimal diasEntreFechas = FuncionesComunes.Getdias360(info.ContratoDTO.fechaini, FechaCorte) + 1 - TotaldiasSobrantesLNR;

            // Creates default settings when absent, so later readers of info.PayRollSettings find
            // a value.
            info.PayRollSettings ??= new PayRollSettings(info.UoW);
            decimal horas = 0;
            if(info.ContratoDTO.Diasparavaca is not 0 && diasEntreFechas is not 0)
            {
                // Days scale by Diasvaca per Diasparavaca, then to hours: 360 days at 15 per 360
                // on an 8-hour shift gives 120 hours, rounded to whole hours.
                horas = Math.Round(diasEntreFechas * info.ContratoDTO.Diasvaca / info.ContratoDTO.Diasparavaca * info.ContratoDTO.HorasTurnoLaboral, 0);
            }    

            return horas;
        }

        public static decimal GetHorasVacacionesCumplidas(ContratoDTO Contrato, decimal HorasTurnoLaboral, DateTime FechaCorte)
        {
            decimal horas = 0;
            // Same formula without any unpaid-leave deduction; only Diasparavaca is checked, and a
            // zero span still yields 0.
            decimal diasEntreFechas = FuncionesComunes.Getdias360(Contrato.fechaini, FechaCorte) + 1;
            if (Contrato.Diasparavaca is not 0)
            {
                horas = Math.Round(diasEntreFechas * Contrato.Diasvaca / Contrato.Diasparavaca * HorasTurnoLaboral, 0);
            }

            return horas;
        }



        public static decimal GetHorasVacacionesDescontablesDisfrutadas(DatosFNomi info, DateTime FechaCorte, DateTime? año = default)
        {
            decimal horasVacacionesDisfrutadas;
            if (año is not null)
            {
                // With año, only its Year matters and FechaCorte is ignored; fecha.Value throws
                // InvalidOperationException for an entry without a date.
                horasVacacionesDisfrutadas = info.ItnomiVacacionesDTO.Where(t => t.fecha.Value.Year == año.Value.Year).ToList().Sum(t => t.itnomi.horasfiscal);
            }
            else
            {
                // Without año, entries through the FechaUltimoDia of FechaCorte count, with no
                // contract filter; a null fecha compares false and is left out.
                horasVacacionesDisfrutadas = info.ItnomiVacacionesDTO.Where(t => t.fecha <= FechaCorte.FechaUltimoDia()).ToList().Sum(t => t.itnomi.horasfiscal);
            }

            return horasVacacionesDisfrutadas;
        }

        public static decimal GetHorasVacacionesDescontablesDisfrutadas(List<ItNomiDTO> Itnomis, ContratoDTO Contrato, decimal HorasTurnoLaboral, DateTime FechaCorte, DateTime? año = default)
        {
            decimal horasVacacionesDisfrutadas;
            if (año is not null)
            {
                horasVacacionesDisfrutadas = Itnomis.Where(t => t.contratoID == Contrato.id 
                                                                && t.fecha.Value.Year == año.Value.Year).ToList().Sum(t => t.itnomi.horasfiscal);
            }
            else
            {
                // List overloads filter by Contrato.id and compare with FechaCorte as given, not
                // its month end, so a later entry in the same month is excluded.
                horasVacacionesDisfrutadas = Itnomis.Where(t => t.contratoID == Contrato.id 
                                                                && t.fecha <= FechaCorte).ToList().Sum(t => t.itnomi.horasfiscal);
            }

            return horasVacacionesDisfrutadas;
        }

        public static decimal GetDiasVacacionesDescontablesDisfrutadas(DatosFNomi info, DateTime FechaCorte, DateTime? año = default)
        {
            decimal diasVacacionesDisfrutadas;
            if (año is not null)
            {
                // Same selection as the hours version, summing diasfiscal;
                // GetDiasPendientesVacaciones subtracts this from earned days.
                diasVacacionesDisfrutadas = info.ItnomiVacacionesDTO.Where(t => t.fecha.Value.Year == año.Value.Year).ToList().Sum(t => t.itnomi.diasfiscal);
            }
            else
            {
                diasVacacionesDisfrutadas = info.ItnomiVacacionesDTO.Where(t => t.fecha <= FechaCorte.FechaUltimoDia()).ToList().Sum(t => t.itnomi.diasfiscal);
            }

            return diasVacacionesDisfrutadas;
        }

        public static decimal GetDiasVacacionesDescontablesDisfrutadas(List<ItNomiDTO> Itnomis, ContratoDTO Contrato, decimal HorasTurnoLaboral, DateTime FechaCorte, DateTime? año = default)
        {
            decimal diasVacacionesDisfrutadas;
            if (año is not null)
            {
                diasVacacionesDisfrutadas = Itnomis.Where(t => t.contratoID == Contrato.id 
                                                                && t.fecha.Value.Year == año.Value.Year).ToList().Sum(t => t.itnomi.diasfiscal);
            }
            else
            {
                diasVacacionesDisfrutadas = Itnomis.Where(t => t.contratoID == Contrato.id 
                                                                && t.fecha <= FechaCorte).ToList().Sum(t => t.itnomi.diasfiscal);
            }

            return diasVacacionesDisfrutadas;
        }


        /// <summary>
        /// Trae las horas de vacaciones calendario disfrutadas
        /// </summary>
        /// <param name="info"></param>
        /// <param name="FechaCorte">Fecha hasta la que se suman las horas cuando no se indica año</param>
        /// <param name="año">Año del que se traen las horas; si es null, se traen las de toda la estructura hasta la fecha de corte</param>
        /// <returns>Las horas de vacaciones calendario disfrutadas</returns>
        public static decimal GetHorasVacacionesCalendarioDisfrutadas(DatosFNomi info, DateTime FechaCorte, DateTime? año = default)
        {
            decimal horasVacacionesDisfrutadas = 0;

            DateTime ultimaFechaPeriodoN = FechaCorte.FechaUltimoDia();

            List<ItNomiDTO>? Itnomi = null;
            if (año is not null)
            {
                Itnomi = info.ItnomiVacacionesDTO.Where(t => t.fecha.Value.Year == año.Value.Year).ToList();
            }
            else
            {
                Itnomi = info.ItnomiVacacionesDTO.Where(t => t.fecha <= ultimaFechaPeriodoN).ToList();
            }


            if (Itnomi is not null)
            {
                // Sums the entry's own horas rather than itnomi.horasfiscal, with null counting as
                // 0; an empty selection gives 0.
                horasVacacionesDisfrutadas = Itnomi.Sum(t => t.horas == null ? 0 : (decimal)t.horas);
            }
            return horasVacacionesDisfrutadas;
        }

        #endregion
    }
}
