/*
 * Holds the settings, contracts, catalogs and query results used to build a payroll document on
 * top of DocumentBuilderBase. Either constructor sets MesesPromediar from the payroll parameters.
 * The constructor that takes an existing documento also routes changes in the tracked itnomi rows
 * to the Itnomi_Changed hook. CargarEntornoNomina must run before the loaded lists are read: it
 * copies the parameters into PayRollSettings, finds the document's period, loads contracts and
 * catalogs through the unit of work's repositories, and fills the private period date and id
 * fields. Most collections here stay null until that load, or another caller, assigns them.
 */
using Pritetra.WelneDor.ViewModels;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Commissions;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.Results;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;

namespace Pritetra.WelneDor
{
    public partial class DocNomina : DocumentBuilderBase
    {
        /// <summary>
        /// Public field filled from the PreliquidarParametrosPorAusentismo parameter in
        /// CargarEntornoNomina.
        /// </summary>
        public bool pPreliquidarParametrosPorAusentismo;
        public decimal SMLV;
        /// <summary>
        /// Set only by CargarEntornoNomina. Both this and FechaUltimoDia are derived from the
        /// period's fechafin, not its fechainicio.
        /// </summary>
        private DateTime FechaPrimerDia;
        private DateTime FechaUltimoDia;
        /// <summary>
        /// These ids are copied from Documento.periodonomi at the end of CargarEntornoNomina and
        /// stay 0 until then.
        /// </summary>
        private int periocidadNomiID;
        private int periodonomiIDActual;
        public List<InfoLiquiConceptoAjusteMensual> InfoLiquiConceptoAjusteMensuals { get; set; }
        public bool CancelarComisionElMismoMes { get; set; }
        public string[] ClasesIncapacidad { get; set; }
        public bool AuxFullSegSocialPorIncapacidades { get; set; }
        public int MesesPromediar { get; set; }
        public string Ctasx { get; set; }
        public List<ContratoDTO> ContratosVigentesDTO { get; set; }
        public List<ItNomiDTO> ItnomiVacacionesTodoDTO { get; set; }
        public List<ItnomiResult> ItnomiDevengosDesdeFechaTodoResult { get; set; }
        /// <summary>
        /// Unlike most lists here, these start empty rather than null, so they can be added to
        /// before any load runs.
        /// </summary>
        public List<ItnomiResult> ItnomiPrestacionesDTO { get; set; } = new List<ItnomiResult>();
        public List<ItnomiResult> ItnomiPrestacionesConsolidadasDTO { get; set; } = new List<ItnomiResult>();
        public List<ItNomiDTO> ItnomiMesTodoDTO { get; set; }
        public List<UvtResult> UvtDTO { get; set; }
        public List<RetePorceFijoResult> reteporcefijoDTO { get; set; }
        public List<ConceptoReteCodResult> conceptoretecodDTO { get; set; }
        public List<ReteCodigoResult> retecodigoDTO { get; set; }
        public List<RetencionMinimaResult> retencionminimaDTO { get; set; }
        public List<RetePoliticaAplicaResult> retepoliticaaplicaDTO { get; set; }
        public List<LimiteResult> limiteTodoDTO { get; set; }
        /// <summary>
        /// A public field, not a property, initialized to an empty list.
        /// </summary>
        public List<ReteDeducMensualResult> retededucmensualTodoDTO = new List<ReteDeducMensualResult>();
        public List<DiaNoLaboralResult> dianolaboralTodoVM { get; set; }
        public List<HorasLabDTO> horaslabPeriodoDTO { get; set; }
        public List<HistoSalarioDTO> histosalarioTodoDTO { get; set; }

        public List<ConceptonominaResult> ConceptosnomiDTO { get; set; }
        public List<FondoEmpleadoDTO> FondosempleadosTodoDTO { get; set; }
        public List<ConceptoFijoDTO> ConceptofijoTodoDTO { get; set; }
        public List<ConceptoNovDTO> ConceptonovTodoDTO { get; set; }
        public List<ConceptoNovDTO> ConceptosNovEspecialesTodoDTO { get; set; }
        public List<ItFormulaDTO> ItformulaTodoDTO { get; set; }
        public PeriodoNomiDTO PeriodonomiDTO { get; set; }
        public List<ItNomiDTO> LicenciasNoRemuneradasHistoricoDTO { get; set; }
        public List<ResulComiDTO> resulcomiDTO { get; set; }
        public PayRollSettings PayRollSettings { get; set; }
        public List<docnomicontrato> Docnomicontratos { get; set; } = new List<docnomicontrato>();
        public DateTime fechaprima { get; set; }
        public DateTime Perini { get; set; }
        public DateTime Perfin { get; set; }
        public DateTime FechaConsol { get; set; }
        public DateTime fechaprom { get; set; }
        public int CantidadContratosVigentes { get; set; }

        public List<conceptosporausentismo> conceptosporausentismoResult { get; set; }
        private List<HistoSalarioDTO> VariacionSalario { get; set; }
        public List<NomiSaldoPrestamosDCEmpleados_Result> NomiSaldoPrestamosDCEmpleados { get; set; }
        public List<itnomiViewModel> ItnomiViewModel { get; set; }

        private EntityState EntityStateDocument { get; set; }

        public List<reteresultado> Reteresultados { get; set; }
        public List<ItnomiResult> SSocialBasesMesAnteriorList { get; set; }
        /// <summary>
        /// These are deferred queries, so each enumeration runs the query again against its source.
        /// In this part only ValoresParaSumatoriasListQuery is materialized, by
        /// GetValoresParaSumatoriasList.
        /// </summary>
        public System.Linq.IQueryable<ItnomiResult> DiasLaboradosDesdeDeFechaCEList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValorDiasLaboradosDesdeDeFechaCEList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasIncapacidadesYLicRemDesdeMesesDadosCEList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValorIncapacidadesYLicRemDesdeMesesDadosCEList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasLicNoRemunYSuspensionDesdeMesesDadosCEList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasLaboradosDesdeDeFechaVAList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValorDiasLaboradosDesdeDeFechaVAList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasIncapacidadesYLicRemDesdeMesesDadosVAList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValorIncapacidadesYLicRemDesdeMesesDadosVAList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasLicNoRemunYSuspensionDesdeMesesDadosVAList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasLaboradosDesdeDeFechaPRList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValorDiasLaboradosDesdeDeFechaPRList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasIncapacidadesYLicRemDesdeMesesDadosPRList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValorIncapacidadesYLicRemDesdeMesesDadosPRList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> DiasLicNoRemunYSuspensionDesdeMesesDadosPRList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValoresParaSumatoriasDesdeMesesDadosCEList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValoresParaSumatoriasDesdeMesesDadosVAList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValoresParaSumatoriasDesdeMesesDadosPRList { get; set; }
        public System.Linq.IQueryable<ItnomiResult> ValoresParaSumatoriasListQuery { get; set; }
        public List<ItnomiResult> ValoresParaSumatoriasList { get; set; }
        /// <summary>
        /// Runs ValoresParaSumatoriasListQuery, caches the rows in ValoresParaSumatoriasList and
        /// returns them. Each call runs the query again and replaces the cached list. The query
        /// property must be assigned first, because ToList on a null source throws
        /// ArgumentNullException.
        /// </summary>
        public List<ItnomiResult> GetValoresParaSumatoriasList()
        {
            ValoresParaSumatoriasList = ValoresParaSumatoriasListQuery.ToList();
            return ValoresParaSumatoriasList;
        }
        private VarsCollection _VarsNomi;
        /// <summary>
        /// This constructor takes a document type id rather than an existing documento, and it does
        /// not subscribe to itnomi collection changes.
        /// </summary>
        public DocNomina(UnitOfWorkEF UoW, string tipodocID, string machineName, Func<UnitOfWorkEF> delegateCreateUoW)
            : base(UoW, tipodocID, machineName, delegateCreateUoW)
        {
            InitializedProperties();
        }
        public DocNomina(ERP.Entities.documento doc, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW) : base(UoW, doc, delegateCreateUoW)
        {
            InitializedProperties();
            // Only this constructor subscribes. Each change to the context's local itnomi
            // collection calls Itnomi_Changed, which does nothing here unless a subclass overrides
            // it.
            OC.itnomi.Local.CollectionChanged += Itnomi_Changed;
        }

        protected virtual void Itnomi_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void InitializedProperties()
        {
            // A parameter value of 0 falls back to 6 months, so 0 gives 6 and 3 gives 3.
            // CargarEntornoNomina applies the same rule again.
            MesesPromediar =
                ParametrosNomina.MesesParaPromediarLiquidacionesPrimas.Value == 0 ? 6 : ParametrosNomina.MesesParaPromediarLiquidacionesPrimas.Value;
        }
        
        /// <summary>
        /// Each get builds a new list from Documento.itnomis, so adding to or removing from the
        /// returned list does not change the document's collection.
        /// </summary>
        public IEnumerable<ERP.Entities.itnomi> Itnomis {
            get {
                return Documento.itnomis.ToList();
            }
        }
        public List<ContratoDTO> CargarContratosVigentesLoad(bool CargarInfoAjusteFinal)
        {
            // Reads PayRollSettings, so that property must be set beforehand; CargarEntornoNomina
            // sets it just before calling. The final argument is true for every subtype except
            // periodic liquidation. The result is stored in ContratosVigentesDTO as well as
            // returned.
            var result = UoWEF.ContratoRepo.GetContratosNomina(PayRollSettings.MesesParaPromediarLiquidacionesPrimas.Value, PayRollSettings.ValidarHorasMaximasxQuincenaOPeriodo.Value,TipDoc.subtipodoc, Documento.periodonomi.fechainicio, Documento.periodonomi.fechafin,  Documento.periodonomi.id , Documento.periodonomi.periocidadnominaID, null, null, Documento.id,  CargarInfoAjusteFinal, TipDoc.subtipodoc != SubTiposNomina.LiquidacionPeriodica.Codigo);
            ContratosVigentesDTO = result;
            return result;
        }

        public void CargarEntornoNomina()
        {
            // Records the document's change-tracker state, for example Added for a document not
            // yet saved, as it stands when the environment is loaded.
            EntityStateDocument = UoWEF.DC.Entry(Documento).State;
            this.pPreliquidarParametrosPorAusentismo = ParametrosNomina.PreliquidarParametrosPorAusentismo.Value;
            // This must come before CargarContratosVigentesLoad, which reads PayRollSettings.
            PayRollSettings = ParametrosNomina;
            periodonomiTodoDTO = UoWEF.PeriodoNomiRepo.GetPeriodonomiTodoDTO();
            // If no loaded period matches the document's period id, PeriodonomiDTO ends up null.
            PeriodonomiDTO = periodonomiTodoDTO.FirstOrDefault(t => t.periodonomi.id == Documento.periodonomiID.Value);
            // Passing true asks the repository to include final adjustment information with the
            // contracts.
            ContratosVigentesDTO = CargarContratosVigentesLoad(true);
            CargarHorasLab();
            ConceptosnomiDTO = UoWEF.ConceptoNominaRepo.GetConceptosnomiResult();
            CtasconceptonomiTodoDTO = UoWEF.CtasConceptoNomiRepo.GetCtasConceptosnomiDTO();
            ConceptofijoTodoDTO = UoWEF.ConceptoFijoRepo.GetConceptosFijosDTO();
            GetConceptosNovEspecialesLoad();
            GetConceptosNovLoad();
            GetFondosempleadoLoad();
            GetItnomiNovedadesVacacionesLoad();
            GetItnomiMesLoad();
            ItnomiPeriodonominaSinDocActualLoad();
            GetItformulasLoad();
            SMLVLoad();
            CancelarComisionElMismoMes = ParametrosNomina.CancelarComisionElMismoMes.Value;
            ClasesIncapacidad = UoWEF.ConceptoNominaRepo.ConceptosIncapacidades;
            AuxFullSegSocialPorIncapacidades = ParametrosNomina.AuxFullSegSocialPorIncapacidades.Value;
            // Recomputes the months to average with the same rule, where 0 becomes 6. The
            // comparison with decimal.Zero works through the implicit numeric conversion.
            this.MesesPromediar =
                this.ParametrosNomina.MesesParaPromediarLiquidacionesPrimas.Value ==decimal.Zero ? 6 : ParametrosNomina.MesesParaPromediarLiquidacionesPrimas.Value;
            // Both dates come from the period's end date, as computed by the FechaConPrimerDia and
            // FechaUltimoDia extensions.
            this.FechaPrimerDia =  Documento.periodonomi.fechafin.FechaConPrimerDia();
            this.FechaUltimoDia = Documento.periodonomi.fechafin.FechaUltimoDia();
            // Read from the Documento.periodonomi navigation property, not from PeriodonomiDTO, so
            // these values are set even when the period lookup above finds nothing.
            periocidadNomiID = Documento.periodonomi.periocidadnominaID;
            periodonomiIDActual = Documento.periodonomi.id;
        }
    }
}
