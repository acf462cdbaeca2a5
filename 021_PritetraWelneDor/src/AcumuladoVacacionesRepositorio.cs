/*
 * Computes each employee's accumulated vacation entitlement and its monetary value, and builds a
 * month-by-month vacation projection for a calendar year. GetAcumuladoVacaciones loops over
 * payroll periods and, for each dependent-contributor contract, fills a shared DatosFNomi object.
 * It then asks FuncionNomi for pending, earned and enjoyed days and values the pending days
 * through the configured vacation formula. GetProyeccionVacaciones loads every vacation novelty
 * once and emits one row per contract and month up to the cut date, with no monetary value. Both
 * methods read data through the injected unit of work and its context, and GetAcumuladoVacaciones
 * also stores the caller's salary history on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Core;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.Results.Payroll;
using ERP.Entities.DTO.Payroll;
using Fennetix.Common.Core.Extensions;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Holds the unit of work, its context and the vacation formula code chosen at construction, so
    /// every call on one instance values vacations with the same formula.
    /// </summary>
    public class AcumuladoVacacionesRepositorio
    {
        private readonly UnitOfWorkEF UoW;
        private readonly ERPContext DC;
        private readonly Func<UnitOfWorkEF> DelegateCreateUoW;

        private readonly PayRollSettings parametrosNomina;

        /// <summary>
        /// Variable collection rebuilt on every GetAcumuladoVacaciones call for that call's general
        /// cut date, and shared by all periods and contracts of the call.
        /// </summary>
        private VarsCollection VarsNomi { get; set; }

        private string formulaVacaciones;

        /// <summary>
        /// Salary history handed in by the last GetAcumuladoVacaciones call; it replaces whatever
        /// an earlier call stored.
        /// </summary>
        private List<HistoSalarioDTO> HistoSalarioDTOs;
        public AcumuladoVacacionesRepositorio(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, string formulaVacaciones)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            parametrosNomina = new PayRollSettings(UoW);
            // A null formula code falls back to the default vacation formula, so formulaVacaciones
            // is never null after construction.
            if (formulaVacaciones != null)
            {
                this.formulaVacaciones = formulaVacaciones;

            }
            else
            {
                this.formulaVacaciones = Varios.FormulaVacacionesPorDefecto.Codigo;
            }
        }
        /// <summary>
        /// Returns one entry per contract per period, so a contract present in two periods appears
        /// twice; the result is empty when Periodos is null or no contract qualifies.
        /// </summary>
        public List<AcumuladoVacacionesResultx> GetAcumuladoVacaciones(int mesesParaPromediarLiquidacionesPrimas, bool validarHorasMaximasxQuincenaOPeriodo, DateTime FechaCorteGeneral, string nominas, List<PeriodoNomiResult> Periodos, string terceroID, string subTipoDoc, List<HistoSalarioDTO> histoSalarioDTOs)
        {
            HistoSalarioDTOs = histoSalarioDTOs;
            List<AcumuladoVacacionesResultx> AcumuladoVacacionesResult = new List<AcumuladoVacacionesResultx>();



            // The first payroll concept of the settled-vacations class, or null if there is none;
            // it is queried once and reused by every period.
            var ConceptoLiquidacionSelect = DC.conceptonomina.Where(cn => cn.clase == ERP.Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo)
            .Select(cn => new ConceptonominaResult
            {
                clase = cn.clase,
                codigo = cn.codigo,
                tipo = cn.tipo,
                varbase = cn.varbase,
                varporcen = cn.varporcen
            })
            .FirstOrDefault();
            //Valores para sumatorias
            var LicenciasNoRemuneradasHistorico = UoW.ItNomiRepo.GetItnomiNovedadesLicenciasNoRemuneradasHistorico(false, FechaCorteGeneral);
            var ItFormulasDTO = UoW.ItFormulaRepo.GetItformulasDTO();
            // Built once from the formulas loaded on the line above and the general cut date;
            // every formula evaluation in the loops below looks its variables up here.
            VarsNomi = VarsCollection.ConstruirColeccion(FechaCorteGeneral, DelegateCreateUoW, null, ItFormulasDTO);
            // Materialized once so every period receives the same list of values for the sums.
            var itnomiresults = UoW.ItNomiRepo.GetValoresParaSumatoriasQuery(FechaCorteGeneral).ToList();
            if (Periodos != null)
            {
                foreach (PeriodoNomiResult prog in Periodos)
                {
                    // One DatosFNomi per period, loaded with that period's dependent contracts,
                    // its advances, and earnings back to 13 months before the period end; the
                    // contract-specific fields are overwritten inside the contract loop below.
                    DatosFNomi info = new DatosFNomi
                    {
                        //Obtengo Contratos Activos
                        ContratosTodoDTO = UoW.ContratoRepo
                                          .GetContratosNomina(mesesParaPromediarLiquidacionesPrimas, validarHorasMaximasxQuincenaOPeriodo, subTipoDoc, prog.fechainicio, prog.fechafin, prog.id, prog.periocidadnominaID, nominas: nominas, terceroID: terceroID)
                                          //Solo dependientes
                                          .Where(t => t.tipocotizante == ERP.Constants.TipoCotizante.Dependiente.Codigo)
                                          .ToList(),
                        conceptosnomiTodoResult = UoW.ConceptoNominaRepo.GetConceptosnomiResult(),
                        ConceptonominaDTO = ConceptoLiquidacionSelect,
                        //Trae los anticipos de la nomina todo
                        ConceptonovTodoDTO = UoW.ConceptoNovRepo.GetConceptosNovDTO(idperiodonomi: prog.id),
                        // Trae los valores detallados de nomina anteriores
                        itnomiDevengosDesdeFechaTodoResult = UoW.ItNomiRepo.GetItnomiDevengosDesdeFecha(prog.fechafin.AddMonths(-13)),
                        LicenciasNoRemuneradasHistoricoDTO = LicenciasNoRemuneradasHistorico,
                        PayRollSettings = parametrosNomina,
                        ValoresParaSumatoriasList = itnomiresults
                    };
                    decimal tmp = 0;
                    var formula = formulaVacaciones;
                    // Looks up the variable that defines the vacation formula; it is the starting
                    // point of the recursive evaluation for every contract.
                    VariableInfo varInfo = VarsNomi[formula];
                    info.subtipodoc = SubTiposNomina.LiquidacionFinal.Codigo;
                    info.DC = this.DC;
                    // Builds period data from prog only when the object doesn't already carry it,
                    // since the SMLV lookup below reads its start year.
                    if (info.periodonomiDTO == null && prog != null)
                    {
                        info.periodonomiDTO = new PeriodoNomiDTO
                        {
                            fechainicio = prog.fechainicio,
                            fechafin = prog.fechafin,
                            dias = (decimal)prog.diasapagar,
                            periodonomi = new periodonomi
                            {
                                id = prog.id
                            }
                        };
                    }

                    // Minimum wage expression configured for the period's start year, shared by
                    // all contracts of that period.
                    var res = UoW.ItFormulaRepo.GetItformulasDTO()
                     .Where(r => r.formula.codigo == Varios.SMLV.Codigo && r.itformula.año == info.periodonomiDTO.fechainicio.Year)
                     .Select(r => r.itformula.expresion)
                     .FirstOrDefault();
                    // Only contracts with at least one applicable base salary are processed, which
                    // guarantees that the LastOrDefault call on that list further down finds an
                    // element.
                    foreach (ContratoDTO Contrato in info.ContratosTodoDTO.Where(t => t.SueldosbasicosAplican.Count > 0))
                    {
                        AcumuladoVacacionesResultx valoracumulado = new AcumuladoVacacionesResultx();
                        decimal valor = 0;
                        Stack<string> pila = new Stack<string>(0);
                        // A new stack and expression context per contract keep one contract's
                        // formula evaluation apart from the next.
                        ExpressionContext ec = FormulaNomiUtil.NuevoEC();

                        // info is shared by all contracts of the period, so each contract field
                        // must be set before the FuncionNomi and formula calls read it.
                        info.ContratoDTO = Contrato;
                        // A missing or empty expression yields an SMLV of 0 instead of a
                        // conversion error.
                        info.SMLV = !string.IsNullOrEmpty(res) ? Convert.ToDecimal(res) : 0;

                        // The contract is evaluated at the earlier of its own end date and the
                        // general cut date.
                        var FechaCorteContrato = Contrato.fechafin < FechaCorteGeneral ? Contrato.fechafin : FechaCorteGeneral;

                        info.itnomiVacacionesTodoDTO = UoW.ItNomiRepo
                         .GetItnomiNovedadesVacaciones(fechaPeriodoEspecifico: false, fechaMaxCorte: FechaCorteContrato, idcontratocorte: Contrato.id);
                        info.ItnomiVacacionesDTO = info.itnomiVacacionesTodoDTO;

                        info.UoW = this.UoW;
                        info.Itnomi = new itnomi();
                        info.Itnomi.@base = 0;
                        info.Itnomi.contratoID = Contrato.id;
                        info.Itnomi.salariobasico = Contrato.SueldosbasicosAplican.LastOrDefault().salariobasico;
                        List<ItNomiDTO> LiquidacionesAntreriorVacaciones = FuncionNomi.GetVacacionesContrato(info.itnomiVacacionesTodoDTO, parametrosNomina, FechaCorteContrato, Contrato);
                        //Se cambia la fecha de periodo a la fecha Corte del contrato
                        //Dias de  cumplidos pendientes
                        tmp = FuncionNomi.GetDiasPendientesVacaciones(info, FechaCorteContrato, FechaCorteContrato);

                        // A new dictionary per contract, set before the formula runs, so no
                        // calculated variable from the previous contract is visible.
                        info.VariablesCalculadas = new Dictionary<string, decimal>();

                        // Earned hours are turned into days by dividing by the shift hours; a
                        // contract with zero HorasTurnoLaboral makes this decimal division throw.
                        decimal diasVacacionesCumplidas = FuncionNomi.GetHorasVacacionesCumplidas(Contrato, Contrato.HorasTurnoLaboral, FechaCorteContrato) / Contrato.HorasTurnoLaboral;
                        // The formula runs only when pending days are positive; otherwise valor
                        // stays 0. Example: 7.5 pending days with 8-hour shifts are valued as 60
                        // hours.
                        if (tmp > 0)
                        {
                            decimal horasjornada = tmp * Contrato.HorasTurnoLaboral;
                            valor = FormulaNomiUtil.CalcularFnomiRecur(varInfo, VarsNomi, pila, info, ec, horasjornada);
                        }

                        valoracumulado.valor = valor;
                        valoracumulado.contratoID = Contrato.id;
                        valoracumulado.estadocontrato = Contrato.estado;
                        valoracumulado.nominaID = Convert.ToInt32(Contrato.NominaID);
                        valoracumulado.nomnomina = Contrato.nomnomina;
                        valoracumulado.nomter = Contrato.nomempleado;
                        valoracumulado.terceroID = Contrato.TerceroID;
                        valoracumulado.numcontrato = Contrato.NumContrato;
                        valoracumulado.contratoID = Contrato.id;
                        valoracumulado.fechaini = Contrato.fechaini;
                        valoracumulado.fechafin = Contrato.fechafin;
                        valoracumulado.diashabilespendientes = tmp;
                        valoracumulado.diashabilesganados = diasVacacionesCumplidas;
                        // Calendar days enjoyed, again converted from hours by the shift length.
                        valoracumulado.diascalendariodisfrutados = FuncionNomi.GetHorasVacacionesCalendarioDisfrutadas(info, FechaCorteContrato) / Contrato.HorasTurnoLaboral;
                        // Working days enjoyed add up the fiscal days of earlier vacation rows,
                        // leaving out rows from benefit consolidation.
                        valoracumulado.diashabilesdisfrutados = LiquidacionesAntreriorVacaciones.Where(t => t.subtipodoc != ERP.Constants.SubTiposNomina.ConsolidarPrestaciones.Codigo).Sum(t => t.itnomi.diasfiscal);
                        AcumuladoVacacionesResult.Add(valoracumulado);
                    }
                };
            }
            return AcumuladoVacacionesResult;
        }
        /// <summary>
        /// Returns one row per contract and month of pFechaCorte's year that passes the month
        /// filter; contracts are taken for that whole calendar year, and valor is always 0.
        /// </summary>
        public List<proyeccionvacacion> GetProyeccionVacaciones(int mesesParaPromediarLiquidacionesPrimas, bool validarHorasMaximasxQuincenaOPeriodo, DateTime pFechaCorte, string nominas, string terceroID, PayRollSettings ParametrosNomina, bool ActivosDuranteUltimoAño, string subTipoDoc)
        {
            List<proyeccionvacacion> ProyeccionVacacionResult = new List<proyeccionvacacion>();
            DatosFNomi info = new DatosFNomi
            {
                //Obtengo Contratos Activos
                ContratosTodoDTO = UoW.ContratoRepo
                                  .GetContratosNomina(mesesParaPromediarLiquidacionesPrimas, validarHorasMaximasxQuincenaOPeriodo, subTipoDoc, pFechaCorte.FechaPrimerDiaDelAño(), pFechaCorte.FechaUltimoDiaDelAño(), nominas: nominas, terceroID: terceroID, activosDuranteUltimoAño: ActivosDuranteUltimoAño)
                                  //Solo dependientes
                                  .Where(t => t.tipocotizante == ERP.Constants.TipoCotizante.Dependiente.Codigo)
                                  .ToList(),
                subtipodoc = SubTiposNomina.LiquidacionFinal.Codigo
            };
            info.DC = DC;
            // All vacation novelties are loaded once and filtered per contract below, which avoids
            // a query per contract.
            List<ItNomiDTO> itnomiResults = UoW.ItNomiRepo.GetItnomiNovedadesVacaciones();
            foreach (ContratoDTO Contrato in info.ContratosTodoDTO)
            {
                var ItnomiVacacionesxContrato = itnomiResults.Where(t => t.contratoID == Contrato.id).ToList();
                info.ItnomiVacacionesDTO = ItnomiVacacionesxContrato;
                info.ContratoDTO = Contrato;
                // The counter advances inside the body: mes runs 1 to 12, and i equals mes for the
                // rest of each pass, which the month filters on enjoyed days rely on.
                for (int i = 0; i < 12;)
                {
                    int mes = ++i;
                    DateTime fechaInicioMes = new DateTime(pFechaCorte.Year, mes, 1);
                    
                    // A month is kept only if its first day falls within the contract and on or
                    // before the cut date, so a contract starting after day 1 of a month gets no
                    // row for that month.
                    if (!(fechaInicioMes.FechaConPrimerDia() > Contrato.fechafin) && Contrato.fechaini <=fechaInicioMes && fechaInicioMes <= pFechaCorte)
                    {
                        // The cut for the month is its first day, or the contract end if that
                        // comes earlier.
                        DateTime FechaCorteContrato = Contrato.fechafin < fechaInicioMes ? Contrato.fechafin : fechaInicioMes;

                        List<ItNomiDTO> LiquidacionesAntreriorVacaciones = FuncionNomi.GetVacacionesContrato(itnomiResults, ParametrosNomina, FechaCorteContrato,Contrato);
                        decimal diasVacacionesCumplidos = FuncionNomi.GetHorasVacacionesCumplidas(Contrato, Contrato.HorasTurnoLaboral, FechaCorteContrato) / Contrato.HorasTurnoLaboral;
                        decimal diasCumplidos = FuncionNomi.GetHorasVacacionesCumplidas(Contrato, Contrato.HorasTurnoLaboral, FechaCorteContrato) / Contrato.HorasTurnoLaboral;
                        decimal diasDisfrutadosDescontables = FuncionNomi.GetDiasVacacionesDescontablesDisfrutadas(info, FechaCorteContrato);
                        // Pending days are earned minus discountable enjoyed days; for example, 15
                        // earned and 6 enjoyed leave 9.
                        decimal diasPendientes = diasVacacionesCumplidos - diasDisfrutadosDescontables;
                        // As in the settlement result, hours are converted to days by dividing by
                        // the shift hours.
                        decimal diasCalendarioDisfrutados = FuncionNomi.GetHorasVacacionesCalendarioDisfrutadas(info, FechaCorteContrato) / Contrato.HorasTurnoLaboral;

                        // Sums the calendar days of earlier vacation rows dated in this month and
                        // year; the .Value access throws if a row has no fecha.
                        decimal? diasDisfrutadosPeriodo = LiquidacionesAntreriorVacaciones.Where(t=>t.fecha.Value.Date.Month==i && t.fecha.Value.Date.Year==FechaCorteContrato.Date.Year).Sum(t => t.dias);
                        decimal diasDescontablesDisfrutadosPeriodo = LiquidacionesAntreriorVacaciones.Where(t => t.fecha.Value.Date.Month == i && t.fecha.Value.Date.Year == FechaCorteContrato.Date.Year).Sum(t => t.itnomi.diasfiscal);

                        proyeccionvacacion proyeccionvacacion = new proyeccionvacacion
                        {
                            contratoID = Contrato.id,
                            estadocontrato = Contrato.estado,
                            nominaID = Convert.ToInt32(Contrato.NominaID),
                            terceroID = Contrato.TerceroID,
                            nomnomina = Contrato.nomnomina,
                            nomter = Contrato.nomempleado,
                            numcontrato = Contrato.NumContrato,
                            fechainicontrato = Contrato.fechaini,
                            fechafincontrato = Contrato.fechafin,
                            fechacorte = FechaCorteContrato,
                            diaspendientes = diasPendientes,
                            diashabilesdisfrutados = diasDisfrutadosDescontables,
                            diashabilescumplidoshistorico = diasVacacionesCumplidos,
                            diashabilescumplidosalcorte = diasCumplidos,
                            diascompletosdisfrutados = diasCalendarioDisfrutados,
                            diasdescontablesdisfrutadosperiodo = diasDescontablesDisfrutadosPeriodo,
                            diascalendariodisfrutadosperiodo = diasDisfrutadosPeriodo,
                            valor = 0,
                            cantidadcumplealcorte=((Contrato.fechaini.Month == mes) && (Contrato.fechaini.FechaConPrimerDia() != fechaInicioMes.Date)) ? 1:0
                        };
                        ProyeccionVacacionResult.Add(proyeccionvacacion);
                    }
                }
            }
            return ProyeccionVacacionResult;
        }
    }
}
