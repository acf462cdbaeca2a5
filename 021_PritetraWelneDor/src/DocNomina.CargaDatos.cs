/*
 * Loads the data a payroll document needs before its values are computed, and caches each result
 * in a property of DocNomina so later calculations read memory instead of the database. Almost
 * every loader opens its own unit of work, runs one query or repository call keyed on the current
 * document (Documento, its period, its id and docrela1ID), stores the list and returns that same
 * list. ItnomiPeriodonominaSinDocActualLoad and SMLVLoad read lists filled by other loaders
 * instead of querying, so GetItnomiMesLoad and GetItformulasLoad must run before them.
 * GetDocnomicontratosLoad skips the database entirely for a document that has not been saved yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using ERP.DAL.Repositories;
using ERP.Constants;
using Fennetix.Common.Core.Extensions;
using ERP.Core;

namespace Pritetra.WelneDor
{
    using Entities = ERP.Entities; // inside the namespace: a root namespace Entities (022) would clash with a file-level alias
    public partial class DocNomina : DocumentBuilderBase
    {
        /// <summary>
        /// Sums, per contract and concept, the valor and base of payroll lines from other
        /// non-annulled documents whose period overlaps FechaPrimerDia to FechaUltimoDia. Those
        /// periods must have the same periodicity and not be periodonomiIDActual. Lines with a null
        /// base are dropped. For example, two lines for contract 5 and concept 10 with valor 100
        /// and base 200 and valor 50 and base 80 become one entry with _valorhisto 150 and
        /// _basehist 280. The query runs in the database through the EF context, and the list is
        /// cached before it is returned.
        /// </summary>
        public List<InfoLiquiConceptoAjusteMensual> infoLiquiConceptoAjusteMensualsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<InfoLiquiConceptoAjusteMensual> _infoLiquiConceptoAjusteMensuals;
                // Documento.tipodoc must be loaded, or this test throws. With a subtype set, only
                // documents of subtype NominaIndividualEActualizacionE are counted, and the
                // document referenced by docrela1ID is excluded as well. Without one, documents of
                // any subtype count. Both branches otherwise share the same date, periodicity,
                // base and annulment filters.
                if (Documento.tipodoc.subtipodoc != null)
                    _infoLiquiConceptoAjusteMensuals = unitOfWorkEF.DC.itnomi
                        .Where(itnom => itnom.documento.periodonomi.fechafin >= FechaPrimerDia && itnom.documento.periodonomi.fechainicio <= FechaUltimoDia && itnom.documento.periodonomi.periocidadnominaID == Documento.periodonomi.periocidadnominaID && itnom.documento.periodonomi.id != periodonomiIDActual && itnom.@base != null && itnom.documento.id != Documento.id && (itnom.documento.tipodoc.subtipodoc == SubTiposNomina.NominaIndividualEActualizacionE.Codigo && itnom.documento.id != Documento.docrela1ID) && itnom.documento.anulado == false)
                        .GroupBy(itnom => new { itnom.contratoID, itnom.conceptoID })
                        .Select(g => new InfoLiquiConceptoAjusteMensual() { contratoID = g.Key.contratoID, conceptoID = g.Key.conceptoID, _valorhisto = g.Sum(itnom => itnom.valor), _basehist = g.Sum(itnom => itnom.@base) }).ToList();
                else
                    _infoLiquiConceptoAjusteMensuals = unitOfWorkEF.DC.itnomi
                        .Where(itnom => itnom.documento.periodonomi.fechafin >= FechaPrimerDia && itnom.documento.periodonomi.fechainicio <= FechaUltimoDia && itnom.documento.periodonomi.periocidadnominaID == Documento.periodonomi.periocidadnominaID && itnom.documento.id != Documento.id && itnom.documento.periodonomi.id != periodonomiIDActual && itnom.@base != null && itnom.documento.anulado == false)
                        .GroupBy(itnom => new { itnom.contratoID, itnom.conceptoID })
                        .Select(g => new InfoLiquiConceptoAjusteMensual() { contratoID = g.Key.contratoID, conceptoID = g.Key.conceptoID, _valorhisto = g.Sum(itnom => itnom.valor), _basehist = g.Sum(itnom => itnom.@base) }).ToList();
                // The cached property is what later calculations read, so a caller can ignore the
                // return value as long as this method has run.
                InfoLiquiConceptoAjusteMensuals = _infoLiquiConceptoAjusteMensuals;
                return InfoLiquiConceptoAjusteMensuals;
            }
        }

        public List<Entities.DTO.Payroll.ItNomiDTO> GetItnomiNovedadesVacacionesLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The flag, the two nulls and docrela1ID are passed through to the repository
                // unchanged. Only the vacation lines it returns are cached, in
                // ItnomiVacacionesTodoDTO.
                List<Entities.DTO.Payroll.ItNomiDTO> _itnomi = unitOfWorkEF.ItNomiRepo.GetItnomiNovedadesVacaciones(false ,null, null, Documento.docrela1ID);
                ItnomiVacacionesTodoDTO = _itnomi;
                return ItnomiVacacionesTodoDTO;
            }
        }

        public List<Entities.DTO.Payroll.ItnomiResult> ItnomiDevengosDesdeFechaTodoResultLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The window starts 13 months before the period start. A period beginning on the
                // first of March asks for earnings from the first of February of the previous year
                // onward. The current document id and docrela1ID go to the repository with it.
                List<Entities.DTO.Payroll.ItnomiResult> _itnomi = unitOfWorkEF.ItNomiRepo.GetItnomiDevengosDesdeFecha(Documento.periodonomi.fechainicio.AddMonths(-13), Documento.id, Documento.docrela1ID);
                ItnomiDevengosDesdeFechaTodoResult = _itnomi;
                return ItnomiDevengosDesdeFechaTodoResult;
            }
        }

        public List<Entities.DTO.Payroll.ItnomiResult> GetItnomiPrestacionesLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The start date comes from the FechaPrimerDiaDelAñoAnterior extension applied to
                // the period start. The consolidated variant below uses the same date and
                // docrela1ID, so the two lists cover the same window.
                List<Entities.DTO.Payroll.ItnomiResult> _itnomi = unitOfWorkEF.ItNomiRepo.GetItnomiPrestaciones(Documento.periodonomi.fechainicio.FechaPrimerDiaDelAñoAnterior(), Documento.docrela1ID);
                ItnomiPrestacionesDTO = _itnomi;
                return ItnomiPrestacionesDTO;
            }
        }

        public List<Entities.DTO.Payroll.ItnomiResult> GetItnomiPrestacionesConsolidadasLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<Entities.DTO.Payroll.ItnomiResult> _itnomi = unitOfWorkEF.ItNomiRepo.GetItnomiPrestacionesConsolidadas(Documento.periodonomi.fechainicio.FechaPrimerDiaDelAñoAnterior(), Documento.docrela1ID);
                ItnomiPrestacionesConsolidadasDTO = _itnomi;
                return ItnomiPrestacionesConsolidadasDTO;
            }
        }

        public List<Entities.DTO.Payroll.ItNomiDTO> GetItnomiMesLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // Month and year are both taken from the period start. A period that crosses a
                // month boundary is therefore loaded under the month in which it begins.
                List<Entities.DTO.Payroll.ItNomiDTO> _itnomi = unitOfWorkEF.ItNomiRepo.GetItnomiMes(Documento.periodonomi.fechainicio.Month, Documento.periodonomi.fechainicio.Year, false, Documento.docrela1ID);
                ItnomiMesTodoDTO = _itnomi;
                return ItnomiMesTodoDTO;
            }
        }

        /// <summary>
        /// Works in memory on ItnomiMesTodoDTO, so GetItnomiMesLoad must have filled it first. If
        /// that list is null, Where throws ArgumentNullException.
        /// </summary>
        public List<Entities.DTO.Payroll.ItNomiDTO> ItnomiPeriodonominaSinDocActualLoad()
        {
            // Drops the current document's own lines, leaving only what other documents of the
            // same month already paid.
            List<Entities.DTO.Payroll.ItNomiDTO> _itnomi = ItnomiMesTodoDTO.Where(t => t.documentID != Documento.id).ToList();
            return ItnomiPeriodonominaSinDocActualDTO = _itnomi;
        }

        public List<Entities.DTO.Payroll.ItNomiDTO> GetItnomiNovedadesLicenciasNoRemuneradasHistoricoLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The cutoff is PeriodonomiDTO.fechafin rather than a date read from
                // Documento.periodonomi. The current document id and docrela1ID are passed
                // alongside it.
                List<Entities.DTO.Payroll.ItNomiDTO> _itnomi = unitOfWorkEF.ItNomiRepo.GetItnomiNovedadesLicenciasNoRemuneradasHistorico(false, PeriodonomiDTO.fechafin, Documento.id, Documento.docrela1ID);
                LicenciasNoRemuneradasHistoricoDTO = _itnomi;
                return LicenciasNoRemuneradasHistoricoDTO;
            }
        }

        public List<Entities.docnomicontrato> GetDocnomicontratosLoad()
        {
            List<Entities.docnomicontrato> _docnomicontratos = new List<Entities.docnomicontrato>();
            // A document in the Added state has not been stored yet, so it cannot have saved
            // contract rows. In that case an empty list is returned and Docnomicontratos is left
            // with whatever value it already had.
            if (EntityStateDocument != Microsoft.EntityFrameworkCore.EntityState.Added)
            {
                using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
                {
                    _docnomicontratos = unitOfWorkEF.DocnomicontratoRepo.GetDocnomicontratos(Documento.id).ToList();
                    Docnomicontratos = _docnomicontratos;
                }
            }

            return _docnomicontratos;
        }

        public decimal SMLVLoad()
        {
            // The minimum wage is the first SMLV formula line whose year is empty or matches the
            // period year, that starts in or before the period year and that ends on or after the
            // period end. It depends on GetItformulasLoad having filled ItformulaTodoDTO first.
            string SMLVExpresion = (from r in ItformulaTodoDTO
                                    where r.formula.codigo == Varios.SMLV.Codigo
                                    && ((r.itformula.año == null || r.itformula.año == PeriodonomiDTO.fechainicio.Year) &&
                                    r.itformula.fechainicio.Year <= PeriodonomiDTO.fechainicio.Year && r.itformula.fechafin >= PeriodonomiDTO.fechafin)
                                    select r.itformula.expresion).FirstOrDefault();
            // Convert.ToDecimal parses the text with the current culture and throws
            // FormatException on text that is not a number. A missing or empty expression yields
            // zero. For example, an expression of "1300000" gives SMLV = 1300000.
            SMLV = !string.IsNullOrEmpty(SMLVExpresion) ? Convert.ToDecimal(SMLVExpresion) : decimal.Zero;
            return SMLV;
        }


        public List<Entities.Results.NomiSaldoPrestamosDCEmpleados_Result> GetSaldosPrestamosDCEmpleadosLoad()
        {
            // The using declaration disposes the unit of work when the method returns, just like
            // the using blocks in the other loaders.
            using var unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext();
            // The balances are cut at the period start date, and docrela1ID is passed as
            // docnomiFinal.
            var _itnomi = unitOfWorkEF.ItNomiRepo.GetSaldosPrestamosDCEmpleados(
                fechacorte: PeriodonomiDTO.fechainicio,
                docnomiFinal: Documento.docrela1ID);

            NomiSaldoPrestamosDCEmpleados = _itnomi;

            return NomiSaldoPrestamosDCEmpleados;
        }


        public List<Entities.Results.Payroll.Taxes.ReteDeducMensualResult> GetReteDeducMensualResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The withholding deductions are requested for the whole period DTO, with null as
                // the first argument. The result is cached in retededucmensualTodoDTO.
                List<Entities.Results.Payroll.Taxes.ReteDeducMensualResult> _retededucmensual = unitOfWorkEF.ReteDeducMensualRepo.GetReteDeducMensualResults(null, PeriodonomiDTO);
                retededucmensualTodoDTO = _retededucmensual;
                return retededucmensualTodoDTO;
            }
        }

        public List<Entities.Results.Payroll.Taxes.UvtResult> GetUvtResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The UVT values are loaded with a null filter and cached unfiltered. Any
                // selection by date happens wherever UvtDTO is read.
                List<Entities.Results.Payroll.Taxes.UvtResult> _uvt = unitOfWorkEF.UvtRepo.GetUvtResults(null);
                UvtDTO = _uvt;
                return UvtDTO;
            }
        }

        public List<Entities.Results.Payroll.Taxes.RetePorceFijoResult> GetRetePorceFijoResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // Like the UVT list, the fixed withholding percentages are loaded with a null
                // argument and cached whole.
                List<Entities.Results.Payroll.Taxes.RetePorceFijoResult> _retePorceFijoResult = unitOfWorkEF.RetePorceFijoRepo.GetRetePorceFijoResults(null);
                reteporcefijoDTO = _retePorceFijoResult;
                return reteporcefijoDTO;
            }
        }

        public List<Entities.Results.Payroll.Taxes.ConceptoReteCodResult> GetConceptoReteCodResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The lookup tables loaded here and in the next four loaders take no arguments.
                // Each is replaced wholesale every time its loader runs.
                List<Entities.Results.Payroll.Taxes.ConceptoReteCodResult> _conceptoreteCodResult = unitOfWorkEF.ConceptoReteCodRepo.GetConceptoReteCodResults();
                conceptoretecodDTO = _conceptoreteCodResult;
                return conceptoretecodDTO;
            }
        }

        public List<Entities.Results.Payroll.Taxes.ReteCodigoResult> GetReteCodigosResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<Entities.Results.Payroll.Taxes.ReteCodigoResult> _retecodResult = unitOfWorkEF.ReteCodigoRepo.GetReteCodigosResults();
                retecodigoDTO = _retecodResult;
                return retecodigoDTO;
            }
        }

        public List<Entities.Results.Payroll.Taxes.RetencionMinimaResult> GetRetencionMinimaResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<Entities.Results.Payroll.Taxes.RetencionMinimaResult> _retencionminimaResult = unitOfWorkEF.RetencionMinimaRepo.GetRetencionMinimaResults();
                retencionminimaDTO = _retencionminimaResult;
                return retencionminimaDTO;
            }
        }

        public List<Entities.Results.Payroll.Taxes.RetePoliticaAplicaResult> GetRetePoliticaAplicaResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                List<Entities.Results.Payroll.Taxes.RetePoliticaAplicaResult> _retepoliticaaplicaResult = unitOfWorkEF.RetePoliticaAplicaRepo.GetRetePoliticaAplicaResults();
                retepoliticaaplicaDTO = _retepoliticaaplicaResult;
                return retepoliticaaplicaDTO;
            }
        }

        public List<Entities.Results.Payroll.LimiteResult> GetLimiteResultsLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The limits are cached in limiteTodoDTO and are not filtered by period.
                List<Entities.Results.Payroll.LimiteResult> _limite = unitOfWorkEF.LimiteRepo.GetLimiteResults();
                limiteTodoDTO = _limite;
                return limiteTodoDTO;
            }
        }

        public List<Entities.DTO.Payroll.HorasLabDTO> CargarHorasLab()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The hours are keyed by Documento.periodonomi.id, so horaslabPeriodoDTO holds
                // only the current period's working hours.
                List<Entities.DTO.Payroll.HorasLabDTO> _horasLab = unitOfWorkEF.HorasLabRepo.GetHorasLabDTO(Documento.periodonomi.id);
                horaslabPeriodoDTO = _horasLab;
                return horaslabPeriodoDTO;
            }
        }

        public List<Entities.Results.Payroll.ConceptonominaResult> GetConceptosnomiResultLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The named argument enTiempoNomina is false here. The concepts are cached in
                // ConceptosnomiDTO.
                List<Entities.Results.Payroll.ConceptonominaResult> _conceptonomi = unitOfWorkEF.ConceptoNominaRepo.GetConceptosnomiResult(enTiempoNomina: false);
                ConceptosnomiDTO = _conceptonomi;
                return ConceptosnomiDTO;
            }
        }

        public List<Entities.ctasconceptonomi> GetCtasConceptosnomiLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // The concept account mappings are cached in CtasconceptonomiTodoDTO without any
                // filter.
                List<Entities.ctasconceptonomi> _ctasconceptonomi = unitOfWorkEF.CtasConceptoNomiRepo.GetCtasConceptosnomiDTO();
                CtasconceptonomiTodoDTO = _ctasconceptonomi;
                return CtasconceptonomiTodoDTO;
            }
        }

        public List<Entities.DTO.Payroll.ConceptoFijoDTO> GetConceptosFijosLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // Every fixed concept row is cached in ConceptofijoTodoDTO. Any filtering by
                // contract or date happens later, in memory.
                List<Entities.DTO.Payroll.ConceptoFijoDTO> _conceptofijo = unitOfWorkEF.ConceptoFijoRepo.GetConceptosFijosDTO();
                ConceptofijoTodoDTO = _conceptofijo;
                return ConceptofijoTodoDTO;
            }
        }

        public List<Entities.DTO.Payroll.ItFormulaDTO> GetItformulasLoad()
        {
            using (UnitOfWorkEF unitOfWorkEF = ERPApplication.Current.CreateNewUnitOfworkWithERPContext())
            {
                // Every formula line is loaded with no date or year filter. That is why SMLVLoad
                // picks the one valid for the period in memory from ItformulaTodoDTO.
                List<Entities.DTO.Payroll.ItFormulaDTO> _itformula = unitOfWorkEF.ItFormulaRepo.GetItformulasDTO();
                ItformulaTodoDTO = _itformula;
                return ItformulaTodoDTO;
            }
        }
    }
}
