/*
 * Maps the services database for Entity Framework Core through one context class and the plain row
 * classes behind its DbSets: process catalogue, configuration parameters, invoice headers, item
 * authorizations with their additional items and components, warehouse orders and encrypted files.
 * Callers get a context from Create, which picks the provider from the connection string and, for
 * SQLite, builds the schema from OnModelCreating before returning it. The optional service
 * provider is kept only so that code holding a context can resolve host services through
 * GetService.
 */
using ERP.DAL.SP01Context.Tables;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL.SP01Context
{
    /// <summary>
    /// The services database that 010's controllers read (processes, general configuration
    /// parameters, invoice headers, authorizations, factoring movements). SQL Server in
    /// production; the SQLite stand-in gets its schema from this model (EnsureCreated).
    /// A connection string holding "Server=" opens SQL Server, any other opens SQLite.
    /// </summary>
    public class ServicesDbContext : Microsoft.EntityFrameworkCore.DbContext
    {
        /// <summary>
        /// Host provider passed in by Create or by dependency injection. It is null outside a host,
        /// and GetService then returns null instead of throwing.
        /// </summary>
        private readonly IServiceProvider services;

        public ServicesDbContext(DbContextOptions<ServicesDbContext> options, IServiceProvider services = null) : base(options)
        {
            this.services = services;
        }

        /// <summary>
        /// Builds a ready context that the caller owns. A null commandTimeoutSeconds leaves the
        /// provider's default timeout in place.
        /// </summary>
        public static ServicesDbContext Create(string connectionString, IServiceProvider services = null, int? commandTimeoutSeconds = null)
        {
            // Null and empty strings are rejected before any provider is chosen, so a missing
            // environment entry shows this message and not a provider error.
            if (string.IsNullOrEmpty(connectionString))
                throw new ApplicationException("No hay una cadena de conexión configurada para el ambiente.");
            var builder = new DbContextOptionsBuilder<ServicesDbContext>();
            // A case-insensitive substring test: "server=.;Database=x" goes to SQL Server, while
            // "Data Source=app.db" goes to SQLite.
            if (connectionString.Contains("Server=", StringComparison.OrdinalIgnoreCase))
                builder.UseSqlServer(connectionString, o => o.CommandTimeout(commandTimeoutSeconds));
            else
                builder.UseSqlite(connectionString, o => o.CommandTimeout(commandTimeoutSeconds));
            var ctx = new ServicesDbContext(builder.Options, services);
            // EnsureCreated builds the tables from this model only when the database has none, so
            // an existing SQLite file keeps its data. SQL Server databases are never altered here.
            if (ctx.Database.IsSqlite())
                ctx.Database.EnsureCreated();
            return ctx;
        }

        /// <summary>A service of the host (e.g. ILogService), or null outside a host.</summary>
        public T GetService<T>() where T : class => services?.GetService(typeof(T)) as T;

        /// <summary>
        /// No table mapping is configured, so EF Core names each table after its DbSet property,
        /// and these property names are the table names.
        /// </summary>
        public DbSet<cor_procesos> cor_procesos { get; set; }
        public DbSet<general_config_params> general_config_params { get; set; }
        public DbSet<facturas_cabecero> facturas_cabecero { get; set; }
        public DbSet<autorizaciones_items> autorizaciones_items { get; set; }
        public DbSet<autorizaciones_items_adicionales> autorizaciones_items_adicionales { get; set; }
        public DbSet<autorizaciones_items_componentes> autorizaciones_items_componentes { get; set; }
        public DbSet<pedidos_almacen> pedidos_almacen { get; set; }
        public DbSet<archivos_seguros> archivos_seguros { get; set; }

        /// <summary>
        /// Only primary keys are configured. Columns, types and nullability follow EF Core
        /// conventions from the row classes, so the int keys are generated by the database on
        /// insert. AutorizacionesItemsService and SalesDocumentService rely on this when they read
        /// the new Id after SaveChanges.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The process catalogue is keyed by its text code, so two rows cannot share a
            // CveProceso.
            modelBuilder.Entity<cor_procesos>().HasKey(t => t.CveProceso);
            modelBuilder.Entity<general_config_params>().HasKey(t => t.Id);
            modelBuilder.Entity<facturas_cabecero>().HasKey(t => t.Id);
            // The child tables point back to IdAutorizacionItem through their own column of that
            // name. No navigation or foreign key is configured for that link.
            modelBuilder.Entity<autorizaciones_items>().HasKey(t => t.IdAutorizacionItem);
            modelBuilder.Entity<autorizaciones_items_adicionales>().HasKey(t => t.Id);
            modelBuilder.Entity<autorizaciones_items_componentes>().HasKey(t => t.Id);
            modelBuilder.Entity<pedidos_almacen>().HasKey(t => t.Id);
            modelBuilder.Entity<archivos_seguros>().HasKey(t => t.Id);
        }
    }
}

namespace ERP.DAL.SP01Context.Tables
{
    /// <summary>Process catalogue: the image/report format each process exports with.</summary>
    public class cor_procesos
    {
        public string CveProceso { get; set; }
        public string Descripcion { get; set; }
        public string cImage_Format { get; set; }
    }

    /// <summary>One general configuration parameter of a process at a level (company, branch, user).</summary>
    public class general_config_params
    {
        public int Id { get; set; }
        public string CveProceso { get; set; }
        public string Nivel { get; set; }
        public string CveCompany { get; set; }
        public int NumSucursal { get; set; }
        public string CveUser { get; set; }
        public string Campo { get; set; }
        public string Valor { get; set; }
        public string LabelName { get; set; }
        /// <summary>
        /// New rows start visible. ConfigService.Save relies on this when it creates a row for a
        /// field whose change sets some other column.
        /// </summary>
        public bool Visible { get; set; } = true;
        public bool Disabled { get; set; }
        public bool Required { get; set; }
    }

    /// <summary>Sales-invoice header (series, folio, date, POS advance payment link).</summary>
    public class facturas_cabecero
    {
        public int Id { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public DateTime Fecha { get; set; }
        public string RFCReceptor { get; set; }
        public string UUID { get; set; }
        public string Moneda { get; set; }
        public string FormaPago { get; set; }
        public string Estatus { get; set; }
        public string EmitidoPorReferencia { get; set; }
        public string Pagado { get; set; }
        public string SucursalFactura { get; set; }
        public string SucursalReferencia { get; set; }
        public string AnioAprobacion { get; set; }
        public string NumeroAprobacion { get; set; }
        public decimal Total { get; set; }
        public bool EsPosAnticipo { get; set; }
        public int IdUsuario { get; set; }
        public int IdAgrupador { get; set; }
        public DateTime? FechaReferencia { get; set; }
        /// <summary>
        /// Quotes share this table with invoices. The factoring queries skip rows with EsCotizacion
        /// set, and obtenerValidaCotizacion reads only those rows.
        /// </summary>
        public bool EsCotizacion { get; set; }
        public bool Facturada { get; set; }
        public string Xml { get; set; }
    }

    /// <summary>Item authorization, its additional items and its components.</summary>
    public class autorizaciones_items
    {
        public int IdAutorizacionItem { get; set; }
        public string CveItem { get; set; }
        public string Descripcion { get; set; }
        public decimal Cantidad { get; set; }
        /// <summary>
        /// New authorizations start active. ModificarAutorizacionCompleta clears the flag on the
        /// authorization it replaces, and IdAutorizacionItemAnt links the replacement back to it.
        /// </summary>
        public bool Activa { get; set; } = true;
        public int? IdAutorizacionItemAnt { get; set; }
    }

    public class autorizaciones_items_adicionales
    {
        public int Id { get; set; }
        public int IdAutorizacionItem { get; set; }
        public string CveItem { get; set; }
        public decimal Cantidad { get; set; }
    }

    public class autorizaciones_items_componentes
    {
        public int Id { get; set; }
        public int IdAutorizacionItem { get; set; }
        public string CveComponente { get; set; }
        public decimal Cantidad { get; set; }
    }

    /// <summary>Purchase order for a warehouse receipt.</summary>
    public class pedidos_almacen
    {
        public int Id { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public DateTime Fecha { get; set; }
        public string RFCEmisor { get; set; }
        public decimal Total { get; set; }
        public int IdUsuario { get; set; }
    }

    /// <summary>An encrypted file kept for the desktop application.</summary>
    public class archivos_seguros
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string Hash { get; set; }
        /// <summary>
        /// Raw file bytes, stored by SalesDocumentService together with the upper-case hex SHA-256
        /// of the same bytes in Hash.
        /// </summary>
        public byte[] Contenido { get; set; }
        public DateTime Fecha { get; set; }
    }
}
