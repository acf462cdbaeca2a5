/*
 * Declares the repositories a unit of work exposes, one property per entity, all working on the
 * unit's context DC. Properties with public setters are filled by the base UnitOfWork. The
 * query-only repositories have private setters and are filled by CreateQueryRepositories. Two
 * extra names for existing repositories are fields set by SetRepositoryAliases, which can only
 * copy references after the base has assigned ItartRepo and TipoDocRepo, so callers using either
 * name reach the same instance.
 */
namespace ERP.DAL.Repositories
{
    // Named repositories of the unit of work, one per entity; the base UnitOfWork creates them.
    public partial class UnitOfWorkEF
    {
        /// <summary>
        /// The setters are public so the base can assign each property; replacing one from outside
        /// swaps the repository for every caller of this unit.
        /// </summary>
        public AreaDatosRepositoryEF AreaDatosRepo { get; set; }
        public ArtAtributoRepositoryEF ArtAtributoRepo { get; set; }
        /// <summary>
        /// A RepositoryEF&lt;T&gt; entry gives only the generic base over entity T, while a typed
        /// class such as AreaDatosRepositoryEF adds its own queries. Moving an entity to a typed
        /// repository therefore means changing the property's type here.
        /// </summary>
        public RepositoryEF<ERP.Entities.artcostoarticulo> ArtCostoArticuloRepo { get; set; }
        public RepositoryEF<ERP.Entities.enviodocumentopendiente> EnvioDocumentoPendienteRepo { get; set; }
        public RepositoryEF<ERP.Entities.pedidoventa> PedidoVentaRepo { get; set; }
        public RepositoryEF<ERP.Entities.pedidoventadet> PedidoVentaDetRepo { get; set; }
        public RepositoryEF<ERP.Entities.pedidoventapedprov> PedidoVentaPedProvRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupoctasvigencia> ArtGrupoCtasVigenciaRepo { get; set; }
        public ArtOpcionesValorTipoAtributoRepositoryEF ArtOpcionesValorTipoAtributoRepo { get; set; }
        public ArtValorAtributoArticuloMaestroRepositoryEF ArtValorAtributoArticuloMaestroRepo { get; set; }
        public RepositoryEF<ERP.Entities.artvalortexto> ArtValorTextoRepo { get; set; }
        public RepositoryEF<ERP.Entities.artvariantecombinacion> ArtVarianteCombinacionRepo { get; set; }
        /// <summary>
        /// A property name need not match its class name: ArticuloBaseRepo holds an
        /// ArticulobaseRepositoryEF, DocumentoRepo a DocumentRepositoryEF and PeriodosRepo a
        /// PeriodoRepositoryEF. Search by type when tracing a repository.
        /// </summary>
        public ArticulobaseRepositoryEF ArticuloBaseRepo { get; set; }
        public RepositoryEF<ERP.Entities.articulorelacion> ArticuloRelacionRepo { get; set; }
        public ArticuloRepositoryEF ArticuloRepo { get; set; }
        public RepositoryEF<ERP.Entities.articulotiporelacion> ArticuloTipoRelacionRepo { get; set; }
        public RepositoryEF<ERP.Entities.artspromo> ArtsPromoRepo { get; set; }
        public AtfActivoRepositoryEF AtfActivoRepo { get; set; }
        public RepositoryEF<ERP.Entities.atfperfilcontab> AtfPerfilContabRepo { get; set; }
        public BodegaRepositoryEF BodegaRepo { get; set; }
        public RepositoryEF<ERP.Entities.ccosto> CCostoRepo { get; set; }
        public ChequeRepositoryEF ChequeRepo { get; set; }
        public CiudadRepositoryEF CiudadRepo { get; set; }
        public RepositoryEF<ERP.Entities.codbar> CodbarRepo { get; set; }
        public ConceptoFijoRepositoryEF ConceptoFijoRepo { get; set; }
        public ConceptoNominaRepositoryEF ConceptoNominaRepo { get; set; }
        public RepositoryEF<ERP.Entities.concepto> ConceptoRepo { get; set; }
        public RepositoryEF<ERP.Entities.condipago> CondiPagoRepo { get; set; }
        public RepositoryEF<ERP.Entities.condicionpromo> CondicionPromoRepo { get; set; }
        public RepositoryEF<ERP.Entities.contacto> ContactoRepo { get; set; }
        public ContratoRepositoryEF ContratoRepo { get; set; }
        public CtasConceptoNomiRepositoryEF CtasConceptoNomiRepo { get; set; }
        public RepositoryEF<ERP.Entities.ctas> CtasRepo { get; set; }
        public CuentaRepositoryEF CuentaRepo { get; set; }
        public DocnomicontratoRepositoryEF DocnomicontratoRepo { get; set; }
        public DocumentRepositoryEF DocumentoRepo { get; set; }
        public RepositoryEF<ERP.Entities.dpto> DptoRepo { get; set; }
        public EmpresaRepositoryEF EmpresaRepo { get; set; }
        public RepositoryEF<ERP.Entities.estadofludoc> EstadoFludocRepo { get; set; }
        public FPagoRepositoryEF FPagoRepo { get; set; }
        public RepositoryEF<ERP.Entities.fideprograma> FideProgramaRepo { get; set; }
        public RepositoryEF<ERP.Entities.flujodoc> FlujoDocRepo { get; set; }
        public FondoEmpleadoRepositoryEF FondoEmpleadoRepo { get; set; }
        public RepositoryEF<ERP.Entities.grupoctasfideprograma> GrupoCtasFideProgramaRepo { get; set; }
        public RepositoryEF<ERP.Entities.grupoctas> GrupoCtasRepo { get; set; }
        public RepositoryEF<ERP.Entities.grupoimptodetalle> GrupoImptoDetalleRepo { get; set; }
        public RepositoryEF<ERP.Entities.grupoimpto> GrupoImptoRepo { get; set; }
        public RepositoryEF<ERP.Entities.grupopromo> GrupoPromoRepo { get; set; }
        public GrupoRepositoryEF GrupoRepo { get; set; }
        public RepositoryEF<ERP.Entities.imptoimpuesto> ImptoImpuestoRepo { get; set; }
        public IncidenciaRepositoryEF IncidenciaRepo { get; set; }
        public InfoRiesgoRepositoryEF InfoRiesgoRepo { get; set; }
        public RepositoryEF<ERP.Entities.inventdim> InventDimRepo { get; set; }
        public RepositoryEF<ERP.Entities.itcontabrela> ItContabRelaRepo { get; set; }
        /// <summary>
        /// ItContabRepo is the typed ItContabRepositoryEF, which adds no queries, while
        /// ItContabRelaRepo above is plain generic.
        /// </summary>
        public ItContabRepositoryEF ItContabRepo { get; set; }
        /// <summary>
        /// ItEstadoFE and, further down, LicRecursoEmpresa lack the Repo suffix, so callers must
        /// use these exact names.
        /// </summary>
        public RepositoryEF<ERP.Entities.itestadofe> ItEstadoFE { get; set; }
        public ItFormulaRepositoryEF ItFormulaRepo { get; set; }
        public ItFpagoRepositoryEF ItFpagoRepo { get; set; }
        /// <summary>
        /// ItInventRepo exposes GetArticulosConItInventFechaDesde, which returns preselected
        /// articles to re-cost from a date.
        /// </summary>
        public ItInventRepositoryEF ItInventRepo { get; set; }
        public ItNomiRepositoryEF ItNomiRepo { get; set; }
        public RepositoryEF<ERP.Entities.itordcomprarelaitpedido> ItOrdCompraRelaItPedidoRepo { get; set; }
        public ItPedRelaDocCediRepositoryEF ItPedRelaDocCediRepo { get; set; }
        public RepositoryEF<ERP.Entities.itpedrelafactuprog> ItPedRelaFactuProgRepo { get; set; }
        public RepositoryEF<ERP.Entities.ittran> ItTranRepo { get; set; }
        public RepositoryEF<ERP.Entities.itartimpto> ItartImptoRepo { get; set; }
        /// <summary>
        /// ItartRepo can also be reached through the ItArtRepo field once SetRepositoryAliases has
        /// run.
        /// </summary>
        public ItartRepositoryEF ItartRepo { get; set; }
        public RepositoryEF<ERP.Entities.itnomiresolformula> ItnomiresolformulaRepo { get; set; }
        public ItprestacionsocialRepositoryEF ItprestacionsocialRepo { get; set; }
        public RepositoryEF<ERP.Entities.licrecursoempresa> LicRecursoEmpresa { get; set; }
        public RepositoryEF<ERP.Entities.limitepromo> LimitePromoRepo { get; set; }
        public RepositoryEF<ERP.Entities.linea> LineaRepo { get; set; }
        public ListPrecioRepositoryEF ListPrecioRepo { get; set; }
        public RepositoryEF<ERP.Entities.logtransac> LogTransacRepo { get; set; }
        /// <summary>
        /// MarcaRepo adds SearchMarcaResults, a brand search sorted by name.
        /// </summary>
        public MarcaRepositoryEF MarcaRepo { get; set; }
        public MetaItemRepositoryEF MetaItemRepo { get; set; }
        public RepositoryEF<ERP.Entities.niiftaxocomponente> NiifTaxoComponenteRepo { get; set; }
        public RepositoryEF<ERP.Entities.niifxbrlc> NiifXBRLcRepo { get; set; }
        public RepositoryEF<ERP.Entities.pais> PaisRepo { get; set; }
        /// <summary>
        /// PediProvRepo is generic over pediprov, while PedidoProveedorRepo below is typed over
        /// pediprovdet and carries the suggested-order procedure calls; the two hold different
        /// entities.
        /// </summary>
        public RepositoryEF<ERP.Entities.pediprov> PediProvRepo { get; set; }
        public PedidoProveedorRepositoryEF PedidoProveedorRepo { get; set; }
        /// <summary>
        /// PeriodoNomiRepo returns payroll periods with computed day counts and is a different
        /// repository from PeriodosRepo on the next line.
        /// </summary>
        public PeriodoNomiRepositoryEF PeriodoNomiRepo { get; set; }
        public PeriodoRepositoryEF PeriodosRepo { get; set; }
        public RepositoryEF<ERP.Entities.permisoapp> PermisoAppRepo { get; set; }
        public RepositoryEF<ERP.Entities.permiso> PermisoRepo { get; set; }
        /// <summary>
        /// PlaniEntregaRepo finds a sheet by external number, returning a tracked entity or null,
        /// and reads a sheet's lines untracked.
        /// </summary>
        public PlaniEntregaRepositoryEF PlaniEntregaRepo { get; set; }
        public PrecioRepositoryEF PrecioRepo { get; set; }
        public PresentacionRepositoryEF PresentacionRepo { get; set; }
        /// <summary>
        /// ProcesoRepo supplies the job-queue reads and returns each task's row version bytes with
        /// it.
        /// </summary>
        public ProcesoRepositoryEF ProcesoRepo { get; set; }
        public RepositoryEF<ERP.Entities.produ> ProduRepo { get; set; }
        public PromocionRepositoryEF PromocionRepo { get; set; }
        public RepositoryEF<ERP.Entities.refarchivoadjunto> RefArchivoAdjuntoRepo { get; set; }
        public RepositoryEF<ERP.Entities.refarchivo> RefArchivoRepo { get; set; }
        public ReglaRepositoryEF ReglaRepo { get; set; }
        /// <summary>
        /// ReteResultadoRepo returns tracked rows, so edits to them are saved along with the rest
        /// of this context's changes.
        /// </summary>
        public ReteResultadoRepositoryEF ReteResultadoRepo { get; set; }
        public RepositoryEF<ERP.Entities.revelacion> RevelacionRepo { get; set; }
        public RepositoryEF<ERP.Entities.rutavendet> RutaVenDetRepo { get; set; }
        public RutaVenRepositoryEF RutaVenRepo { get; set; }
        public TAreteRepositoryEF TaReteRepo { get; set; }
        public RepositoryEF<ERP.Entities.tarbomb> TarBombRepo { get; set; }
        /// <summary>
        /// TarIvaRepo's GetTarIvaResults returns every VAT rate untracked.
        /// </summary>
        public TarIvaRepositoryEF TarIvaRepo { get; set; }
        public RepositoryEF<ERP.Entities.tarica> TaricaRepo { get; set; }
        public RepositoryEF<ERP.Entities.tergrupo> TerGrupoRepo { get; set; }
        public RepositoryEF<ERP.Entities.tervend> TerVendRepo { get; set; }
        public TerceroRepositoryEF TerceroRepo { get; set; }
        public RepositoryEF<ERP.Entities.tipodocgrupo> TipoDocGrupoRepo { get; set; }
        /// <summary>
        /// TipoDocRepo is also reachable as the TipodocRepo field once SetRepositoryAliases has
        /// run.
        /// </summary>
        public TipoDocRepositoryEF TipoDocRepo { get; set; }
        public RepositoryEF<ERP.Entities.turnocaja> TurnoCajaRepo { get; set; }
        public RepositoryEF<ERP.Entities.usuario> UsuarioRepo { get; set; }
        public RepositoryEF<ERP.Entities.zona> ZonaRepo { get; set; }
        /// <summary>
        /// From here on names start in lower case, mostly the entity name plus Repo, but entries
        /// such as tmpArtSustitutoRepo mix cases, so a property name cannot be derived from its
        /// entity name mechanically.
        /// </summary>
        public RepositoryEF<ERP.Entities.artcolor> artcolorRepo { get; set; }
        public RepositoryEF<ERP.Entities.artconfiguracion> artconfiguracionRepo { get; set; }
        public RepositoryEF<ERP.Entities.artdimvariantearticulo> artdimvariantearticuloRepo { get; set; }
        public RepositoryEF<ERP.Entities.artestilo> artestiloRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimalmacenamiento> artgrupodimalmacenamientoRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimalmacenamientoarticulo> artgrupodimalmacenamientoarticuloRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimalmacenamientoconfig> artgrupodimalmacenamientoconfigRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimarticulo> artgrupodimarticuloRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimarticuloarticulo> artgrupodimarticuloarticuloRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimarticuloconfig> artgrupodimarticuloconfigRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimseguimiento> artgrupodimseguimientoRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimseguimientoarticulo> artgrupodimseguimientoarticuloRepo { get; set; }
        public RepositoryEF<ERP.Entities.artgrupodimseguimientoconfig> artgrupodimseguimientoconfigRepo { get; set; }
        public RepositoryEF<ERP.Entities.artkit> artkitRepo { get; set; }
        public RepositoryEF<ERP.Entities.arttamano> arttamanoRepo { get; set; }
        public RepositoryEF<ERP.Entities.categoriagasto> categoriagastoRepo { get; set; }
        public RepositoryEF<ERP.Entities.categoriaproyecto> categoriaproyectoRepo { get; set; }
        public RepositoryEF<ERP.Entities.cliente> clienteRepo { get; set; }
        public RepositoryEF<ERP.Entities.ctasingredev> ctasingredevRepo { get; set; }
        public RepositoryEF<ERP.Entities.dircontactbase> dircontactbaseRepo { get; set; }
        public RepositoryEF<ERP.Entities.direccionpostal> direccionpostalRepo { get; set; }
        public RepositoryEF<ERP.Entities.docuref> docurefRepo { get; set; }
        public RepositoryEF<ERP.Entities.grupoter> grupoterRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsareadiagnostico> gsareadiagnosticoRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsareasintoma> gsareasintomaRepo { get; set; }
        public RepositoryEF<ERP.Entities.gscondicion> gscondicionRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsdiagnostico> gsdiagnosticoRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsetapareparacion> gsetapareparacionRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsgrupoobjetoservicio> gsgrupoobjetoservicioRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsitpedidoservicio> gsitpedidoservicioRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsitreparapedidoservicio> gsitreparapedidoservicioRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsobjetoservicio> gsobjetoservicioRepo { get; set; }
        /// <summary>
        /// gspedidoservicioRepo is the only gs entry with a typed class,
        /// GspedidoservicioRepositoryEF; the other gs entries are generic.
        /// </summary>
        public GspedidoservicioRepositoryEF gspedidoservicioRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsrelacionobjetoservicio> gsrelacionobjetoservicioRepo { get; set; }
        public RepositoryEF<ERP.Entities.gsresolucion> gsresolucionRepo { get; set; }
        public RepositoryEF<ERP.Entities.gssintoma> gssintomaRepo { get; set; }
        public RepositoryEF<ERP.Entities.gstareaservicio> gstareaservicioRepo { get; set; }
        public RepositoryEF<ERP.Entities.infocontacto> infocontactoRepo { get; set; }
        public RepositoryEF<ERP.Entities.inventdimcombinacion> inventdimcombinacionRepo { get; set; }
        /// <summary>
        /// paramconfigRepo reads configuration values into a dictionary keyed by paramconfig id,
        /// for chosen keys or for all of them.
        /// </summary>
        public ParamconfigRepositoryEF paramconfigRepo { get; set; }
        public PdaRepositoryEF pdaRepo { get; set; }
        public RepositoryEF<ERP.Entities.pdasaldoscxc> pdasaldoscxcRepo { get; set; }
        public RepositoryEF<ERP.Entities.pdasincrosaldosart> pdasincrosaldosartRepo { get; set; }
        /// <summary>
        /// planientregadtRepo is the generic repository for the line entity; the ordered reads of
        /// those lines, with their JSON ids parsed, live on PlaniEntregaRepo.
        /// </summary>
        public RepositoryEF<ERP.Entities.planientregadt> planientregadtRepo { get; set; }
        public RepositoryEF<ERP.Entities.tercerobase> tercerobaseRepo { get; set; }
        public RepositoryEF<ERP.Entities.terdircontactrela> terdircontactrelaRepo { get; set; }
        public RepositoryEF<ERP.Entities.tmpartsustituto> tmpArtSustitutoRepo { get; set; }
        public RepositoryEF<ERP.Entities.tmpcartera> tmpCarteraRepo { get; set; }
        public RepositoryEF<ERP.Entities.tmpinventario> tmpInventarioRepo { get; set; }
        public RepositoryEF<ERP.Entities.tmptercero> tmpTerceroRepo { get; set; }
        public RepositoryEF<ERP.Entities.tmpcodbar> tmpcodbarRepo { get; set; }
        public RepositoryEF<ERP.Entities.tmprecio> tmprecioRepo { get; set; }
        public RepositoryEF<ERP.Entities.vehiculo> vehiculoRepo { get; set; }
        public RepositoryEF<ERP.Entities.ventasDw> ventasDwRepo { get; set; }
        public RepositoryEF<ERP.Entities.versionsincro> versionsincroRepo { get; set; }

        // Repositories that only run queries (no table of their own): created here, not by the base.
        public ActividadRepositoryEF ActividadRepo { get; private set; }
        /// <summary>
        /// Like ActividadRepo above, each of these stays null until CreateQueryRepositories runs,
        /// and because the setters are private, no code outside this class can replace them.
        /// </summary>
        public ArtsModeloPreRepositoryEF ArtsModeloPreRepo { get; private set; }
        public ConceptoNovRepositoryEF ConceptoNovRepo { get; private set; }
        public ConceptoReteCodRepositoryEF ConceptoReteCodRepo { get; private set; }
        public HistoSalarioRepositoryEF HistoSalarioRepo { get; private set; }
        public HorasLabRepositoryEF HorasLabRepo { get; private set; }
        /// <summary>
        /// LicVersionAplicacionRepo answers version queries by account, by licence serial, or for
        /// the versions newer than a given one.
        /// </summary>
        public LicVersionAplicacionRepositoryEF LicVersionAplicacionRepo { get; private set; }
        /// <summary>
        /// LimiteRepo, ModeloPrecioRepo, ReteCodigoRepo, RetePoliticaAplicaRepo and
        /// RetencionMinimaRepo return lists loaded without tracking.
        /// </summary>
        public LimiteRepositoryEF LimiteRepo { get; private set; }
        public MetaRepositoryEF MetaRepo { get; private set; }
        public ModeloPrecioRepositoryEF ModeloPrecioRepo { get; private set; }
        public ResulComiRepositoryEF ResulComiRepo { get; private set; }
        public ReteCodigoRepositoryEF ReteCodigoRepo { get; private set; }
        public ReteDeducMensualRepositoryEF ReteDeducMensualRepo { get; private set; }
        public RetePoliticaAplicaRepositoryEF RetePoliticaAplicaRepo { get; private set; }
        public RetePorceFijoRepositoryEF RetePorceFijoRepo { get; private set; }
        public RetencionMinimaRepositoryEF RetencionMinimaRepo { get; private set; }
        /// <summary>
        /// RutaVenProgramacionRepo reaches the visits of a route through rutavendet rows, the
        /// entity behind RutaVenDetRepo above.
        /// </summary>
        public RutaVenProgramacionRepositoryEF RutaVenProgramacionRepo { get; private set; }
        public UvtRepositoryEF UvtRepo { get; private set; }

        /// <summary>
        /// Builds each query repository on this unit's single context DC.
        /// LicVersionAplicacionRepositoryEF, LimiteRepositoryEF and their like take an ERPContext,
        /// so DC has to be one. Each call replaces the previous instances.
        /// </summary>
        private void CreateQueryRepositories()
        {
            ActividadRepo = new ActividadRepositoryEF(DC);
            ArtsModeloPreRepo = new ArtsModeloPreRepositoryEF(DC);
            ConceptoNovRepo = new ConceptoNovRepositoryEF(DC);
            ConceptoReteCodRepo = new ConceptoReteCodRepositoryEF(DC);
            HistoSalarioRepo = new HistoSalarioRepositoryEF(DC);
            HorasLabRepo = new HorasLabRepositoryEF(DC);
            LicVersionAplicacionRepo = new LicVersionAplicacionRepositoryEF(DC);
            LimiteRepo = new LimiteRepositoryEF(DC);
            MetaRepo = new MetaRepositoryEF(DC);
            ModeloPrecioRepo = new ModeloPrecioRepositoryEF(DC);
            ResulComiRepo = new ResulComiRepositoryEF(DC);
            ReteCodigoRepo = new ReteCodigoRepositoryEF(DC);
            ReteDeducMensualRepo = new ReteDeducMensualRepositoryEF(DC);
            RetePoliticaAplicaRepo = new RetePoliticaAplicaRepositoryEF(DC);
            RetePorceFijoRepo = new RetePorceFijoRepositoryEF(DC);
            RetencionMinimaRepo = new RetencionMinimaRepositoryEF(DC);
            RutaVenProgramacionRepo = new RutaVenProgramacionRepositoryEF(DC);
            // A repository added to the property list above also needs a line here, or its
            // property stays null.
            UvtRepo = new UvtRepositoryEF(DC);
        }

        // Second names the parts use for a repository above. Fields, not properties: the base
        // UnitOfWork keeps one repository per entity and would create a second one for a property.
        public ItartRepositoryEF ItArtRepo;
        public TipoDocRepositoryEF TipodocRepo;

        /// <summary>
        /// Must run after the base has assigned ItartRepo and TipoDocRepo; if it runs earlier, both
        /// aliases copy null.
        /// </summary>
        private void SetRepositoryAliases()
        {
            // This copies the reference, not the repository: ItArtRepo and ItartRepo become the
            // same object, but if ItartRepo is later reassigned, the alias keeps the old instance
            // until this runs again.
            ItArtRepo = ItartRepo;
            // TipodocRepo differs from TipoDocRepo only in the case of one letter; C# is
            // case-sensitive, so these are two members that point at one instance.
            TipodocRepo = TipoDocRepo;
        }
    }
}
