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

        /// <summary>
        /// Sales orders for the approval steps (SalesApprovalService): the documents with the given ids (every one
        /// when docsID is null) whose document type (tipodoc by documento.tipo) is of the class clasedoc (any class
        /// when null), in the approval view estado: PENDIENTE, orders without commercial approval (documento.apropedcomer
        /// not true); APROBADO_COMERCIAL, orders commercially approved (apropedcomer true); NINGUNO, no approval
        /// filter. In id order; each row as <see cref="SalesOrderRows"/> fills it.
        /// </summary>
        public Task<List<PedidoVentaAprobaResult>> GetSalesOrderByApprovalResults(IEnumerable<int> docsID, string clasedoc, ERP.Constants.StateOrderApprovalView estado)
        {
            IQueryable<documento> query = DC.documento.AsNoTracking();
            if (docsID != null)
            {
                var ids = docsID.ToList();
                query = query.Where(d => ids.Contains(d.id));
            }
            if (clasedoc != null)
                query = query.Where(d => DC.tipodoc.Any(t => t.codigo == d.tipo && t.clasedoc == clasedoc));
            if (estado == ERP.Constants.StateOrderApprovalView.PENDIENTE)
                query = query.Where(d => d.apropedcomer != true);
            else if (estado == ERP.Constants.StateOrderApprovalView.APROBADO_COMERCIAL)
                query = query.Where(d => d.apropedcomer == true);
            return SalesOrderRows(query);
        }

        /// <summary>
        /// Sales orders by date and state (SalesOrderService's automatic purchase order): the documents dated from
        /// fechaDesde to fechaHasta, both days included (open ends when null), whose document type is of the class
        /// given in tipo (the caller passes ClasesComprobante.Pedido.Codigo; any class when null), whose state
        /// (documento.estado) is one of estadosfiltro (any when null), and the document docID when given. In id
        /// order; each row as <see cref="SalesOrderRows"/> fills it. consolidado is not used: nothing names what a
        /// consolidated list would join or group (its one caller passes false).
        /// </summary>
        public Task<List<PedidoVentaAprobaResult>> GetSalesOrderByStateResults(DateTime? fechaDesde, DateTime? fechaHasta, string tipo = null,
            IEnumerable<ERP.Constants.EstadoDocumento> estadosfiltro = null, bool consolidado = false, int? docID = null)
        {
            IQueryable<documento> query = DC.documento.AsNoTracking();
            if (fechaDesde != null)
            {
                var desde = fechaDesde.Value.Date;
                query = query.Where(d => d.fecha >= desde);
            }
            if (fechaHasta != null)
            {
                var hastaExcl = fechaHasta.Value.Date.AddDays(1);
                query = query.Where(d => d.fecha < hastaExcl);
            }
            if (tipo != null)
                query = query.Where(d => DC.tipodoc.Any(t => t.codigo == d.tipo && t.clasedoc == tipo));
            if (estadosfiltro != null)
            {
                var estados = estadosfiltro.Select(e => (int)e).ToList();
                query = query.Where(d => estados.Contains(d.estado));
            }
            if (docID != null)
                query = query.Where(d => d.id == docID.Value);
            return SalesOrderRows(query);
        }

        /// <summary>
        /// The sales orders of the query as the approval and purchasing callers read them, in id order:
        /// documentID, tipo, numero, estadofludoc, bodegaID and versionfila from the documento row; ClaseDoc, the
        /// class (tipodoc.clasedoc) of its type; estado, the description of its state (documento.estado as
        /// EstadoDocumento, as SalesOrderApprovalWorkFlow writes it back); ciudadID, the city of its customer
        /// (tercero.ciudadID of terceroID1: the workflow refuses an order whose customer has no city); Bodega, the
        /// name of its warehouse; docped, its pedidoventa row (doctoid = the document's id), null when it has none;
        /// Itarts, its lines (itart ids, by orden). Left unfilled, having no column that holds them: sel (the user's
        /// selection of the order or line, false), pediprovdetResult (set by the supplier purchasing), remPedvs
        /// (empty), Doc, pedV, ProveedorID and IvaProveedor.
        /// </summary>
        private async Task<List<PedidoVentaAprobaResult>> SalesOrderRows(IQueryable<documento> query)
        {
            var docs = await query.OrderBy(d => d.id).ToListAsync();
            if (docs.Count == 0)
                return new List<PedidoVentaAprobaResult>();
            var ids = docs.Select(d => d.id).ToList();

            var tiposIDs = docs.Select(d => d.tipo).Where(t => t != null).Distinct().ToList();
            var clases = await DC.tipodoc.AsNoTracking().Where(t => tiposIDs.Contains(t.codigo)).ToDictionaryAsync(t => t.codigo, t => t.clasedoc);
            var terceroIDs = docs.Select(d => d.terceroID1).Where(t => t != null).Distinct().ToList();
            var ciudades = await DC.tercero.AsNoTracking().Where(t => terceroIDs.Contains(t.id)).ToDictionaryAsync(t => t.id, t => t.ciudadID);
            var bodegasIDs = docs.Select(d => d.bodegaID).Where(b => b != null).Distinct().ToList();
            var bodegas = await DC.bodega.AsNoTracking().Where(b => bodegasIDs.Contains(b.codigo)).ToDictionaryAsync(b => b.codigo, b => b.nombre);
            var pedidos = (await DC.pedidoventa.AsNoTracking().Where(p => ids.Contains(p.doctoid)).ToListAsync()).ToLookup(p => p.doctoid);
            var lineas = await DC.itart.AsNoTracking().Where(i => ids.Contains(i.documentID))
                .OrderBy(i => i.orden).ThenBy(i => i.id).Select(i => new { i.id, i.documentID }).ToListAsync();
            var lineasPorDoc = lineas.ToLookup(i => i.documentID);

            return docs.Select(d => new PedidoVentaAprobaResult
            {
                documentID = d.id,
                tipo = d.tipo,
                numero = d.numero,
                ClaseDoc = d.tipo != null && clases.TryGetValue(d.tipo, out var clase) ? clase : null,
                estado = ERP.Constants.ConstantsHelper.GetDescription((ERP.Constants.EstadoDocumento)d.estado),
                estadofludoc = d.estadofludoc,
                versionfila = d.versionfila,
                ciudadID = d.terceroID1 != null && ciudades.TryGetValue(d.terceroID1, out var ciudad) ? ciudad : null,
                bodegaID = d.bodegaID,
                Bodega = d.bodegaID != null && bodegas.TryGetValue(d.bodegaID, out var bodega) ? bodega : null,
                docped = pedidos[d.id].FirstOrDefault(),
                Itarts = lineasPorDoc[d.id].Select(i => new PedidoVentaAprobaItartResult { id = i.id }).ToList(),
            }).ToList();
        }
    }
}
