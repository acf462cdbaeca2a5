/*
 * Groups in one mutable object the values that a payroll calculation shares: a context and unit of
 * work, contract data, many lists of DTO and result records, dates, flags and numeric settings. It
 * has no methods and no constructor, so nothing is loaded or checked here. Callers assign the
 * members they need, and any later code that receives the same instance reads those values. A
 * member that nobody assigned keeps its default value.
 */
using Pritetra.WelneDor.ViewModels;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Commissions;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Pritetra.WelneDor
{

    /// <summary>
    /// Every reference-typed member starts as null, so any reader must check for null or rely on an
    /// earlier step having assigned it.
    /// </summary>
    public class DatosFNomi
    {
        public ERPContext DC { get; set; }
        public UnitOfWorkEF UoW { get; set; }
        public contrato Contrato { get; set; }
        public ContratoDTO ContratoDTO { get; set; }
        public List<ContratoDTO> ContratosTodoDTO { get; set; }
        public List<DiaNoLaboralResult> dianolaboralTodoVM { get; set; }
        public PeriodoNomiDTO periodonomiDTO { get; set; }
        public List<PeriodoNomiDTO> periodonomiTodoDTO { get; set; }
        public List<ItNomiDTO> itnomiVacacionesTodoDTO { get; set; }
        public List<ItNomiDTO> itnomiPeriodonominaDTO { get; set; }
        public List<ItNomiDTO> ItnomiMesContratoSinDocActualDTO { get; set; }
        public List<ItNomiDTO> itnomiContratoTodoDTO { get; set; }
        public List<ItnomiResult> itnomiDevengosDesdeFechaTodoResult { get; set; }
        public List<ItnomiResult> ItnomiPrestacionesDTO { get; set; }
        public List<ItnomiResult> ItnomiPrestacionesConsolidadasDTO { get; set; }
        public  List<ReteDeducMensualResult> retededucmensualContratoDTO { get; set; }
        public  List<UvtResult> uvtDTO { get; set; }
        public List<RetePorceFijoResult> reteporcefijoDTO { get; set; }
        public List<ConceptoReteCodResult> conceptoretecodDTO { get; set; }
        public List<ReteCodigoResult> retecodigoDTO { get; set; }
        public List<RetencionMinimaResult> retencionminimaDTO { get; set; }
        public List<RetePoliticaAplicaResult> retepoliticaaplicaDTO { get; set; }
        /// <summary>
        /// Unlike its neighbours this is a field, not a property, so code that enumerates
        /// properties through reflection skips it. If nobody assigns it, it reads 0.
        /// </summary>
        public decimal SMLV;
        public List<LimiteResult> LimiteResults { get; set; }
        public List<ReteDeducMensualResult> retededucmensualTodoDTO { get; set; }
        public List<ItNomiDTO> ItnomiVacacionesDTO { get; set; }
        public List<ItFormulaDTO> ItformulaTodoDTO { get; set; }
        public List<itnomi> ItnomidocActual { get; set; }
     
        public itnomi Itnomi { get; set; }
        public decimal? HorasItnomi { get; set; }
        public List<itnomi> ItnomiContrato { get; set; }
        /// <summary>
        /// Starts as null. Once assigned, Add throws on a duplicate key, while the indexer
        /// overwrites the old value.
        /// </summary>
        public Dictionary<string, decimal> VariablesCalculadas { get; set; }
        public List<ConceptoNovDTO> ConceptonovTodoDTO { get; set; }
        public ConceptonominaResult ConceptonominaDTO { get; set; }
        public List<HorasLabDTO> HoraslabPeriodoDTO { get; set; }
        public List<ItNomiDTO> ItnomisContratosTodoDTO { get; set; }
        public List<ItNomiDTO> LicenciasNoRemuneradasHistoricoDTO { get; set; }
        public List<HistoSalarioDTO> HistosalarioDTO { get; set; }
        public List<HorasLabDTO> HoraslabDTO { get; set; }
        public string subtipodoc { get; set; }
        public List<ConceptonominaResult> conceptosnomiTodoResult { get; set; }
        public List<ctasconceptonomi> CtasconceptosnomiTodoDTO { get; set; }
        public List<ResulComiDTO> resulcomiDTO { get; set; }
        public List<InfoLiquiConceptoAjusteMensual> InfoLiquiConceptoAjusteMensual { get; set; }
        /// <summary>
        /// Stays null until assigned, so enumerating it before then throws.
        /// </summary>
        public string[] ClasesIncapacidad { get; set; }
        /// <summary>
        /// A plain int that defaults to 0, so an unset value looks the same as a real zero.
        /// </summary>
        public int MesesPromediar { get; set; }
        public Decimal? HorasNovedad { get; set; }
        /// <summary>
        /// The nullable bool has three states, which lets null mean "not yet determined" apart from
        /// an explicit false.
        /// </summary>
        public bool? HayVacaciones { get; set; }
        public int CantidadContratosVigentes { get; set; }
        public PayRollSettings PayRollSettings { get; set; }
        public decimal? HorasManual { get; set; }
        public decimal? ValorManual { get; set; }
        public documento DocumentoNomina { get; set; }
        public List<HistoSalarioDTO> VariacionSalarios { get; set; }
        public List<ValorParaPromedio> ValoresParaPromedio { get; set; }
        public decimal DiasHastaMesAnterior { get; set; }
        public decimal? diasProyPri { get; set; }
        public DateTime? fechaProyPri { get; set; }

        /// <summary>
        /// These dates are not nullable, so an unset value is DateTime.MinValue rather than null,
        /// and a check for "not set" has to compare against that.
        /// </summary>
        public DateTime FechaIniPromModelo2 { get; set; }
        public DateTime FechaFinPromModelo2 { get; set; }
        public DateTime FechaValidacionIni { get; set; }
        public DateTime FechaValidacionFin { get; set; }
        public List<NomiSaldoPrestamosDCEmpleados_Result> NomiSaldoPrestamosDCEmpleados { get; set; }
        public List<itnomiViewModel> itnomiViewModel { get; set; }
        public List<docnomicontrato> DocnomicontratoDtos { get; set; }
        public List<reteresultado> Reteresultados { get; set; }
        public List<ItnomiResult> SSocialBasesMesAnteriorList { get; set; }
        /// <summary>
        /// The queryable is deferred, so each enumeration runs it again against its source. The
        /// list below it holds items already materialized, and nothing in this class keeps the two
        /// in step.
        /// </summary>
        public IQueryable<ItnomiResult> ValoresParaSumatoriasListQuery { get; set; }
        public List<ItnomiResult> ValoresParaSumatoriasList { get; set; }
    }
}
