/*
 * Computes the value of one named payroll formula variable for one payroll item, reading
 * everything from a DatosFNomi object. That object holds the item being calculated (Itnomi), its
 * contract, the current document's items, the period's novelties, the month's earlier items,
 * prestaciones history and payroll settings. Most branches follow one pattern: sum the matching
 * items of the current document when it exists, and fall back to the period's novelties for the
 * same contract. Many branches call GetValor or other FuncionNomi helpers for sub-values, so one
 * request can resolve a whole chain of variables. A few branches also write into info
 * (DiasHastaMesAnterior, the item's dias and horas, a view-model balance), so the order in which
 * variables are evaluated can change what later ones see.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.DTO.Commissions;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Core;
using ERP.Core.Utils;
using ERP.DAL.Core.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using Pritetra.WelneDor.ViewModels;

namespace Pritetra.WelneDor
{
    public partial class FuncionNomi
    {
        /// <summary>
        /// Resolves one formula variable for the current contract. A non-null conceptoNombre takes
        /// precedence over nombre and returns the summed value of the contract's items whose
        /// formula code matches it. A name that matches no branch returns 0. Any exception is
        /// rethrown as an ApplicationException whose message starts with "Variable
        /// &lt;nombre&gt;-". Variables that call GetValor recursively therefore produce nested
        /// prefixes, which show the chain of names that failed.
        /// </summary>
        public static decimal GetValor(string nombre, DatosFNomi info, DateTime? FechaLiqDesde = null, DateTime? FechaLiqHasta = null, string conceptoNombre = null)
        {
            // Every branch below either assigns retorno or throws, which is why it can be declared
            // without an initial value. A new branch that leaves it unassigned on some path makes
            // the final return fail to compile.
            decimal retorno;

            // Anything thrown inside the branches reaches the single catch at the end. That
            // includes DivideByZeroException from a zero divisor, InvalidOperationException from
            // .Value on an empty nullable and FormatException from a parse.
            try
            {

                // On this path nombre is used only as the label in an error message, so any text
                // can be passed for it.
                if (conceptoNombre != null)
                {
                    // Items that share the formula code are added together, so two items of
                    // 100,000 and 50,000 give 150,000. A code that matches nothing gives 0.
                    retorno = info.ItnomiContrato.Where(t => t.conceptonomina.formula.codigo == conceptoNombre).ToList().Sum(t => t.valor);
                }
                else
                {
                    // Each test is plain string equality, which is ordinal and case-sensitive, so
                    // callers must pass the exact Nombre text. The first matching branch wins and
                    // the rest of the chain is skipped.
                    if (nombre == Salario.Nombre)
                    {
                        // The three inputs are resolved through GetValor itself with the same
                        // period dates. A failure inside any of them therefore arrives with two
                        // "Variable ...-" prefixes, the Salario name outside and the inner name
                        // inside.
                        decimal HorasMesLaboral = GetValor("HorasMesLaboral", info, FechaLiqDesde, FechaLiqHasta);
                        decimal HorasLaboradas = GetValor("HorasLaboradas", info, FechaLiqDesde, FechaLiqHasta);
                        // This call throws when the contract has no cotizante type. Salario
                        // therefore fails in that case even for codes that would have used the
                        // factor of 1.
                        decimal TipoCotizante = GetValor("TipoCotizante", info, FechaLiqDesde, FechaLiqHasta);
                        // Salary is prorated by hours and then scaled by cotizante type. Code 12
                        // takes the lectiva percentage, code 19 the productiva percentage, and
                        // every other code a factor of 1. Example: 1,300,000/240*120 = 650,000,
                        // and at 50% lectiva that becomes 325,000. Zero month hours makes the
                        // division throw.
                        retorno = info.Itnomi.salariobasico / HorasMesLaboral * HorasLaboradas * (TipoCotizante == 12 ? info.PayRollSettings.SueldoPorcenPasantesEtapaLectiva.Value / 100 : (TipoCotizante == 19 ? info.PayRollSettings.SueldoPorcenPasantesEtapaProductiva.Value / 100 : 1));
                    }
                    else if (nombre == RetencionEnLaFuente.Nombre)
                    {
                        // The whole info object is passed to FnRetencionEnLaFuente, and the period
                        // dates are not passed on.
                        retorno = FnRetencionEnLaFuente(info);
                    }
                    else if (nombre == CantidadContratosVigentes.Nombre)
                    {
                        // Taken as it is stored in info. Nothing is counted here.
                        retorno = info.CantidadContratosVigentes;
                    }
                    else if (nombre == SalarioBasico.Nombre)
                    {
                        // This is the basic salary of the item being calculated. Several branches
                        // below filter entries by this same figure, so it can differ from the
                        // contract's current salary when a period spans a salary change.
                        retorno = info.Itnomi.salariobasico;
                    }
                    else if (nombre == SalarioBasicoPeriodo.Nombre)
                    {
                        // Missing values for these contract figures are treated as 0.
                        retorno = info.ContratoDTO.sueldobasicoperiodo ?? 0;
                    }
                    else if (nombre == PromedioSalarioVariable.Nombre)
                    {
                        // Only the figure itself may be null. InfoAjusteFinal must be present,
                        // because it is dereferenced directly here and in the following branches.
                        retorno = info.ContratoDTO.InfoAjusteFinal.promvariable ?? 0;
                    }
                    else if (nombre == PromedioSalarioVariablePrima.Nombre)
                    {
                        // The prima variant of the variable-salary average, read the same way with
                        // null as 0.
                        retorno = info.ContratoDTO.InfoAjusteFinal.promvariableprimas ?? 0;
                    }
                    else if (nombre == PromedioSalarioVariableSinAuxTrans.Nombre)
                    {
                        // The average without the transport aid. ValorBaseVacaciones and
                        // IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans compare against this
                        // same figure.
                        retorno = info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTrans ?? 0;
                    }
                    else if (nombre == PromedioSalarioVariableSinAuxTransPrima.Nombre)
                    {
                        // The aid-free prima average, with null read as 0.
                        retorno = info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTransprimas ?? 0;
                    }
                    else if (nombre == HorasMesLaboral.Nombre)
                    {
                        // Read straight from the contract with no null handling. Salario divides
                        // by the value returned here, so a contract with 0 month hours makes
                        // Salario throw, while ValorHoraOrdinaria returns 0 for the same contract.
                        retorno = info.ContratoDTO.HorasMesLaboral;
                    }
                    else if (nombre == ValorHoraOrdinaria.Nombre)
                    {
                        // The month hours are fetched through the HorasMesLaboral variable object
                        // rather than the contract field, and the same period dates are passed
                        // along.
                        decimal _HorasMesLaboral = FuncionNomi.HorasMesLaboral.GetValor(info, FechaLiqDesde, FechaLiqHasta);
                        // Zero month hours gives 0 instead of throwing.
                        retorno = _HorasMesLaboral != 0 ? info.Itnomi.salariobasico / _HorasMesLaboral : 0;
                    }

                    else if (nombre == HorasLaboradas.Nombre)
                    {
                        // Manual hours override the computed ones. The computed hours include only
                        // entries for this contract at the current item's basic salary. A salary
                        // change within the period therefore splits the hours between items.
                        // Negative totals are floored to 0 below.
                        decimal _HorasLaboradas = info.HorasManual != null ? info.HorasManual.Value : (info.HoraslabPeriodoDTO.Where(hlb => hlb.ContratoID == info.ContratoDTO.id && hlb.SalarioBasicoAplica == info.Itnomi.salariobasico).Sum(hlb => hlb.canthoraslab) ?? 0);
                        // Example: manual hours of -8 give 0. A manual value of 0 still overrides
                        // the computed hours and gives 0. With no manual hours and no matching
                        // entries, the null sum already became 0 above.
                        retorno = _HorasLaboradas > 0 ? _HorasLaboradas : Decimal.Zero;
                    }
                    else if (nombre == DiasLaborados.Nombre)
                    {
                        // Math.Round uses banker's rounding by default. Example: 36 hours over an
                        // 8-hour shift is 4.5 days, which rounds to 4, while 44 hours gives 5.5,
                        // which rounds to 6. A shift of 0 hours makes the division throw.
                        retorno = Math.Round(HorasLaboradas.GetValor(info, FechaLiqDesde, FechaLiqHasta) / info.ContratoDTO.HorasTurnoLaboral, 0);
                    }
                    else if (nombre == HorasLaboradasMes.Nombre)
                    {
                        // Hours from the month's other documents plus the hours of this item.
                        decimal _HorasLaboradasMes = info.ItnomiMesContratoSinDocActualDTO.Where(r => r.contratoID == info.ContratoDTO.id).Sum(r => r.canthoraslab) ?? 0;
                        // This goes through HorasLaboradas, so a manual value replaces only the
                        // current item's share. Example: 80 hours already recorded in the month
                        // plus 40 manual hours give 120.
                        decimal _HorasLaboradas = HorasLaboradas.GetValor(info, FechaLiqDesde, FechaLiqHasta);
                        // The sum is returned in hours and unrounded. DiasLaboradosMes converts
                        // this same total into days.
                        retorno = _HorasLaboradasMes + _HorasLaboradas;
                    }
                    else if (nombre == DiasLaboradosMes.Nombre)
                    {
                        // Example: 120 month hours over an 8-hour shift give 15 days. A shift of 0
                        // hours makes the division throw.
                        retorno = Math.Round(HorasLaboradasMes.GetValor(info, FechaLiqDesde, FechaLiqHasta) / info.ContratoDTO.HorasTurnoLaboral, 0);
                    }
                    else if (nombre == HorasNoLaboradas.Nombre)//aqui no se deben de tener en cuenta ausentismos que no se descuentan como incapacidades a 100, licenciasremuneradas
                    {
                        // Only absence classes count. Items of the company-benefit incapacity
                        // subclass are excluded so they do not reduce worked time.
                        retorno = info.ItnomiContrato.Where(t => !(t.conceptonomina.subclase == SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo) && info.UoW.ConceptoNominaRepo.ClasesConceptoNomiAusencias.Contains(t.conceptonomina.clase)).ToList().Sum(t => t.horas ?? 0);
                    }


                    else if (nombre == HorasVacaciones.Nombre)
                    {
                        // Starting at 0 makes the result 0 when neither the current document nor
                        // the novelties are present.
                        decimal HorasVaca = 0;

                        // The current document wins outright. The novelties are read only when
                        // ItnomidocActual is null. horas.Value throws for an item without hours.
                        if (info.ItnomidocActual != null)
                        {
                            // Only the VacacionesLiquidadas class is read here. Vacations paid in
                            // cash are counted separately by HorasVacacionesPagasEnDinero.
                            HorasVaca = info.ItnomidocActual.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo && it.contratoID == info.ContratoDTO.id).Sum(it => it.horas.Value);

                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // The period id and contract id filters keep novelties of other
                            // periods and other contracts out of the total.
                            HorasVaca = info.ConceptonovTodoDTO.Where(it => it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.horas);
                        }
                        retorno = HorasVaca;
                    }
                    else if (nombre == HorasVacacionesPagasEnDinero.Nombre)
                    {
                        // Hours of vacations paid in cash start at 0 and can pass through up to
                        // three sources below, each tried only while the total is still 0.
                        decimal HorasPDinero = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Items without hours count as 0 here, rather than throwing as the
                            // HorasVacaciones branch does.
                            HorasPDinero = info.ItnomidocActual.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo && it.contratoID == info.ContratoDTO.id).Sum(it => it.horas ?? 0);

                        }
                        // The novelty source is consulted only when the current document yielded 0
                        // hours. This differs from HorasVacaciones, which uses the novelties only
                        // when there is no current document at all.
                        if (HorasPDinero == 0 && info.ConceptonovTodoDTO != null)
                        {
                            // Same period and contract filters as in HorasVacaciones, applied to
                            // the cash-vacation class.
                            HorasPDinero = info.ConceptonovTodoDTO.Where(it => it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.horas);

                        }
                        // The last fallback applies only when the contract already has a
                        // cash-vacation item in this period but no hours were found above. It then
                        // returns the DiasVacacionesPendientes value.
                        if (HorasPDinero == 0 && info.ItnomiContrato.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo && it.documento.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.contratoID == info.ContratoDTO.id).Any())
                        {
                            // The value comes in the units of DiasVacacionesPendientes. That is
                            // HorasManual as it stands when set, otherwise the pending days from
                            // GetDiasPendientesVacaciones up to the period end.
                            HorasPDinero = DiasVacacionesPendientes.GetValor(info, FechaLiqDesde, FechaLiqHasta);
                        }
                        retorno = HorasPDinero;
                    }
                    else if (nombre == HorasNoLaboradasMes.Nombre)
                    {
                        // Absences from the month's other documents count only when they fall on
                        // working days. The current document's absences are then added through
                        // HorasNoLaboradas.
                        retorno = (info.ItnomiMesContratoSinDocActualDTO.Where(r =>
                                r.esdialab == true &&
                                info.UoW.ConceptoNominaRepo.ClasesConceptoNomiAusencias.Contains(r.itnomi.conceptonomina.clase) &&
                                r.itnomi.contratoID == info.ContratoDTO.id &&
                                r.itnomi.documentID != info.Itnomi.documentID).Sum(r => r.itnomi.horas) ?? 0) +
                                HorasNoLaboradas.GetValor(info, FechaLiqDesde, FechaLiqHasta);
                    }
                    else if (nombre == DiasNoLaborados.Nombre)
                    {
                        // Unworked days are rounded from hours divided by the shift hours.
                        retorno = Math.Round(HorasNoLaboradas.GetValor(info, FechaLiqDesde, FechaLiqHasta) / info.ContratoDTO.HorasTurnoLaboral, 0);
                    }
                    else if (nombre == DiasNoLaboradosMes.Nombre)
                    {
                        // Example: 36 unworked hours in the month over an 8-hour shift is 4.5,
                        // which rounds to 4.
                        retorno = Math.Round(HorasNoLaboradasMes.GetValor(info, FechaLiqDesde, FechaLiqHasta) / info.ContratoDTO.HorasTurnoLaboral, 0);
                    }
                    else if (nombre == HorasNoLaboradasSoloPorIncapacidad.Nombre)
                    {
                        // Only the incapacity classes count. A missing hour total gives 0.
                        retorno = info.ItnomiContrato.Where(t => info.UoW.ConceptoNominaRepo.ConceptosIncapacidades.Contains(t.conceptonomina.clase)).ToList().Sum(t => t.horas) ?? 0;
                    }
                    else if (nombre == DiasPrimaPagasAno.Nombre)
                    {


                        // Only prima payments whose date falls in the year of the period end
                        // count. A row without a date throws.
                        retorno = info.ItnomiPrestacionesDTO.Where(r => r.contratoID == info.ContratoDTO.id && r.fecha.Value.Year == info.periodonomiDTO.fechafin.Year && r.clasecn == ClaseConceptoNomina.PrimaLiquidada.Codigo).Sum(r => r.dias ?? 0);

                    }
                    else if (nombre == ValorIncapacidades.Nombre)
                    {
                        // Starting at 0 gives a result of 0 when the current document and the
                        // novelties are both absent.
                        decimal valorIncapacidad = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Values are summed with their sign here, unlike the Vr branches that
                            // drop negatives. A negative total therefore stands and does not
                            // trigger the novelty fallback, which needs exactly 0.
                            valorIncapacidad = info.ItnomidocActual.Where(it => info.UoW.ConceptoNominaRepo.ConceptosIncapacidades.Contains(it.conceptonomina.clase) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor);
                        }
                        if (valorIncapacidad == 0 && info.ConceptonovTodoDTO != null)
                        {
                            // Novelties are consulted only when the current document total is 0.
                            valorIncapacidad = info.ConceptonovTodoDTO.Where(it => info.UoW.ConceptoNominaRepo.ConceptosIncapacidades.Contains(it.conceptonov.conceptonomina.clase) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }
                        retorno = valorIncapacidad;
                    }
                    else if (nombre == ValorOtrosIngresosLaborales.Nombre)
                    {
                        // Same two-source pattern as ValorIncapacidades, over the classes the
                        // repository lists as other income from the labour relation.
                        decimal otrosIngresosLaborales = 0;
                        // Without a current document the total stays 0 and the novelties are read
                        // directly.
                        if (info.ItnomidocActual != null)
                        {
                            // The individual e-payroll document type ignores negative items. Other
                            // document types sum values with their sign.
                            if (((info.DocumentoNomina.tipodoc != null) && (info.DocumentoNomina.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)))
                            {
                                // Example: items of 200,000 and -50,000 give 200,000 on this path
                                // and 150,000 on the signed path below.
                                otrosIngresosLaborales = info.ItnomidocActual.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosRelacionLaboral.Contains(it.conceptonomina.clase) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                            }
                            else
                            {
                                otrosIngresosLaborales = info.ItnomidocActual.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosRelacionLaboral.Contains(it.conceptonomina.clase) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor);
                            }
                        }
                        // Novelties are consulted only when the document total is exactly 0,
                        // including when a signed sum cancels to 0.
                        if (otrosIngresosLaborales == 0 && info.ConceptonovTodoDTO != null)
                        {
                            // This fallback sums novelty values with their sign, whatever the
                            // document type.
                            otrosIngresosLaborales = info.ConceptonovTodoDTO.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosRelacionLaboral.Contains(it.conceptonov.conceptonomina.clase) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }

                        // The total is returned as computed, with no floor, so a signed result
                        // below 0 from the novelties is returned as it is.
                        retorno = otrosIngresosLaborales;
                    }
                    else if (nombre == ValorOtrosIngresosLaboralesMesActual.Nombre)
                    {
                        // Items from earlier documents of the month are added to the
                        // current-document or novelty total below.
                        decimal? otrosIngresosLaborales2 = info.ItnomiMesContratoSinDocActualDTO.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosRelacionLaboral.Contains(it.clasecn) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor);

                        // Works like ValorOtrosIngresosLaborales, but the earlier documents of the
                        // month are added at the end.
                        decimal otrosIngresosLaborales = 0;
                        // A missing current document leaves this part at 0 and sends the search to
                        // the novelties.
                        if (info.ItnomidocActual != null)
                        {


                            // Here negatives are always dropped, whatever the document type. This
                            // differs from the document path of ValorOtrosIngresosLaborales.
                            otrosIngresosLaborales = info.ItnomidocActual.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosRelacionLaboral.Contains(it.conceptonomina.clase) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }

                        // The novelties are read only when the current document gave exactly 0.
                        if (otrosIngresosLaborales == 0 && info.ConceptonovTodoDTO != null)
                        {
                            // Novelty values are summed with their sign, and only for this period
                            // and contract.
                            otrosIngresosLaborales = info.ConceptonovTodoDTO.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosRelacionLaboral.Contains(it.conceptonov.conceptonomina.clase) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }

                        // A null month total adds nothing.
                        otrosIngresosLaborales += (otrosIngresosLaborales2.HasValue ? otrosIngresosLaborales2.Value : 0M);
                        // Example: 300,000 from earlier documents of the month plus 100,000 from
                        // the current document give 400,000.
                        retorno = otrosIngresosLaborales;
                    }
                    else if (nombre == ValorOtrosIngresosNoLaborales.Nombre)
                    {
                        // Same pattern for income outside the labour relation, using the
                        // repository's OtrosIngresosNoRelacionLaboral class list.
                        decimal otrosIngresosNoLaborales = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Negatives from the current document are dropped for every document
                            // type.
                            otrosIngresosNoLaborales = info.ItnomidocActual.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosNoRelacionLaboral.Contains(it.conceptonomina.clase) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }

                        if (otrosIngresosNoLaborales == 0 && info.ConceptonovTodoDTO != null)
                        {
                            // Novelty values are summed with their sign. This runs only when the
                            // document total is exactly 0.
                            otrosIngresosNoLaborales = info.ConceptonovTodoDTO.Where(it => info.UoW.ConceptoNominaRepo.OtrosIngresosNoRelacionLaboral.Contains(it.conceptonov.conceptonomina.clase) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }
                        retorno = otrosIngresosNoLaborales;
                    }
                    else if (nombre == ValorIncapacidad.Nombre)
                    {
                        // The value of the incapacity tied to the item being calculated.
                        decimal ValorInca = 0;
                        // A dependent item takes its parent's value, unless the parent is an
                        // unpaid licence. A standalone item returns 0 when any contract item has a
                        // parent. Otherwise it returns the total of all incapacities, so that
                        // total is not counted once per dependent.
                        if (info.Itnomi.itnomipadre != null && info.Itnomi.itnomipadre.conceptonomina.clase != ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo)
                        {
                            // The parent's valor is read as it stands at this moment. If the
                            // parent has not been valued yet, that unvalued figure is what gets
                            // returned.
                            ValorInca = info.Itnomi.itnomipadre.valor;
                        }
                        else
                        {
                            // The Any test runs over all contract items, so a single dependent
                            // item anywhere makes this path return 0. Example: with items A and B,
                            // where B depends on A, a standalone item C gets 0.
                            ValorInca = (info.ItnomiContrato.Any(t => !(t.itnomipadre == null))) ? 0 : FuncionNomi.GetValor("ValorIncapacidades", info, FechaLiqDesde, FechaLiqHasta);
                        }

                        retorno = ValorInca;
                    }


                    else if (nombre == LicenciaRemuneradaValor.Nombre)
                    {
                        // Concepts are picked by class and then matched by code, so every concept
                        // of the licence class is included. Negative values are dropped.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.LicenciaOComisionRemunerada.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();
                        // Starts at 0, so a concept with neither a current document nor novelties
                        // gives 0.
                        decimal ValorInca = 0;

                        if (info.ItnomidocActual != null)
                        {
                            // Item conceptoID is compared with concept codigo values, so these
                            // item ids hold concept codes.
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // Novelties match on conceptonominaID against the same code list, and
                            // their values keep their sign.
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }


                        retorno = ValorInca;
                    }
                    else if (nombre == LicenciaMaternidadValor.Nombre)
                    {
                        // Same selection as paid licence, for the maternity/paternity class.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();
                        // The maternity/paternity counterpart. With no source the result is 0.
                        decimal ValorInca = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Negatives from the current document are dropped. Example: 900,000
                            // and -100,000 give 900,000.
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // Novelty values keep their sign, so the same pair gives 800,000 here.
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }

                        retorno = ValorInca;
                    }

                    else if (nombre == HorasExtra.Nombre)
                    {
                        // There is no zero-total fallback. Once a current document exists, the
                        // novelties are never read, even when it carries no overtime.
                        if (info.ItnomidocActual != null)
                        {
                            // Matching on the basic salary keeps overtime tied to the salary of
                            // the item being calculated. Negative values are dropped. With no
                            // current document, the novelties must be present or this throws.
                            retorno = info.ItnomidocActual.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.HorasExtra.Codigo && it.contratoID == info.ContratoDTO.id && it.salariobasico == info.Itnomi.salariobasico).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else
                        {
                            // The novelty filter uses claseconceptonomina on the wrapper and @base
                            // on the novelty. These are the counterparts of the class and salary
                            // filters used on document items.
                            retorno = info.ConceptonovTodoDTO.Where(it => it.claseconceptonomina == ClaseConceptoNomina.HorasExtra.Codigo && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id && it.conceptonov.@base == info.Itnomi.salariobasico).Sum(it => it.conceptonov.valor);

                        }

                    }
                    else if (nombre == HorasExtraMensual.Nombre)
                    {
                        // The individual e-payroll document type ignores negative overtime values,
                        // and other types sum them signed. No month items gives 0.
                        if ((info.DocumentoNomina.tipodoc != null) && (info.DocumentoNomina.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo))
                        {
                            // A null month list gives 0 on both document-type paths.
                            if (info.ItnomiMesContratoSinDocActualDTO != null)
                            {
                                // Example: month items of 50,000, -20,000 and a null value give
                                // 50,000 here and 30,000 on the signed path below.
                                retorno = info.ItnomiMesContratoSinDocActualDTO.Where(it => it.clasecn == ClaseConceptoNomina.HorasExtra.Codigo).Sum(it => it.valor == null ? 0M : (it.valor > 0 ? it.valor.Value : 0M));
                            }
                            else
                            {
                                retorno = 0;
                            }
                        }
                        else if (info.ItnomiMesContratoSinDocActualDTO != null)
                        {
                            // Null values count as 0, and negative values reduce the total.
                            retorno = info.ItnomiMesContratoSinDocActualDTO.Where(it => it.clasecn == ClaseConceptoNomina.HorasExtra.Codigo).Sum(it => it.valor == null ? 0 : it.valor.Value);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == ValorBaseVacaciones.Nombre)
                    {
                        decimal valorSueldo = 0;
                        // Set when the contract has any vacation item.
                        bool ValacacionesPendientes = false;

                        // A null item list leaves the flag false, but the test below still takes
                        // the salary path for that case.
                        if (info.ItnomiContrato != null)
                        {
                            // Any of three vacation classes counts: liquidated, liquidated with
                            // factor prestacional, and paid in cash.
                            ValacacionesPendientes = info.ItnomiContrato.Where(r => r.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo || r.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo || r.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo).Any();
                        }

                        // The variable base is worked out only when the contract has vacation
                        // items or no item list at all. Otherwise valorSueldo is still 0 and the
                        // result is 0.
                        if (ValacacionesPendientes || info.ItnomiContrato == null)
                        {
                            // This value is computed but not used in the result.
                            decimal valorIncapacidad = GetValor("ValorIncapacidades", info, FechaLiqDesde, FechaLiqHasta);

                            // The salary comes from the item being calculated, so each salary
                            // segment of a period gets its own base.
                            valorSueldo = info.Itnomi.salariobasico;
                            // Tipoliquidacion is stored as text and converted to the enum. Any
                            // type other than Variable keeps the basic salary.
                            switch ((ERP.Constants.TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion))
                            {
                                case ERP.Constants.TipoLiquidacion.FijoNoIntegral:
                                    // Fixed non-integral contracts take the basic salary as it is.
                                    retorno = valorSueldo;

                                    break;
                                case ERP.Constants.TipoLiquidacion.Variable:
                                    // For a variable contract the basic salary is kept only while
                                    // the average is below it and fewer than 2 months have been
                                    // averaged. After that the average wins even if it is lower.
                                    // Example: with an average of 900,000 and a salary of
                                    // 1,000,000, 1 month averaged gives 1,000,000 and 3 months
                                    // give 900,000. A missing or zero average falls back to the
                                    // basic salary.
                                    if (((info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTrans ?? 0) < valorSueldo) && (info.ContratoDTO.InfoAjusteFinal.mesesprom < 2))
                                    {
                                        retorno = valorSueldo;
                                    }
                                    else
                                    {
                                        // Example: with 1 month averaged and an average of
                                        // 1,400,000 against a salary of 1,000,000, the first test
                                        // fails because the average is not below the salary. The
                                        // average of 1,400,000 is taken.
                                        retorno = ((info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTrans ?? 0) > 0 ? info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTrans ?? 0 : info.Itnomi.salariobasico);
                                    }
                                    break;
                                default:
                                    // Every liquidation code other than the two above keeps the
                                    // basic salary.
                                    retorno = valorSueldo;
                                    break;
                            }
                        }
                        else
                        {
                            // A contract whose item list holds no vacation item gets 0 here, not
                            // its salary.
                            retorno = valorSueldo;

                        }
                    }

                    else if (nombre == IngresoBaseFijoOVariablePromUltimoAño.Nombre)
                    {
                        // Example for this base: a salary of 1,000,000 with SMLV 1,300,000 and an
                        // aid of 162,000 becomes 1,162,000 before the switch.
                        decimal baseLiq = info.Itnomi.salariobasico;

                        if (info.SMLV != 0)
                        {
                            // The transport aid is added only when the salary is at most 2*SMLV,
                            // and the test is inclusive. Example: with SMLV at 1,300,000, a salary
                            // of 2,600,000 gets the aid and 2,600,001 does not. When SMLV is 0 the
                            // check is skipped and the salary is used alone.
                            baseLiq = baseLiq <= info.SMLV * 2 ? baseLiq + GetValor("AuxilioTransporteBase", info, FechaLiqDesde, FechaLiqHasta) : baseLiq;
                        }
                        // Convert.ToInt32 reads a null Tipoliquidacion as 0 and throws
                        // FormatException on non-numeric text. Codes without a case fall to
                        // default.
                        switch ((ERP.Constants.TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion))
                        {
                            case ERP.Constants.TipoLiquidacion.FijoNoIntegral:
                                // Fixed contracts take the salary plus the aid, or the salary
                                // alone above the 2*SMLV limit.
                                retorno = baseLiq;

                                break;
                            case ERP.Constants.TipoLiquidacion.Variable:
                                // Same rule as the vacation base, but against promvariable and
                                // against a baseLiq that may already include the aid. A low
                                // average with fewer than 2 months averaged keeps salary plus aid.
                                if (((info.ContratoDTO.InfoAjusteFinal.promvariable ?? 0) < baseLiq) && (info.ContratoDTO.InfoAjusteFinal.mesesprom < 2))
                                {
                                    // Example: salary plus aid of 1,162,000 and an average of
                                    // 1,100,000 with 1 month averaged give 1,162,000.
                                    retorno = baseLiq;
                                }
                                else
                                {
                                    // The fallback for a null or 0 average is the bare basic
                                    // salary, without the aid added to baseLiq. Example:
                                    // promvariable null gives 1,000,000, not 1,162,000.
                                    retorno = ((info.ContratoDTO.InfoAjusteFinal.promvariable ?? 0) > 0 ? info.ContratoDTO.InfoAjusteFinal.promvariable ?? 0 : info.Itnomi.salariobasico);
                                }
                                break;
                            default:
                                // Other codes keep baseLiq, with the aid when it applied.
                                retorno = baseLiq;

                                break;
                        }
                    }
                    else if (nombre == IngresoBaseFijoOVariableUltimoSueldo.Nombre)
                    {
                        // Computed line for line like IngresoBaseFijoOVariablePromUltimoAño with
                        // promvariable and mesesprom, so the two return the same value for the
                        // same input.
                        decimal baseLiq = info.Itnomi.salariobasico;

                        if (info.SMLV != 0)
                        {
                            // Same inclusive 2*SMLV test. With SMLV at 0 the salary is used alone.
                            baseLiq = baseLiq <= info.SMLV * 2 ? baseLiq + GetValor("AuxilioTransporteBase", info, FechaLiqDesde, FechaLiqHasta) : baseLiq;
                        }
                        switch ((ERP.Constants.TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion))
                        {
                            case ERP.Constants.TipoLiquidacion.FijoNoIntegral:
                                retorno = baseLiq;
                                break;
                            case ERP.Constants.TipoLiquidacion.Variable:
                                // Example: an average of 1,300,000 against a base of 1,162,000 is
                                // not lower, so the average wins even with 0 months averaged.
                                if (((info.ContratoDTO.InfoAjusteFinal.promvariable ?? 0) < baseLiq) && (info.ContratoDTO.InfoAjusteFinal.mesesprom < 2))
                                {
                                    retorno = baseLiq;
                                }
                                else
                                {
                                    // A positive average wins here whatever the salary. A null or
                                    // 0 average gives the bare basic salary.
                                    retorno = ((info.ContratoDTO.InfoAjusteFinal.promvariable ?? 0) > 0 ? info.ContratoDTO.InfoAjusteFinal.promvariable ?? 0 : info.Itnomi.salariobasico);
                                }
                                break;
                            default:
                                retorno = baseLiq;
                                break;
                        }
                    }
                    else if (nombre == IngresoBaseFijoOVariableUltimoSueldoPrima.Nombre)
                    {
                        // The prima base applies the same aid rule, then compares against the
                        // prima averages.
                        decimal baseLiq = info.Itnomi.salariobasico;

                        if (info.SMLV != 0)
                        {
                            // The aid is added only when SMLV is not 0 and the salary is at most
                            // 2*SMLV.
                            baseLiq = baseLiq <= info.SMLV * 2 ? baseLiq + GetValor("AuxilioTransporteBase", info, FechaLiqDesde, FechaLiqHasta) : baseLiq;

                        }
                        switch ((ERP.Constants.TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion))
                        {
                            case ERP.Constants.TipoLiquidacion.FijoNoIntegral:
                                retorno = baseLiq;
                                break;
                            case ERP.Constants.TipoLiquidacion.Variable:
                                // The prima variants use promvariableprimas and mesespromprimas
                                // instead of the general average and month count.
                                if (((info.ContratoDTO.InfoAjusteFinal.promvariableprimas ?? 0) < baseLiq) && (info.ContratoDTO.InfoAjusteFinal.mesespromprimas < 2))
                                {
                                    retorno = baseLiq;
                                }
                                else
                                {
                                    // Example: promvariableprimas of 0 with mesespromprimas of 3
                                    // gives the bare basic salary.
                                    retorno = ((info.ContratoDTO.InfoAjusteFinal.promvariableprimas ?? 0) > 0 ? info.ContratoDTO.InfoAjusteFinal.promvariableprimas ?? 0 : info.Itnomi.salariobasico);
                                }
                                break;
                            default:
                                retorno = baseLiq;
                                break;
                        }
                    }
                    else if (nombre == IngresoBaseFijoOVariableUltimoSueldoSinAuxTrans.Nombre)
                    {
                        // Unlike the other bases, no transport aid is added here.
                        decimal baseLiq = info.Itnomi.salariobasico;

                        // With no aid in baseLiq, the comparison is against
                        // promvariableSinAuxTrans, the aid-free average.
                        switch ((ERP.Constants.TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion))
                        {
                            case ERP.Constants.TipoLiquidacion.FijoNoIntegral:
                                // Fixed contracts get the basic salary alone.
                                retorno = baseLiq;
                                break;
                            case ERP.Constants.TipoLiquidacion.Variable:
                                if (((info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTrans ?? 0) < baseLiq) && (info.ContratoDTO.InfoAjusteFinal.mesesprom < 2))
                                {
                                    retorno = baseLiq;
                                }
                                else
                                {
                                    // Same fallback to the basic salary when the aid-free average
                                    // is null or 0.
                                    retorno = ((info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTrans ?? 0) > 0 ? info.ContratoDTO.InfoAjusteFinal.promvariableSinAuxTrans ?? 0 : info.Itnomi.salariobasico);
                                }
                                break;
                            default:
                                retorno = baseLiq;
                                break;
                        }
                    }

                    else if (nombre == DiasLaboradosContrato.Nombre)
                    {
                        // The start is always the contract start, even when it lies before the
                        // period, so the count covers the contract's whole life up to the end
                        // date.
                        DateTime diaInicio = info.ContratoDTO.fechaini;
                        // The count runs from contract start to the earlier of contract end and
                        // period end on a 360-day calendar, and +1 includes both ends.
                        DateTime diaFin = (info.ContratoDTO.fechafin <= info.periodonomiDTO.fechafin) ? info.ContratoDTO.fechafin : info.periodonomiDTO.fechafin;
                        retorno = (ERP.Core.Utils.FuncionesComunes.Getdias360(diaInicio, diaFin)) + 1;

                    }
                    else if (nombre == DiasLaboradosBaseParaConcepto.Nombre)
                    {
                        // The start date comes from GetFechaPromedio, so the counted window is the
                        // averaging window, not the whole contract.
                        DateTime fechaIni = GetFechaPromedio(info);

                        // First computes the days up to the end of the previous month and stores
                        // them in info.DiasHastaMesAnterior as a side effect for later use. The
                        // contract end replaces that date when it falls earlier than either bound.
                        DateTime fechaUltimoDiaMesAnterior = info.periodonomiDTO.fechafin.AddMonths(-1).FechaUltimoDia();
                        // A contract that ends inside the current period takes its own end date
                        // even when that date is after the previous month's end.
                        // DiasHastaMesAnterior can then include days of the current month.
                        DateTime diaFin = (info.ContratoDTO.fechafin <= info.periodonomiDTO.fechafin || info.ContratoDTO.fechafin <= fechaUltimoDiaMesAnterior) ? info.ContratoDTO.fechafin : fechaUltimoDiaMesAnterior;
                        // This write happens on every evaluation, so whoever reads
                        // info.DiasHastaMesAnterior afterwards sees the value left by the most
                        // recent call.
                        info.DiasHastaMesAnterior = ERP.Core.Utils.FuncionesComunes.Getdias360(fechaIni, diaFin) + 1;

                        // The end date then moves to the period's month end when the setting
                        // includes the current month. For prima concepts it also moves, and a
                        // projected prima date overrides it when present. The returned count uses
                        // this final end date, not the one stored above.
                        if (info.PayRollSettings.IncluirMesActualEnPromediosParaLiquidacionesFinales.Value)
                        {
                            // With the setting on, the end moves to the month end that
                            // FechaUltimoDia computes from the period end.
                            fechaUltimoDiaMesAnterior = info.periodonomiDTO.fechafin.FechaUltimoDia();
                        }

                        // This test runs after the setting, so for prima concepts the outcome is
                        // the same whether the setting is on or off.
                        if (info.ConceptonominaDTO.clase == ClaseConceptoNomina.PrimaLiquidada.Codigo)
                        {
                            fechaUltimoDiaMesAnterior = info.periodonomiDTO.fechafin.FechaUltimoDia();

                            if (info.fechaProyPri != null)
                            {
                                // A projected prima date later than the period end extends the
                                // count past the period. The contract end still caps it when it
                                // comes first.
                                fechaUltimoDiaMesAnterior = info.fechaProyPri.Value;
                            }
                        }

                        // Same cap as above: the contract end wins when it is on or before the
                        // period end or on or before the moved date.
                        diaFin = (info.ContratoDTO.fechafin <= info.periodonomiDTO.fechafin || info.ContratoDTO.fechafin <= fechaUltimoDiaMesAnterior) ? info.ContratoDTO.fechafin : fechaUltimoDiaMesAnterior;

                        // Only this second count is returned. The first one lives on only in
                        // info.DiasHastaMesAnterior.
                        retorno = (ERP.Core.Utils.FuncionesComunes.Getdias360(fechaIni, diaFin)) + 1;

                    }
                    else if (nombre == ValorDevengadoBase1.Nombre)
                    {
                        // An empty or null class setting disables the base and returns 0. Only
                        // base 1 passes true as the last argument.
                        if (info.PayRollSettings.ClaseConceptoBase1.Value == null || info.PayRollSettings.ClaseConceptoBase1.Value == "")
                        {
                            // An unset base gives 0 without calling GetValorDevengadoBasen.
                            retorno = 0;
                        }
                        else
                        {
                            // GetValorDevengadoBasen receives the configured class text as its
                            // first argument, along with info.
                            retorno = GetValorDevengadoBasen(info.PayRollSettings.ClaseConceptoBase1.Value, info, true);
                        }

                    }
                    else if (nombre == ValorDevengadoBase2.Nombre)
                    {
                        // Base 2 is checked and called the same way, with its own setting.
                        if (info.PayRollSettings.ClaseConceptoBase2.Value == null || info.PayRollSettings.ClaseConceptoBase2.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Bases 2 to 5 make the same call without the final argument.
                            retorno = GetValorDevengadoBasen(info.PayRollSettings.ClaseConceptoBase2.Value, info);
                        }

                    }
                    else if (nombre == ValorDevengadoBase3.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase3.Value == null || info.PayRollSettings.ClaseConceptoBase3.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Base 3, same pattern.
                            retorno = GetValorDevengadoBasen(info.PayRollSettings.ClaseConceptoBase3.Value, info);
                        }

                    }
                    else if (nombre == ValorDevengadoBase4.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase4.Value == null || info.PayRollSettings.ClaseConceptoBase4.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Base 4, same pattern.
                            retorno = GetValorDevengadoBasen(info.PayRollSettings.ClaseConceptoBase4.Value, info);
                        }

                    }
                    else if (nombre == ValorDevengadoBase5.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase5.Value == null || info.PayRollSettings.ClaseConceptoBase5.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Base 5, same pattern.
                            retorno = GetValorDevengadoBasen(info.PayRollSettings.ClaseConceptoBase5.Value, info);
                        }

                    }
                    else if (nombre == Sumatoria1.Nombre)
                    {
                        if (info.PayRollSettings.Sumatoria1.Value == null || info.PayRollSettings.Sumatoria1.Value == "")
                        {
                            // An empty Sumatoria1 text gives 0 without reading the month setting.
                            retorno = 0;
                        }
                        else
                        {
                            // Each sumatoria is paired with its own averaging-month setting and
                            // accrual class.
                            retorno = GetValorDevengadoSumarotiaMesn(info.PayRollSettings.Sumatoria1.Value, info, info.PayRollSettings.MesesParaPromediarLiquidacionesCesantias.Value, true, ClaseConceptoNomina.CesantiasCausadas.Codigo);
                        }

                    }
                    else if (nombre == Sumatoria2.Nombre)
                    {
                        if (info.PayRollSettings.Sumatoria2.Value == null || info.PayRollSettings.Sumatoria2.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Sumatoria2 pairs the vacation averaging months with the vacation
                            // accrual class.
                            retorno = GetValorDevengadoSumarotiaMesn(info.PayRollSettings.Sumatoria2.Value, info, info.PayRollSettings.MesesParaPromediarLiquidacionesVacaciones.Value, true, ClaseConceptoNomina.VacacionesCausadas.Codigo);
                        }

                    }
                    else if (nombre == Sumatoria3.Nombre)
                    {
                        if (info.PayRollSettings.Sumatoria3.Value == null || info.PayRollSettings.Sumatoria3.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Sumatoria3 pairs the prima averaging months with the prima accrual
                            // class.
                            retorno = GetValorDevengadoSumarotiaMesn(info.PayRollSettings.Sumatoria3.Value, info, info.PayRollSettings.MesesParaPromediarLiquidacionesPrimas.Value, true, ClaseConceptoNomina.PrimaCausada.Codigo);
                        }

                    }
                    else if (nombre == Sumatoria4.Nombre)
                    {
                        if (info.PayRollSettings.Sumatoria4.Value == null || info.PayRollSettings.Sumatoria4.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Sumatoria4 uses the salary averaging months with the
                            // interest-on-cesantías accrual class.
                            retorno = GetValorDevengadoSumarotiaMesn(info.PayRollSettings.Sumatoria4.Value, info, info.PayRollSettings.MesesParaPromediarLiquidacionesSalario.Value, true, ClaseConceptoNomina.InteresesCesantiasCausados.Codigo);
                        }

                    }
                    else if (nombre == Sumatoria5.Nombre)
                    {
                        if (info.PayRollSettings.Sumatoria5.Value == null || info.PayRollSettings.Sumatoria5.Value == "")
                        {
                            retorno = 0;
                        }
                        else
                        {
                            // Sumatoria5 also uses the salary month setting, but with the
                            // cesantías accrual class. The same Sumatoria5 text drives the absence
                            // filter in DiasCesantias.
                            retorno = GetValorDevengadoSumarotiaMesn(info.PayRollSettings.Sumatoria5.Value, info, info.PayRollSettings.MesesParaPromediarLiquidacionesSalario.Value, true, ClaseConceptoNomina.CesantiasCausadas.Codigo);
                        }

                    }
                    else if (nombre == ValorPromedio1.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase1.Value == null || info.PayRollSettings.ClaseConceptoBase1.Value == "")
                        {
                            retorno = 0;

                        }
                        else
                        {
                            // The day count is evaluated only when base 1 is configured, so an
                            // unset base leaves info.DiasHastaMesAnterior as it was.
                            decimal DiasVal = 0;
                            // The averages divide over the days from
                            // DiasLaboradosBaseParaConcepto, which also updates
                            // info.DiasHastaMesAnterior.
                            DiasVal = FuncionNomi.DiasLaboradosBaseParaConcepto.GetValor(info);
                            // Bases 1, 3 and 5 pass true as the last argument to
                            // GetValorPromedioBasen, while bases 2 and 4 leave it out.
                            retorno = GetValorPromedioBasen(info.PayRollSettings.ClaseConceptoBase1.Value, info, DiasVal, true);
                        }

                    }
                    else if (nombre == ValorPromedio2.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase2.Value == null || info.PayRollSettings.ClaseConceptoBase2.Value == "")
                        {
                            retorno = 0;

                        }
                        else
                        {
                            // Each ValorPromedio branch recomputes the day count and so rewrites
                            // info.DiasHastaMesAnterior.
                            decimal DiasVal = FuncionNomi.DiasLaboradosBaseParaConcepto.GetValor(info);
                            retorno = GetValorPromedioBasen(info.PayRollSettings.ClaseConceptoBase2.Value, info, DiasVal);
                        }

                    }
                    else if (nombre == ValorPromedio3.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase3.Value == null || info.PayRollSettings.ClaseConceptoBase3.Value == "")
                        {
                            retorno = 0;

                        }
                        else
                        {
                            decimal DiasVal = FuncionNomi.DiasLaboradosBaseParaConcepto.GetValor(info);
                            // Base 3 passes true, like base 1.
                            retorno = GetValorPromedioBasen(info.PayRollSettings.ClaseConceptoBase3.Value, info, DiasVal, true);
                        }

                    }
                    else if (nombre == ValorPromedio4.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase4.Value == null || info.PayRollSettings.ClaseConceptoBase4.Value == "")
                        {
                            retorno = 0;

                        }
                        else
                        {
                            decimal DiasVal = FuncionNomi.DiasLaboradosBaseParaConcepto.GetValor(info);
                            // Base 4 leaves the flag out, like base 2.
                            retorno = GetValorPromedioBasen(info.PayRollSettings.ClaseConceptoBase4.Value, info, DiasVal);
                        }

                    }
                    else if (nombre == ValorPromedio5.Nombre)
                    {
                        if (info.PayRollSettings.ClaseConceptoBase5.Value == null || info.PayRollSettings.ClaseConceptoBase5.Value == "")
                        {
                            retorno = 0;

                        }
                        else
                        {
                            decimal DiasVal = FuncionNomi.DiasLaboradosBaseParaConcepto.GetValor(info);
                            // Base 5 passes true.
                            retorno = GetValorPromedioBasen(info.PayRollSettings.ClaseConceptoBase5.Value, info, DiasVal, true);
                        }

                    }

                    else if (nombre == IngresoBaseParaPrimaLiquidada.Nombre)
                    {
                        // This prima base starts from the same salary-plus-aid rule as the other
                        // bases.
                        decimal baseLiq = info.Itnomi.salariobasico;

                        if (info.SMLV != 0)
                        {
                            baseLiq = baseLiq <= info.SMLV * 2 ? baseLiq + GetValor("AuxilioTransporteBase", info, FechaLiqDesde, FechaLiqHasta) : baseLiq;
                        }
                        // The parsed liquidation type is kept in liq only to drive the switch.
                        var liq = (ERP.Constants.TipoLiquidacion)Convert.ToInt32(info.ContratoDTO.Tipoliquidacion);
                        switch (liq)
                        {
                            case ERP.Constants.TipoLiquidacion.FijoNoIntegral:
                                retorno = baseLiq;

                                break;
                            case ERP.Constants.TipoLiquidacion.Variable:
                                // A low prima average with fewer than 2 months averaged keeps
                                // baseLiq, and on that path no projection is blended in.
                                if (((info.ContratoDTO.InfoAjusteFinal.promvariableprimas ?? 0) < baseLiq) && (info.ContratoDTO.InfoAjusteFinal.mesespromprimas < 2))
                                {
                                    retorno = baseLiq;
                                }
                                else
                                {
                                    retorno = ((info.ContratoDTO.InfoAjusteFinal.promvariableprimas ?? 0) > 0 ? info.ContratoDTO.InfoAjusteFinal.promvariableprimas ?? 0 : info.Itnomi.salariobasico);

                                    // The blend below runs only on this else path. DiasProyectados
                                    // is neither a parameter nor a field of info, so it is read
                                    // from outside this method and never set here.
                                    decimal mesesPromPrimas = info.ContratoDTO.InfoAjusteFinal.mesespromprimas ?? 0;
                                    // A missing month count is treated as 0 before weighting.
                                    decimal diasProyectados = DiasProyectados ?? 0;
                                    // Blends the averaged months with the projected days into a
                                    // new average. Example: an average of 1,000,000 over 5 months,
                                    // with baseLiq 1,200,000 and DiasProyectados 30. The projected
                                    // value is round(1,200,000/30*30) = 1,200,000 and the divisor
                                    // is 5 + 30/30 = 6. The result is (5,000,000 + 1,200,000)/6 =
                                    // 1,033,333.33. A divisor of 0 is replaced by 1 so the
                                    // division cannot fail.
                                    decimal acumulado = retorno * mesesPromPrimas;

                                    // Without DiasProyectados the result stays the plain
                                    // promvariableprimas average, or the basic salary when that
                                    // average is not positive.
                                    if (DiasProyectados != null)
                                    {
                                        // valorProyectado uses baseLiq, which may include the aid,
                                        // while the averaged part uses promvariableprimas.
                                        // Math.Round to 0 decimals uses banker's rounding.
                                        decimal valorProyectado = Math.Round((baseLiq / 30) * DiasProyectados.Value, 0);
                                        // Projected days count as fractions of 30-day months, so
                                        // 15 days add 0.5 to the month count.
                                        decimal divisor = mesesPromPrimas + diasProyectados / 30;
                                        // Example: an average of 1,000,000 over 2 months, baseLiq
                                        // 1,200,000 and 15 projected days. The result is
                                        // (2,000,000 + 600,000) / 2.5 = 1,040,000.
                                        retorno = (acumulado + valorProyectado) / (divisor == 0 ? 1 : divisor);
                                    }

                                }
                                break;
                            default:
                                // Codes without a case keep baseLiq.
                                retorno = baseLiq;

                                break;
                        }
                    }
                    else if (nombre == DiasCesantias.Nombre)
                    {
                        // Start of the document's year.
                        DateTime fecha = info.DocumentoNomina.fecha.FechaConMesEneroPrimerDia();
                        // A salary item with cantdiaslab 0 counts its dias instead. Only items
                        // dated from January of the document's year are taken, which limits the
                        // count to the current year.
                        decimal diasCesantias = info.ValoresParaSumatoriasList.Where(t => t.contratoID == info.ContratoDTO.id && t.fecha >= fecha && t.clasecn == ClaseConceptoNomina.Salario.Codigo).Sum(t => t.cantdiaslab == 0 ? t.dias : t.cantdiaslab).Value;
                        // Sumatoria5 is a text setting, so Contains is a substring test against
                        // it. Absences qualify only when that text contains their class code and
                        // they do not affect working time. The company-benefit incapacity subclass
                        // is left out.
                        decimal totalAusentismos = info.ValoresParaSumatoriasList.Where(t => t.contratoID == info.ContratoDTO.id && t.fecha >= fecha && info.PayRollSettings.Sumatoria5.Value.Contains(t.clasecn) && info.UoW.ConceptoNominaRepo.ClasesConceptosAusentismosNoAfectanTiempoLaboral.Contains(t.clasecn) && t.subclasecn != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo).Sum(t => t.dias).Value;
                        // Example: 150 salary days plus 10 qualifying absence days give 160.
                        diasCesantias = diasCesantias + totalAusentismos;
                        // With the setting on, days from the current document are added because it
                        // is not yet in the history. Both additions read ItnomidocActual only when
                        // it is set.
                        if (info.PayRollSettings.IncluirMesActualEnSumatoriasParaCalcularPrestacionesSociales.Value)
                        {
                            // deben de sumarse dias en el mes actual, ya que estos no simpre existen en el historial
                            // ya que al momento en el que el liquidador esta liquidando, el mes actual est en proceso

                            if (info.ItnomidocActual != null)
                            {
                                // For current-document items a zero cantdiaslab falls back to
                                // dias.Value, which throws for an item that has neither figure.
                                diasCesantias = diasCesantias + info.ItnomidocActual.Where(t => t.contratoID == info.ContratoDTO.id
                                                                                                && t.conceptonomina.clase == ClaseConceptoNomina.Salario.Codigo).Sum(t => t.cantdiaslab != 0 ? t.cantdiaslab : t.dias.Value);
                            }
                            // This second read repeats the null test and adds the qualifying
                            // absences of the current document.
                            if (info.ItnomidocActual != null)
                            {
                                // No subclass exclusion is applied to the current document's
                                // absences, unlike the history query. Items without dias count as
                                // 0.
                                diasCesantias = diasCesantias + info.ItnomidocActual.Where(t => t.contratoID == info.ContratoDTO.id
                                                                                                && info.PayRollSettings.Sumatoria5.Value.Contains(t.conceptonomina.clase)
                                                                                                && info.UoW.ConceptoNominaRepo.ClasesConceptosAusentismosNoAfectanTiempoLaboral.Contains(t.conceptonomina.clase)).Sum(t => t.dias ?? 0);
                            }

                        }

                        // The total is returned in days and unrounded.
                        retorno = diasCesantias;
                    }

                    else if (nombre == DiasVacaciones.Nombre)
                    {
                        // Unpaid licence hours come through the HorasLicenciaNoRemunerada
                        // variable, which reads the current document first and the novelties
                        // otherwise.
                        decimal _HorasLicenciasNoRemuneradas = FuncionNomi.HorasLicenciaNoRemunerada.GetValor(info);
                        // Pending vacation days are the adjusted-final vacation days minus two
                        // amounts. The first is unpaid licence hours converted to days with
                        // rounding. The second is the historical unpaid-licence days recorded
                        // under the current concept's class.
                        decimal Vacaciones = info.LicenciasNoRemuneradasHistoricoDTO.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == info.ConceptonominaDTO.clase).Sum(t => t.dias != null ? t.dias.Value : 0);
                        // Example: 16 hours of unpaid licence over an 8-hour shift is 2 days. With
                        // 3 historical days and diasvacaciones of 15, the result is 15 - 5 = 10.
                        decimal _Vacaciones =
                            Math.Round(
                                (_HorasLicenciasNoRemuneradas / info.ContratoDTO.HorasTurnoLaboral), 0) + Vacaciones;
                        // A negative result is returned as it is, with no floor.
                        retorno = (info.ContratoDTO.InfoAjusteFinal.diasvacaciones ?? 0) - _Vacaciones;
                    }
                    else if (nombre == HorasVacacionesCumplidas.Nombre)
                    {
                        // The vacation-earned hours run to the contract end when it is on or
                        // before the document date. Otherwise they run to today's date, so the
                        // result depends on the day the calculation runs.
                        DateTime FechaHasta =
                            (info.ContratoDTO.fechafin <= info.Itnomi.documento.fecha ? info.ContratoDTO.fechafin
                                : DateTime.Now.Date);

                        // GetHorasVacacionesCumplidas receives only info and the cut-off date
                        // chosen above.
                        retorno = GetHorasVacacionesCumplidas(info, FechaHasta);

                    }
                    else if (nombre == HorasHabilesVacacionesDisfrutadas.Nombre)
                    {
                        // HorasHabilesVacacionesDisfrutadas and HorasVacacionesDisfrutadas make
                        // this same call, so they always return the same value. Both depend on the
                        // day the calculation runs.
                        retorno = GetHorasVacacionesDescontablesDisfrutadas(info, DateTime.Now.Date);
                    }
                    else if (nombre == HorasVacacionesDisfrutadas.Nombre)
                    {
                        retorno = GetHorasVacacionesDescontablesDisfrutadas(info, DateTime.Now.Date);
                    }
                    else if (nombre == DiasPrima.Nombre)
                    {
                        // Only the month of the period start matters here. Its year is not used.
                        DateTime FechaHasta = info.periodonomiDTO.fechainicio.Date;
                        // The semester is chosen by the month of the period start: January to June
                        // uses diasprima1, and later months use diasprima2.
                        if (FechaHasta.Month <= 6)
                        {
                            // Example: a period starting 15 June reads diasprima1, and one
                            // starting 1 July reads diasprima2. Null gives 0.
                            retorno = info.ContratoDTO.InfoAjusteFinal.diasprima1 ?? 0;
                        }
                        else
                        {
                            retorno = info.ContratoDTO.InfoAjusteFinal.diasprima2 ?? 0;
                        }
                    }
                    else if (nombre == VrCesantias.Nombre)
                    {
                        // Liquidated cesantías for this contract. The current document wins,
                        // novelties are the fallback, and otherwise the result is 0.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.CesantiasLiquidadas.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();
                        // Starts at 0, which the final else restates.
                        decimal ValorInca = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Example: a liquidated cesantías item of 2,000,000 and a reversal of
                            // -200,000 give 2,000,000 here, because negatives from the document
                            // are dropped.
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // The novelty fallback keeps signs, so the same pair gives 1,800,000
                            // there.
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }
                        else
                        {
                            ValorInca = 0;
                        }

                        retorno = ValorInca;
                    }
                    else if (nombre == VrIntCesantias.Nombre)
                    {
                        // Interest on cesantías, chosen by the liquidated-interest class and read
                        // in the same source order as VrCesantias.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.InteresesCesantiasLiquidados.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();
                        decimal ValorInca = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Negative document items are dropped, as for cesantías.
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }
                        else
                        {
                            ValorInca = 0;
                        }

                        retorno = ValorInca;
                    }
                    else if (nombre == VrPrima.Nombre)
                    {
                        // Liquidated prima, read in the same source order.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.PrimaLiquidada.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();

                        decimal ValorInca = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Negatives from the document are dropped. Example: 600,000 and
                            // -60,000 give 600,000.
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }
                        else
                        {
                            ValorInca = 0;
                        }

                        retorno = ValorInca;
                    }
                    else if (nombre == VrVacaciones.Nombre)
                    {
                        // Vacations paid by enjoyment and vacations paid in cash are summed
                        // together.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo || cn.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();

                        // One code list covers both vacation classes, so enjoyed and cash vacation
                        // items add into a single total.
                        decimal ValorInca = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Example: enjoyed vacations of 800,000 and cash vacations of 400,000
                            // give 1,200,000.
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }
                        else
                        {
                            ValorInca = 0;
                        }

                        retorno = ValorInca;
                    }
                    else if (nombre == VrVacacionesLiquidadasDisfrutadas.Nombre)
                    {
                        // Only enjoyed vacations are read. The cash class is left to
                        // VrVacacionesPagasEnDinero.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();

                        decimal ValorInca = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Restricted to items at the current basic salary, so each salary
                            // segment is valued separately.
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id && it.salariobasico == info.Itnomi.salariobasico).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // The novelty path matches @base against the item's salary, the
                            // counterpart of the salariobasico filter on document items.
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id && it.conceptonov.@base == info.Itnomi.salariobasico).Sum(it => it.conceptonov.valor);
                        }
                        else
                        {
                            ValorInca = 0;
                        }

                        retorno = ValorInca;
                    }
                    else if (nombre == VrVacacionesPagasEnDinero.Nombre)
                    {
                        // Only vacations paid in cash, in the same source order and with no salary
                        // filter.
                        List<string> conceptosnomiID = info.conceptosnomiTodoResult.Where(cn => cn.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo).Select(cn => cn.conceptonomina.codigo).ToList();

                        decimal ValorInca = 0;
                        if (info.ItnomidocActual != null)
                        {
                            ValorInca = info.ItnomidocActual.Where(it => conceptosnomiID.Contains(it.conceptoID) && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor > 0 ? it.valor : 0);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            ValorInca = info.ConceptonovTodoDTO.Where(it => conceptosnomiID.Contains(it.conceptonov.conceptonominaID) && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }
                        else
                        {
                            ValorInca = 0;
                        }

                        retorno = ValorInca;
                    }
                    else if (nombre == VrBaseCesantias.Nombre)
                    {
                        // These base and provision figures come precomputed in InfoAjusteFinal.
                        // Each branch reads one and turns null into 0.
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorBaseliqCL ?? 0;
                    }
                    else if (nombre == VrBaseIntCesantias.Nombre)
                    {
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorBaseliqIL ?? 0;
                    }
                    else if (nombre == VrBasePrima.Nombre)
                    {
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorBaseliqPA ?? 0;
                    }
                    else if (nombre == VrBaseVacaciones.Nombre)
                    {
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorBaseliqVL ?? 0;
                    }
                    else if (nombre == valorConsolAñosAntVL.Nombre)
                    {
                        // The consolidated vacation value for earlier years, read the same way.
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorConsolAñosAntVL ?? 0;
                    }

                    else if (nombre == valorprovVA.Nombre)
                    {
                        // Provision figures, one per prestación, with null read as 0.
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorprovVA ?? 0;
                    }
                    else if (nombre == valorprovPR.Nombre)
                    {
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorprovPR ?? 0;
                    }
                    else if (nombre == valorprovCE.Nombre)
                    {
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorprovCE ?? 0;
                    }
                    else if (nombre == valorprovIC.Nombre)
                    {
                        retorno = info.ContratoDTO.InfoAjusteFinal.valorprovIC ?? 0;
                    }
                    else if (nombre == SalarioAcumuladoMes.Nombre)
                    {
                        // The class filter uses the repository's salary class list, and the
                        // resulting list is summed below.
                        var itemsSalario = info.ItnomiMesContratoSinDocActualDTO
                            .Where(t => info.UoW.ConceptoNominaRepo.ClasesConceptoNomiSalario.Contains(t.clasecn)).ToList();

                        // The contract type is compared as the trimmed text form of the enum
                        // value, so tipocontrato must be stored in that same text form.
                        var sIntegral = Convert.ToString(ERP.Constants.TipoContrato.IntegralAprendiz).Trim();


                        // Consolidation documents and null values contribute 0. Vacation items of
                        // integral-aprendiz contracts count at 70%, so 1,000,000 contributes
                        // 700,000. Every other salary-class item counts in full.
                        retorno = itemsSalario.Sum(t => (t.valor == null
                                || t.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo
                                ) ? 0 :

                                (t.clasecn == ClaseConceptoNomina.VacacionesLiquidadas.Codigo && t.itnomi.contrato.tipocontrato == sIntegral ? t.valor.Value * 0.70m : (t.valor.Value))


                                   );

                    }

                    else if (nombre == YaSePagaronComisionesEnPrimeraQuincena.Nombre)
                    {
                        // 1 when an earlier document of the month already carries a commission
                        // item.
                        var hayComisiones = info.ItnomiMesContratoSinDocActualDTO
                            .Where(t => info.UoW.ConceptoNominaRepo.ClasesConceptoNomiSalario.Contains(t.clasecn)).ToList()
                            .Where(t => t.clasecn == ClaseConceptoNomina.Comisiones.Codigo).Any();

                        // Only the presence of a commission item is tested. Its amount does not
                        // matter, so a commission item worth 0 still gives 1.
                        if (hayComisiones)
                        {
                            retorno = 1;

                        }
                        else
                        {
                            retorno = 0;
                        }
                    }

                    else if (nombre == FactorPrestacionalAcumuladoMes.Nombre)
                    {
                        // Only the factor-prestacional class of the month's earlier items is
                        // summed.
                        var itemsFactorPrestacional = info.ItnomiMesContratoSinDocActualDTO
                            .Where(t => t.clasecn == ClaseConceptoNomina.FactorPrestacional.Codigo).ToList();


                        // Same exclusions as the salary total, with no percentage adjustment.
                        retorno = itemsFactorPrestacional.Sum(t => (t.valor == null
                                || t.subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo
                                ) ? 0 :

                                (t.valor.Value)


                                   );

                    }
                    else if (nombre == Salfacprest.Nombre)
                    {
                        // A missing value gives 0.
                        retorno = info.ContratoDTO.salfacprestAplica ?? 0;
                    }
                    else if (nombre == AcumulaFondoSolidaridadPensional.Nombre)
                    {

                        // The month's solidarity-fund items are selected by class only.
                        var itemsFondoSolidaridad = info.ItnomiMesContratoSinDocActualDTO
                       .Where(t => t.clasecn == ClaseConceptoNomina.FondoSolidaridadPensional.Codigo).ToList();
                        // Consolidation documents and null values contribute 0 to the month's
                        // solidarity-fund total.
                        var tdCP = SubTiposNomina.ConsolidarPrestaciones.Codigo;
                        // Example: 20,000 and 15,000 from periodic documents plus 10,000 from a
                        // consolidation document give 35,000.
                        retorno = itemsFondoSolidaridad.Sum(t => (t.valor == null
                            || t.subtipodoc == tdCP
                            ) ? 0 :

                            (t.valor.Value)


                               );
                    }
                    else if (nombre == Prestamos.Nombre)
                    {
                        // The loan balance comes from the contract. A missing value gives 0.
                        retorno = info.ContratoDTO.saldo ?? 0;
                    }
                    else if (nombre == PrestamosEmpleadoDC.Nombre)
                    {
                        // Stays 0 when no loan row matches.
                        decimal vlrPres = 0;

                        // A row matches when its id equals the item's conceptofijoID and its
                        // contract equals the item's contract. With no row, no view-model row is
                        // touched either.
                        if (
                                info.NomiSaldoPrestamosDCEmpleados.Where(t => t.id == info.Itnomi.conceptofijoID && t.contratoID == info.Itnomi.contratoID).Any()
                            )
                        {

                            // Interest is summed over every matching row. The credit and fixed
                            // values are taken from the first matching row only.
                            decimal vlrInteresesAPagar =
                                info.NomiSaldoPrestamosDCEmpleados.Where(t => t.id == info.Itnomi.conceptofijoID && t.contratoID == info.Itnomi.contratoID)
                                .Sum(t => t.valor.GetValueOrDefault());

                            // FirstOrDefault finds a row here because the Any test above already
                            // found one.
                            decimal vlrpagoCobrado = info.NomiSaldoPrestamosDCEmpleados.Where(t => t.id == info.Itnomi.conceptofijoID
                            && t.contratoID == info.Itnomi.contratoID).FirstOrDefault().valorcredito;

                            decimal vlrPackFijo = info.NomiSaldoPrestamosDCEmpleados.Where(t => t.id == info.Itnomi.conceptofijoID && t.contratoID == info.Itnomi.contratoID)
                                .FirstOrDefault().valorfijo;

                            // The instalment is the fixed amount while the credit value exceeds
                            // interest plus that amount. Otherwise it is whatever remains after
                            // interest. Example: credit 500,000, interest 20,000 and fixed 100,000
                            // give 100,000. A credit of 90,000 gives 70,000.
                            if ((vlrpagoCobrado - (vlrInteresesAPagar + vlrPackFijo)) > 0)
                            {
                                // The fixed instalment is charged as it is.
                                vlrPres = vlrPackFijo;

                            }
                            else
                            {
                                // When interest exceeds the credit value this difference is
                                // negative. Example: a credit of 10,000 and interest of 20,000
                                // give -10,000.
                                vlrPres = (vlrpagoCobrado - vlrInteresesAPagar);
                            }

                            // A final liquidation always charges the full remainder, credit minus
                            // interest, regardless of the fixed instalment.
                            if (info.DocumentoNomina.tipodoc.subtipodoc == SubTiposNomina.LiquidacionFinal.Codigo)
                            {
                                // Example: a credit of 500,000 and interest of 20,000 give 480,000
                                // in a final liquidation, even with a fixed instalment of 100,000.
                                vlrPres = vlrpagoCobrado - vlrInteresesAPagar;
                            }

                            // Runs only when info carries a view model.
                            if (info.itnomiViewModel != null)
                            {
                                // Writes the remaining balance onto the matching view-model row.
                                // SingleOrDefault throws when more than one row shares the
                                // conceptofijoID, and dereferencing its result throws when there
                                // is none.
                                info.itnomiViewModel.Where(t => t.itnomi.conceptofijoID == info.Itnomi.conceptofijoID)
                                    .SingleOrDefault().ValorSaldoCredito = (vlrpagoCobrado - vlrInteresesAPagar);

                            }
                        }

                        retorno = vlrPres;
                    }
                    else if (nombre == TipoCotizante.Nombre)
                    {
                        // A null type stops the calculation with a message for the user. An empty
                        // string instead reaches decimal.Parse and throws FormatException.
                        if (info.ContratoDTO.tipocotizante == null)
                        {
                            // The message points to the employee's social-security tab, and the
                            // catch below prefixes it with the variable name.
                            throw new ApplicationException("El empleado: " + info.ContratoDTO.nomempleado + " no tiene asignado el tipo de cotizante, vaya a su hoja de vida, pestaña seguridad social y asígnele el tipo");
                        }
                        else
                        {
                            // tipocotizante is parsed as a decimal, so non-numeric text throws a
                            // FormatException. That exception is then reported with the variable
                            // name.
                            retorno = decimal.Parse(info.ContratoDTO.tipocotizante);
                        }
                    }
                    else if (nombre == TipoContrato.Nombre)
                    {
                        if (info.ContratoDTO == null)
                        {
                            throw new ApplicationException($"El tercero '{info.ContratoDTO?.nomempleado}' - '{info.ContratoDTO?.TerceroID}' " +
                                $"no tiene información en su contrato");
                        }

                        // The contract fields are stored as text and parsed here, and they must
                        // hold numeric codes.
                        retorno = decimal.Parse(info.ContratoDTO.Tipocontrato);
                    }
                    else if (nombre == TipoLiquidacion.Nombre)
                    {
                        if (info.ContratoDTO == null)
                        {
                            throw new ApplicationException($"El tercero '{info.ContratoDTO?.nomempleado}' - '{info.ContratoDTO?.TerceroID}' " +
                                $"no tiene información en su contrato");
                        }

                        // decimal.Parse follows the current culture's number format, while the
                        // base switches above read the same field with Convert.ToInt32.
                        retorno = decimal.Parse(info.ContratoDTO.Tipoliquidacion);
                    }

                    else if (nombre == HorasIncEnfermedadGeneral.Nombre)
                    {
                        // Reads the current document directly, so it needs ItnomidocActual to be
                        // set. horas.Value throws for an item without hours.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                        r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo
                        ).ToList();

                        if (horas != null)
                        {
                            // Example: two general-incapacity items of 16 and 8 hours give 24.
                            retorno = horas.Select(r => r).Sum(r => r.horas.Value);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncProrrogaEnfGeneralEmpresa.Nombre)
                    {
                        // Company-paid extensions of general incapacity, excluding the
                        // company-benefit subclass.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEmpresa.Codigo && r.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo).ToList();

                        if (horas != null)
                        {
                            // Items without hours count as 0 here, unlike
                            // HorasIncEnfermedadGeneral.
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncProrrogaEnfGeneralEPS.Nombre)
                    {
                        // EPS-paid extensions of general incapacity, with no subclass exclusion.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEPS.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncEnfProfesionalArp.Nombre)
                    {
                        // Professional-illness incapacity paid by the ARP, for this contract in
                        // the current document.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                          r.contratoID == info.ContratoDTO.id &&
                          r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncEnfProfesionalEmpresa.Nombre)
                    {
                        // Professional-illness incapacity paid by the company.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalEmpresa.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncEnfermedadGeneralEmpresa.Nombre)
                    {
                        // Company-paid general incapacity, excluding the company-benefit subclass.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                        r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa.Codigo && r.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo
                        ).ToList();

                        if (horas != null)
                        {
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncEnfGeneralEPS.Nombre)
                    {
                        // EPS-paid general incapacity.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEPS.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncLicenciaMaternidad.Nombre)
                    {
                        // Maternity or paternity leave hours from the current document.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncProrrogaEnfGeneralEmpresa.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                          r.contratoID == info.ContratoDTO.id &&
                          r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEmpresa.Codigo && r.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            // Rounding applies once to the total, not per item. Two items of 4
                            // hours over an 8-hour shift give 8/8 = 1 day, where per-item rounding
                            // would give 0 + 0.
                            retorno = Math.Round(horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncProrrogaEnfGeneralEPS.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEPS.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            // Example: 20 hours over an 8-hour shift is 2.5, which rounds to 2.
                            retorno = Math.Round(horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncEnfProfesionalArp.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            // Example: 28 hours over an 8-hour shift is 3.5, which rounds to 4.
                            retorno = Math.Round(horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncEnfProfesionalEmpresa.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalEmpresa.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            // Same conversion. A shift of 0 hours makes the division throw.
                            retorno = Math.Round(horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncEnfermedadGeneralEmpresa.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa.Codigo && r.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            // Company general incapacity days, with the company-benefit subclass
                            // left out before rounding.
                            retorno = Math.Round(horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncEnfGeneralEPS.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEPS.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            // EPS general incapacity days, rounded from the summed hours.
                            retorno = Math.Round(horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncLicenciaMaternidad.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         r.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo
                            ).ToList();

                        if (horas != null)
                        {
                            // Maternity or paternity days, rounded from the summed hours.
                            retorno = Math.Round(horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == PorceRiesgo.Nombre)
                    {
                        // Converts the stored percentage to a fraction: 0.522 becomes 0.00522. A
                        // missing value gives 0.
                        retorno = (info.ContratoDTO.porceriesgo ?? 0) / 100;
                    }
                    else if (nombre == HorasItnomi.Nombre)
                    {
                        // A preset HorasItnomi wins. Otherwise HorasLaboradas is evaluated without
                        // period dates.
                        if (info.HorasItnomi == null)
                        {
                            retorno = FuncionNomi.HorasLaboradas.GetValor(info);
                        }
                        else
                        {
                            // A preset value of 0 is returned as 0 and is not replaced by worked
                            // hours.
                            retorno = info.HorasItnomi ?? 0;
                        }
                    }
                    else if (nombre == HorasLicenciaNoRemunerada.Nombre)
                    {
                        // Starts at 0, so the result is 0 when neither source is present.
                        decimal _HorasLicenciasNoRemuneradas = 0;

                        if (info.ItnomidocActual != null)
                        {
                            // The current document wins. Novelties are read only without it, and
                            // only devengado concepts among them.
                            _HorasLicenciasNoRemuneradas =
                            info.ItnomidocActual.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo && it.contratoID == info.ContratoDTO.id).Sum(it => it.horas.Value);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // Novelty hours are matched by period and contract as well as by class
                            // and devengado type.
                            _HorasLicenciasNoRemuneradas = info.ConceptonovTodoDTO.Where(it => it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo && it.conceptonov.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.horas);
                        }
                        else
                        {
                            _HorasLicenciasNoRemuneradas = 0;
                        }
                        // Returned in hours. DiasVacaciones converts this figure to days.
                        retorno = _HorasLicenciasNoRemuneradas;
                    }
                    else if (nombre == HorasLicenciaRemunerada.Nombre)
                    {
                        // Paid licence hours, taken from the current document first and from the
                        // novelties only when there is none.
                        decimal horasLic = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Only devengado licence items count. horas.Value throws for an item
                            // without hours.
                            horasLic = info.ItnomidocActual.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.LicenciaOComisionRemunerada.Codigo && it.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && it.contratoID == info.ContratoDTO.id).Sum(it => it.horas.Value);

                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // Same devengado, period and contract filters on the novelties.
                            horasLic = info.ConceptonovTodoDTO.Where(it => it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.LicenciaOComisionRemunerada.Codigo && it.conceptonov.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.horas);
                        }

                        retorno = horasLic;
                    }

                    else if (nombre == HorasLicenciaMaternidad.Nombre)
                    {
                        decimal horasLic = 0;
                        if (info.ItnomidocActual != null)
                        {
                            // Maternity/paternity hours from the current document. horas.Value
                            // throws for an item without hours.
                            horasLic = info.ItnomidocActual.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo && it.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && it.contratoID == info.ContratoDTO.id).Sum(it => it.horas.Value);

                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            horasLic = info.ConceptonovTodoDTO.Where(it => it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo && it.conceptonov.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.horas);
                        }

                        retorno = horasLic;

                    }
                    else if (nombre == ValorLicenciaNoRemunerada.Nombre)
                    {
                        // The value of unpaid licences, the counterpart of the hours branch.
                        decimal _ValorLicenciaNoRemunerada = 0;

                        if (info.ItnomidocActual != null)
                        {
                            // Value counterpart of HorasLicenciaNoRemunerada with the same source
                            // order.
                            _ValorLicenciaNoRemunerada =
                            info.ItnomidocActual.Where(it => it.conceptonomina.clase == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo && it.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && it.contratoID == info.ContratoDTO.id).Sum(it => it.valor);
                        }
                        else if (info.ConceptonovTodoDTO != null)
                        {
                            // Novelty values are summed with their sign.
                            _ValorLicenciaNoRemunerada = info.ConceptonovTodoDTO.Where(it => it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.LicenciaSuspensionOComisionNoRemunerada.Codigo && it.conceptonov.conceptonomina.tipo == TiposConceptoNomina.Devengado.Codigo && it.conceptonov.periodonomi.id == info.periodonomiDTO.periodonomi.id && it.conceptonov.contratoID == info.ContratoDTO.id).Sum(it => it.conceptonov.valor);
                        }

                        retorno = _ValorLicenciaNoRemunerada;
                    }
                    else if (nombre == TipoVinculacion.Nombre)
                    {
                        // Convert.ToDecimal turns a null string into 0 and parses other text with
                        // the current culture, throwing FormatException on non-numeric text.
                        retorno = Convert.ToDecimal(info.ContratoDTO.Tipovinculacion);
                    }
                    else if (nombre == HorasPeriocidad.Nombre)
                    {
                        // Example: a 15-day period with 8-hour shifts gives 120 hours.
                        retorno = Math.Round(info.periodonomiDTO.dias * info.ContratoDTO.HorasTurnoLaboral, 0);
                    }
                    else if (nombre == DiasLaboradosParaVacaciones.Nombre)
                    {
                        // The result is a number of days.
                        decimal cantDiasLabSemestre = 0;
                        // Today's date is used only when there is no period.
                        DateTime FechaHasta = DateTime.Now.Date;
                        if (info.periodonomiDTO != null)
                        {
                            FechaHasta = info.periodonomiDTO.fechafin;
                        }

                        // Item hours are used only when the item has a novelty with non-zero
                        // hours. Otherwise manual hours are used. Failing both, pending vacation
                        // days are computed up to the period end, capped at the contract end.
                        if (info.Itnomi != null && info.Itnomi.conceptonov != null && info.Itnomi.conceptonov.horas != 0)
                        {
                            // The novelty's hours only decide whether this path runs. The day
                            // count uses the item's own horas. Example: 60 hours over an 8-hour
                            // shift is 7.5, which rounds to 8.
                            cantDiasLabSemestre = Math.Round(
                                       (info.Itnomi.horas.Value / info.ContratoDTO.HorasTurnoLaboral), 0);
                        }
                        else if (info.HorasManual != null)
                        {
                            // Example: 44 manual hours over an 8-hour shift is 5.5, which rounds
                            // to 6.
                            cantDiasLabSemestre = Math.Round(
                                      (info.HorasManual.Value / info.ContratoDTO.HorasTurnoLaboral), 0);
                        }
                        else
                        {

                            // A contract ending before the period end moves the cut-off back to
                            // that end date.
                            if (info.ContratoDTO.fechafin < FechaHasta)
                            {
                                FechaHasta = info.ContratoDTO.fechafin;
                            }
                            // The same date is passed for both date arguments.
                            cantDiasLabSemestre =
                                    GetDiasPendientesVacaciones(info, FechaHasta, FechaHasta);

                        }

                        retorno = cantDiasLabSemestre;
                    }
                    else if (nombre == DiasVacacionesPendientes.Nombre)
                    {
                        decimal cantDiasLabSemestre = 0;
                        // Same fallback to today's date when there is no period.
                        DateTime FechaHasta = DateTime.Now.Date;
                        if (info.periodonomiDTO != null)
                        {
                            FechaHasta = info.periodonomiDTO.fechafin;
                        }

                        // Manual hours, when present, are returned as they stand as the
                        // pending-days value, without conversion.
                        if (info.HorasManual != null)
                        {
                            cantDiasLabSemestre = info.HorasManual.Value;
                        }
                        else
                        {
                            // Unlike DiasLaboradosParaVacaciones, the contract end does not cap
                            // the date here.
                            cantDiasLabSemestre =
                                GetDiasPendientesVacaciones(info, FechaHasta, FechaHasta);

                        }

                        retorno = cantDiasLabSemestre;
                    }


                    else if (nombre == DiasLaboradosSemestre.Nombre)
                    {
                        // The semester comes from the period start, while the date windows below
                        // are built from the period end.
                        DateTime FechaHasta = info.periodonomiDTO.fechainicio.Date;
                        if (FechaHasta.Month <= 6)
                        {
                            // Counts prima days already paid in the first semester of the
                            // period-end year, excluding the current document. The rest of
                            // diasprima1 is returned, floored at 0.
                            decimal diasCesantias = info.ItnomiPrestacionesDTO.Where(r =>
                            r.contratoID == info.ContratoDTO.id &&
                            r.fecha.Value >= info.periodonomiDTO.fechafin.Date.FechaConMesEneroPrimerDia()
                            && r.fecha.Value <= info.periodonomiDTO.fechafin.Date.FechaConMesJunioUltimoDia()
                            && r.clasecn == ClaseConceptoNomina.PrimaLiquidada.Codigo
                                && info.DocumentoNomina.id != r.documentID
                            ).Sum(r => r.dias ?? 0);



                            // Example: diasprima1 of 180 with 60 days already paid gives 120. With
                            // 200 days paid the floor gives 0.
                            decimal diasPendientes = (info.ContratoDTO.InfoAjusteFinal.diasprima1 ?? 0) - diasCesantias;
                            retorno = diasPendientes < 0 ? 0 : diasPendientes;
                        }
                        else
                        {

                            // Second-semester counterpart: July to year end, subtracted from
                            // diasprima2, floored at 0.
                            decimal diasCesantias = info.ItnomiPrestacionesDTO.Where(r =>
                            r.contratoID == info.ContratoDTO.id &&
                            r.fecha.Value >= info.periodonomiDTO.fechafin.Date.FechaConMesJulioPrimerDia()
                            && r.fecha.Value <= info.periodonomiDTO.fechafin.Date.FechaUltimoDiaDelAño()
                                && r.clasecn == ClaseConceptoNomina.PrimaLiquidada.Codigo
                                && info.DocumentoNomina.id != r.documentID
                            ).Sum(r => r.dias ?? 0);

                            // Example: diasprima2 of 90 with nothing paid in the second semester
                            // gives 90.
                            decimal diasPendientes = (info.ContratoDTO.InfoAjusteFinal.diasprima2 ?? 0) - diasCesantias;
                            retorno = diasPendientes < 0 ? 0 : diasPendientes;
                        }
                    }

                    else if (nombre == DiasLaboradosAno.Nombre)
                    {
                        // Cesantías days from the adjusted-final info, with null as 0.
                        retorno = info.ContratoDTO.InfoAjusteFinal.diascesantias ?? 0;

                    }
                    else if (nombre == ComisionesMensualesLiquidadas.Nombre)
                    {
                        // Commissions already liquidated in the month's earlier items for this
                        // contract. A null list gives 0.
                        if (info.ItnomiMesContratoSinDocActualDTO != null)
                        {
                            retorno = info.ItnomiMesContratoSinDocActualDTO.Where(t =>
                               t.clasecn == ClaseConceptoNomina.Comisiones.Codigo &&
                               t.contratoID == info.ContratoDTO.id)
                               .Sum(t => (t.valor == null) ? 0 : t.valor.Value);

                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == ComisionesPorPagar.Nombre)
                    {
                        // The employee's third-party id links document items and commission
                        // results across contracts.
                        var terID = info.ContratoDTO.TerceroID;

                        // Novelties are matched by the periodonomiID key and by contract.
                        var totalComisVigConceptoNov = info.ConceptonovTodoDTO
                            .Where(it => it.conceptonov.periodonomiID == info.periodonomiDTO.periodonomi.id
                                && it.conceptonov.contratoID == info.ContratoDTO.id
                                && it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.Comisiones.Codigo).Sum(t => t.conceptonov.valor);
                        // Commission sources are tried in order. First come the novelties for this
                        // period and contract. If they total 0, the commission results for the
                        // employee's third party (or where it is the parent) are used. Then come
                        // the current document's commission items. Only a non-zero total from an
                        // earlier source stops the search.
                        if (totalComisVigConceptoNov == 0)
                        {
                            if (info.ItnomidocActual != null)
                            {
                                // Document items are matched by the contract's third party, not by
                                // contract id. Commission items of another contract of the same
                                // employee in the document are therefore included.
                                var itnomiComisAct = info.ItnomidocActual.Where(i => i.conceptonomina != null && i.conceptonomina.clase == ClaseConceptoNomina.Comisiones.Codigo && i.contrato != null &&
                                                                                i.contrato.terceroID == terID).Select(i => new { i.conceptoID, i.valor }).ToList();
                                // With no commission item in the document, the result is 0 even
                                // when commission results exist for the employee.
                                if (itnomiComisAct.Any())
                                {
                                    var TotalComisiones = 0.0m;

                                    // Includes results where the employee is the parent third
                                    // party.
                                    TotalComisiones = info.resulcomiDTO.Where(comi => comi.resulcomi.terceroID == terID || comi.idpadre == terID).Sum(comi => comi.resulcomi.vrcomision);


                                    // Commission results are not filtered by date on this path,
                                    // and a positive total wins over the document's own items.
                                    if (TotalComisiones > 0)
                                    {
                                        retorno = TotalComisiones;
                                    }
                                    else
                                    {
                                        // The individual e-payroll document type ignores negative
                                        // commission items. Other types sum them signed and return
                                        // 0 when the total is not positive.
                                        if (info.DocumentoNomina.tipodoc != null && info.DocumentoNomina.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo)
                                        {
                                            // Example: items of 300,000 and -50,000 give 300,000
                                            // here, and 250,000 on the other path.
                                            TotalComisiones = itnomiComisAct.Select(comi => comi).Sum(comi => comi.valor > 0 ? comi.valor : 0);
                                            retorno = TotalComisiones;
                                        }
                                        else
                                        {
                                            // A signed total that is not positive gives 0.
                                            TotalComisiones = itnomiComisAct.Select(comi => comi).Sum(comi => comi.valor);
                                            if (TotalComisiones > 0)
                                            {
                                                retorno = TotalComisiones;
                                            }
                                            else
                                            {
                                                retorno = 0;
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    retorno = 0;
                                }

                            }
                            else
                            {
                                retorno = 0;
                            }

                        }
                        else
                        {
                            // A non-zero novelty total is returned as it is, including a negative
                            // one.
                            retorno = totalComisVigConceptoNov;
                        }
                    }

                    else if (nombre == VrComisiones.Nombre)
                    {
                        // The previous month rolls over the year: a period starting in January
                        // takes December of the previous year.
                        var unMesAnterior = info.periodonomiDTO.fechainicio.Month != 1
                                        ? info.periodonomiDTO.fechainicio.Year
                                        : info.periodonomiDTO.fechainicio.Year - 1;

                        // Example: a period starting 15 March gives month 2 of the same year, so
                        // the previous month begins 1 February. A January start gives month 12 of
                        // the year before.
                        var mesMesAnterior = info.periodonomiDTO.fechainicio.Month != 1
                                            ? info.periodonomiDTO.fechainicio.Month - 1
                                            : 12;
                        //Fecha Inicio Mes Anterior

                        var MesAnterior = new DateTime(unMesAnterior, mesMesAnterior, 1);
                        //Fecha Fin Mes Anterior

                        var MesAnteriorFin = MesAnterior.FechaUltimoDia();

                        //Primer dia Mes Actual del periodo
                        var unMesActual = info.periodonomiDTO.fechainicio.Year;
                        var mesMesActual = info.periodonomiDTO.fechainicio.Month;

                        // MesActual is the first day of the period start's month. MesActualFin is
                        // the month end that FechaUltimoDia computes from it.
                        var MesActual = new DateTime(unMesActual, mesMesActual, 1);
                        //Fecha Fin Mes Actual del periodo

                        var MesActualFin = MesActual.FechaUltimoDia();


                        // Document items and results are matched by the contract's third party,
                        // and novelties by contract id.
                        var terID = info.ContratoDTO.TerceroID;
                        var TotalComisiones = 0.0m;
                        // This branch needs ItnomidocActual to be set, since it is read without a
                        // null test.
                        if ((info.DocumentoNomina.tipodoc != null) && (info.DocumentoNomina.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionR.Codigo))
                        {
                            TotalComisiones = info
                           .ItnomidocActual.Where(t => t.conceptonomina != null && t.conceptonomina.clase == ClaseConceptoNomina.Comisiones.Codigo && t.contrato != null &&
                                                                            t.contrato.terceroID == terID).Sum(t => t.valor > 0 ? t.valor : 0);
                        }
                        else
                        {
                            TotalComisiones = info
                           .ItnomidocActual.Where(t => t.conceptonomina != null && t.conceptonomina.clase == ClaseConceptoNomina.Comisiones.Codigo && t.contrato != null &&
                                                                            t.contrato.terceroID == terID).Sum(t => t.valor);
                        }

                        // A positive document total wins outright.
                        if (TotalComisiones > 0)
                        {
                            retorno = TotalComisiones;
                        }
                        else
                        {
                            // Novelties already linked to an item earlier in the month are
                            // excluded, so a commission is not counted twice across the month's
                            // documents.
                            TotalComisiones = info.ConceptonovTodoDTO.Where(it => it.conceptonov.periodonomiID == info.periodonomiDTO.periodonomi.id
                                && it.conceptonov.contratoID == info.ContratoDTO.id
                                && it.conceptonov.conceptonomina.clase == ClaseConceptoNomina.Comisiones.Codigo
                                && !info.ItnomiMesContratoSinDocActualDTO.Select(r => r.novedadID).Contains(it.conceptonov.id)).Sum(t => t.conceptonov.valor);
                            // Only a positive novelty total is returned. A total of 0 or below
                            // falls through to the commission results.
                            if (TotalComisiones > 0)
                            {
                                retorno = TotalComisiones;
                            }
                            else
                            {
                                // With CancelarComisionElMismoMes on, only results whose start is
                                // exactly the first day of the period's month count. Otherwise
                                // results fully inside the previous month count.
                                if (info.PayRollSettings.CancelarComisionElMismoMes.Value)
                                {
                                    // fechaini is compared with MesActual by exact DateTime
                                    // equality, so a result whose start carries a time of day does
                                    // not match.
                                    TotalComisiones = info.resulcomiDTO
                                .Where(comi => comi.resulcomi.fechaini == MesActual && comi.resulcomi.fechafin <= MesActualFin && (comi.resulcomi.terceroID == terID || comi.idpadre == terID)).Sum(comi => comi.resulcomi.vrcomision);
                                }

                                else
                                {
                                    // Results must start on or after the first day of the previous
                                    // month and end by its computed last day.
                                    TotalComisiones = info.resulcomiDTO
                               .Where(comi => comi.resulcomi.fechaini >= MesAnterior && comi.resulcomi.fechafin <= MesAnteriorFin && (comi.resulcomi.terceroID == terID || comi.idpadre == terID)).Sum(comi => comi.resulcomi.vrcomision);
                                }


                                // A result total that is not positive gives 0.
                                if (TotalComisiones > 0)
                                {
                                    retorno = TotalComisiones;
                                }
                                else
                                {
                                    retorno = 0;
                                }
                            }

                        }
                    }

                    else if (nombre == BonificacionesPorPagar.Nombre)
                    {
                        // The third party is used only for the presence test below.
                        var terID = info.ContratoDTO.TerceroID;

                        // Requires a bonus item for the employee's third party before summing by
                        // contract id. Without one the result is 0.
                        if (info.ItnomidocActual.Where(i => i.conceptonomina != null
                                && i.conceptonomina.clase == ClaseConceptoNomina.BonificacionesSalariales.Codigo && i.contrato != null &&
                                                                             i.contrato.terceroID == terID).Select(i => i.conceptoID).ToList().Any())
                        {
                            // Values are summed with their sign, so offsetting bonus items can
                            // give 0 or a negative total.
                            var totalComisVigConceptoNov = info.ItnomidocActual.Where(comi => comi.conceptonomina != null && comi.conceptonomina.clase == ClaseConceptoNomina.BonificacionesSalariales.Codigo && comi.contratoID == info.ContratoDTO.id).Sum(comi => comi.valor);

                            retorno = totalComisVigConceptoNov;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }

                    else if (nombre == AplicarRedondeosEspeciales.Nombre)
                    {
                        // 1 when general rounding of payroll concepts is enabled, otherwise 0.
                        retorno = info.PayRollSettings.AplicarRedondeoGeneralEnConceptosDeNomina.Value ? 1.0m : 0;
                    }
                    else if (nombre == SubTipoDocumento.Nombre)
                    {
                        // Without a document the code is 3, the same code a vacations document
                        // gets.
                        if (info.DocumentoNomina != null)
                        {
                            string subtipodoc = info.DocumentoNomina.tipodoc.subtipodoc;

                            // Maps the document subtype to 0 for periodic, 1 for final, 2 for
                            // primas, 3 for vacations and 4 for consolidation. Unknown subtypes
                            // give 0. Without a document the result is 3.
                            if (subtipodoc == SubTiposNomina.LiquidacionPeriodica.Codigo)
                            {
                                retorno = 0;
                            }
                            else if (subtipodoc == SubTiposNomina.LiquidacionFinal.Codigo)
                            {
                                retorno = 1;
                            }
                            else if (subtipodoc == SubTiposNomina.LiquidacionPrimas.Codigo)
                            {
                                retorno = 2;
                            }
                            else if (subtipodoc == SubTiposNomina.LiquidacionVacaciones.Codigo)
                            {
                                retorno = 3;
                            }
                            else if (subtipodoc == SubTiposNomina.ConsolidarPrestaciones.Codigo)
                            {
                                retorno = 4;
                            }
                            else
                            {
                                // Subtypes outside the five listed map to 0, the same code as
                                // periodic liquidation.
                                retorno = 0;
                            }
                        }
                        else
                        {
                            retorno = 3;
                        }

                    }
                    else if (nombre == AuxilioTransporteBase.Nombre)
                    {
                        // The aid amount stored on the contract, or 0.
                        retorno = info.ContratoDTO.auxtransAplica ?? 0;
                    }
                    else if (nombre == AuxilioTransporteBasePrestaciones.Nombre)
                    {
                        // Aid for prestaciones starts from the item's basic salary and its worked
                        // hours.
                        decimal baseLiq = info.Itnomi.salariobasico;
                        // Worked hours come from HorasLaboradas with the period dates, including
                        // any manual override.
                        decimal horasLab = FuncionNomi.HorasLaboradas.GetValor(info, FechaLiqDesde, FechaLiqHasta);
                        // When SMLV is 0, a positive salary fails the 2*SMLV test and gets no aid.
                        // The base branches above skip the test in that case instead.
                        decimal valorAux = 0;
                        // The contract's month hours divide the aid, so 0 hours make the division
                        // below throw whenever the salary is within the limit.
                        decimal horas = info.ContratoDTO.HorasMesLaboral;

                        // The aid is prorated by worked hours over the month's hours. Example: an
                        // aid of 162,000 with 120 of 240 hours gives 81,000. A salary above 2*SMLV
                        // gives no aid.
                        valorAux = baseLiq <= info.SMLV * 2 ? (GetValor("AuxilioTransporteBase", info, FechaLiqDesde, FechaLiqHasta) / horas) * horasLab : 0;
                        // With LiqATCompletoPrimas on, prima and cesantía concepts take the
                        // prorated aid as computed, without the adjustments below.
                        if (
                                info.PayRollSettings.LiqATCompletoPrimas.Value
                                && info.ConceptonominaDTO.clase == ClaseConceptoNomina.PrimaLiquidada.Codigo
                            )
                        {
                            // With LiqATCompletoPrimas on, prima skips the full-aid substitution,
                            // the end-of-contract proration and the vacation exclusion.
                            retorno = valorAux;
                        }
                        else if (
                            info.PayRollSettings.LiqATCompletoPrimas.Value
                            && info.ConceptonominaDTO.clase == ClaseConceptoNomina.CesantiasLiquidadas.Codigo
                            )
                        {
                            retorno = valorAux;
                        }
                        else
                        {
                            // Incapacity is detected with info.ClasesIncapacidad, not with the
                            // repository incapacity list used in other branches.
                            bool tieneIncapacidad = info.ItnomiContrato.Where(r => info.ClasesIncapacidad.Contains(r.conceptonomina.clase)).Any();
                            bool ValacacionesPendientes = info.ItnomiContrato.Where(r => r.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo || r.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo || r.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo).Any();
                            // When the setting is on and the contract has an incapacity or a
                            // vacation item, the full aid replaces the prorated one, still subject
                            // to the 2*SMLV limit.
                            if (info.PayRollSettings.AuxFullSegSocialPorIncapacidades.Value && (tieneIncapacidad | ValacacionesPendientes))
                            {
                                // The full aid replaces the prorated one here. The end-of-contract
                                // proration below can still reduce it.
                                valorAux = baseLiq <= info.SMLV * 2 ? GetValor("AuxilioTransporteBase", info, FechaLiqDesde, FechaLiqHasta) : decimal.Zero;
                            }

                            DateTime fechaIniContrato = info.ContratoDTO.fechaini;
                            DateTime fechaFinContrato = info.ContratoDTO.fechafin;
                            DateTime fechaFinPeriodo = info.periodonomiDTO.fechafin;
                            decimal? vlrMostrarA = valorAux;

                            vlrMostrarA = valorAux;
                            // A contract that ends inside the period has the aid prorated again by
                            // worked hours.
                            if ((fechaFinContrato > fechaIniContrato) && (fechaFinContrato < fechaFinPeriodo))
                            {
                                // Example: a full aid of 162,000 with 120 of 240 hours worked
                                // becomes 81,000 when the contract ends inside the period.
                                vlrMostrarA = (valorAux / info.ContratoDTO.HorasMesLaboral) * horasLab;
                            }


                            // Vacation-class items never carry transport aid.
                            if (info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadas.Codigo
                                || info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasFactorPrestacional.Codigo
                                || info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.VacacionesCausadas.Codigo
                                || info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo
                                )
                            {
                                // The test uses the current item's own class, so a non-vacation
                                // item of the same contract keeps its aid.
                                vlrMostrarA = 0;
                            }

                            // vlrMostrarA is never null at this point, because every assignment
                            // above comes from a decimal value.
                            retorno = vlrMostrarA.Value;
                        }
                    }
                    else if (nombre == BeneficioNoSalarial.Nombre)
                    {
                        var FechaIniPeriodo = info.periodonomiDTO.fechainicio;
                        var FechaFinPeriodo = info.periodonomiDTO.fechafin;

                        // Takes the first salary-history row that covers the whole period. A row
                        // that covers only part of it does not qualify, and the result is then 0.
                        var histosalass = info.HistosalarioDTO.Where(r => r.fechadesde <= FechaIniPeriodo && r.fechahasta >= FechaFinPeriodo).FirstOrDefault();

                        if (histosalass != null)
                        {
                            // Only the first row covering the whole period is read.
                            retorno = histosalass.histosalario.beneficionosalarial;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }

                    else if (nombre == ValorEsteConcepto.Nombre)
                    {
                        decimal valorconcepto = 0;
                        // Returns the item's valor as it stands, so the result depends on whether
                        // the item has been valued yet.
                        valorconcepto = info.Itnomi.valor;
                        retorno = valorconcepto;
                    }
                    else if (nombre == HayIngresoORetiro.Nombre)
                    {
                        // Example: a period from 1 to 30 June with a contract starting 10 June
                        // gives 1. A contract covering the whole period gives 0.
                        DateTime FechaIniPeriodo = info.periodonomiDTO.fechainicio;
                        DateTime FechaFinPeriodo = info.periodonomiDTO.fechafin;
                        DateTime fechaINiContrato = info.ContratoDTO.fechaini;
                        DateTime fechaFinContrato = info.ContratoDTO.fechafin;
                        // Returns 1 when the contract starts after the period start or ends before
                        // the period end, meaning entry or retirement falls inside the period.
                        retorno = (FechaIniPeriodo < fechaINiContrato) || (FechaFinPeriodo > fechaFinContrato) ? 1 : 0;
                    }

                    else if (nombre == DiasHabilesVacacionesDisfrutadasUltimoAno.Nombre)
                    {
                        DateTime fechahasta = info.periodonomiDTO.fechafin;
                        // The year comes from the period end, not from today's date.
                        DateTime fechaIni = new DateTime(fechahasta.Year, 1, 1);
                        // Counts from 1 January of the period-end year. The same date is passed
                        // for both date arguments.
                        decimal _HorasVacacionesDisfrutadasPorAño = GetDiasVacacionesDescontablesDisfrutadas(info, fechaIni, fechaIni);
                        // Returned as computed by GetDiasVacacionesDescontablesDisfrutadas,
                        // without rounding.
                        retorno = _HorasVacacionesDisfrutadasPorAño;
                    }

                    else if (nombre == CesantiasConsolidadasAnosAnteriores.Nombre)
                    {
                        // A null result from fnCesantiasConsolidadasAnosAnteriores becomes 0.
                        retorno = fnCesantiasConsolidadasAnosAnteriores(info).GetValueOrDefault();
                    }

                    else if (nombre == InteresesCesantiasConsolidadasAnosAnteriores.Nombre)
                    {
                        // The interest counterpart, returned as the helper gives it.
                        retorno = fnInteresesCesantiasConsolidadasAnosAnteriores(info);
                    }

                    else if (nombre == SoloTiempo.Nombre)
                    {
                        // The item's solotiempo flag is returned as 1 or 0 so formulas can test it
                        // numerically.
                        if (info.Itnomi.solotiempo)
                        {
                            retorno = 1;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }

                    else if (nombre == EsSalarioVariable.Nombre)
                    {
                        // Tipoliquidacion is compared as text with the numeric code of Variable.
                        if (info.ContratoDTO.Tipoliquidacion == ((int)ERP.Constants.TipoLiquidacion.Variable).ToString())
                        {
                            // The text must match the enum code exactly. Text with spaces or
                            // leading zeros does not match here, although Convert.ToInt32 in the
                            // base switches reads it as the same code.
                            retorno = 1;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasNovedades.Nombre)
                    {
                        // Items without hours are skipped by the sum. An empty result gives 0.
                        decimal HorasNovedades = info.ItnomidocActual.Where(t => t.esnovedad && t.contratoID == info.ContratoDTO.id).Sum(t => t.horas) ?? 0;
                        // Only current-document items flagged as novelties count, and only for
                        // this contract.
                        retorno = HorasNovedades;
                    }

                    else if (nombre == HorasIncapacidades.Nombre)
                    {
                        // The incapacity set includes maternity/paternity leave and both
                        // extensions, and leaves out the company-benefit subclass only for general
                        // company incapacity.
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                         r.contratoID == info.ContratoDTO.id &&
                         (r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa.Codigo && r.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo ||
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo ||
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEPS.Codigo ||
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP.Codigo ||
                         r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalEmpresa.Codigo ||
                         r.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo ||
                         r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEmpresa.Codigo ||
                         r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEPS.Codigo)
                        ).ToList();

                        if (horas != null)
                        {
                            // Example: 16 hours of general incapacity plus 24 of maternity leave
                            // give 40.
                            retorno = horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault());
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncapacidades.Nombre)
                    {
                        List<itnomi> horas = info.ItnomidocActual.Where(r =>
                        r.contratoID == info.ContratoDTO.id &&
                        (r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa.Codigo && r.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo ||
                        r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo ||
                        r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEPS.Codigo ||
                        r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP.Codigo ||
                        r.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalEmpresa.Codigo ||
                        r.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo ||
                        r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEmpresa.Codigo ||
                        r.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEPS.Codigo)
                        ).ToList();

                        // Rounding applies to the total hours, so 40 hours over an 8-hour shift
                        // give 5 days.
                        if (horas != null)
                        {
                            // Rounded days use banker's rounding, as elsewhere in this method.
                            retorno = Math.Round((horas.Select(r => r).Sum(r => r.horas.GetValueOrDefault()) / info.ContratoDTO.HorasTurnoLaboral), 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == HorasIncapacidad.Nombre)
                    {
                        if (
                            (info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa.Codigo && info.Itnomi.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo) ||
                            (info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo ||
                            info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEPS.Codigo ||
                            info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP.Codigo ||
                            info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalEmpresa.Codigo ||
                            info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo ||
                            info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEmpresa.Codigo ||
                            info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEPS.Codigo)
                        )
                        {
                            // Only the current item's own hours are returned, and only for the
                            // incapacity set listed above. Missing hours give 0.
                            retorno = info.Itnomi.horas.GetValueOrDefault();
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasIncapacidad.Nombre)
                    {
                        if (
                                (info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEmpresa.Codigo && info.Itnomi.conceptonomina.subclase != SubClaseConceptoNomina.IncapacidadEnfermedadEmpresaBeneficio.Codigo) ||
                                (info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneral.Codigo ||
                                info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadGeneralEPS.Codigo ||
                                info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalARP.Codigo ||
                                info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.IncapacidadEnfermedadProfesionalEmpresa.Codigo ||
                                info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.LicenciaMaternidadPaternidad.Codigo ||
                                info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEmpresa.Codigo ||
                                info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.ProrrogaIncapacidadEnfermedadGeneralEPS.Codigo)
                        )
                        {
                            // Works on the current item alone. A class outside the incapacity set
                            // gives 0.
                            retorno = Math.Round(info.Itnomi.horas.GetValueOrDefault() / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }

                    else if (nombre == HorasNovedad.Nombre)
                    {
                        if (info.Itnomi.esnovedad)
                        {
                            // A novelty item returns its own hours. Missing hours give 0.
                            retorno = info.Itnomi.horas.GetValueOrDefault();
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasNovedad.Nombre)
                    {
                        if (info.Itnomi.esnovedad)
                        {
                            // Example: 12 hours over an 8-hour shift is 1.5, which rounds to 2.
                            retorno = Math.Round(info.Itnomi.horas.GetValueOrDefault() / info.ContratoDTO.HorasTurnoLaboral, 0);
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == DiasConcepto.Nombre)
                    {
                        // Rounded to whole days with the contract shift hours as divisor.
                        retorno = Math.Round(info.Itnomi.horas.GetValueOrDefault() / info.ContratoDTO.HorasTurnoLaboral, 0);
                    }
                    else if (nombre == HorasConcepto.Nombre)
                    {
                        // Hours of the current item, with 0 when missing.
                        retorno = info.Itnomi.horas.GetValueOrDefault();

                    }
                    else if (nombre == EsNovedad.Nombre)
                    {
                        // Flags like this one are returned as 1 or 0 so formulas can test them
                        // numerically.
                        if (info.Itnomi.esnovedad)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }
                    else if (nombre == CotizarDiasDeIncapacidadConEl100DelSalario.Nombre)
                    {
                        // Settings flags from here on follow the same 1 or 0 pattern.
                        if (info.PayRollSettings.CotizarDiasDeIncapacidadConEl100DelSalario.Value)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }
                    else if (nombre == RealizarAportesParafiscalesEnDiasDeIncapacidad.Nombre)
                    {
                        if (info.PayRollSettings.RealizarAportesParafiscalesEnDiasDeIncapacidad.Value)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }
                    else if (nombre == LiquidarATarifaPlenaPensionXLicenciaNoRemunerada.Nombre)
                    {
                        if (info.PayRollSettings.LiquidarATarifaPlenaPensionXLicenciaNoRemunerada.Value)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }
                    else if (nombre == LiquidarPensionEnLicenciasNoRemuneradas.Nombre)
                    {
                        if (info.PayRollSettings.LiquidarPensionEnLicenciasNoRemuneradas.Value)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }
                    else if (nombre == EsConceptoDependienteDeOtro.Nombre)
                    {
                        // Gives 1 for any item with a parent, whatever the parent's class.
                        if (info.Itnomi.itnomipadre != null)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }

                    else if (nombre == EsConceptoVacacionesPagasEnDinero.Nombre)
                    {
                        // Tests the current item's own class.
                        if (info.Itnomi.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }

                    else if (nombre == EsConceptoDependienteDeVacacionesPagasEnDinero.Nombre)
                    {
                        // 1 only when the parent item is a cash-vacation item.
                        if (info.Itnomi.itnomipadre != null && info.Itnomi.itnomipadre.conceptonomina.clase == ClaseConceptoNomina.VacacionesLiquidadasPagadasEnDinero.Codigo)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }

                    }


                    else if (nombre == HorasTurnoLaboral.Nombre)
                    {
                        // Contract shift hours, returned as stored. Many day conversions above
                        // divide by this figure.
                        retorno = info.ContratoDTO.HorasTurnoLaboral;
                    }
                    else if (nombre == HorasMesLaboral.Nombre)
                    {
                        retorno = info.ContratoDTO.HorasMesLaboral;
                    }
                    else if (nombre == DiasMesLaboral.Nombre)
                    {
                        // Working days per month as stored on the contract.
                        retorno = info.ContratoDTO.DiasMesLaboral;
                    }
                    else if (nombre == HorasTurnoLaboralAPagar.Nombre)
                    {
                        // Payable shift hours as stored on the contract.
                        retorno = info.ContratoDTO.HorasTurnoLaboralAPagar;
                    }
                    else if (nombre == DiasVacacionesReconocidosPorCadaPeriodoLaborado.Nombre)
                    {

                        // A contract with 0 vacation days is rejected with a message to fill the
                        // field, rather than returning 0.
                        if (info.ContratoDTO.Diasvaca != 0)
                        {
                            // The contract's vacation day count is cast to decimal as it is.
                            retorno = (decimal)info.ContratoDTO.Diasvaca;
                        }
                        else
                        {
                            throw new ApplicationException("El empleado: " + info.ContratoDTO.nomempleado + " debe tener lleno el campo en el contrato de dias de vacaciones");
                        }
                    }
                    else if (nombre == PeriodoEnDiasNecesarioParaAdquirirNuevasVacaciones.Nombre)
                    {
                        // Same rule for the days of service needed to earn new vacations.
                        if (info.ContratoDTO.Diasparavaca != 0)
                        {
                            // The days of service needed are cast to decimal in the same way.
                            retorno = (decimal)info.ContratoDTO.Diasparavaca;
                        }
                        else
                        {
                            throw new ApplicationException("El empleado: " + info.ContratoDTO.nomempleado + " debe tener lleno el campo en el contrato de dias para vacaciones");
                        }
                    }
                    else if (nombre == ExisteOtroConceptoIgualDependienteDeUnaNovedadEnLiqActual.Nombre)
                    {
                        // The current item's concept id is compared with the concept ids of the
                        // contract's dependent items.
                        var idconcepo = info.Itnomi.conceptoID;

                        // 1 when the contract's items already include a dependent item with this
                        // concept.
                        if (info.ItnomiContrato.Where(t => t.itnomipadre != null && t.conceptoID == idconcepo).Any())
                        {
                            retorno = 1;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == EsteConceptoTambienExisteComoDependienteEnElSistemaPeroNoFueAgregadoAEstaLiquidacion.Nombre)
                    {
                        var idconcepo = info.Itnomi.conceptoID;

                        // 1 when some concept lists this one as a dependent but no dependent copy
                        // was added to this liquidation.
                        bool bandDepenSIS = info.conceptosnomiTodoResult.Where(r => r.ConceptosDependientes != null && r.ConceptosDependientes.Any(t => t.codigo == info.Itnomi.conceptoID)).Any();
                        // The same test as
                        // ExisteOtroConceptoIgualDependienteDeUnaNovedadEnLiqActual: a dependent
                        // item with this concept.
                        bool bandDepenAgregados = info.ItnomiContrato.Where(t => t.itnomipadre != null && t.conceptoID == idconcepo).Any();

                        // Example: a concept listed as a dependent elsewhere but with no dependent
                        // copy gives 1. Once such a copy is added, it gives 0.
                        if (bandDepenSIS && !bandDepenAgregados)
                        {
                            retorno = 1;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == TomarElMayorValorEntrePromedioYBasicoDelContrato.Nombre)
                    {
                        // Setting flag returned as 1 or 0.
                        if (info.PayRollSettings.TomarElMayorValorEntrePromedioYBasicoDelContrato.Value)
                        {
                            retorno = 1;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == SueldoPorcenPasantesEtapaLectiva.Nombre)
                    {
                        // Returned as the raw percentage, such as 50, whereas Salario divides it
                        // by 100 first.
                        retorno = info.PayRollSettings.SueldoPorcenPasantesEtapaLectiva.Value;
                    }
                    else if (nombre == SueldoPorcenPasantesEtapaProductiva.Nombre)
                    {
                        retorno = info.PayRollSettings.SueldoPorcenPasantesEtapaProductiva.Value;
                    }
                    else if (nombre == Cada.Nombre)
                    {
                        // The item's cada value is returned as it stands.
                        retorno = info.Itnomi.cada;
                    }

                    else if (nombre == ValorAcmululadoIncapacidadesMes.Nombre)
                    {
                        // The month's earlier incapacity items, chosen by the repository's
                        // incapacity classes. Null values count as 0.
                        retorno = info.ItnomiMesContratoSinDocActualDTO
                            .Where(t => info.UoW.ConceptoNominaRepo.ConceptosIncapacidades.Contains(t.clasecn)).ToList()
                            .Sum(t => t.valor == null ? 0 : t.valor.Value);

                    }

                    else if (nombre == SalarioBasicoMasAuxilioTransporteAplica.Nombre)
                    {
                        // Example: a salary of 1,000,000 with SMLV 1,300,000 and an aid of 162,000
                        // gives 1,162,000. A salary of 3,000,000 stays 3,000,000.
                        decimal baseLiq = info.Itnomi.salariobasico;
                        decimal valorAux = 0;
                        if (info.SMLV != 0)
                        {
                            // With SMLV 0 this stays 0 rather than the basic salary.
                            valorAux = baseLiq <= info.SMLV * 2 ? baseLiq + GetValor("AuxilioTransporteBase", info, FechaLiqDesde, FechaLiqHasta) : baseLiq;
                        }
                        retorno = valorAux;
                    }

                    else if (nombre == ValorIndemnizacionContratoTerminoIndefinido.Nombre)
                    {
                        // These day counts come from the settings and split by first or later year
                        // and by the 10*SMLV band. The .Value reads throw when a setting is unset.
                        decimal DiasPrimerAñoMenor10SMLV = info.PayRollSettings.IndDiasPrimerAñoMenor10SMLV.Value;
                        decimal DiasPrimerAñoMayorIgual10SMLV = info.PayRollSettings.IndDiasPrimerAñoMayorIgual10SMLV.Value;
                        decimal DiasDespuesPrimerAñoMenor10SMLV = info.PayRollSettings.IndDiasDespuesPrimerAñoMenor10SMLV.Value;
                        decimal DiasDespuesPrimerAñoMayorIgual10SMLV = info.PayRollSettings.IndDiasDespuesPrimerAñoMayorIgual10SMLV.Value;

                        DateTime FechaInicio = info.ContratoDTO.fechaini;
                        // FechaFin is read so that an unset Ffinindemnizacion throws, but the
                        // count below uses the document date.
                        DateTime FechaFin = info.ContratoDTO.Ffinindemnizacion.Value;
                        // The retirement date used for the count is the document date.
                        DateTime FechaRetiro = info.DocumentoNomina.fecha;


                        // The service days run from contract start to the document date on a
                        // 360-day calendar, and the +1 counts both ends. The salary band compares
                        // the basic salary with 10 times SMLV using a strict "<". A salary equal
                        // to 10*SMLV therefore uses the "MayorIgual" day counts.
                        decimal diasIndemnizacionAReconocer = ERP.Core.Utils.FuncionesComunes.Getdias360(FechaInicio, FechaRetiro) + 1;
                        decimal salarioBasico = info.Itnomi.salariobasico;
                        decimal SMLV = info.SMLV;
                        // cantAños only tells the first pass apart from the later ones.
                        int cantAños = 0;

                        decimal retorno3 = 0;
                        // Each pass uses up 360 days of service. The first pass adds the
                        // first-year days. Each later pass adds a full later-year block when the
                        // remainder after subtracting is not negative. Otherwise it adds a prorated
                        // block. Example: 540 days of service, with 30 first-year and 20
                        // later-year days configured. Pass 1 leaves 180 and yields 30. Pass 2
                        // leaves -180, so diasentero = 180 and it adds 20*180/360 = 10, for 40
                        // days in total. At exactly 360 days the loop stops after pass 1. At 720
                        // days the second pass hits 0 and adds a full 20.
                        while (diasIndemnizacionAReconocer > 0)
                        {
                            cantAños++;
                            // Each pass uses up 360 days of service, so the loop ends once the
                            // remainder is 0 or negative.
                            diasIndemnizacionAReconocer = diasIndemnizacionAReconocer - 360;

                            if (cantAños == 1)
                            {
                                // Example: with SMLV 1,300,000, a salary of 12,000,000 is below
                                // 13,000,000 and takes the "Menor" first-year days.
                                retorno3 = salarioBasico < (SMLV * 10) ? DiasPrimerAñoMenor10SMLV : DiasPrimerAñoMayorIgual10SMLV;
                            }
                            else
                            {
                                if (diasIndemnizacionAReconocer >= 0)
                                {
                                    // A full later year adds the whole later-year block.
                                    retorno3 = retorno3 + (salarioBasico < (SMLV * 10) ? DiasDespuesPrimerAñoMenor10SMLV : DiasDespuesPrimerAñoMayorIgual10SMLV);
                                }
                                else
                                {
                                    if (diasIndemnizacionAReconocer > 0)
                                    {
                                        retorno3 = retorno3 + (salarioBasico < (SMLV * 10) ? DiasDespuesPrimerAñoMenor10SMLV : DiasDespuesPrimerAñoMayorIgual10SMLV) * diasIndemnizacionAReconocer / 360;
                                    }
                                    else
                                    {
                                        // diasentero holds the days of the last partial year. A
                                        // remainder of -100 gives 260, so 20 configured days
                                        // become 20*260/360 = 14.44.
                                        decimal diasentero = 360 + diasIndemnizacionAReconocer;
                                        retorno3 = retorno3 + (salarioBasico < (SMLV * 10) ? DiasDespuesPrimerAñoMenor10SMLV : DiasDespuesPrimerAñoMayorIgual10SMLV) * diasentero / 360;
                                    }

                                }
                            }
                        }

                        // The day total is turned into money at salary/30 per day. Example: a
                        // salary of 1,500,000 gives 50,000 per day, and 40 days give 2,000,000.
                        decimal retorno3_1 = (salarioBasico / 30) * (retorno3);

                        // This branch also writes the days and the hours (days * shift hours,
                        // rounded) onto the current item. Evaluating the variable changes
                        // info.Itnomi as well as returning a value.
                        info.Itnomi.dias = retorno3;
                        // Example: 40 days over an 8-hour shift give 320 hours.
                        info.Itnomi.horas = Math.Round(((decimal)(retorno3 * info.ContratoDTO.HorasTurnoLaboral)), 0);
                        // The money value is returned. The day total remains only on
                        // info.Itnomi.dias.
                        retorno = retorno3_1;


                    }
                    else if (nombre == ValorIndemnizacionContratoTerminoFijo.Nombre)
                    {
                        // The minimum days come from the settings.
                        decimal DiasMinimos = info.PayRollSettings.FijDiasMinimosPagarPorLiquidacionContratoSinJustaCausa.Value;

                        DateTime FechaFin = info.ContratoDTO.Ffinindemnizacion.Value;


                        // The days to pay are counted from the document date to Ffinindemnizacion
                        // on a 360-day calendar, with no +1. Ffinindemnizacion.Value throws when
                        // it is unset. The configured minimum applies when fewer days remain. Like
                        // the indefinite-term case, this branch writes dias and horas onto the
                        // current item.
                        decimal diasIndemnizacionAReconocer = ERP.Core.Utils.FuncionesComunes.Getdias360(info.DocumentoNomina.fecha, FechaFin);
                        decimal salarioBasico = info.Itnomi.salariobasico;
                        decimal retorno3 = 0;
                        // Example: 10 days left with a minimum of 30 pays 30 days, which at a
                        // salary of 1,500,000 is 1,500,000.
                        if (diasIndemnizacionAReconocer < DiasMinimos)
                        {
                            retorno3 = (salarioBasico / 30) * DiasMinimos;
                            info.Itnomi.dias = DiasMinimos;
                            // Hours are rounded to whole hours after multiplying by the shift
                            // hours.
                            info.Itnomi.horas = Math.Round(((decimal)(DiasMinimos * info.ContratoDTO.HorasTurnoLaboral)), 0);
                        }
                        else
                        {
                            // Example: 90 days left at a salary of 1,500,000 pay 50,000 * 90 =
                            // 4,500,000.
                            retorno3 = (salarioBasico / 30) * diasIndemnizacionAReconocer;
                            info.Itnomi.dias = diasIndemnizacionAReconocer;
                            info.Itnomi.horas = Math.Round(((decimal)(diasIndemnizacionAReconocer * info.ContratoDTO.HorasTurnoLaboral)), 0);
                        }

                        retorno = retorno3;
                    }
                    else if (nombre == ValorIndemnizacionContrato.Nombre)
                    {
                        decimal valorIndemn = 0;
                        // Only a "sin justa causa" retirement produces an amount. A fixed-term
                        // contract goes to the fixed-term formula. Every other vinculación type
                        // goes to the indefinite-term formula.
                        if (info.ContratoDTO.Motivoretiro == MotivoRetiro.SinJustaCausa.Codigo)
                        {
                            // Only the fixed-term code selects the fixed-term formula. Every other
                            // value takes the indefinite-term path.
                            if (info.ContratoDTO.Tipovinculacion == ERP.Constants.TipoVinculacion.TerminoFijo.Codigo)
                            {
                                // The sub-variable runs through its own GetValor, so its writes to
                                // info.Itnomi.dias and horas happen as part of this evaluation.
                                valorIndemn = FuncionNomi.ValorIndemnizacionContratoTerminoFijo.GetValor(info);
                            }
                            else
                            {
                                valorIndemn = FuncionNomi.ValorIndemnizacionContratoTerminoIndefinido.GetValor(info);
                            }
                            retorno = valorIndemn;
                        }
                        else
                        {
                            // Any other retirement reason gives 0 and leaves dias and horas
                            // untouched.
                            retorno = 0;
                        }
                    }
                    else if (nombre == IBCPensionMesAnterior.Nombre)
                    {
                        decimal retornpension = 0;
                        // Adds every worker-pension base from the previous month for this
                        // contract. No rows gives 0.
                        if (info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.PensionTrabajador.Codigo).Any())
                        {
                            // The nullable Sum skips null bases, so only rows with a base add to
                            // the total.
                            retornpension = info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.PensionTrabajador.Codigo).Select(t => t.@base).Sum().Value;
                        }
                        retorno = retornpension;
                    }
                    else if (nombre == IBCSaludMesAnterior.Nombre)
                    {
                        decimal retornsalud = 0;
                        // The health counterpart, using the worker-health class.
                        if (info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.SaludTrabajador.Codigo).Any())
                        {
                            // Adds every worker-health base from the previous month for this
                            // contract.
                            retornsalud = info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.SaludTrabajador.Codigo).Select(t => t.@base).Sum().Value;
                        }
                        retorno = retornsalud;
                    }
                    else if (nombre == PorcentajeTotalPensionMesAnterior.Nombre)
                    {
                        decimal? porcenPT = 0;
                        decimal? porcenPE = 0;

                        decimal vlrtotalporcenP = 0;

                        // Only the first matching row's percentage is used, and porcen.Value
                        // throws for a row without one.
                        porcenPT = (info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.PensionTrabajador.Codigo).FirstOrDefault() == null) ?
                        0 :
                        info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.PensionTrabajador.Codigo).FirstOrDefault().porcen.Value;

                        porcenPE = (info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.PensionEmpleador.Codigo).FirstOrDefault() == null) ?
                        0 :
                        info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.PensionEmpleador.Codigo).FirstOrDefault().porcen.Value;

                        // Example: a worker share of 4 and an employer share of 12 give 16.
                        vlrtotalporcenP = (porcenPT ?? 0) + (porcenPE ?? 0);

                        retorno = vlrtotalporcenP;

                    }

                    else if (nombre == PorcentajeTotalSaludMesAnterior.Nombre)
                    {

                        decimal porcenST = 0;
                        // Only the first matching row is read, whereas the IBC branches add every
                        // row's base.
                        porcenST =
                          (info.SSocialBasesMesAnteriorList
                          .Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.SaludTrabajador.Codigo)
                          .FirstOrDefault() == null) ? 0 : info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.SaludTrabajador.Codigo).FirstOrDefault().porcen.Value;


                        decimal porcenSE = 0;
                        porcenSE =
                            (info.SSocialBasesMesAnteriorList
                            .Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.SaludEmpleador.Codigo)
                            .FirstOrDefault() == null) ? 0 : info.SSocialBasesMesAnteriorList.Where(t => t.contratoID == info.ContratoDTO.id && t.clasecn == ClaseConceptoNomina.SaludEmpleador.Codigo).FirstOrDefault().porcen.Value;

                        // The health percentage is the worker share plus the employer share. A
                        // missing row counts as 0.
                        retorno = porcenST + porcenSE;
                    }

                    else if (nombre == DiasLaboradosDesdeMesesDadosCE.Nombre)
                    {
                        string concepto = ClaseConceptoNomina.Salario.Codigo;

                        // The window is sized by the cesantías month setting.
                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesCesantias.Value;
                        // The salary class and the cesantías accrual class define the window,
                        // which is sized by the cesantías month setting.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.CesantiasCausadas.Codigo);
                    }
                    else if (nombre == DiasIncapacidadesYLicRemDesdeMesesDadosCE.Nombre)
                    {
                        // The classes of the given subclass are joined with commas into one string
                        // for GetDiasDesdeMesesDados.
                        string concepto = string.Join(',', info.conceptosnomiTodoResult
                            .Where(t => t.SubClase == SubClaseConceptoNomina.IncapacidadEnfLicMPRem.Codigo)
                            .Select(t => t.clase).ToArray());

                        // When no concept has the subclass, an empty string is passed as the class
                        // list.
                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesCesantias.Value;
                        // Uses the same accrual class as DiasLaboradosDesdeMesesDadosCE, so the
                        // three CE variables share one window.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.CesantiasCausadas.Codigo);
                    }
                    else if (nombre == DiasLicNoRemunYSuspensionDesdeMesesDadosCE.Nombre)
                    {
                        string concepto = string.Join(',', info.conceptosnomiTodoResult
                            .Where(t => t.SubClase == SubClaseConceptoNomina.LicYSuspNoRemuneradas.Codigo)
                            .Select(t => t.clase).ToArray());

                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesCesantias.Value;
                        // Unpaid licences and suspensions are counted over the same cesantías
                        // window.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.CesantiasCausadas.Codigo);
                    }

                    else if (nombre == DiasLaboradosDesdeMesesDadosVA.Nombre)
                    {
                        string concepto = ClaseConceptoNomina.Salario.Codigo;

                        // The vacation counterparts of the CE group start here.
                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesVacaciones.Value;
                        // The vacation month setting and the vacation accrual class are used.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.VacacionesCausadas.Codigo);
                    }
                    else if (nombre == DiasIncapacidadesYLicRemDesdeMesesDadosVA.Nombre)
                    {
                        string concepto = string.Join(',', info.conceptosnomiTodoResult
                            .Where(t => t.SubClase == SubClaseConceptoNomina.IncapacidadEnfLicMPRem.Codigo)
                            .Select(t => t.clase).ToArray());

                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesVacaciones.Value;
                        // Incapacities and paid licences over the vacation window.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.VacacionesCausadas.Codigo);
                    }
                    else if (nombre == DiasLicNoRemunYSuspensionDesdeMesesDadosVA.Nombre)
                    {
                        string concepto = string.Join(',', info.conceptosnomiTodoResult
                            .Where(t => t.SubClase == SubClaseConceptoNomina.LicYSuspNoRemuneradas.Codigo)
                            .Select(t => t.clase).ToArray());

                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesVacaciones.Value;
                        // Unpaid licences and suspensions over the vacation window.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.VacacionesCausadas.Codigo);
                    }

                    else if (nombre == DiasLaboradosDesdeMesesDadosPR.Nombre)
                    {
                        string concepto = ClaseConceptoNomina.Salario.Codigo;

                        // The prima counterparts use the prima month setting.
                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesPrimas.Value;

                        // The prima month setting and the prima accrual class are used.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.PrimaCausada.Codigo);
                    }
                    else if (nombre == DiasIncapacidadesYLicRemDesdeMesesDadosPR.Nombre)
                    {
                        string concepto = string.Join(',', info.conceptosnomiTodoResult
                            .Where(t => t.SubClase == SubClaseConceptoNomina.IncapacidadEnfLicMPRem.Codigo)
                            .Select(t => t.clase).ToArray());

                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesPrimas.Value;
                        // Incapacities and paid licences over the prima window.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.PrimaCausada.Codigo);
                    }
                    else if (nombre == DiasLicNoRemunYSuspensionDesdeMesesDadosPR.Nombre)
                    {
                        string concepto = string.Join(',', info.conceptosnomiTodoResult
                            .Where(t => t.SubClase == SubClaseConceptoNomina.LicYSuspNoRemuneradas.Codigo)
                            .Select(t => t.clase).ToArray());

                        var valorMes = info.PayRollSettings.MesesParaPromediarLiquidacionesPrimas.Value;
                        // Unpaid licences and suspensions over the prima window.
                        retorno = GetDiasDesdeMesesDados(info, concepto, valorMes, ClaseConceptoNomina.PrimaCausada.Codigo);
                    }

                    else if (nombre == ModeloPromedioSalBasicoMasPromSalVariable.Nombre)
                    {
                        // Setting flag returned as 1 or 0.
                        if (info.PayRollSettings.ModPromSalarioBasicoMasPromedioSalarioVariable.Value)
                        {
                            retorno = 1.0m;
                        }
                        else
                        {
                            retorno = 0;
                        }
                    }
                    else if (nombre == SalarioBasicoContrato.Nombre)
                    {
                        // Uses the first applicable basic salary, or 0 when the contract has none.
                        retorno = info.ContratoDTO.SueldosbasicosAplican.FirstOrDefault() == null ? 0 :
                            info.ContratoDTO.SueldosbasicosAplican.FirstOrDefault().salariobasico;
                    }
                    else if (nombre == BasePadre.Nombre)
                    {
                        // A non-dependent item gives 0.
                        retorno = info.Itnomi.itnomipadre == null ? 0 : info.Itnomi.itnomipadre.valor;
                    }
                    else
                    {
                        // Names that match no branch return 0 silently.
                        retorno = 0;
                    }
                }
            }
            catch (Exception ex)
            {

                // The original exception is not kept as the inner exception. Only its message
                // survives.
                throw new ApplicationException("Variable " + nombre + "-" + ex.Message);
            }

            // The value assigned by whichever branch matched is returned as it is. Nothing after
            // the chain changes it.
            return retorno;

        }


    }
}
