/*
 * Computes the value of one payroll item for its contract. It first narrows the document's cached
 * collections to the item's contract, period and third party, and packs them into a DatosFNomi
 * context. It then evaluates the concept's formula variable through FormulaNomiUtil, unless a
 * nonzero manual value is supplied. The value and the optional base variable are rounded by
 * concept-level or general payroll settings, and a trace of how each variable resolved is
 * serialized, compressed and attached to the item. A chain of checks, most of them guarded by one
 * flag, then fills the item's days and hours from novelty hours, worked hours or whichever
 * day-counting function the formula references. Finally the percentage is set, a monthly
 * adjustment may change the value, and the value is returned without being written to the item's
 * valor field.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core;
using Fennetix.Common.Serialization;
using ERP.Constants;
using Constants = ERP.Constants;
using ERP.Core;
using ERP.DAL.UnitOfWork;
using ERP.Entities;
using ERP.Entities.DTO.Commissions;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using Pritetra.WelneDor.Liquidacion;
using Pritetra.WelneDor.Periocidad.SemanaPeriocidad;
using Pritetra.WelneDor.Prestamos;
using Pritetra.WelneDor.Total_de_Periodo.Administracion;
using Pritetra.WelneDor.Total_de_Periodo.Computador;
using Pritetra.WelneDor.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;


namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        private List<ValorParaPromedio> ValoresParaPromedio { get; set; }

        public decimal CalcularConcepto(itnomi it,
                                        ContratoDTO contraDTO,
                                        List<itnomi> itNomisContrato,
                                        Dictionary<string, decimal> varsCalculadas,
                                        decimal? HorasManual = null, decimal? ValorManual = null,
                                        decimal? diasProyPri = null,
                                        DateTime? fechaHastaPri = null)
        {
            // SingleOrDefault throws if two cached concepts share the item's code, so concept
            // codes must be unique in ConceptosnomiDTO.
            var ConceptoNominaDTO = ConceptosnomiDTO.SingleOrDefault(t => t.conceptonomina.codigo == it.conceptoID);
            // Only the worked-hours rows for this contract in the current document's period are
            // kept, while the full horaslabPeriodoDTO list is still passed separately in the
            // context.
            var HoraslabDTO = horaslabPeriodoDTO.Where(r => r.ContratoID == it.contratoID && r.periodonomiID == Documento.periodonomiID).ToList();


            // True when any item of the contract belongs to one of the three liquidated-vacation
            // classes. Items whose conceptonomina is null are skipped by each clause.
            bool HayVacaciones = itNomisContrato.Where(t => t.conceptonomina != null && t.conceptonomina.clase == Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo
                    || t.conceptonomina != null && t.conceptonomina.clase == Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo
                    || t.conceptonomina != null && t.conceptonomina.clase == Constants.ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo).Any();

            // Vacation items of this contract from other documents; the current document is
            // excluded so its own items are not counted twice.
            var ItnomiVacacionesDTO = ItnomiVacacionesTodoDTO.Where(r => r.contratoID == it.contratoID && r.documentID != Documento.id).ToList();
            // Novelties of the current period apply either directly to this contract or to the
            // whole payroll the contract belongs to.
            var ConceptonovDTO = ConceptonovTodoDTO.Where(r => r.conceptonov.periodonomiID == PeriodonomiDTO.periodonomi.id && (r.conceptonov.contratoID == contraDTO.id || r.conceptonov.nominaID == contraDTO.NominaID)).ToList();
            // Monthly retention deductions are matched by the contract's third party, not by the
            // contract itself.
            var retededucmensualDTO = retededucmensualTodoDTO.Where(rd => rd.retededucmensual.terceroID == contraDTO.TerceroID).ToList();
            var ItnomiMesContratoSinDocActualDTO = ItnomiPeriodonominaSinDocActualDTO.Where(r => r.contratoID == it.contratoID).ToList();

            // Single context object read by the formula engine and by the FuncionNomi functions
            // below. Both the narrowed lists and the document-wide ones are included, so functions
            // can choose either scope.
            var datosNomi = new DatosFNomi
            {
                DC = OC,
                UoW = UoWEF,
                ContratoDTO = contraDTO,
                periodonomiDTO = PeriodonomiDTO,
                ItnomiContrato = itNomisContrato,
                ItnomidocActual = Documento.itnomis.ToList(),
                HorasItnomi = it.horas,
                VariablesCalculadas = varsCalculadas,
                ConceptonominaDTO =  ConceptoNominaDTO,
                conceptosnomiTodoResult = this.ConceptosnomiDTO,
                subtipodoc = TipDoc.subtipodoc,
                PayRollSettings = PayRollSettings,
                HoraslabPeriodoDTO = horaslabPeriodoDTO,
                HoraslabDTO = HoraslabDTO,
                ConceptonovTodoDTO = ConceptonovDTO,
                ItformulaTodoDTO = ItformulaTodoDTO,
                CtasconceptosnomiTodoDTO = CtasconceptonomiTodoDTO,
                resulcomiDTO = resulcomiDTO,
                ClasesIncapacidad = ClasesIncapacidad,
                MesesPromediar = MesesPromediar,
                Itnomi = it,
                HayVacaciones = HayVacaciones,
                CantidadContratosVigentes = CantidadContratosVigentes,
                ItnomiVacacionesDTO = ItnomiVacacionesDTO,
                InfoLiquiConceptoAjusteMensual = InfoLiquiConceptoAjusteMensuals,
                itnomiPeriodonominaDTO = ItnomiPeriodonominaSinDocActualDTO,
                itnomiDevengosDesdeFechaTodoResult = ItnomiDevengosDesdeFechaTodoResult,
                ItnomiMesContratoSinDocActualDTO = ItnomiMesContratoSinDocActualDTO,
                uvtDTO = UvtDTO,
                reteporcefijoDTO = reteporcefijoDTO,
                retecodigoDTO = retecodigoDTO,
                retededucmensualContratoDTO = retededucmensualDTO,
                conceptoretecodDTO = conceptoretecodDTO,
                retencionminimaDTO = retencionminimaDTO,
                retepoliticaaplicaDTO = retepoliticaaplicaDTO,
                LimiteResults = limiteTodoDTO,
                ItnomiPrestacionesDTO = ItnomiPrestacionesDTO,
                ItnomiPrestacionesConsolidadasDTO = ItnomiPrestacionesConsolidadasDTO,
                HorasManual = HorasManual,
                ValorManual = ValorManual,
                SMLV = SMLV,
                DocumentoNomina = Documento,
                LicenciasNoRemuneradasHistoricoDTO = LicenciasNoRemuneradasHistoricoDTO,
                diasProyPri = diasProyPri,
                fechaProyPri = fechaHastaPri,
                NomiSaldoPrestamosDCEmpleados = NomiSaldoPrestamosDCEmpleados,
                itnomiViewModel = ItnomiViewModel,
                DocnomicontratoDtos = Docnomicontratos,
                SSocialBasesMesAnteriorList = SSocialBasesMesAnteriorList,
                ValoresParaSumatoriasListQuery = ValoresParaSumatoriasListQuery,
                ValoresParaSumatoriasList = ValoresParaSumatoriasList
            };

            // The dictionary indexer throws KeyNotFoundException if the concept's formula code has
            // no variable in VarsNomi.
            var vari = VarsNomi[ConceptoNominaDTO.codigoformula];

            // A variable without an expression leaves the item untouched: the stored it.valor is
            // returned with no rounding, no resolution trace and no day or hour update.
            if (vari.Expresion is null)
            {
                return it.valor;
            }
            // For retention-at-source concepts, RemoverReteresultado runs with the document and
            // contract ids before the formula is evaluated.
            if (ConceptoNominaDTO.SubClase == SubClaseConceptoNomina.RetencionEnLaFuente.Codigo)
            {
                RemoverReteresultado(Documento.id, contraDTO.id);
            }

            var resolucionLista = new List<SeguimientoVariable>();

            /*-----------------NOVEDADES DE AYUDAS DE NOMINA----------------------*/
            datosNomi.ValoresParaPromedio = new List<ValorParaPromedio>();

            var valor = 0m;
            // Null and zero both fall back to the formula, so a manual value of 0 cannot force a
            // zero result. For example, ValorManual = 0 evaluates the formula, while ValorManual =
            // 150000 returns 150000 before rounding.
            if (datosNomi.ValorManual is null || datosNomi.ValorManual == 0)
            {
                valor = FormulaNomiUtil.CalcularFNomina(vari, VarsNomi, datosNomi);
            }
            else
            {
                valor = datosNomi.ValorManual.Value;
            }

            // The trace is taken after evaluation, so it reflects the calculated variables and
            // average values as they stand at that point. When a manual value was used, the
            // formula did not run here and the trace shows only what the cache already held.
            var var = FormulaNomiUtil.ObtenerSeguimientoDeVariable(vari, VarsNomi, datosNomi.VariablesCalculadas, datosNomi.ValoresParaPromedio);
            resolucionLista.Add(var);

            SetTiemposLaboralesContrato(it, contraDTO);

            // Zero results are not rounded. A concept-level rounding rule takes precedence over
            // the general payroll setting, and only one of the two is applied.
            if (valor != 0m)
            {
                if (datosNomi.ConceptonominaDTO.conceptonomina.aplicarredondeoparticular)
                {
                    valor = MatheUtility.RoundCustom(valor, datosNomi.ConceptonominaDTO.factorparticularredondeo, datosNomi.ConceptonominaDTO.formulaparticularredondeo);
                }
                else if (datosNomi.PayRollSettings.AplicarRedondeoGeneralEnConceptosDeNomina.Value)
                {
                    // Any rounding failure is rethrown as an ApplicationException naming the
                    // concept and the contract, without the original exception attached.
                    try
                    {
                        valor = MatheUtility.RoundCustom(valor, datosNomi.PayRollSettings.FactorGeneralRedondeoConceptosNomina.Value, datosNomi.PayRollSettings.FormulaGeneralRedondeoConceptosNomina.Value);
                    }
                    catch (Exception)
                    {
                        throw new ApplicationException(string.Format($"Error aplicando redondeo en el concepto {datosNomi.ConceptonominaDTO.nombre} " +                      
                                                                     $"contrato {datosNomi.ContratoDTO.id} - {datosNomi.ContratoDTO.nomempleado} "));
                    }
                }
            }

            // The base variable is evaluated with the same context, so it can reuse variables
            // cached while computing the value. It has its own rounding flags, which are separate
            // from the value's.
            if (!string.IsNullOrEmpty(ConceptoNominaDTO.conceptonomina.varbase))
            {
                var varBase = VarsNomi[ConceptoNominaDTO.conceptonomina.varbase];
                var _base = FormulaNomiUtil.CalcularFNomina(varBase, VarsNomi, datosNomi);

                if (_base != 0m)
                {
                    if (datosNomi.ConceptonominaDTO.conceptonomina.aplicarredondeoparticularbase)
                    {
                        _base = MatheUtility.RoundCustom(_base, datosNomi.ConceptonominaDTO.factorparticularredondeobase, datosNomi.ConceptonominaDTO.formulaparticularredondeobase);
                    }
                    else if (datosNomi.PayRollSettings.AplicarRedondeoGeneralEnIBCDeConceptosDeNomina.Value)
                    {
                        try
                        {
                            // The factor comes from the class's PayRollSettings and the formula
                            // from datosNomi.PayRollSettings; the context was built with that same
                            // object, so both read the same settings.
                            _base = MatheUtility.RoundCustom(_base, PayRollSettings.FactorGeneralRedondeoIBCDeConceptosNomina.Value, datosNomi.PayRollSettings.FormulaGeneralRedondeoIBCDeConceptosNomina.Value);
                        }
                        catch (Exception)
                        {
                            throw new ApplicationException("Error aplicando redonde general de bases para cálculo de conceptos de nómina " + datosNomi.ConceptonominaDTO.nombre
                              + " contrato" + datosNomi.ContratoDTO.nomempleado);
                        }
                    }
                }
                // The base is stored even when it is zero. Because this assignment sits inside the
                // varbase check, a concept without a base variable keeps its previous @base.
                it.@base = _base;
                var varBaseSeguimiento = FormulaNomiUtil.ObtenerSeguimientoDeVariable(varBase, VarsNomi, datosNomi.VariablesCalculadas, datosNomi.ValoresParaPromedio);
                resolucionLista.Add(varBaseSeguimiento);
            }

            // The traces of the value and of the base are stored together as gzip-compressed JSON.
            var resolucion = GZipCompression.Compress(JsonConvert.SerializeObject(resolucionLista));

            // For a tracked item, the existing resolution row is loaded first, so it is updated
            // rather than replaced by a new instance. A detached item skips the load and gets a
            // new row if the reference is null.
            if (OC.Entry(it).State != EntityState.Detached && !OC.Entry(it).Reference(t => t.itnomiresolformula).IsLoaded)
            {
                OC.Entry(it).Reference(t => t.itnomiresolformula).Load();
            }

            if (it.itnomiresolformula == null)
            {
                it.itnomiresolformula = new itnomiresolformula();
            }
            it.itnomiresolformula.resolucionformula = resolucion;

            // Names of every variable the formula references at any nesting level, used to detect
            // which day-counting function the formula depends on.
            var listaVariables = FormulaNomiUtil.ObtenerVariablesTodosNiveles(vari, VarsNomi);
            var dias = 0m;
            var valorDiasHoras = false;
            var horas = 0m;

            // From here on, valorDiasHoras makes the first matching block set days and hours, and
            // the guarded blocks after it are skipped. A top-level novelty with more than 0.1
            // hours keeps its hours; for example, 16 hours with an 8-hour shift gives 2 days.
            if (it.esnovedad && it.horas > 0.1m && it.itnomipadre is null)
            {
                horas = it.horas.GetValueOrDefault();
                dias = horas / contraDTO.HorasTurnoLaboral;
                it.dias = dias;
                valorDiasHoras = true;
            }

            // Non-novelty items whose class is not a final liquidation concept take the hours
            // worked over the whole period, from fechainicio to fechafin. Overtime items keep
            // their own days and hours, but the locals are still set for the esdiaslab block.
            if (!valorDiasHoras && !it.esnovedad && !datosNomi.UoW.ConceptoNominaRepo.conceptosLiquidablesFinales.Contains(ConceptoNominaDTO.conceptonomina.clase))
            {
                horas = FuncionNomi.HorasLaboradas.GetValor(datosNomi, datosNomi.periodonomiDTO.fechainicio, PeriodonomiDTO.fechafin);
                dias = horas / contraDTO.HorasTurnoLaboral;
                if (ConceptoNominaDTO.conceptonomina.clase != Constants.ClaseConceptoNomina.HorasExtra.Codigo)
                {
                    it.dias = dias;
                    it.horas = horas;
                }
                valorDiasHoras = true;
            }

            // Novelties without a parent reach this block only when their hours are null or at
            // most 0.1, because larger hours were taken by the first block. Social security and
            // parafiscal classes then use the default HorasLaboradas overload.
            if (!valorDiasHoras &&
                it.itnomipadre is null && it.esnovedad && datosNomi.UoW.ConceptoNominaRepo.ConceptosAportesSeguridadSocialYParafiscales.Contains(ConceptoNominaDTO.conceptonomina.clase))
            {
                horas = FuncionNomi.HorasLaboradas.GetValor(datosNomi);
                dias = horas / contraDTO.HorasTurnoLaboral;
                if (ConceptoNominaDTO.conceptonomina.clase != Constants.ClaseConceptoNomina.HorasExtra.Codigo)
                {
                    it.dias = dias;
                    it.horas = horas;
                }
                valorDiasHoras = true;
            }

            // A child novelty in a social security or parafiscal class copies its parent's hours
            // and derived days. The locals horas and dias are not changed here.
            if (!valorDiasHoras &&
                it.itnomipadre is not null && it.esnovedad && datosNomi.UoW.ConceptoNominaRepo.ConceptosAportesSeguridadSocialYParafiscales.Contains(ConceptoNominaDTO.conceptonomina.clase))
            {
                var horasPadre = it.itnomipadre.horas.Value;
                var diasPadre = horasPadre / contraDTO.HorasTurnoLaboral;
                if (ConceptoNominaDTO.conceptonomina.clase != Constants.ClaseConceptoNomina.HorasExtra.Codigo)
                {
                    it.dias = diasPadre;
                    it.horas = horasPadre;
                }
                valorDiasHoras = true;
            }

            // This block runs whatever the flag says. It records the locals as worked hours and
            // days, which are zero if no earlier block set them. For the salary class, hours and
            // days are then recomputed with the default HorasLaboradas overload.
            if (ConceptoNominaDTO.conceptonomina.esdiaslab)
            {
                it.canthoraslab = horas;
                it.cantdiaslab = dias;
                if (it.conceptonomina.clase == Constants.ClaseConceptoNomina.Salario.Codigo)
                {
                    horas = FuncionNomi.HorasLaboradas.GetValor(datosNomi);
                    dias = horas / contraDTO.HorasTurnoLaboral;
                    it.horas = horas;
                    it.dias = dias;
                }
                valorDiasHoras = true;
            }

            // verificamos que la formula de este concepto use la funcion de HorasLaboradas, de ser asi, calculamos las HorasLab.-----------------------------------
            if (listaVariables.Contains(FuncionNomi.HorasLaboradas.Nombre) &&
                Documento.tipodoc.subtipodoc == Constants.SubTiposNomina.LiquidacionPeriodica.Codigo &&
                !valorDiasHoras)
            {
                horas = FuncionNomi.HorasLaboradas.GetValor(datosNomi);
                if (ConceptoNominaDTO.conceptonomina.clase != Constants.ClaseConceptoNomina.HorasExtra.Codigo)
                {
                    it.horas = horas;
                }
                // Days are set even for overtime, which keeps its hours.
                it.dias = horas / contraDTO.HorasTurnoLaboral;

                if (ConceptoNominaDTO.conceptonomina.esdiaslab)
                {
                    it.canthoraslab = it.horas.GetValueOrDefault();
                    it.cantdiaslab = it.dias.GetValueOrDefault();
                }
                valorDiasHoras = true;
            }
            //------------------------------------------------------------------------------------------------------------------------------

            //# verificamos que la formula de este concepto use la funcion de DIAS PRIMA--------------------------------------------------------
            if (listaVariables.Contains(FuncionNomi.DiasLaboradosSemestre.Nombre) && !valorDiasHoras)
            {
                // Prima liquidada counts days with DiasPrima. Other concepts use the contract's
                // DiasLiquidar whenever it has a value, zero included, or otherwise the semester's
                // worked days. For example, 180 days with an 8-hour shift gives 1440 hours.
                if (ConceptoNominaDTO.conceptonomina.clase == Constants.ClaseConceptoNomina.PrimaLiquidada.Codigo)
                {
                    dias = FuncionNomi.DiasPrima.GetValor(datosNomi);
                }
                else
                {
                    if (contraDTO.DiasLiquidar.HasValue)
                    {
                        dias = contraDTO.DiasLiquidar.GetValueOrDefault();
                    }
                    else
                    {
                        dias = FuncionNomi.DiasLaboradosSemestre.GetValor(datosNomi);
                    }

                }
                if (ConceptoNominaDTO.conceptonomina.clase != Constants.ClaseConceptoNomina.HorasExtra.Codigo)
                {
                    it.horas = dias * contraDTO.HorasTurnoLaboral;
                }
                it.dias = dias;
                if (ConceptoNominaDTO.conceptonomina.esdiaslab)
                {
                    it.canthoraslab = it.horas.GetValueOrDefault();
                    it.cantdiaslab = dias;
                }
                valorDiasHoras = true;
            }

            if ((listaVariables.Contains(FuncionNomi.DiasLaboradosAno.Nombre) || listaVariables.Contains(FuncionNomi.DiasCesantias.Nombre)) && !valorDiasHoras)
            {
                // The cutoff is always the document date; the current date is overwritten on the
                // next line.
                var fechaCorte = DateTime.Now.Date;
                fechaCorte = it.documento.fecha;
                // Unlike the prima block, DiasLiquidar is used here only when it is greater than
                // zero, so a stored 0 falls through to the computed days.
                if (contraDTO.DiasLiquidar.HasValue && contraDTO.DiasLiquidar > 0)
                {
                    dias = contraDTO.DiasLiquidar.GetValueOrDefault();
                }
                else if (datosNomi.UoW.ConceptoNominaRepo.ConceptosVacaciones.Contains(ConceptoNominaDTO.conceptonomina.clase))
                {
                    // Manual hours are converted to days for vacation classes; for example, 120
                    // hours with an 8-hour shift gives 15 days. Null or zero manual hours use the
                    // pending vacation days at the cutoff.
                    if (HorasManual is not null && HorasManual != 0)
                    {
                        dias = HorasManual.Value / contraDTO.HorasTurnoLaboral;
                    }
                    else
                    {
                        dias = FuncionNomi.DiasVacacionesPendientes.GetValor(datosNomi, fechaCorte);
                    }
                }
                else
                {
                    dias = FuncionNomi.DiasCesantias.GetValor(datosNomi, fechaCorte);
                }

                it.dias = dias;
                if (ConceptoNominaDTO.conceptonomina.clase != Constants.ClaseConceptoNomina.HorasExtra.Codigo)
                {
                    it.horas = dias * contraDTO.HorasTurnoLaboral;
                }
                if (ConceptoNominaDTO.conceptonomina.esdiaslab)
                {
                    it.canthoraslab = it.horas.GetValueOrDefault();
                    it.cantdiaslab = dias;
                }
                valorDiasHoras = true;
            }
            //-----------------------------------------------------------------------------------------------------------------------

            //# verificamos que la formula de este concepto use la funcion de DIAS VACACIONES PENDIENTES--------------------------------------------------------
            if (listaVariables.Contains(FuncionNomi.DiasLaboradosParaVacaciones.Nombre) && !valorDiasHoras)
            {
                // DiasLiquidar is rounded to whole days with decimal Math.Round, which rounds
                // halves to even: 14.6 becomes 15 and 14.5 becomes 14. In this branch the local
                // dias is set but the item's fields are not.
                if (contraDTO.DiasLiquidar.HasValue)
                {
                    dias = contraDTO.DiasLiquidar.GetValueOrDefault();
                    dias = Math.Round(dias, 0);
                }
                else
                {
                    // An item whose hours are exactly 0.1 takes the computed pending vacation
                    // days; any other hours value is converted to whole days instead.
                    if (datosNomi.Itnomi.horas == 0.1m)
                    {
                        var diasVacaciones = Math.Round(FuncionNomi.DiasLaboradosParaVacaciones.GetValor(datosNomi), 2);
                        decimal horasPendientes;
                        horasPendientes = 0;
                        // Only the paid-in-cash class subtracts hours already liquidated as
                        // vacation in this document. For example, 15 days × 8 hours minus 40
                        // liquidated hours leaves 80 hours, which is 10 days. Other classes keep
                        // horasPendientes at 0, so their days and hours become 0.
                        if (it.conceptonomina.clase == Constants.ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                        {
                            decimal horasVacaLiquidadas;                        
                            // The first VacacionesLiquidadas item in the current document supplies
                            // the hours, or 0 when there is none.
                            horasVacaLiquidadas = datosNomi.ItnomidocActual.Where(t => t.conceptonomina.clase == Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo).FirstOrDefault() == null ? 0 : datosNomi.ItnomidocActual.Where(t => t.conceptonomina.clase == Constants.ClaseConceptoNomina.VacacionesLiquidadas.Codigo).FirstOrDefault().horas.Value;
                            horasPendientes = (diasVacaciones * contraDTO.HorasTurnoLaboral)- horasVacaLiquidadas;                      
                        }
                        it.dias = horasPendientes / contraDTO.HorasTurnoLaboral;
                        it.horas = it.dias * contraDTO.HorasTurnoLaboral;
                        // The fiscal hours and days mirror the pending values, with 0 used when
                        // they are null.
                        it.horasfiscal = it.horas ?? 0;
                        it.diasfiscal = it.dias ?? 0;
                    }
                    else
                    {
                        // Only days are set here, rounded to whole days; the item's hours are left
                        // as entered.
                        it.dias = Math.Round(datosNomi.Itnomi.horas.Value / contraDTO.HorasTurnoLaboral, 0);
                    }
                }
                valorDiasHoras = true;
            }
            //---------------------------------------------------------------------------------------------------------------------------


            it.porcen = Getporcen(ConceptoNominaDTO.conceptonomina.varporcen, datosNomi);

            // The adjustment runs on documents dated on the period end's FechaUltimoDia or on day
            // 28 or later, and only when the period pays 15 days or fewer. So a 30-day period
            // never adjusts here, while a 15-day period dated the 30th does.
            if (ConceptoNominaDTO.conceptonomina.ajustemensual)
            {
                if (((Documento.fecha == Documento.periodonomi.fechafin.FechaUltimoDia())
                  || Documento.fecha.Day >= 28) && Documento.periodonomi.diasapagar <= 15) // cuando son periodos quincenales no debe ajustar al final de la primera quincena
                {
                    // AjusteMensual receives the value by ref after rounding, so any change it
                    // makes is not rounded again in this method.
                    AjusteMensual(ref valor, it, datosNomi, vari);
                }
            }

            return valor;
        }
    }
}
