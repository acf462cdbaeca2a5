/*
 * Computes a payroll concept's percentage for one item. It narrows the builder's preloaded
 * collections to the item's contract and period, bundles them into a DatosFNomi, and evaluates the
 * concept's percentage formula through FormulaNomiUtil. It also runs several repository queries
 * and stores each result in a builder field as well as returning it, so later formula runs see the
 * same data through DatosFNomi. GetDiasLaboradosDesdeDeFechaCE reads ValoresParaSumatoriasList, so
 * that list must already be filled when it is called. EmitidoElectronicamente checks a contract's
 * document against three status codes.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.EDocuments.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.DTO.Commissions;
using ERP.Entities.DTO.DIAN;
using ERP.Entities.DTO.Extension.Payroll;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.SalesCampaign;
using ERP.Entities.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.ViewModel;
using Pritetra.WelneDor.Util;
using Pritetra.WelneDor.ViewModels;
using Microsoft.EntityFrameworkCore;
using ShCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.EDocuments.Entities.Client.DIAN;

namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        // -------------------------------------------------
        // @PorcCalcFrm
        public decimal CalcularPorcentaje(itnomi it, ContratoDTO contraDTO, Dictionary<string, decimal> varsCalculadas)
        {
            // SingleOrDefault expects concept codes to be unique in ConceptosnomiDTO: two matches
            // throw, and no match gives null.
            var conce = ConceptosnomiDTO.SingleOrDefault(t => t.conceptonomina.codigo == it.conceptoID);
            // Keeps only the hours of this contract in the document's own period; the full period
            // list is still passed on separately as HoraslabPeriodoDTO.
            var horlaboresDTO = horaslabPeriodoDTO.Where(r => r.ContratoID == it.contratoID && r.periodonomiID == Documento.periodonomiID).ToList();
            // Excludes lines of the document being built, so the formula sees only this contract's
            // vacation items from other documents.
            var horasvacaciones = ItnomiVacacionesTodoDTO.Where(r => r.contratoID == it.contratoID && r.documentID != Documento.id).ToList();
            // A novelty applies if it belongs to the current period and is tied either to this
            // contract or to the contract's whole payroll (NominaID).
            var coninfonov = ConceptonovTodoDTO.Where(r => r.conceptonov.periodonomiID == PeriodonomiDTO.periodonomi.id && (r.conceptonov.contratoID == contraDTO.id || r.conceptonov.nominaID == contraDTO.NominaID)).ToList();
            // Deductions are matched by the contract's third party (TerceroID), not by contract.
            var retededuecInfomen = retededucmensualTodoDTO.Where(rd => rd.retededucmensual.terceroID == contraDTO.TerceroID).ToList();
            // This per-contract subset goes to ItnomiMesContratoSinDocActualDTO, while the
            // unfiltered list is passed as itnomiPeriodonominaDTO, so the formula can read both.
            var itnomisPeriodonomiSinDocActual = ItnomiPeriodonominaSinDocActualDTO.Where(r => r.contratoID == it.contratoID).ToList();

            // Most members pass the builder's shared collections as they are. Only HoraslabDTO,
            // ConceptonovTodoDTO, ItnomiVacacionesDTO, retededucmensualContratoDTO and
            // ItnomiMesContratoSinDocActualDTO are narrowed above. VariablesCalculadas carries the
            // caller's varsCalculadas, so the formula can use values the caller has already worked
            // out.
            var datos = new DatosFNomi
            {
                DC = OC,
                UoW = UoWEF,
                ContratoDTO = contraDTO,
                periodonomiDTO = PeriodonomiDTO,
                ItnomidocActual = Documento.itnomis.ToList(),
                HorasItnomi = it.horas,
                VariablesCalculadas = varsCalculadas,
                ConceptonominaDTO = conce,
                conceptosnomiTodoResult = ConceptosnomiDTO,
                subtipodoc = TipDoc.subtipodoc,
                PayRollSettings = this.PayRollSettings,
                HoraslabPeriodoDTO = horaslabPeriodoDTO,
                HoraslabDTO = horlaboresDTO,
                ConceptonovTodoDTO = coninfonov,
                ItformulaTodoDTO = ItformulaTodoDTO,
                CtasconceptosnomiTodoDTO = CtasconceptonomiTodoDTO,
                resulcomiDTO = this.resulcomiDTO,
                ClasesIncapacidad = this.ClasesIncapacidad,
                MesesPromediar = MesesPromediar,
                Itnomi = it,
                CantidadContratosVigentes = this.CantidadContratosVigentes,
                ItnomiVacacionesDTO = horasvacaciones,
                InfoLiquiConceptoAjusteMensual = this.InfoLiquiConceptoAjusteMensuals,
                itnomiPeriodonominaDTO = ItnomiPeriodonominaSinDocActualDTO,
                itnomiDevengosDesdeFechaTodoResult = ItnomiDevengosDesdeFechaTodoResult,
                ItnomiMesContratoSinDocActualDTO = itnomisPeriodonomiSinDocActual,
                uvtDTO = UvtDTO,
                reteporcefijoDTO = this.reteporcefijoDTO,
                retecodigoDTO = retecodigoDTO,
                retededucmensualContratoDTO = retededuecInfomen,
                conceptoretecodDTO = conceptoretecodDTO,
                retencionminimaDTO = retencionminimaDTO,
                retepoliticaaplicaDTO = retepoliticaaplicaDTO,
                LimiteResults = limiteTodoDTO,
                ItnomiPrestacionesDTO = ItnomiPrestacionesDTO,
                SMLV = SMLV,
                DocumentoNomina = Documento,
                LicenciasNoRemuneradasHistoricoDTO = LicenciasNoRemuneradasHistoricoDTO,
                NomiSaldoPrestamosDCEmpleados = NomiSaldoPrestamosDCEmpleados,
                itnomiViewModel = ItnomiViewModel,
                DocnomicontratoDtos = Docnomicontratos,
                SSocialBasesMesAnteriorList = SSocialBasesMesAnteriorList,
                ValoresParaSumatoriasListQuery = ValoresParaSumatoriasListQuery,
                ValoresParaSumatoriasList = ValoresParaSumatoriasList
            };



            // varporcen is the name of the entry in VarsNomi whose formula yields this concept's
            // percentage.
            var varporcen = conce.conceptonomina.varporcen;
            var porcen = Getporcen(varporcen, datos);
            return porcen;
        }
        // -------------------------------------------------------------------
        // @Porcentaje -> @PorcNn -> @PorcCalcFrm
        private decimal Getporcen(string varporcen, DatosFNomi Info)
        {
            // new decimal() is 0, so a concept with a null or empty varporcen gets a percentage of
            // 0 and no formula is evaluated.
            decimal porcen = new decimal();
            // The formula is looked up by name in VarsNomi, and the whole VarsNomi is passed as
            // well, so the formula can refer to other variables.
            if (!string.IsNullOrEmpty(varporcen))
            {
                //--@PORC--
                porcen = FormulaNomiUtil.CalcularFNomina(VarsNomi[varporcen], VarsNomi, Info);
            }
            return porcen;
        }

        public async Task<List<reteresultado>> GetReteresultados()
        {
            // An id of 0 means the document has no stored rows yet, so the Reteresultados field is
            // returned unchanged, as it already is.
            if (Documento.id != 0)
            {
                Reteresultados = await UoWEF.ReteResultadoRepo.GetReteResultados(Documento.id);
            }

            return Reteresultados;
        }

        public async Task<List<ItnomiResult>> GetSSocialBasesMesAnteriorList(int ano, int mes)
        {
            // The result is kept in the field so that CalcularPorcentaje hands the same list to
            // the formula as SSocialBasesMesAnteriorList.
            SSocialBasesMesAnteriorList = await UoWEF.ItNomiRepo.GetSSocialBasesMesAnteriorList(ano, mes);
            return SSocialBasesMesAnteriorList;
        }

        public decimal GetDiasLaboradosDesdeDeFechaCE(DateTime fecha, int mesesAtras, string clasesCN)
        {
            //obtienen los dias Laborados de un periodo dado.
            //Fecha: una fecha del mes del cual se estan obteniendo los datos(no cambiar o pasar un a fecha diferente)
            //mesesAtras:  en que mes del periodo, atraz del mes de la fecha, quiere iniciar a recoger los datos para el rango.
            //clasesCN: solo se leen los dias laborados de las clases que contiene esta variable

            DateTime ultimoDiaMesFecha = fecha.FechaUltimoDia();
            DateTime ultimoDiaMesIni = ultimoDiaMesFecha.FechaUltimoDia();

            // Taking FechaUltimoDia as the month's last day, a fecha in mid May with mesesAtras 3
            // gives end of May, then end of February, so fechaIni is 1 March.
            ultimoDiaMesIni = ultimoDiaMesIni.AddMonths(-mesesAtras).FechaUltimoDia();
            DateTime fechaIni = ultimoDiaMesIni.AddDays(1);
            // The range is clamped to fecha's year. For a fecha in February with mesesAtras 3, the
            // start would be 1 December of the year before, so it becomes 1 January instead.
            if (fechaIni.Year != fecha.Year)
            {
                fechaIni = fecha.FechaPrimerDiaDelAño();
            }
            // The range ends on the last day of the month before fecha, so fecha's own month is
            // never counted. In the May example the range is March to April. For a fecha in
            // January, fechaFin falls before fechaIni, and the result is 0.
            DateTime fechaFin = fecha.AddMonths(-1).FechaUltimoDia();

            // The class test uses Contains on clasesCN, so a row matches when its clasecn appears
            // anywhere in that string.
            var diasLaborados = ValoresParaSumatoriasList
                                    .Where(itn => itn.fecha >= fechaIni && itn.fecha <= fechaFin && clasesCN.Contains(itn.clasecn))
                                    .Sum(t => t.cantdiaslab);

            // LINQ Sum over nullable decimals skips nulls and returns 0 for an empty sequence, so
            // .Value here never meets null.
            return diasLaborados.Value;

        }
        /// <summary>
        /// The CE, VA and PR getters below follow one pattern. Each calls one of four ItNomiRepo
        /// queries with fecha and mesesAtras and stores the IQueryable in its own field. The three
        /// groups call the same repository methods and differ only in the field they write. An
        /// IQueryable is not run until it is enumerated, so it reflects the data at that moment.
        /// </summary>
        public IQueryable<ItnomiResult> GetValorDiasLaboradosDesdeDeFechaCEList(DateTime fecha, int mesesAtras)
        {
            DiasLaboradosDesdeDeFechaCEList = UoWEF.ItNomiRepo.GetValorDiasLaboradosDesdeMesesDadosList(fecha, mesesAtras);
            return DiasLaboradosDesdeDeFechaCEList;
        }
        public IQueryable<ItnomiResult> GetDiasIncapacidadesYLicRemDesdeMesesDadosCEList(DateTime fecha, int mesesAtras)
        {
            DiasIncapacidadesYLicRemDesdeMesesDadosCEList = UoWEF.ItNomiRepo.GetDiasIncapacidadesYLicRemDesdeMesesDadosList(fecha, mesesAtras);
            return DiasIncapacidadesYLicRemDesdeMesesDadosCEList;
        }
        public IQueryable<ItnomiResult> GetValorIncapacidadesYLicRemDesdeMesesDadosCEList(DateTime fecha, int mesesAtras)
        {
            ValorIncapacidadesYLicRemDesdeMesesDadosCEList = UoWEF.ItNomiRepo.GetValorIncapacidadesYLicRemDesdeMesesDadosList(fecha, mesesAtras);
            return ValorIncapacidadesYLicRemDesdeMesesDadosCEList;
        }
        public IQueryable<ItnomiResult> GetDiasLicNoRemunYSuspensionDesdeMesesDadosCEList(DateTime fecha, int mesesAtras)
        {
            DiasLicNoRemunYSuspensionDesdeMesesDadosCEList = UoWEF.ItNomiRepo.GetDiasLicNoRemunYSuspensionDesdeMesesDadosList(fecha, mesesAtras);
            return DiasLicNoRemunYSuspensionDesdeMesesDadosCEList;
        }
        /// <summary>
        /// VA set: same four repository queries, stored in the VA fields.
        /// </summary>
        public IQueryable<ItnomiResult> GetDiasLaboradosDesdeDeFechaVAList(DateTime fecha, int mesesAtras)
        {
            DiasLaboradosDesdeDeFechaVAList = UoWEF.ItNomiRepo.GetDiasLaboradosDesdeMesesDadosList(fecha, mesesAtras);
            return DiasLaboradosDesdeDeFechaVAList;
        }
        public IQueryable<ItnomiResult> GetValorDiasLaboradosDesdeDeFechaVAList(DateTime fecha, int mesesAtras)
        {
            ValorDiasLaboradosDesdeDeFechaVAList = UoWEF.ItNomiRepo.GetValorDiasLaboradosDesdeMesesDadosList(fecha, mesesAtras);
            return ValorDiasLaboradosDesdeDeFechaVAList;
        }
        public IQueryable<ItnomiResult> GetDiasIncapacidadesYLicRemDesdeMesesDadosVAList(DateTime fecha, int mesesAtras)
        {
            DiasIncapacidadesYLicRemDesdeMesesDadosVAList = UoWEF.ItNomiRepo.GetDiasIncapacidadesYLicRemDesdeMesesDadosList(fecha, mesesAtras);
            return DiasIncapacidadesYLicRemDesdeMesesDadosVAList;
        }
        public IQueryable<ItnomiResult> GetValorIncapacidadesYLicRemDesdeMesesDadosVAList(DateTime fecha, int mesesAtras)
        {
            ValorIncapacidadesYLicRemDesdeMesesDadosVAList = UoWEF.ItNomiRepo.GetValorIncapacidadesYLicRemDesdeMesesDadosList(fecha, mesesAtras);
            return ValorIncapacidadesYLicRemDesdeMesesDadosVAList;
        }
        public IQueryable<ItnomiResult> GetDiasLicNoRemunYSuspensionDesdeMesesDadosVAList(DateTime fecha, int mesesAtras)
        {
            DiasLicNoRemunYSuspensionDesdeMesesDadosVAList = UoWEF.ItNomiRepo.GetDiasLicNoRemunYSuspensionDesdeMesesDadosList(fecha, mesesAtras);
            return DiasLicNoRemunYSuspensionDesdeMesesDadosVAList;
        }
        /// <summary>
        /// Writes DiasLaboradosDesdeDeFechaPRList, the field that pairs with the other PR getters,
        /// from the same days query used by the VA set.
        /// </summary>
        public IQueryable<ItnomiResult> GetDiasNetosLaboradosDesdeDeFechaPRList(DateTime fecha, int mesesAtras)
        {
            DiasLaboradosDesdeDeFechaPRList = UoWEF.ItNomiRepo.GetDiasLaboradosDesdeMesesDadosList(fecha, mesesAtras);
            return DiasLaboradosDesdeDeFechaPRList;
        }
        public IQueryable<ItnomiResult> GetValorDiasLaboradosDesdeDeFechaPRList(DateTime fecha, int mesesAtras)
        {
            ValorDiasLaboradosDesdeDeFechaPRList = UoWEF.ItNomiRepo.GetValorDiasLaboradosDesdeMesesDadosList(fecha, mesesAtras);
            return ValorDiasLaboradosDesdeDeFechaPRList;
        }
        public IQueryable<ItnomiResult> GetDiasIncapacidadesYLicRemDesdeMesesDadosPRList(DateTime fecha, int mesesAtras)
        {
            DiasIncapacidadesYLicRemDesdeMesesDadosPRList = UoWEF.ItNomiRepo.GetDiasIncapacidadesYLicRemDesdeMesesDadosList(fecha, mesesAtras);
            return DiasIncapacidadesYLicRemDesdeMesesDadosPRList;
        }
        public IQueryable<ItnomiResult> GetValorIncapacidadesYLicRemDesdeMesesDadosPRList(DateTime fecha, int mesesAtras)
        {
            ValorIncapacidadesYLicRemDesdeMesesDadosPRList = UoWEF.ItNomiRepo.GetValorIncapacidadesYLicRemDesdeMesesDadosList(fecha, mesesAtras);
            return ValorIncapacidadesYLicRemDesdeMesesDadosPRList;
        }
        public IQueryable<ItnomiResult> GetDiasLicNoRemunYSuspensionDesdeMesesDadosPRList(DateTime fecha, int mesesAtras)
        {
            DiasLicNoRemunYSuspensionDesdeMesesDadosPRList = UoWEF.ItNomiRepo.GetDiasLicNoRemunYSuspensionDesdeMesesDadosList(fecha, mesesAtras);
            return DiasLicNoRemunYSuspensionDesdeMesesDadosPRList;
        }

        /// <summary>
        /// docID is nullable and is passed straight to the repository. Only
        /// ValoresParaSumatoriasListQuery is set here; ValoresParaSumatoriasList, which
        /// GetDiasLaboradosDesdeDeFechaCE sums, is not filled by this method.
        /// </summary>
        public IQueryable<ItnomiResult> GetValoresParaSumatoriasQuery(DateTime fecha, int? docID)
        {
            ValoresParaSumatoriasListQuery = UoWEF.ItNomiRepo.GetValoresParaSumatoriasQuery(fecha, docID);
            return ValoresParaSumatoriasListQuery;
        }

        public bool EmitidoElectronicamente(int contratoID)
        {
            if (EntityStateDocument == EntityState.Added)
            {
                //El documento todavia no esta en base de datos por lo tanto 
                //ForPosicion solo contiene los conceptos seleccionados en el formulario.
                return false;
            }
            else
            {
                // For a stored document, a contract without a docnomicontrato row counts as not
                // emitted.
                docnomicontrato docnomicontrato = GetDocNomiContrato(contratoID);
                if (docnomicontrato == null)
                {
                    return false;
                }

                // Only estadone values 2, 30 and 31 count as emitted; any other value falls
                // through to false.
                if (docnomicontrato.estadone == 2
                    || docnomicontrato.estadone == 30
                    || docnomicontrato.estadone == 31)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
