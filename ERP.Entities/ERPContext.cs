/*
 * Maps the ERP database for EF Core and runs against SQL Server or SQLite, checking the provider
 * name while the model is built. OnConfiguring turns on lazy-loading proxies and silences two
 * navigation warnings, then hands the builder to OnConfiguringSession. OnModelCreating first names
 * each table's primary key and the keyless result types, then wires foreign keys and navigations,
 * then adjusts provider-specific columns: row versions, the log timestamp and, on SQLite, decimal
 * rounding on read. ConfigureQueryTypes and OnModelCreatingPartial run last, after all of that.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using ERP.Entities;

namespace ERP.DAL.Core
{
    /// <summary>EF Core context of the ERP database (database-first): one DbSet per table the ERP parts use.</summary>
    public partial class ERPContext : DbContext
    {
        /// <summary>
        /// Passes no options to the base, so the provider has to be chosen in OnConfiguring; if
        /// nothing there picks one, EF throws on first use that no database provider is configured.
        /// OnConfiguring still runs, so the lazy-loading proxies apply to contexts built this way
        /// too.
        /// </summary>
        public ERPContext()
        {
        }

        /// <summary>
        /// Takes the non-generic DbContextOptions, so options typed for this context by dependency
        /// injection, or built for a derived context, are accepted. EF still calls OnConfiguring
        /// afterwards, so the proxies and ignored warnings are added on top of whatever these
        /// options carry.
        /// </summary>
        public ERPContext(DbContextOptions options)
            : base(options)
        {
        }

        /// <summary>
        /// EF assigns every DbSet property when the context is constructed and adds its type to the
        /// model. By convention the property name is also the table name, so renaming one of these
        /// properties points its queries at a different table unless a table name is mapped
        /// elsewhere. They are virtual, so a derived class or mocking library can override them.
        /// </summary>
        public virtual DbSet<__trackentitiesdeleted> __trackentitiesdeleted { get; set; }
        public virtual DbSet<alca> alca { get; set; }
        public virtual DbSet<enviodocumentopendiente> enviodocumentopendiente { get; set; }
        public virtual DbSet<pedidoventa> pedidoventa { get; set; }
        public virtual DbSet<pedidoventadet> pedidoventadet { get; set; }
        public virtual DbSet<pedidoventapedprov> pedidoventapedprov { get; set; }
        public virtual DbSet<areacosto> areacosto { get; set; }
        public virtual DbSet<areadatos> areadatos { get; set; }
        public virtual DbSet<artatributo> artatributo { get; set; }
        public virtual DbSet<artcatalogo> artcatalogo { get; set; }
        public virtual DbSet<artcolor> artcolor { get; set; }
        public virtual DbSet<artconfiguracion> artconfiguracion { get; set; }
        public virtual DbSet<artcostoarticulo> artcostoarticulo { get; set; }
        public virtual DbSet<artdimvariantearticulo> artdimvariantearticulo { get; set; }
        public virtual DbSet<artestilo> artestilo { get; set; }
        public virtual DbSet<artgrupoctasvigencia> artgrupoctasvigencia { get; set; }
        public virtual DbSet<artgrupodimalmacenamiento> artgrupodimalmacenamiento { get; set; }
        public virtual DbSet<artgrupodimalmacenamientoarticulo> artgrupodimalmacenamientoarticulo { get; set; }
        public virtual DbSet<artgrupodimalmacenamientoconfig> artgrupodimalmacenamientoconfig { get; set; }
        public virtual DbSet<artgrupodimarticulo> artgrupodimarticulo { get; set; }
        public virtual DbSet<artgrupodimarticuloarticulo> artgrupodimarticuloarticulo { get; set; }
        public virtual DbSet<artgrupodimarticuloconfig> artgrupodimarticuloconfig { get; set; }
        public virtual DbSet<artgrupodimseguimiento> artgrupodimseguimiento { get; set; }
        public virtual DbSet<artgrupodimseguimientoarticulo> artgrupodimseguimientoarticulo { get; set; }
        public virtual DbSet<artgrupodimseguimientoconfig> artgrupodimseguimientoconfig { get; set; }
        public virtual DbSet<arthistocompra> arthistocompra { get; set; }
        public virtual DbSet<articulo> articulo { get; set; }
        public virtual DbSet<articulo_articulo> articulo_articulo { get; set; }
        public virtual DbSet<articulobase> articulobase { get; set; }
        public virtual DbSet<articulorelacion> articulorelacion { get; set; }
        public virtual DbSet<articulotiporelacion> articulotiporelacion { get; set; }
        public virtual DbSet<artkit> artkit { get; set; }
        public virtual DbSet<artopcionesvalortipoatributo> artopcionesvalortipoatributo { get; set; }
        public virtual DbSet<artspromo> artspromo { get; set; }
        public virtual DbSet<arttamano> arttamano { get; set; }
        public virtual DbSet<arttipoatributo> arttipoatributo { get; set; }
        public virtual DbSet<artvalor> artvalor { get; set; }
        public virtual DbSet<artvaloratributoarticulobase> artvaloratributoarticulobase { get; set; }
        public virtual DbSet<artvaloratributoarticulomaestro> artvaloratributoarticulomaestro { get; set; }
        public virtual DbSet<artvalortexto> artvalortexto { get; set; }
        public virtual DbSet<artvariantecombinacion> artvariantecombinacion { get; set; }
        public virtual DbSet<atfactivo> atfactivo { get; set; }
        public virtual DbSet<atfctasperfilcontab> atfctasperfilcontab { get; set; }
        public virtual DbSet<atfperfilcontab> atfperfilcontab { get; set; }
        public virtual DbSet<barrio> barrio { get; set; }
        public virtual DbSet<billredemptionloyaltyprogram> billredemptionloyaltyprogram { get; set; }
        public virtual DbSet<bodega> bodega { get; set; }
        public virtual DbSet<cajamenor> cajamenor { get; set; }
        public virtual DbSet<cajapos> cajapos { get; set; }
        public virtual DbSet<cargo> cargo { get; set; }
        public virtual DbSet<categoriagasto> categoriagasto { get; set; }
        public virtual DbSet<categoriaproyecto> categoriaproyecto { get; set; }
        public virtual DbSet<ccosto> ccosto { get; set; }
        public virtual DbSet<cheque> cheque { get; set; }
        public virtual DbSet<chequecausaldev> chequecausaldev { get; set; }
        public virtual DbSet<ciudad> ciudad { get; set; }
        public virtual DbSet<cliente> cliente { get; set; }
        public virtual DbSet<codbar> codbar { get; set; }
        public virtual DbSet<coddian> coddian { get; set; }
        public virtual DbSet<codeudor> codeudor { get; set; }
        public virtual DbSet<codigobarra> codigobarra { get; set; }
        public virtual DbSet<concepto> concepto { get; set; }
        public virtual DbSet<conceptofijo> conceptofijo { get; set; }
        public virtual DbSet<conceptonomina> conceptonomina { get; set; }
        public virtual DbSet<conceptonov> conceptonov { get; set; }
        public virtual DbSet<conceptosporausentismo> conceptosporausentismo { get; set; }
        public virtual DbSet<condicionpromo> condicionpromo { get; set; }
        public virtual DbSet<condipago> condipago { get; set; }
        public virtual DbSet<consservicio> consservicio { get; set; }
        public virtual DbSet<contacto> contacto { get; set; }
        public virtual DbSet<contrato> contrato { get; set; }
        public virtual DbSet<ctas> ctas { get; set; }
        public virtual DbSet<ctasconceptonomi> ctasconceptonomi { get; set; }
        public virtual DbSet<ctasingredev> ctasingredev { get; set; }
        public virtual DbSet<cuenta> cuenta { get; set; }
        public virtual DbSet<devolcausal> devolcausal { get; set; }
        public virtual DbSet<dircontactbase> dircontactbase { get; set; }
        public virtual DbSet<direccionpostal> direccionpostal { get; set; }
        public virtual DbSet<distriactividad> distriactividad { get; set; }
        public virtual DbSet<docnomicontrato> docnomicontrato { get; set; }
        public virtual DbSet<documento> documento { get; set; }
        public virtual DbSet<documento_aux> documento_aux { get; set; }
        public virtual DbSet<docuref> docuref { get; set; }
        public virtual DbSet<dpto> dpto { get; set; }
        public virtual DbSet<empleado> empleado { get; set; }
        public virtual DbSet<empresa> empresa { get; set; }
        public virtual DbSet<enumeracion> enumeracion { get; set; }
        public virtual DbSet<enviodocumento> enviodocumento { get; set; }
        public virtual DbSet<estadofludoc> estadofludoc { get; set; }
        public virtual DbSet<favrecurrplantilla> favrecurrplantilla { get; set; }
        public virtual DbSet<favrecurrplantilladetalle> favrecurrplantilladetalle { get; set; }
        public virtual DbSet<fideprograma> fideprograma { get; set; }
        public virtual DbSet<fisico> fisico { get; set; }
        public virtual DbSet<flujodoc> flujodoc { get; set; }
        public virtual DbSet<fondoempleado> fondoempleado { get; set; }
        public virtual DbSet<formatodian> formatodian { get; set; }
        public virtual DbSet<formdiandet> formdiandet { get; set; }
        public virtual DbSet<formula> formula { get; set; }
        public virtual DbSet<forpago> forpago { get; set; }
        public virtual DbSet<fpago> fpago { get; set; }
        public virtual DbSet<grupo> grupo { get; set; }
        public virtual DbSet<grupoctas> grupoctas { get; set; }
        public virtual DbSet<grupoctasfideprograma> grupoctasfideprograma { get; set; }
        public virtual DbSet<grupoimpto> grupoimpto { get; set; }
        public virtual DbSet<grupoimptodetalle> grupoimptodetalle { get; set; }
        public virtual DbSet<grupopromo> grupopromo { get; set; }
        public virtual DbSet<gruporegla> gruporegla { get; set; }
        public virtual DbSet<grupoter> grupoter { get; set; }
        public virtual DbSet<gsareadiagnostico> gsareadiagnostico { get; set; }
        public virtual DbSet<gsareasintoma> gsareasintoma { get; set; }
        public virtual DbSet<gscondicion> gscondicion { get; set; }
        public virtual DbSet<gsdiagnostico> gsdiagnostico { get; set; }
        public virtual DbSet<gsetapareparacion> gsetapareparacion { get; set; }
        public virtual DbSet<gsgrupoobjetoservicio> gsgrupoobjetoservicio { get; set; }
        public virtual DbSet<gsitpedidoservicio> gsitpedidoservicio { get; set; }
        public virtual DbSet<gsitreparapedidoservicio> gsitreparapedidoservicio { get; set; }
        public virtual DbSet<gsobjetoservicio> gsobjetoservicio { get; set; }
        public virtual DbSet<gspedidoservicio> gspedidoservicio { get; set; }
        public virtual DbSet<gsrelacionobjetoservicio> gsrelacionobjetoservicio { get; set; }
        public virtual DbSet<gsresolucion> gsresolucion { get; set; }
        public virtual DbSet<gssintoma> gssintoma { get; set; }
        public virtual DbSet<gstareaservicio> gstareaservicio { get; set; }
        public virtual DbSet<imptoimpuesto> imptoimpuesto { get; set; }
        public virtual DbSet<imptovalorimpuesto> imptovalorimpuesto { get; set; }
        public virtual DbSet<incidencia> incidencia { get; set; }
        public virtual DbSet<infocontacto> infocontacto { get; set; }
        public virtual DbSet<inforiesgo> inforiesgo { get; set; }
        public virtual DbSet<inforiesgodet> inforiesgodet { get; set; }
        public virtual DbSet<inventario> inventario { get; set; }
        public virtual DbSet<inventdim> inventdim { get; set; }
        public virtual DbSet<inventdimcombinacion> inventdimcombinacion { get; set; }
        public virtual DbSet<itart> itart { get; set; }
        public virtual DbSet<itartimpto> itartimpto { get; set; }
        public virtual DbSet<itcajamenor> itcajamenor { get; set; }
        public virtual DbSet<itcontab> itcontab { get; set; }
        public virtual DbSet<itcontab_aux> itcontab_aux { get; set; }
        public virtual DbSet<itcontabrela> itcontabrela { get; set; }
        public virtual DbSet<itemscambio> itemscambio { get; set; }
        public virtual DbSet<itestadofe> itestadofe { get; set; }
        public virtual DbSet<itfis_precio> itfis_precio { get; set; }
        public virtual DbSet<itformula> itformula { get; set; }
        public virtual DbSet<itfpago> itfpago { get; set; }
        public virtual DbSet<itfpago_aux> itfpago_aux { get; set; }
        public virtual DbSet<itimptorete> itimptorete { get; set; }
        public virtual DbSet<itinvent> itinvent { get; set; }
        public virtual DbSet<itnomi> itnomi { get; set; }
        public virtual DbSet<itnomiresolformula> itnomiresolformula { get; set; }
        public virtual DbSet<itordcomprarelaitpedido> itordcomprarelaitpedido { get; set; }
        public virtual DbSet<itpedreladoccedi> itpedreladoccedi { get; set; }
        public virtual DbSet<itpedrelafactuprog> itpedrelafactuprog { get; set; }
        public virtual DbSet<itprestacionsocial> itprestacionsocial { get; set; }
        public virtual DbSet<ittran> ittran { get; set; }
        public virtual DbSet<ittranactivo> ittranactivo { get; set; }
        public virtual DbSet<liccuentausuario> liccuentausuario { get; set; }
        public virtual DbSet<licencia> licencia { get; set; }
        public virtual DbSet<licenciamovil> licenciamovil { get; set; }
        public virtual DbSet<licmoduloempresa> licmoduloempresa { get; set; }
        public virtual DbSet<licrecurso> licrecurso { get; set; }
        public virtual DbSet<licrecursoempresa> licrecursoempresa { get; set; }
        public virtual DbSet<licusuariomodulo> licusuariomodulo { get; set; }
        public virtual DbSet<limitepromo> limitepromo { get; set; }
        public virtual DbSet<linea> linea { get; set; }
        public virtual DbSet<listprecio> listprecio { get; set; }
        public virtual DbSet<logoempresa> logoempresa { get; set; }
        public virtual DbSet<logpreciopendiente> logpreciopendiente { get; set; }
        public virtual DbSet<logtransac> logtransac { get; set; }
        public virtual DbSet<marca> marca { get; set; }
        public virtual DbSet<meta> meta { get; set; }
        public virtual DbSet<metaitem> metaitem { get; set; }
        public virtual DbSet<movil> movil { get; set; }
        public virtual DbSet<niiftaxocomponente> niiftaxocomponente { get; set; }
        public virtual DbSet<niiftaxonomia> niiftaxonomia { get; set; }
        public virtual DbSet<niifxbrlc> niifxbrlc { get; set; }
        public virtual DbSet<nomina> nomina { get; set; }
        public virtual DbSet<objvenresultado> objvenresultado { get; set; }
        public virtual DbSet<pais> pais { get; set; }
        public virtual DbSet<paramconfig> paramconfig { get; set; }
        public virtual DbSet<pda> pda { get; set; }
        public virtual DbSet<pdasaldoscxc> pdasaldoscxc { get; set; }
        public virtual DbSet<pdasincrosaldosart> pdasincrosaldosart { get; set; }
        public virtual DbSet<pedidoven> pedidoven { get; set; }
        public virtual DbSet<pediprov> pediprov { get; set; }
        public virtual DbSet<pediprovdet> pediprovdet { get; set; }
        public virtual DbSet<periocidadnomina> periocidadnomina { get; set; }
        public virtual DbSet<periodonomi> periodonomi { get; set; }
        public virtual DbSet<periodos> periodos { get; set; }
        public virtual DbSet<permiso> permiso { get; set; }
        public virtual DbSet<permisoapp> permisoapp { get; set; }
        public virtual DbSet<placa> placa { get; set; }
        public virtual DbSet<planientrega> planientrega { get; set; }
        public virtual DbSet<planientregadt> planientregadt { get; set; }
        public virtual DbSet<precio> precio { get; set; }
        public virtual DbSet<presentacion> presentacion { get; set; }
        public virtual DbSet<proceso> proceso { get; set; }
        public virtual DbSet<produ> produ { get; set; }
        public virtual DbSet<productloyaltyprogram> productloyaltyprogram { get; set; }
        public virtual DbSet<promocion> promocion { get; set; }
        public virtual DbSet<provart> provart { get; set; }
        public virtual DbSet<provartdetalle> provartdetalle { get; set; }
        public virtual DbSet<proyeccionvacacion> proyeccionvacacion { get; set; }
        public virtual DbSet<pventa> pventa { get; set; }
        public virtual DbSet<refarchivo> refarchivo { get; set; }
        public virtual DbSet<refarchivoadjunto> refarchivoadjunto { get; set; }
        public virtual DbSet<regla> regla { get; set; }
        public virtual DbSet<reglaart> reglaart { get; set; }
        public virtual DbSet<reteresultado> reteresultado { get; set; }
        public virtual DbSet<revelacion> revelacion { get; set; }
        public virtual DbSet<riesgo> riesgo { get; set; }
        public virtual DbSet<rutaentrega> rutaentrega { get; set; }
        public virtual DbSet<rutaven> rutaven { get; set; }
        public virtual DbSet<rutavendet> rutavendet { get; set; }
        public virtual DbSet<rutavenprogramacion> rutavenprogramacion { get; set; }
        public virtual DbSet<seguimientoruta> seguimientoruta { get; set; }
        public virtual DbSet<separado> separado { get; set; }
        public virtual DbSet<tarbomb> tarbomb { get; set; }
        public virtual DbSet<tarete> tarete { get; set; }
        public virtual DbSet<tarica> tarica { get; set; }
        public virtual DbSet<tariva> tariva { get; set; }
        public virtual DbSet<tarjetapuntocliente> tarjetapuntocliente { get; set; }
        public virtual DbSet<tasacambiopar> tasacambiopar { get; set; }
        public virtual DbSet<tercero> tercero { get; set; }
        public virtual DbSet<tercerobase> tercerobase { get; set; }
        public virtual DbSet<tercob> tercob { get; set; }
        public virtual DbSet<terdircontactrela> terdircontactrela { get; set; }
        public virtual DbSet<tergrupo> tergrupo { get; set; }
        public virtual DbSet<tervend> tervend { get; set; }
        public virtual DbSet<tipodoc> tipodoc { get; set; }
        public virtual DbSet<tipodocgrupo> tipodocgrupo { get; set; }
        public virtual DbSet<tmpartsustituto> tmpartsustituto { get; set; }
        public virtual DbSet<tmpcartera> tmpcartera { get; set; }
        public virtual DbSet<tmpcodbar> tmpcodbar { get; set; }
        public virtual DbSet<tmpinventario> tmpinventario { get; set; }
        public virtual DbSet<tmprecio> tmprecio { get; set; }
        public virtual DbSet<tmptercero> tmptercero { get; set; }
        public virtual DbSet<turnocaja> turnocaja { get; set; }
        public virtual DbSet<usuario> usuario { get; set; }
        public virtual DbSet<varformula> varformula { get; set; }
        public virtual DbSet<vehiculo> vehiculo { get; set; }
        public virtual DbSet<ventasDw> ventasDw { get; set; }
        public virtual DbSet<versionsincro> versionsincro { get; set; }
        public virtual DbSet<zona> zona { get; set; }

        /// <summary>
        /// Lazy-loading proxies on every provider: the ERP code reads navigations it never includes and switches
        /// ChangeTracker.LazyLoadingEnabled. As in EF6, an Include on a derived navigation is skipped and a navigation
        /// read after the context is disposed stays unloaded instead of throwing.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Lazy-loading proxies need the EF Core Proxies package and make EF subclass each
            // entity at runtime: every navigation must be virtual and no entity class may be
            // sealed, or EF throws while building the model. Only entities returned by queries or
            // made with CreateProxy are proxies; one created with new never lazy-loads. Each first
            // read of an unloaded navigation runs its own query, so looping over many rows and
            // touching a navigation issues one query per row.
            optionsBuilder.UseLazyLoadingProxies().ConfigureWarnings(w => w.Ignore(
                CoreEventId.NavigationBaseIncludeIgnored, CoreEventId.LazyLoadOnDisposedContextWarning));
            // Called last, so the builder it receives already has the proxies and ignored
            // warnings; any provider or option it adds is layered on top of them.
            OnConfiguringSession(optionsBuilder);
        }

        /// <summary>
        /// EF runs this when it builds the model, not for each context instance, so the provider
        /// check below reads the provider of the context that triggers the build. Steps run in
        /// order: keys and keyless types, relationships, provider-specific columns, then
        /// ConfigureQueryTypes and OnModelCreatingPartial; a later fluent call on the same member
        /// or relationship replaces an earlier one.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Keys are named explicitly because many tables use names EF's key convention never
            // looks for, such as codigo, doctoid or Key, and an entity type left without a key
            // makes EF throw while building the model. Types keyed by codigo are joined by that
            // code, as with documento.tipo and tipodoc further down.
            modelBuilder.Entity<__trackentitiesdeleted>().HasKey(e => e.id);
            // alca's key property is literally named Key; its link to documentoreferenciaini is
            // set further down with the other foreign keys.
            modelBuilder.Entity<alca>().HasKey(e => e.Key);
            modelBuilder.Entity<enviodocumentopendiente>().HasKey(e => e.id);
            modelBuilder.Entity<pedidoventa>().HasKey(e => e.doctoid);
            modelBuilder.Entity<pedidoventadet>().HasKey(e => e.pedidoventadetid);
            // This relationship sits among the keys, but nothing else here configures it, so its
            // position does not change the model. WithMany() with no argument means the target
            // type has no collection of pedidoventadet rows, and a navigation's target type joins
            // the model even without a DbSet property.
            modelBuilder.Entity<pedidoventadet>().HasOne(e => e.invref).WithMany().HasForeignKey(e => e.invrefcodigo);
            modelBuilder.Entity<pedidoventapedprov>().HasKey(e => e.id);
            modelBuilder.Entity<areacosto>().HasKey(e => e.codigo);
            modelBuilder.Entity<areadatos>().HasKey(e => e.id);
            modelBuilder.Entity<artatributo>().HasKey(e => e.id);
            modelBuilder.Entity<artcatalogo>().HasKey(e => e.id);
            modelBuilder.Entity<artcolor>().HasKey(e => e.id);
            modelBuilder.Entity<artconfiguracion>().HasKey(e => e.id);
            modelBuilder.Entity<artcostoarticulo>().HasKey(e => e.id);
            modelBuilder.Entity<artdimvariantearticulo>().HasKey(e => e.id);
            modelBuilder.Entity<artestilo>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupoctasvigencia>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimalmacenamiento>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimalmacenamientoarticulo>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimalmacenamientoconfig>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimarticulo>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimarticuloarticulo>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimarticuloconfig>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimseguimiento>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimseguimientoarticulo>().HasKey(e => e.id);
            modelBuilder.Entity<artgrupodimseguimientoconfig>().HasKey(e => e.id);
            modelBuilder.Entity<arthistocompra>().HasKey(e => e.id);
            modelBuilder.Entity<articulo>().HasKey(e => e.id);
            modelBuilder.Entity<articulo_articulo>().HasKey(e => e.id);
            modelBuilder.Entity<articulobase>().HasKey(e => e.id);
            modelBuilder.Entity<articulorelacion>().HasKey(e => e.id);
            modelBuilder.Entity<articulotiporelacion>().HasKey(e => e.id);
            modelBuilder.Entity<artkit>().HasKey(e => e.id);
            modelBuilder.Entity<artopcionesvalortipoatributo>().HasKey(e => e.id);
            modelBuilder.Entity<artspromo>().HasKey(e => e.id);
            modelBuilder.Entity<arttamano>().HasKey(e => e.id);
            modelBuilder.Entity<arttipoatributo>().HasKey(e => e.id);
            modelBuilder.Entity<artvalor>().HasKey(e => e.id);
            modelBuilder.Entity<artvaloratributoarticulobase>().HasKey(e => e.id);
            modelBuilder.Entity<artvaloratributoarticulomaestro>().HasKey(e => e.id);
            modelBuilder.Entity<artvalortexto>().HasKey(e => e.id);
            modelBuilder.Entity<artvariantecombinacion>().HasKey(e => e.id);
            modelBuilder.Entity<atfactivo>().HasKey(e => e.id);
            modelBuilder.Entity<atfctasperfilcontab>().HasKey(e => e.id);
            modelBuilder.Entity<atfperfilcontab>().HasKey(e => e.id);
            modelBuilder.Entity<barrio>().HasKey(e => e.id);
            modelBuilder.Entity<billredemptionloyaltyprogram>().HasKey(e => e.id);
            modelBuilder.Entity<bodega>().HasKey(e => e.codigo);
            modelBuilder.Entity<cajamenor>().HasKey(e => e.id);
            modelBuilder.Entity<cajapos>().HasKey(e => e.id);
            modelBuilder.Entity<cargo>().HasKey(e => e.codigo);
            modelBuilder.Entity<categoriagasto>().HasKey(e => e.id);
            modelBuilder.Entity<categoriaproyecto>().HasKey(e => e.id);
            modelBuilder.Entity<ccosto>().HasKey(e => e.codigo);
            modelBuilder.Entity<cheque>().HasKey(e => e.id);
            modelBuilder.Entity<chequecausaldev>().HasKey(e => e.codigo);
            modelBuilder.Entity<ciudad>().HasKey(e => e.id);
            modelBuilder.Entity<cliente>().HasKey(e => e.id);
            modelBuilder.Entity<codbar>().HasKey(e => e.id);
            modelBuilder.Entity<coddian>().HasKey(e => e.id);
            modelBuilder.Entity<codeudor>().HasKey(e => e.id);
            modelBuilder.Entity<codigobarra>().HasKey(e => e.id);
            modelBuilder.Entity<concepto>().HasKey(e => e.codigo);
            modelBuilder.Entity<conceptofijo>().HasKey(e => e.id);
            modelBuilder.Entity<conceptonomina>().HasKey(e => e.codigo);
            modelBuilder.Entity<conceptonov>().HasKey(e => e.id);
            modelBuilder.Entity<conceptosporausentismo>().HasKey(e => e.id);
            modelBuilder.Entity<condicionpromo>().HasKey(e => e.id);
            modelBuilder.Entity<condipago>().HasKey(e => e.codigo);
            modelBuilder.Entity<consservicio>().HasKey(e => e.id);
            modelBuilder.Entity<contacto>().HasKey(e => e.id);
            modelBuilder.Entity<contrato>().HasKey(e => e.id);
            modelBuilder.Entity<ctas>().HasKey(e => e.id);
            modelBuilder.Entity<ctasconceptonomi>().HasKey(e => e.id);
            modelBuilder.Entity<ctasingredev>().HasKey(e => e.id);
            modelBuilder.Entity<cuenta>().HasKey(e => e.codigo);
            modelBuilder.Entity<devolcausal>().HasKey(e => e.id);
            modelBuilder.Entity<dircontactbase>().HasKey(e => e.id);
            modelBuilder.Entity<direccionpostal>().HasKey(e => e.id);
            modelBuilder.Entity<distriactividad>().HasKey(e => e.id);
            modelBuilder.Entity<docnomicontrato>().HasKey(e => e.id);
            modelBuilder.Entity<documento>().HasKey(e => e.id);
            modelBuilder.Entity<documento_aux>().HasKey(e => e.id);
            modelBuilder.Entity<docuref>().HasKey(e => e.id);
            modelBuilder.Entity<dpto>().HasKey(e => e.id);
            modelBuilder.Entity<empleado>().HasKey(e => e.id);
            modelBuilder.Entity<empresa>().HasKey(e => e.id);
            modelBuilder.Entity<enumeracion>().HasKey(e => e.id);
            modelBuilder.Entity<enviodocumento>().HasKey(e => e.id);
            modelBuilder.Entity<estadofludoc>().HasKey(e => e.id);
            modelBuilder.Entity<favrecurrplantilla>().HasKey(e => e.id);
            modelBuilder.Entity<favrecurrplantilladetalle>().HasKey(e => e.id);
            modelBuilder.Entity<fideprograma>().HasKey(e => e.id);
            modelBuilder.Entity<fisico>().HasKey(e => e.id);
            modelBuilder.Entity<flujodoc>().HasKey(e => e.id);
            modelBuilder.Entity<fondoempleado>().HasKey(e => e.id);
            modelBuilder.Entity<formatodian>().HasKey(e => e.id);
            modelBuilder.Entity<formdiandet>().HasKey(e => e.id);
            modelBuilder.Entity<formula>().HasKey(e => e.id);
            modelBuilder.Entity<forpago>().HasKey(e => e.id);
            modelBuilder.Entity<fpago>().HasKey(e => e.codigo);
            modelBuilder.Entity<grupo>().HasKey(e => e.codigo);
            modelBuilder.Entity<grupoctas>().HasKey(e => e.id);
            modelBuilder.Entity<grupoctasfideprograma>().HasKey(e => e.id);
            modelBuilder.Entity<grupoimpto>().HasKey(e => e.Id);
            modelBuilder.Entity<grupoimptodetalle>().HasKey(e => e.Id);
            modelBuilder.Entity<grupopromo>().HasKey(e => e.id);
            modelBuilder.Entity<gruporegla>().HasKey(e => e.id);
            modelBuilder.Entity<grupoter>().HasKey(e => e.codigo);
            modelBuilder.Entity<gsareadiagnostico>().HasKey(e => e.id);
            modelBuilder.Entity<gsareasintoma>().HasKey(e => e.id);
            modelBuilder.Entity<gscondicion>().HasKey(e => e.id);
            modelBuilder.Entity<gsdiagnostico>().HasKey(e => e.id);
            modelBuilder.Entity<gsetapareparacion>().HasKey(e => e.id);
            modelBuilder.Entity<gsgrupoobjetoservicio>().HasKey(e => e.id);
            modelBuilder.Entity<gsitpedidoservicio>().HasKey(e => e.id);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasKey(e => e.id);
            modelBuilder.Entity<gsobjetoservicio>().HasKey(e => e.id);
            modelBuilder.Entity<gspedidoservicio>().HasKey(e => e.id);
            modelBuilder.Entity<gsrelacionobjetoservicio>().HasKey(e => e.id);
            modelBuilder.Entity<gsresolucion>().HasKey(e => e.id);
            modelBuilder.Entity<gssintoma>().HasKey(e => e.id);
            modelBuilder.Entity<gstareaservicio>().HasKey(e => e.id);
            modelBuilder.Entity<imptoimpuesto>().HasKey(e => e.id);
            modelBuilder.Entity<imptovalorimpuesto>().HasKey(e => e.id);
            modelBuilder.Entity<incidencia>().HasKey(e => e.id);
            modelBuilder.Entity<infocontacto>().HasKey(e => e.id);
            modelBuilder.Entity<inforiesgo>().HasKey(e => e.id);
            modelBuilder.Entity<inforiesgodet>().HasKey(e => e.id);
            modelBuilder.Entity<inventario>().HasKey(e => e.id);
            modelBuilder.Entity<inventdim>().HasKey(e => e.id);
            modelBuilder.Entity<inventdimcombinacion>().HasKey(e => e.id);
            modelBuilder.Entity<itart>().HasKey(e => e.id);
            modelBuilder.Entity<itartimpto>().HasKey(e => e.id);
            modelBuilder.Entity<itcajamenor>().HasKey(e => e.id);
            modelBuilder.Entity<itcontab>().HasKey(e => e.id);
            modelBuilder.Entity<itcontab_aux>().HasKey(e => e.id);
            modelBuilder.Entity<itcontabrela>().HasKey(e => e.id);
            modelBuilder.Entity<itemscambio>().HasKey(e => e.id);
            modelBuilder.Entity<itestadofe>().HasKey(e => e.id);
            modelBuilder.Entity<itfis_precio>().HasKey(e => e.id);
            modelBuilder.Entity<itformula>().HasKey(e => e.id);
            modelBuilder.Entity<itfpago>().HasKey(e => e.id);
            modelBuilder.Entity<itfpago_aux>().HasKey(e => e.id);
            modelBuilder.Entity<itimptorete>().HasKey(e => e.id);
            modelBuilder.Entity<itinvent>().HasKey(e => e.id);
            modelBuilder.Entity<itnomi>().HasKey(e => e.id);
            modelBuilder.Entity<itnomiresolformula>().HasKey(e => e.id);
            modelBuilder.Entity<itordcomprarelaitpedido>().HasKey(e => e.id);
            modelBuilder.Entity<itpedreladoccedi>().HasKey(e => e.id);
            modelBuilder.Entity<itpedrelafactuprog>().HasKey(e => e.id);
            modelBuilder.Entity<itprestacionsocial>().HasKey(e => e.id);
            modelBuilder.Entity<ittran>().HasKey(e => e.id);
            modelBuilder.Entity<ittranactivo>().HasKey(e => e.id);
            modelBuilder.Entity<liccuentausuario>().HasKey(e => e.id);
            modelBuilder.Entity<licencia>().HasKey(e => e.id);
            modelBuilder.Entity<licenciamovil>().HasKey(e => e.id);
            modelBuilder.Entity<licmoduloempresa>().HasKey(e => e.id);
            modelBuilder.Entity<licrecurso>().HasKey(e => e.id);
            modelBuilder.Entity<licrecursoempresa>().HasKey(e => e.id);
            modelBuilder.Entity<licusuariomodulo>().HasKey(e => e.id);
            modelBuilder.Entity<limitepromo>().HasKey(e => e.id);
            modelBuilder.Entity<linea>().HasKey(e => e.codigo);
            modelBuilder.Entity<listprecio>().HasKey(e => e.codigo);
            modelBuilder.Entity<logoempresa>().HasKey(e => e.id);
            modelBuilder.Entity<logpreciopendiente>().HasKey(e => e.id);
            modelBuilder.Entity<logtransac>().HasKey(e => e.id);
            modelBuilder.Entity<marca>().HasKey(e => e.codigo);
            modelBuilder.Entity<meta>().HasKey(e => e.id);
            modelBuilder.Entity<metaitem>().HasKey(e => e.id);
            modelBuilder.Entity<movil>().HasKey(e => e.id);
            modelBuilder.Entity<niiftaxocomponente>().HasKey(e => e.id);
            modelBuilder.Entity<niiftaxonomia>().HasKey(e => e.id);
            modelBuilder.Entity<niifxbrlc>().HasKey(e => e.id);
            modelBuilder.Entity<nomina>().HasKey(e => e.codigo);
            modelBuilder.Entity<objvenresultado>().HasKey(e => e.id);
            modelBuilder.Entity<pais>().HasKey(e => e.id);
            modelBuilder.Entity<paramconfig>().HasKey(e => e.id);
            modelBuilder.Entity<pda>().HasKey(e => e.codigo);
            modelBuilder.Entity<pdasaldoscxc>().HasKey(e => e.id);
            modelBuilder.Entity<pdasincrosaldosart>().HasKey(e => e.id);
            modelBuilder.Entity<pedidoven>().HasKey(e => e.id);
            modelBuilder.Entity<pediprov>().HasKey(e => e.id);
            modelBuilder.Entity<pediprovdet>().HasKey(e => e.id);
            modelBuilder.Entity<periocidadnomina>().HasKey(e => e.codigo);
            modelBuilder.Entity<periodonomi>().HasKey(e => e.id);
            modelBuilder.Entity<periodos>().HasKey(e => e.id);
            modelBuilder.Entity<permiso>().HasKey(e => e.id);
            modelBuilder.Entity<permisoapp>().HasKey(e => e.id);
            modelBuilder.Entity<placa>().HasKey(e => e.id);
            modelBuilder.Entity<planientrega>().HasKey(e => e.id);
            modelBuilder.Entity<planientregadt>().HasKey(e => e.id);
            modelBuilder.Entity<precio>().HasKey(e => e.id);
            modelBuilder.Entity<presentacion>().HasKey(e => e.id);
            modelBuilder.Entity<proceso>().HasKey(e => e.id);
            modelBuilder.Entity<produ>().HasKey(e => e.id);
            modelBuilder.Entity<productloyaltyprogram>().HasKey(e => e.Id);
            modelBuilder.Entity<promocion>().HasKey(e => e.id);
            modelBuilder.Entity<provart>().HasKey(e => e.id);
            modelBuilder.Entity<provartdetalle>().HasKey(e => e.id);
            modelBuilder.Entity<proyeccionvacacion>().HasKey(e => e.id);
            modelBuilder.Entity<pventa>().HasKey(e => e.id);
            modelBuilder.Entity<refarchivo>().HasKey(e => e.id);
            modelBuilder.Entity<refarchivoadjunto>().HasKey(e => e.id);
            modelBuilder.Entity<regla>().HasKey(e => e.id);
            modelBuilder.Entity<reglaart>().HasKey(e => e.id);
            modelBuilder.Entity<reteresultado>().HasKey(e => e.id);
            modelBuilder.Entity<revelacion>().HasKey(e => e.id);
            modelBuilder.Entity<riesgo>().HasKey(e => e.codigo);
            modelBuilder.Entity<rutaentrega>().HasKey(e => e.id);
            modelBuilder.Entity<rutaven>().HasKey(e => e.id);
            modelBuilder.Entity<rutavendet>().HasKey(e => e.id);
            modelBuilder.Entity<rutavenprogramacion>().HasKey(e => e.id);
            modelBuilder.Entity<seguimientoruta>().HasKey(e => e.id);
            modelBuilder.Entity<separado>().HasKey(e => e.id);
            modelBuilder.Entity<tarbomb>().HasKey(e => e.codigo);
            modelBuilder.Entity<tarete>().HasKey(e => e.codigo);
            modelBuilder.Entity<tarica>().HasKey(e => e.codigo);
            modelBuilder.Entity<tariva>().HasKey(e => e.codigo);
            modelBuilder.Entity<tarjetapuntocliente>().HasKey(e => e.id);
            modelBuilder.Entity<tasacambiopar>().HasKey(e => e.id);
            modelBuilder.Entity<tercero>().HasKey(e => e.id);
            modelBuilder.Entity<tercerobase>().HasKey(e => e.id);
            modelBuilder.Entity<tercob>().HasKey(e => e.id);
            modelBuilder.Entity<terdircontactrela>().HasKey(e => e.id);
            modelBuilder.Entity<tergrupo>().HasKey(e => e.id);
            modelBuilder.Entity<tervend>().HasKey(e => e.id);
            modelBuilder.Entity<tipodoc>().HasKey(e => e.codigo);
            modelBuilder.Entity<tipodocgrupo>().HasKey(e => e.codigo);
            modelBuilder.Entity<tmpartsustituto>().HasKey(e => e.id);
            modelBuilder.Entity<tmpcartera>().HasKey(e => e.id);
            modelBuilder.Entity<tmpcodbar>().HasKey(e => e.id);
            modelBuilder.Entity<tmpinventario>().HasKey(e => e.codigo);
            modelBuilder.Entity<tmprecio>().HasKey(e => e.id);
            modelBuilder.Entity<tmptercero>().HasKey(e => e.codigo);
            modelBuilder.Entity<turnocaja>().HasKey(e => e.id);
            modelBuilder.Entity<usuario>().HasKey(e => e.id);
            modelBuilder.Entity<varformula>().HasKey(e => e.codigo);
            modelBuilder.Entity<vehiculo>().HasKey(e => e.id);
            modelBuilder.Entity<ventasDw>().HasKey(e => e.id);
            modelBuilder.Entity<versionsincro>().HasKey(e => e.id);
            // Keyless types: EF never tracks their instances, cannot insert, update or delete them
            // and cannot make them the principal of a relationship, so they only serve to read
            // rows shaped like these classes. None has a DbSet property here, so this call is what
            // adds each of them to the model.
            modelBuilder.Entity<wms_confirm_regula_stock_result>().HasNoKey();
            modelBuilder.Entity<wms_confirmacion_dev_cliente_cabecera_result>().HasNoKey();
            modelBuilder.Entity<wms_confirmacion_dev_cliente_detalle_result>().HasNoKey();
            modelBuilder.Entity<wms_confirmacion_dev_proveedor_cabecera_result>().HasNoKey();
            modelBuilder.Entity<wms_confirmacion_dev_proveedor_detalle_result>().HasNoKey();
            modelBuilder.Entity<wms_log_result>().HasNoKey();
            modelBuilder.Entity<wms_orden_cabecera_result>().HasNoKey();
            modelBuilder.Entity<wms_orden_detalle_result>().HasNoKey();
            modelBuilder.Entity<wms_planilla_result>().HasNoKey();
            modelBuilder.Entity<wms_planilladetalle_result>().HasNoKey();
            modelBuilder.Entity<zona>().HasKey(e => e.codigo);
            // Each HasOne(...).HasForeignKey(...) maps a navigation onto an existing column. The
            // column is named because many do not follow EF's convention, which only tries the
            // navigation or principal type name followed by the principal key name or Id;
            // articulo.tarete below uses tareterentaID, which that search would miss, and EF would
            // then invent a shadow column the table lacks. Whether a link is required follows from
            // the nullability of its foreign-key property: required links cascade deletes by
            // default, optional ones null the key on tracked dependents.
            modelBuilder.Entity<alca>().HasOne(e => e.documentoreferenciaini).WithMany().HasForeignKey(e => e.documentoreferenciainiID);
            modelBuilder.Entity<articulo>().HasOne(e => e.articulobase).WithMany().HasForeignKey(e => e.articulobaseID);
            modelBuilder.Entity<articulo>().HasOne(e => e.ccosto).WithMany().HasForeignKey(e => e.ccostoID);
            modelBuilder.Entity<articulo>().HasOne(e => e.grupo).WithMany().HasForeignKey(e => e.grupoID);
            modelBuilder.Entity<articulo>().HasOne(e => e.grupoctas).WithMany().HasForeignKey(e => e.grupoctasID);
            modelBuilder.Entity<articulo>().HasOne(e => e.grupoimpto).WithMany().HasForeignKey(e => e.grupoimptoID);
            modelBuilder.Entity<articulo>().HasOne(e => e.linea).WithMany().HasForeignKey(e => e.lineaID);
            modelBuilder.Entity<articulo>().HasOne(e => e.marca).WithMany().HasForeignKey(e => e.marcaID);
            // The navigation name and column differ here (tarete through tareterentaID), so this
            // link exists only because the column is named explicitly.
            modelBuilder.Entity<articulo>().HasOne(e => e.tarete).WithMany().HasForeignKey(e => e.tareterentaID);
            modelBuilder.Entity<gsitpedidoservicio>().HasOne(e => e.trabajador).WithMany().HasForeignKey(e => e.trabajadorID);
            modelBuilder.Entity<articulo>().HasOne(e => e.producto).WithMany().HasForeignKey(e => e.productoID);
            modelBuilder.Entity<articulo>().HasOne(e => e.tariva).WithMany().HasForeignKey(e => e.tarivaID);
            // articulobasepadre and the collection articulobases are the two ends of one
            // relationship keyed by articulobasepadreID, so on tracked entities setting either end
            // updates the other, and lazily loading either end queries that column.
            modelBuilder.Entity<articulobase>().HasOne(e => e.articulobasepadre).WithMany(e => e.articulobases).HasForeignKey(e => e.articulobasepadreID);
            modelBuilder.Entity<artkit>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            // Only kit has an inverse collection, artkits_kitID, so a kit's component rows are
            // reachable from the kit, while the articulo and presentacion links of artkit are
            // navigable only from artkit.
            modelBuilder.Entity<artkit>().HasOne(e => e.kit).WithMany(e => e.artkits_kitID).HasForeignKey(e => e.kitID);
            modelBuilder.Entity<artkit>().HasOne(e => e.presentacion).WithMany().HasForeignKey(e => e.presentacionID);
            modelBuilder.Entity<artopcionesvalortipoatributo>().HasOne(e => e.artvalor).WithMany().HasForeignKey(e => e.valorID);
            modelBuilder.Entity<artspromo>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            modelBuilder.Entity<artspromo>().HasOne(e => e.articulobase).WithMany().HasForeignKey(e => e.articulobaseID);
            modelBuilder.Entity<artspromo>().HasOne(e => e.bodega).WithMany().HasForeignKey(e => e.bodegaID);
            modelBuilder.Entity<artspromo>().HasOne(e => e.grupo).WithMany().HasForeignKey(e => e.grupoID);
            modelBuilder.Entity<artspromo>().HasOne(e => e.linea).WithMany().HasForeignKey(e => e.lineaID);
            modelBuilder.Entity<artspromo>().HasOne(e => e.listprecio).WithMany().HasForeignKey(e => e.listprecioID);
            modelBuilder.Entity<artspromo>().HasOne(e => e.marca).WithMany().HasForeignKey(e => e.marcaID);
            // artspromos on promocion is paired with artspromo.promocion; condicionpromos,
            // configured from the promocion side further down, uses a promocionID column of the
            // same name.
            modelBuilder.Entity<artspromo>().HasOne(e => e.promocion).WithMany(e => e.artspromos).HasForeignKey(e => e.promocionID);
            // artspromo.tercero follows proveedorID, not a terceroID column; provart.tercero
            // further down is set up the same way.
            modelBuilder.Entity<artspromo>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.proveedorID);
            // One-to-one sharing a key: HasForeignKey<artvalortexto>(e => e.id) makes
            // artvalortexto the dependent and its own primary key the reference, so an
            // artvalortexto has the same id as its artvalor and there is at most one per artvalor.
            // For one-to-one links EF cannot tell which side holds the key, so the generic
            // argument decides it.
            modelBuilder.Entity<artvalor>().HasOne(e => e.artvalortexto).WithOne(e => e.artvalor).HasForeignKey<artvalortexto>(e => e.id);
            modelBuilder.Entity<artvaloratributoarticulomaestro>().HasOne(e => e.artatributo).WithMany().HasForeignKey(e => e.atributoID);
            modelBuilder.Entity<artvaloratributoarticulomaestro>().HasOne(e => e.artvalor).WithMany().HasForeignKey(e => e.valorID);
            modelBuilder.Entity<artvariantecombinacion>().HasOne(e => e.artatributo).WithMany().HasForeignKey(e => e.atributoID);
            modelBuilder.Entity<artvariantecombinacion>().HasOne(e => e.articulobase).WithMany().HasForeignKey(e => e.articulobasevarianteID);
            modelBuilder.Entity<artvariantecombinacion>().HasOne(e => e.artvalor).WithMany().HasForeignKey(e => e.valorID);
            modelBuilder.Entity<atfctasperfilcontab>().HasOne(e => e.cuentacontrapartida).WithMany().HasForeignKey(e => e.cuentacontrapartidaID);
            // The inverse collection on atfperfilcontab is itself named atfctasperfilcontab, the
            // same as the dependent type and its DbSet.
            modelBuilder.Entity<atfctasperfilcontab>().HasOne(e => e.atfperfilcontab).WithMany(e => e.atfctasperfilcontab).HasForeignKey(e => e.atfperfilcontabID);
            modelBuilder.Entity<cargo>().HasOne(e => e.riesgo).WithMany().HasForeignKey(e => e.riesgoID);
            modelBuilder.Entity<categoriaproyecto>().HasOne(e => e.categoriagasto).WithMany().HasForeignKey(e => e.categoriagastoID);
            // ccosto, documento, itart, itcontab and tipodoc each reach areadatos through their
            // own areadatosID column.
            modelBuilder.Entity<ccosto>().HasOne(e => e.areadatos).WithMany().HasForeignKey(e => e.areadatosID);
            // HasPrincipalKey makes ciudad.dptoID point at the dpto row's codigo rather than its
            // primary key id, so codigo becomes an alternate key: EF requires it non-null and
            // unique among tracked rows, and throws if it is changed on a tracked entity.
            // ciudad.codigo and pais.codigo are used the same way by condicionpromo, documento,
            // dpto and tercero below.
            modelBuilder.Entity<ciudad>().HasOne(e => e.dpto).WithMany().HasForeignKey(e => e.dptoID).HasPrincipalKey(e => e.codigo);
            // Same shared-key pattern: cliente is the dependent and its own id is the foreign key
            // to tercero, so a cliente's id equals its tercero's id and tercero.cliente holds that
            // one row or null.
            modelBuilder.Entity<cliente>().HasOne(e => e.tercero).WithOne(e => e.cliente).HasForeignKey<cliente>(e => e.id);
            modelBuilder.Entity<codbar>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            modelBuilder.Entity<conceptonomina>().HasOne(e => e.formula).WithMany().HasForeignKey(e => e.formulaID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.articulobase).WithMany().HasForeignKey(e => e.articulobaseID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.ciudad).WithMany().HasForeignKey(e => e.ciudadID).HasPrincipalKey(e => e.codigo);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.cliente).WithMany().HasForeignKey(e => e.clienteID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.dpto).WithMany().HasForeignKey(e => e.dptoID).HasPrincipalKey(e => e.codigo);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.fpago).WithMany().HasForeignKey(e => e.fpagoID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.grupoter).WithMany().HasForeignKey(e => e.grupoterID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.listprecio).WithMany().HasForeignKey(e => e.listprecioID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.tipodoc).WithMany().HasForeignKey(e => e.tipodocID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.tipodocgrupo).WithMany().HasForeignKey(e => e.tipodocgrupoID);
            modelBuilder.Entity<condicionpromo>().HasOne(e => e.vendedor).WithMany().HasForeignKey(e => e.vendedorID);
            modelBuilder.Entity<condipago>().HasOne(e => e.fpago).WithMany().HasForeignKey(e => e.fpagoID);
            modelBuilder.Entity<consservicio>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            // No foreign key is named, so EF picks one by convention from the navigation name and
            // cargo's key, looking for a property named cargo followed by codigo or Id, and if
            // contrato has none it adds a shadow property whose column the table must then
            // provide. Check which property EF settled on before renaming anything on contrato.
            modelBuilder.Entity<contrato>().HasOne(e => e.cargo).WithMany();
            modelBuilder.Entity<contrato>().HasOne(e => e.nomina).WithMany().HasForeignKey(e => e.nominaID);
            modelBuilder.Entity<contrato>().HasOne(e => e.tercero1).WithMany().HasForeignKey(e => e.terceroID);
            modelBuilder.Entity<ctasconceptonomi>().HasOne(e => e.conceptonomina).WithMany().HasForeignKey(e => e.conceptonominaID);
            modelBuilder.Entity<direccionpostal>().HasOne(e => e.dircontactbase).WithMany().HasForeignKey(e => e.dircontactbaseID);
            modelBuilder.Entity<docnomicontrato>().HasOne(e => e.documento).WithMany().HasForeignKey(e => e.documentID);
            modelBuilder.Entity<documento>().HasOne(e => e.areadatos).WithMany().HasForeignKey(e => e.areadatosID);
            modelBuilder.Entity<documento>().HasOne(e => e.bodega).WithMany().HasForeignKey(e => e.bodegaID);
            modelBuilder.Entity<documento>().HasOne(e => e.ccosto).WithMany().HasForeignKey(e => e.ccostoID);
            modelBuilder.Entity<documento>().HasOne(e => e.cheque).WithMany().HasForeignKey(e => e.chequeid);
            modelBuilder.Entity<documento>().HasOne(e => e.ciudad).WithMany().HasForeignKey(e => e.ciudadID).HasPrincipalKey(e => e.codigo);
            modelBuilder.Entity<documento>().HasOne(e => e.cobrador).WithMany().HasForeignKey(e => e.cobradorID);
            modelBuilder.Entity<documento>().HasOne(e => e.devolcausal).WithMany().HasForeignKey(e => e.devolcausalID);
            modelBuilder.Entity<documento>().HasOne(e => e.direccionpostalcobro).WithMany().HasForeignKey(e => e.direccionpostalcobroID);
            modelBuilder.Entity<documento>().HasOne(e => e.direccionpostalenvio).WithMany().HasForeignKey(e => e.direccionpostalenvioID);
            // docrela1 and docrelahijos1 are the two ends of one relationship keyed by docrela1ID,
            // so on tracked entities setting either end updates the other.
            modelBuilder.Entity<documento>().HasOne(e => e.docrela1).WithMany(e => e.docrelahijos1).HasForeignKey(e => e.docrela1ID);
            modelBuilder.Entity<documento>().HasOne(e => e.empresa).WithMany().HasForeignKey(e => e.empresaID);
            modelBuilder.Entity<documento>().HasOne(e => e.fideprograma).WithMany().HasForeignKey(e => e.fideprogramaID);
            modelBuilder.Entity<documento>().HasOne(e => e.infocontactocobro).WithMany().HasForeignKey(e => e.infocontactocobroID);
            modelBuilder.Entity<documento>().HasOne(e => e.infocontactoenvio).WithMany().HasForeignKey(e => e.infocontactoenvioID);
            modelBuilder.Entity<documento>().HasOne(e => e.listprecio).WithMany().HasForeignKey(e => e.listprecioID);
            modelBuilder.Entity<documento>().HasOne(e => e.pais).WithMany().HasForeignKey(e => e.paisID).HasPrincipalKey(e => e.codigo);
            modelBuilder.Entity<documento>().HasOne(e => e.periodonomi).WithMany().HasForeignKey(e => e.periodonomiID);
            modelBuilder.Entity<documento>().HasOne(e => e.concepto).WithMany().HasForeignKey(e => e.conceptoID);
            modelBuilder.Entity<documento>().HasOne(e => e.turnocaja).WithMany().HasForeignKey(e => e.turnocajaID);
            modelBuilder.Entity<documento>().HasOne(e => e.placa).WithMany().HasForeignKey(e => e.placaID);
            modelBuilder.Entity<documento>().HasOne(e => e.planentrega).WithMany().HasForeignKey(e => e.planentregaID);
            // planentrega and planientrega are two separate navigations, each with its own column
            // (planentregaID, planientregaID); they differ by one letter, so pick by column.
            modelBuilder.Entity<documento>().HasOne(e => e.planientrega).WithMany().HasForeignKey(e => e.planientregaID);
            modelBuilder.Entity<documento>().HasOne(e => e.precio).WithMany().HasForeignKey(e => e.precioID);
            modelBuilder.Entity<documento>().HasOne(e => e.tarete).WithMany().HasForeignKey(e => e.tareteID);
            modelBuilder.Entity<documento>().HasOne(e => e.taretecree).WithMany().HasForeignKey(e => e.taretecreeID);
            modelBuilder.Entity<documento>().HasOne(e => e.tareteiva).WithMany().HasForeignKey(e => e.tarete_ivaID);
            modelBuilder.Entity<documento>().HasOne(e => e.tarica).WithMany().HasForeignKey(e => e.taricaID);
            // The names cross over: navigation tercero follows terceroID1, while tercero1 follows
            // terceroID, the column that contrato.tercero1, itcontab.tercero and itnomi.tercero
            // also use. Choose the navigation by its column, not its name.
            modelBuilder.Entity<documento>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.terceroID1);
            modelBuilder.Entity<documento>().HasOne(e => e.tercero1).WithMany().HasForeignKey(e => e.terceroID);
            // documento reaches tipodoc through the column tipo, which therefore holds a tipodoc
            // codigo, the key set above; condicionpromo uses tipodocID for the same target.
            modelBuilder.Entity<documento>().HasOne(e => e.tipodoc).WithMany().HasForeignKey(e => e.tipo);
            modelBuilder.Entity<documento>().HasOne(e => e.vendedor).WithMany().HasForeignKey(e => e.vendedorID);
            modelBuilder.Entity<dpto>().HasOne(e => e.pais).WithMany().HasForeignKey(e => e.paisID).HasPrincipalKey(e => e.codigo);
            modelBuilder.Entity<empresa>().HasOne(e => e.periodo).WithMany().HasForeignKey(e => e.periodoID);
            modelBuilder.Entity<empresa>().HasOne(e => e.reteftedescon).WithMany().HasForeignKey(e => e.reteftedescontID);
            modelBuilder.Entity<empresa>().HasOne(e => e.reteftepagar).WithMany().HasForeignKey(e => e.reteftepagarID);
            modelBuilder.Entity<fideprograma>().HasOne(e => e.ccosto).WithMany().HasForeignKey(e => e.ccostoID);
            modelBuilder.Entity<fideprograma>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.clienteID);
            modelBuilder.Entity<flujodoc>().HasOne(e => e.documento).WithMany(e => e.flujodocs).HasForeignKey(e => e.documentID);
            modelBuilder.Entity<flujodoc>().HasOne(e => e.itart).WithMany().HasForeignKey(e => e.itartID);
            modelBuilder.Entity<flujodoc>().HasOne(e => e.planientrega).WithMany().HasForeignKey(e => e.planientregaID);
            modelBuilder.Entity<flujodoc>().HasOne(e => e.planientregadt).WithMany().HasForeignKey(e => e.planientregadtID);
            modelBuilder.Entity<fondoempleado>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.terceroID);
            // fondoempleado has two distinct links, tercero by terceroID and tercerofondo by
            // fondoID, kept apart by their foreign keys.
            modelBuilder.Entity<fondoempleado>().HasOne(e => e.tercerofondo).WithMany().HasForeignKey(e => e.fondoID);
            modelBuilder.Entity<fpago>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.terceroID);
            modelBuilder.Entity<grupoimptodetalle>().HasOne(e => e.imptoimpuesto).WithMany().HasForeignKey(e => e.imptoimpuestoID);
            modelBuilder.Entity<gsitpedidoservicio>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            modelBuilder.Entity<gsitpedidoservicio>().HasOne(e => e.categoriaproyecto).WithMany().HasForeignKey(e => e.categoriaproyectoID);
            modelBuilder.Entity<gsitpedidoservicio>().HasOne(e => e.gsobjetoservicio).WithMany().HasForeignKey(e => e.objetoservicioID);
            modelBuilder.Entity<gsitpedidoservicio>().HasOne(e => e.gsrelacionobjetoservicio).WithMany().HasForeignKey(e => e.relacionobjetoservicioID);
            modelBuilder.Entity<gsitpedidoservicio>().HasOne(e => e.gstareaservicio).WithMany().HasForeignKey(e => e.tareaservicioID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gsareadiagnostico).WithMany().HasForeignKey(e => e.areadiagnosticoID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gsareasintoma).WithMany().HasForeignKey(e => e.areasintomaID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gscondicion).WithMany().HasForeignKey(e => e.condicionID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gsdiagnostico).WithMany().HasForeignKey(e => e.diagnosticoID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gsetapareparacion).WithMany().HasForeignKey(e => e.etapareparacionID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gsobjetoservicio).WithMany().HasForeignKey(e => e.objetoservicioID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gsrelacionobjetoservicio).WithMany().HasForeignKey(e => e.relacionobjetoservicioID);
            modelBuilder.Entity<gsitreparapedidoservicio>().HasOne(e => e.gsresolucion).WithMany().HasForeignKey(e => e.resolucionID);
            modelBuilder.Entity<infocontacto>().HasOne(e => e.dircontactbase).WithMany().HasForeignKey(e => e.dircontactbaseID);
            modelBuilder.Entity<itart>().HasOne(e => e.areadatos).WithMany().HasForeignKey(e => e.areadatosID);
            modelBuilder.Entity<itart>().HasOne(e => e.artcatalogo).WithMany().HasForeignKey(e => e.catalogoID);
            modelBuilder.Entity<itart>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            modelBuilder.Entity<itart>().HasOne(e => e.producto).WithMany().HasForeignKey(e => e.productoID);
            modelBuilder.Entity<itart>().HasOne(e => e.bodega).WithMany().HasForeignKey(e => e.bodegaID);
            modelBuilder.Entity<itart>().HasOne(e => e.ccosto).WithMany().HasForeignKey(e => e.ccostoID);
            modelBuilder.Entity<itart>().HasOne(e => e.devolcausal).WithMany().HasForeignKey(e => e.devolcausalID);
            // Collections paired with their foreign keys give documento one list per line table
            // (itarts here; itartimptos, itcontabs, itfpagos, itimptoretes, itnomis, ittrans and
            // flujodocs likewise): each holds the rows whose key equals the documento's id, and
            // the first read of a list lazily loads all of them in one query.
            modelBuilder.Entity<itart>().HasOne(e => e.documento).WithMany(e => e.itarts).HasForeignKey(e => e.documentID);
            modelBuilder.Entity<itart>().HasOne(e => e.itpedreladoccedi).WithMany().HasForeignKey(e => e.itpedreladoccediID);
            modelBuilder.Entity<itart>().HasOne(e => e.listprecio).WithMany().HasForeignKey(e => e.listprecioID);
            modelBuilder.Entity<itart>().HasOne(e => e.tariva).WithMany().HasForeignKey(e => e.tarivaID);
            modelBuilder.Entity<itartimpto>().HasOne(e => e.documento).WithMany(e => e.itartimptos).HasForeignKey(e => e.documentID);
            modelBuilder.Entity<itartimpto>().HasOne(e => e.itart).WithMany().HasForeignKey(e => e.itartID);
            modelBuilder.Entity<itartimpto>().HasOne(e => e.imptoimpuesto).WithMany().HasForeignKey(e => e.imptoimpuestoID);
            modelBuilder.Entity<imptovalorimpuesto>().HasOne(e => e.imptoimpuesto).WithMany().HasForeignKey(e => e.impuestoID);
            modelBuilder.Entity<itcontab>().HasOne(e => e.areadatos).WithMany().HasForeignKey(e => e.areadatosID);
            modelBuilder.Entity<itcontab>().HasOne(e => e.ccosto).WithMany().HasForeignKey(e => e.ccostoID);
            modelBuilder.Entity<itcontab>().HasOne(e => e.cuenta).WithMany().HasForeignKey(e => e.cuentaID);
            // itcontab has a second link below, documentorela by docrelaID with its own inverse
            // itcontabsdocrela. Naming each inverse keeps the two relationships apart, so a line
            // sits in one list through documentID and can sit in another through docrelaID.
            modelBuilder.Entity<itcontab>().HasOne(e => e.documento).WithMany(e => e.itcontabs).HasForeignKey(e => e.documentID);
            modelBuilder.Entity<itcontab>().HasOne(e => e.documentorela).WithMany(e => e.itcontabsdocrela).HasForeignKey(e => e.docrelaID);
            modelBuilder.Entity<itcontab>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.terceroID);
            modelBuilder.Entity<itcontabrela>().HasOne(e => e.documento).WithMany().HasForeignKey(e => e.documentID);
            modelBuilder.Entity<itestadofe>().HasOne(e => e.documento).WithMany().HasForeignKey(e => e.documentID);
            modelBuilder.Entity<itfis_precio>().HasOne(e => e.fisico).WithMany().HasForeignKey(e => e.fisicoID);
            modelBuilder.Entity<itfpago>().HasOne(e => e.cheque).WithMany().HasForeignKey(e => e.chequeID);
            modelBuilder.Entity<itfpago>().HasOne(e => e.documento).WithMany(e => e.itfpagos).HasForeignKey(e => e.documentID);
            // itfpago follows the same two-link pattern: itfpagos by documentID, itfpagosdocrela
            // by docrelaID.
            modelBuilder.Entity<itfpago>().HasOne(e => e.documentorela).WithMany(e => e.itfpagosdocrela).HasForeignKey(e => e.docrelaID);
            modelBuilder.Entity<itfpago>().HasOne(e => e.fpago).WithMany().HasForeignKey(e => e.fpagoID);
            modelBuilder.Entity<itfpago>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.terceroID);
            // The column here is documentoID, not documentID as on the other line tables.
            modelBuilder.Entity<itimptorete>().HasOne(e => e.documento).WithMany(e => e.itimptoretes).HasForeignKey(e => e.documentoID);
            modelBuilder.Entity<itimptorete>().HasOne(e => e.itart).WithMany().HasForeignKey(e => e.itartID);
            modelBuilder.Entity<itimptorete>().HasOne(e => e.tarete).WithMany().HasForeignKey(e => e.tareteID);
            // conceptonomina is keyed by codigo, so itnomi.conceptoID holds that codigo;
            // ctasconceptonomi.conceptonominaID points the same way.
            modelBuilder.Entity<itnomi>().HasOne(e => e.conceptonomina).WithMany().HasForeignKey(e => e.conceptoID);
            // IsRequired(false) makes this relationship optional regardless of what EF would infer
            // from novedadID's type, so an Include of conceptonov becomes a left join and itnomi
            // rows with no matching conceptonov are still returned, with the navigation left null.
            modelBuilder.Entity<itnomi>().HasOne(e => e.conceptonov).WithMany().HasForeignKey(e => e.novedadID).IsRequired(false);
            modelBuilder.Entity<itnomi>().HasOne(e => e.contrato).WithMany().HasForeignKey(e => e.contratoID);
            modelBuilder.Entity<itnomi>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.terceroID);
            modelBuilder.Entity<itnomi>().HasOne(e => e.docrela).WithMany().HasForeignKey(e => e.docrelaID);
            modelBuilder.Entity<itnomi>().HasOne(e => e.documento).WithMany(e => e.itnomis).HasForeignKey(e => e.documentID);
            // No inverse collection: an itnomi reaches its parent through itnomipadreID, but the
            // parent has no list of its children, so finding them takes a query on itnomipadreID.
            modelBuilder.Entity<itnomi>().HasOne(e => e.itnomipadre).WithMany().HasForeignKey(e => e.itnomipadreID);
            modelBuilder.Entity<itnomi>().HasOne(e => e.itnomiresolformula).WithMany().HasForeignKey(e => e.itnomiresolformulaID);
            modelBuilder.Entity<itpedreladoccedi>().HasOne(e => e.itcompra).WithMany().HasForeignKey(e => e.itcompraID);
            modelBuilder.Entity<itpedreladoccedi>().HasOne(e => e.itdevolremidesp).WithMany().HasForeignKey(e => e.itdevolremidespID);
            modelBuilder.Entity<itpedreladoccedi>().HasOne(e => e.itordcompra).WithMany().HasForeignKey(e => e.itordcompraID);
            modelBuilder.Entity<itpedreladoccedi>().HasOne(e => e.itremidesp).WithMany().HasForeignKey(e => e.itremidespID);
            modelBuilder.Entity<itpedrelafactuprog>().HasOne(e => e.itfactura).WithMany().HasForeignKey(e => e.itfacturaID);
            modelBuilder.Entity<itpedrelafactuprog>().HasOne(e => e.itped).WithMany().HasForeignKey(e => e.itpedID);
            modelBuilder.Entity<itpedrelafactuprog>().HasOne(e => e.itprefactura).WithMany().HasForeignKey(e => e.itprefacturaID);
            modelBuilder.Entity<ittran>().HasOne(e => e.cuenta).WithMany().HasForeignKey(e => e.cuentaID);
            modelBuilder.Entity<ittran>().HasOne(e => e.cuentacontrap).WithMany().HasForeignKey(e => e.cuentacontrapID);
            modelBuilder.Entity<ittran>().HasOne(e => e.documento).WithMany(e => e.ittrans).HasForeignKey(e => e.documentID);
            // One-to-one through a separate column: ittranactivo is the dependent via ittranID, so
            // EF treats ittranID as unique and each ittran has at most one ittranactivo, reachable
            // from either end. activoID on the next line is an ordinary many-to-one link.
            modelBuilder.Entity<ittranactivo>().HasOne(e => e.ittran).WithOne(e => e.ittranactivo).HasForeignKey<ittranactivo>(e => e.ittranID);
            modelBuilder.Entity<ittranactivo>().HasOne(e => e.atfactivo).WithMany().HasForeignKey(e => e.activoID);
            modelBuilder.Entity<licmoduloempresa>().HasOne(e => e.licrecursoempresa).WithMany().HasForeignKey(e => e.recursoempresaID);
            modelBuilder.Entity<licrecurso>().HasOne(e => e.liccuentausuario).WithMany().HasForeignKey(e => e.cuentausuarioID);
            modelBuilder.Entity<licrecursoempresa>().HasOne(e => e.licrecurso).WithMany().HasForeignKey(e => e.recursoID);
            modelBuilder.Entity<licusuariomodulo>().HasOne(e => e.licmoduloempresa).WithMany().HasForeignKey(e => e.moduloempresaID);
            modelBuilder.Entity<niiftaxonomia>().HasOne(e => e.niiftaxocomponente).WithMany().HasForeignKey(e => e.taxocomponenteID);
            modelBuilder.Entity<nomina>().HasOne(e => e.grupoctas).WithMany().HasForeignKey(e => e.grupoctasID);
            modelBuilder.Entity<permiso>().HasOne(e => e.usuario).WithMany().HasForeignKey(e => e.usuarioID);
            modelBuilder.Entity<planientrega>().HasOne(e => e.transportador).WithMany().HasForeignKey(e => e.transportaID);
            modelBuilder.Entity<planientrega>().HasOne(e => e.vehiculo).WithMany().HasForeignKey(e => e.vehiculoID);
            modelBuilder.Entity<planientregadt>().HasOne(e => e.documento).WithMany().HasForeignKey(e => e.documentID);
            // planientrega's planientregadts list is paired with planientregadt.planientrega, so
            // on tracked entities setting either end updates the other.
            modelBuilder.Entity<planientregadt>().HasOne(e => e.planientrega).WithMany(e => e.planientregadts).HasForeignKey(e => e.planientregaID);
            modelBuilder.Entity<precio>().HasOne(e => e.articulo).WithMany().HasForeignKey(e => e.articuloID);
            // precio refers to another row through precioID with no collection back;
            // documento.precio above uses a column of the same name.
            modelBuilder.Entity<precio>().HasOne(e => e.precio1).WithMany().HasForeignKey(e => e.precioID);
            // presentacion rows are listed in articulo.presentaciones; artkit.presentacion above
            // is a separate link through presentacionID.
            modelBuilder.Entity<presentacion>().HasOne(e => e.articulo).WithMany(e => e.presentaciones).HasForeignKey(e => e.articuloID);
            modelBuilder.Entity<proceso>().HasOne(e => e.proceso_idpadre).WithMany().HasForeignKey(e => e.idpadre);
            // productloyaltyprogram uses productId and loyaltyprogramId, names that no convention
            // derives from the navigations articulo and fideprograma, which is why both keys are
            // named.
            modelBuilder.Entity<productloyaltyprogram>().HasOne(e => e.articulo).WithMany(e => e.productloyaltyprograms).HasForeignKey(e => e.productId);
            modelBuilder.Entity<productloyaltyprogram>().HasOne(e => e.fideprograma).WithMany().HasForeignKey(e => e.loyaltyprogramId);
            modelBuilder.Entity<promocion>().HasOne(e => e.grupopromo).WithMany().HasForeignKey(e => e.grupopromoID);
            modelBuilder.Entity<provart>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.proveedorID);
            modelBuilder.Entity<refarchivoadjunto>().HasOne(e => e.refarchivo).WithMany().HasForeignKey(e => e.refarchivoID);
            modelBuilder.Entity<regla>().HasOne(e => e.gruporegla).WithMany().HasForeignKey(e => e.gruporeglaID);
            modelBuilder.Entity<reglaart>().HasOne(e => e.meta).WithMany().HasForeignKey(e => e.metaID);
            modelBuilder.Entity<reteresultado>().HasOne(e => e.documento).WithMany().HasForeignKey(e => e.documentID);
            modelBuilder.Entity<revelacion>().HasOne(e => e.documento).WithMany().HasForeignKey(e => e.documentID);
            modelBuilder.Entity<rutavendet>().HasOne(e => e.tercero).WithMany().HasForeignKey(e => e.clienteID);
            // No foreign key is named: EF looks for a property named rutavendet followed by the
            // key name id or Id, or falls back to a shadow property, and whatever it picks decides
            // which rutavendet each rutavenprogramacion loads.
            modelBuilder.Entity<rutavenprogramacion>().HasOne(e => e.rutavendet).WithMany();
            modelBuilder.Entity<seguimientoruta>().HasOne(e => e.rutavenprogramacion).WithMany().HasForeignKey(e => e.rutavenprogramacionID);
            modelBuilder.Entity<tarica>().HasOne(e => e.cuenta).WithMany().HasForeignKey(e => e.ctareticaID);
            modelBuilder.Entity<tarica>().HasOne(e => e.tarbomb).WithMany().HasForeignKey(e => e.tarbombID);
            modelBuilder.Entity<tercero>().HasOne(e => e.ciudad).WithMany().HasForeignKey(e => e.ciudadID).HasPrincipalKey(e => e.codigo);
            // Also left to convention: the foreign key behind condipago_condipagoID is whatever
            // property EF matches from that navigation name and the target's key name, or a shadow
            // property if none matches.
            modelBuilder.Entity<tercero>().HasOne(e => e.condipago_condipagoID).WithMany();
            modelBuilder.Entity<tercero>().HasOne(e => e.tercerobase).WithMany().HasForeignKey(e => e.tercerobaseID);
            modelBuilder.Entity<tipodoc>().HasOne(e => e.areadatos).WithMany().HasForeignKey(e => e.areadatosID);
            modelBuilder.Entity<tipodoc>().HasOne(e => e.bodega).WithMany().HasForeignKey(e => e.bodegaID);
            modelBuilder.Entity<tipodoc>().HasOne(e => e.bodega2).WithMany().HasForeignKey(e => e.bodega2ID);
            modelBuilder.Entity<tipodoc>().HasOne(e => e.fpago).WithMany().HasForeignKey(e => e.fpagoID);
            modelBuilder.Entity<tipodoc>().HasOne(e => e.listprecio).WithMany().HasForeignKey(e => e.listprecioID);
            modelBuilder.Entity<tipodoc>().HasOne(e => e.tarete).WithMany().HasForeignKey(e => e.tareteID);
            // From here relationships are configured from the principal's side: HasMany names the
            // collection and WithOne() with no argument means the child has no navigation back,
            // only its foreign-key property.
            modelBuilder.Entity<articulo>().HasMany(e => e.provarts).WithOne().HasForeignKey(e => e.articuloID);
            modelBuilder.Entity<docnomicontrato>().HasMany(e => e.itestadofes).WithOne().HasForeignKey(e => e.docnomicontratoID);
            modelBuilder.Entity<documento>().HasMany(e => e.enviodocumento).WithOne().HasForeignKey(e => e.documentID);
            modelBuilder.Entity<documento>().HasMany(e => e.itemscambios).WithOne().HasForeignKey(e => e.documentID);
            // grupo's grupos list holds the rows whose grupopadre equals this grupo's codigo, its
            // key; those rows have no navigation to the parent.
            modelBuilder.Entity<grupo>().HasMany(e => e.grupos).WithOne().HasForeignKey(e => e.grupopadre);
            modelBuilder.Entity<grupoimpto>().HasMany(e => e.grupoimptodetalles).WithOne().HasForeignKey(e => e.grupoimptoID);
            modelBuilder.Entity<gspedidoservicio>().HasMany(e => e.gsitpedidoservicios).WithOne().HasForeignKey(e => e.pedidoservicioID);
            modelBuilder.Entity<gspedidoservicio>().HasMany(e => e.gsitreparapedidoservicios).WithOne().HasForeignKey(e => e.pedidoservicioID);
            modelBuilder.Entity<itart>().HasMany(e => e.itordcomprarelaitpedidos_itordcompraID).WithOne().HasForeignKey(e => e.itordcompraID);
            modelBuilder.Entity<meta>().HasMany(e => e.metaitems).WithOne().HasForeignKey(e => e.metaID);
            modelBuilder.Entity<pediprov>().HasMany(e => e.pediprovdets).WithOne().HasForeignKey(e => e.pediprovID);
            modelBuilder.Entity<promocion>().HasMany(e => e.condicionpromos).WithOne().HasForeignKey(e => e.promocionID);
            modelBuilder.Entity<provart>().HasMany(e => e.provartdetalles).WithOne().HasForeignKey(e => e.provartID);
            modelBuilder.Entity<regla>().HasMany(e => e.reglaarts).WithOne().HasForeignKey(e => e.reglaID);
            // tergrupos holds the tergrupo rows whose terceroID equals this tercero's id.
            modelBuilder.Entity<tercero>().HasMany(e => e.tergrupos).WithOne().HasForeignKey(e => e.terceroID);
            // Columns the database fills: the row versions (rowversion on SQL Server; a value on insert on the SQLite
            // stand-in) and the log's operation time, which the parts' inserts into logtransac may leave out.
            bool sqlite = Database.ProviderName == "Microsoft.EntityFrameworkCore.Sqlite";
            // The three builders are gathered first so one loop applies the same provider-specific
            // setup to each. documento and tariva name a CLR property; proceso uses the string
            // form Property<byte[]>("versionfila"), which works whether or not proceso declares
            // that property, and if it does not, EF keeps the value as a shadow property reachable
            // only through Entry(...).Property("versionfila"). ProviderName is compared exactly,
            // so every provider other than SQLite takes the rowversion branch.
            foreach (var versionfila in new[] { modelBuilder.Entity<documento>().Property(e => e.versionfila),
                modelBuilder.Entity<tariva>().Property(e => e.versionfila), modelBuilder.Entity<proceso>().Property<byte[]>("versionfila") })
            {
                // On SQLite the column gets 8 random bytes as a default, which applies only on
                // insert: EF leaves the column out of the INSERT when the entity's array is null
                // and reads back what the database produced, but inserts a non-null array as
                // given, and nothing here renews it on update. On SQL Server, rowversion with
                // ValueGeneratedOnAddOrUpdate tells EF the database sets the value, and EF reads
                // it back after every insert and update.
                if (sqlite) versionfila.HasDefaultValueSql("randomblob(8)");
                else versionfila.HasColumnType("rowversion").ValueGeneratedOnAddOrUpdate();
            }
            // getdate() returns the server's local time, while SQLite's CURRENT_TIMESTAMP returns
            // UTC as text in YYYY-MM-DD HH:MM:SS form. The default applies only when the entity
            // leaves fechaoper at its CLR default (null, or DateTime.MinValue for a non-nullable
            // DateTime); any other value is inserted as set.
            modelBuilder.Entity<logtransac>().Property(e => e.fechaoper).HasDefaultValueSql(sqlite ? "CURRENT_TIMESTAMP" : "getdate()");
            // The consecutive numbers are whole; SQLite keeps decimals as text ("120.0"), so there a decimal with a
            // scale is read back with that scale, as SQL Server gives it.
            modelBuilder.Entity<tipodoc>().Property(e => e.consec).HasPrecision(18, 0);
            // On SQLite only, every declared decimal or decimal? property with a configured scale
            // gets a converter that rounds on read; properties without a scale, and any whose
            // scale is set later in ConfigureQueryTypes or OnModelCreatingPartial, are read as
            // stored. The consec precision above must come before this loop or consec would be
            // skipped. Trace for consec: scale 0, stored text 120.0 reads as 120.0m, and
            // decimal.Round(120.0m, 0) gives 120.
            if (sqlite)
                foreach (var decimalProperty in modelBuilder.Model.GetEntityTypes().SelectMany(t => t.GetDeclaredProperties())
                    .Where(p => (Nullable.GetUnderlyingType(p.ClrType) ?? p.ClrType) == typeof(decimal) && p.GetScale() != null).ToList())
                {
                    // Value cannot throw here because the filter kept only properties with a
                    // scale; declaring scale inside the loop body gives each converter lambda its
                    // own copy, so every property rounds to its own scale.
                    int scale = decimalProperty.GetScale().Value;
                    // The converter writes values unchanged and only rounds what is read, using
                    // decimal.Round's default midpoint-to-even rule: at scale 2, 2.345 reads as
                    // 2.34 and 2.355 as 2.36. EF never passes null to a value converter, so this
                    // decimal-to-decimal converter serves decimal? properties as well.
                    decimalProperty.SetValueConverter(new ValueConverter<decimal, decimal>(v => v, v => decimal.Round(v, scale)));
                }
            // Runs after the keys, relationships and provider-specific setup, so configuration it
            // applies to the same members replaces what is set above; the SQLite decimal
            // converters are already in place when it runs.
            ConfigureQueryTypes(modelBuilder);
            // Runs last of all, after ConfigureQueryTypes; if no part of the class gives
            // OnModelCreatingPartial a body, the call does nothing.
            OnModelCreatingPartial(modelBuilder);
        }

        /// <summary>
        /// A partial method with no access modifier and a void return: a body is optional, and the
        /// method is private, so nothing outside the class can call it.
        /// </summary>
        partial void OnModelCreatingPartial(ModelBuilder modelBuilder);
    }
}
