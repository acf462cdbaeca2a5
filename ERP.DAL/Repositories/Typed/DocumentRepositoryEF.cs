using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO;
using ERP.Entities.Results;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Payroll;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of documents (documento): lookups by type and number, a document with the
    /// details a process needs, and the document queries of the electronic billing, the document
    /// verification and the integrity checks. Queries that join many tables of the ERP database
    /// are its stored procedures, called by the method's name.
    /// </summary>
    public partial class DocumentRepositoryEF : RepositoryEF<documento>, IDocumentoRepository
    {
        public DocumentRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Id of the document with that type and number, or null when there is none.</summary>
        public int? ObtenerDocumentoID(string tipo, string numero, bool tracking = true)
        {
            IQueryable<documento> query = tracking ? DbSet : DbSet.AsNoTracking();
            return query.Where(d => d.tipo == tipo && d.numero == numero).Select(d => (int?)d.id).FirstOrDefault();
        }

        /// <summary>Id of the auxiliary (mobile upload) copy of the document with that type and number.</summary>
        public int? ObtenerDocumentoAUXID(string tipo, string numero, bool tracking = true)
        {
            IQueryable<documento_aux> query = tracking ? DC.documento_aux : DC.documento_aux.AsNoTracking();
            return query.Where(d => d.tipo == tipo && d.numero == numero).Select(d => (int?)d.id).FirstOrDefault();
        }

        /// <summary>True when a document with that type and number is already on the server.</summary>
        public bool DocumentoYaExisteEnServidor(string tipo, string numero)
        {
            return DbSet.AsNoTracking().Any(d => d.tipo == tipo && d.numero == numero);
        }

        /// <summary>
        /// True when the server already processed its copy of the document (it is voided, or its
        /// inventory or accounting was already done), so an upload may not replace it.
        /// </summary>
        public bool DocumentoProcesadoEnServidor(string tipo, string numero)
        {
            return DbSet.AsNoTracking().Any(d => d.tipo == tipo && d.numero == numero && (d.anulado || d.inventariado == true || d.imputado == true));
        }

        /// <summary>True when the document with that type and number was sent as an electronic document (has enviodocumento rows).</summary>
        public bool DocumentoEmitidoElectronicamente(string tipo, string numero)
        {
            return DbSet.AsNoTracking().Any(d => d.tipo == tipo && d.numero == numero
                && DC.enviodocumento.Any(e => e.documentID == d.id));
        }

        /// <summary>The document by id; with includeDetails also its type, lines and payment lines (as GetWithDetails).</summary>
        public documento GetById(int id, bool includeDetails)
            => includeDetails ? GetWithDetails(id, includeDetails: true, includeTipodoc: true, includeItarts: true, includeFpagos: true) : GetById(id);

        /// <summary>
        /// The document with the asked details loaded (lines, payments, accounting, its type, taxes,
        /// third parties, mobile device).
        /// </summary>
        public documento GetWithDetails(int id, bool includeDetails = false, bool includeTipodoc = false, bool includeTareas = false,
            bool includeTareteIva = false, bool includeItarts = false, bool includeItcontabs = false, bool includeFpagos = false,
            bool includeProceso = false, bool includeTerceros1 = false, bool includeTerceros2 = false, bool includeTerceros3 = false,
            bool includeTerceros4 = false, bool includeMovil = false, bool includeMovilDeviceType = false)
        {
            return WithDetails(id, includeDetails, includeTipodoc, includeTareas, includeTareteIva, includeItarts, includeItcontabs, includeFpagos,
                includeProceso, includeTerceros1, includeTerceros2, includeTerceros3, includeTerceros4, includeMovil, includeMovilDeviceType).FirstOrDefault();
        }

        public Task<documento> GetWithDetailsAsync(int id, bool includeDetails = false, bool includeTipodoc = false, bool includeTareas = false,
            bool includeTareteIva = false, bool includeItarts = false, bool includeItcontabs = false, bool includeFpagos = false,
            bool includeProceso = false, bool includeTerceros1 = false, bool includeTerceros2 = false, bool includeTerceros3 = false,
            bool includeTerceros4 = false, bool includeMovil = false, bool includeMovilDeviceType = false, bool detpagos = false, bool separados = false,
            bool flujodocs = false)
        {
            var query = WithDetails(id, includeDetails, includeTipodoc, includeTareas, includeTareteIva, includeItarts, includeItcontabs, includeFpagos || detpagos,
                includeProceso, includeTerceros1, includeTerceros2, includeTerceros3, includeTerceros4, includeMovil, includeMovilDeviceType);
            if (separados) query = IncludeIfMapped(query, "itarts.separados");
            if (flujodocs) query = IncludeIfMapped(query, "flujodocs");
            return query.FirstOrDefaultAsync();
        }

        private IQueryable<documento> WithDetails(int id, bool includeDetails, bool includeTipodoc, bool includeTareas,
            bool includeTareteIva, bool includeItarts, bool includeItcontabs, bool includeFpagos, bool includeProceso,
            bool includeTerceros1, bool includeTerceros2, bool includeTerceros3, bool includeTerceros4, bool includeMovil, bool includeMovilDeviceType)
        {
            IQueryable<documento> query = DbSet.Where(d => d.id == id);
            if (includeDetails || includeItarts) query = IncludeIfMapped(query, "itarts");
            if (includeDetails) query = IncludeIfMapped(query, "itartimptos");
            if (includeTipodoc) query = IncludeIfMapped(query, "tipodoc");
            if (includeTareas) query = IncludeIfMapped(query, "tarete");
            if (includeTareteIva) query = IncludeIfMapped(query, "tareteiva");
            if (includeItcontabs) query = IncludeIfMapped(query, "itcontabs");
            if (includeFpagos) query = IncludeIfMapped(query, "itfpagos");
            if (includeProceso) query = IncludeIfMapped(query, "proceso");
            if (includeTerceros1) query = IncludeIfMapped(query, "tercero1");
            if (includeTerceros2) query = IncludeIfMapped(query, "tercero2");
            if (includeTerceros3) query = IncludeIfMapped(query, "tercero3");
            if (includeTerceros4) query = IncludeIfMapped(query, "tercero4");
            if (includeMovil || includeMovilDeviceType) query = IncludeIfMapped(query, "movil");
            if (includeMovilDeviceType) query = IncludeIfMapped(query, "movil.tipodispositivo");
            return query;
        }

        /// <summary>The document with its type, lines and their articles, as a job of the process queue needs it.</summary>
        public Task<documento> GetDocumentItartEntityForProcess(int documentoID, bool tracking)
        {
            IQueryable<documento> query = tracking ? DbSet : DbSet.AsNoTracking();
            query = IncludeIfMapped(query, "tipodoc");
            query = IncludeIfMapped(query, "itarts.articulo");
            return query.FirstOrDefaultAsync(d => d.id == documentoID);
        }

        /// <summary>Header of a document for electronic billing, with its items, payments and tax totals (read from the tables).</summary>
        public Task<DocumentElectronicBillingResult> GetDocumentForElectronicBilling(int documentID)
            => ReadDocumentForElectronicBilling(documentID);

        /// <summary>Header of an electronic document by its id, with its items, payments and tax totals (read from the tables).</summary>
        public Task<DocumentElectronicBillingResult> GetEletronicDocumentByIdResult(int documentID)
            => ReadDocumentForElectronicBilling(documentID);

        /// <summary>Payroll document of one contract for electronic payroll, with its worker, period, employer and payroll lines (read from the tables).</summary>
        public Task<DocumentForElectronicPayRollResult> GetDocumentForElectronicPayRollResult(int docNomiContratoId, string subTipodoc, bool esAjuste)
            => ReadDocumentForElectronicPayRoll(docNomiContratoId, subTipodoc, esAjuste);

        /// <summary>Sales orders with the given ids, of a document class, in approval state (stored procedure).</summary>
        public Task<List<PedidoVentaAprobaResult>> GetSalesOrderByApprovalResults(IEnumerable<int> docsID, string clasedoc, ERP.Constants.StateOrderApprovalView estado)
        {
            return DC.ExecuteProcedureAsync<PedidoVentaAprobaResult>("GetSalesOrderByApprovalResults",
                ("docsID", docsID == null ? null : string.Join(",", docsID)), ("clasedoc", clasedoc), ("estado", (int)estado));
        }

        /// <summary>Sales orders between two dates in the filtered states (stored procedure).</summary>
        public Task<List<PedidoVentaAprobaResult>> GetSalesOrderByStateResults(DateTime? fechaDesde, DateTime? fechaHasta, string tipo = null,
            IEnumerable<ERP.Constants.EstadoDocumento> estadosfiltro = null, bool consolidado = false, int? docID = null)
        {
            return DC.ExecuteProcedureAsync<PedidoVentaAprobaResult>("GetSalesOrderByStateResults",
                ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta), ("tipo", tipo),
                ("estadosfiltro", estadosfiltro == null ? null : string.Join(",", estadosfiltro.Select(e => (int)e))), ("consolidado", consolidado), ("docID", docID));
        }
    }
}
