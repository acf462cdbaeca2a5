using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Document;
using ERP.Entities.Results;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Inventory;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>
    /// Document queries of the accounting, the verification of documents, the process queue and
    /// the integrity checks of the document manager. The ones that read many tables are the
    /// stored procedures of the ERP database named as the methods.
    /// </summary>
    public partial class DocumentRepositoryEF
    {
        /// <summary>Row of the integrity procedures that list document type, number and an amount.</summary>
        private sealed class DocumentAmountRow
        {
            public string tipo { get; set; }
            public string numero { get; set; }
            public decimal valor { get; set; }
        }

        /// <summary>Row of the procedure that lists lines repeated in a document.</summary>
        private sealed class DuplicatedItemRow
        {
            public string tipo { get; set; }
            public string numero { get; set; }
            public string articuloID { get; set; }
            public string bodegaID { get; set; }
            public int cantidad { get; set; }
        }

        private async Task<List<(string, string, decimal)>> DocumentAmounts(string procedureName)
        {
            var rows = await DC.ExecuteProcedureAsync<DocumentAmountRow>(procedureName);
            return rows.Select(r => (r.tipo, r.numero, r.valor)).ToList();
        }

        private async Task<int> Count(string procedureName, params (string Name, object Value)[] parameters)
        {
            return (await DC.ExecuteProcedureAsync<int>(procedureName, parameters)).FirstOrDefault();
        }

        /// <summary>The document that the line relates to (docrela1ID) of a document class, or null.</summary>
        public documento BuscarPorDocRela1ID(int docrela1ID, string clasedoc)
        {
            return DbSet.FirstOrDefault(d => d.docrela1ID == docrela1ID && DC.tipodoc.Any(t => t.codigo == d.tipo && t.clasedoc == clasedoc));
        }

        /// <summary>The last document made from a purchase order (the latest that relates to it), or null.</summary>
        public documento GetUltimoDocumentoOrdenCompra(int documentoID)
        {
            return DbSet.Where(d => d.docrela1ID == documentoID).OrderByDescending(d => d.fecha).ThenByDescending(d => d.id).FirstOrDefault();
        }

        /// <summary>A fixed-asset document with its lines, asset transactions and accounting.</summary>
        public Task<documento> GetAtfDocumentoConDetalles(int documentoID)
        {
            IQueryable<documento> query = DbSet.Where(d => d.id == documentoID);
            query = IncludeIfMapped(query, "tipodoc");
            query = IncludeIfMapped(query, "itarts");
            query = IncludeIfMapped(query, "ittrans");
            query = IncludeIfMapped(query, "itcontabs");
            return query.FirstOrDefaultAsync();
        }

        /// <summary>Documents in the workflow state from the date.</summary>
        public Task<List<documento>> GetDocumentosPorEstadoFludoc(string estadofludoc, DateTime? fechaDesde)
        {
            IQueryable<documento> query = DbSet.Where(d => d.estadofludoc == estadofludoc);
            if (fechaDesde != null)
                query = query.Where(d => d.fecha >= fechaDesde.Value);
            return query.ToListAsync();
        }

        /// <summary>Date of the first document.</summary>
        public async Task<DateTime> GetMinDocumentDate()
        {
            return await DbSet.AsNoTracking().MinAsync(d => (DateTime?)d.fecha) ?? DateTime.Today;
        }

        /// <summary>Year of the first document.</summary>
        public async Task<int> GetMinYearDocument()
        {
            return (await GetMinDocumentDate()).Year;
        }

        /// <summary>Last year whose balances are up to date.</summary>
        public async Task<int> GetMaxYearBalance()
        {
            return await DC.periodos.AsNoTracking().Where(p => p.saldoactualizado).MaxAsync(p => (int?)p.ano) ?? 0;
        }

        /// <summary>True when the database has an object (table, view, procedure) with that name.</summary>
        public async Task<bool> ExistsObjectSQL(string objectName)
        {
            if (DC.IsSqlite)
                return await DC.ExecuteDbCommandScalarAsync<long>("SELECT COUNT(*) FROM sqlite_master WHERE name = @name", DC.CreateParameter("@name", objectName)) > 0;
            return await DC.ExecuteDbCommandScalarAsync<int>("SELECT CASE WHEN OBJECT_ID(@name) IS NULL THEN 0 ELSE 1 END", DC.CreateParameter("@name", "dbo." + objectName)) == 1;
        }

        public Task DisabledOrRecreateIndexItcontab(bool enable) => DC.ExecuteProcedureNonQueryAsync("DisabledOrRecreateIndexItcontab", ("enable", enable));

        public Task DisabledOrRecreateIndexViewvwContabSaldosCuenta(bool enable) => DC.ExecuteProcedureNonQueryAsync("DisabledOrRecreateIndexViewvwContabSaldosCuenta", ("enable", enable));

        public Task DisabledOrRecreateIndexViewvwContabSaldosDocumento(bool enable) => DC.ExecuteProcedureNonQueryAsync("DisabledOrRecreateIndexViewvwContabSaldosDocumento", ("enable", enable));

        public Task DisabledOrRecreateIndexvwIVAResu(bool enable) => DC.ExecuteProcedureNonQueryAsync("DisabledOrRecreateIndexvwIVAResu", ("enable", enable));

        /// <summary>Recomputes the stored totals and balances of the documents.</summary>
        public Task CalculateTotalBalanceDocument() => DC.ExecuteProcedureNonQueryAsync("CalculateTotalBalanceDocument");

        /// <summary>Fills the temporary summary of the accounting per document used by the integrity checks.</summary>
        public Task CreateAndFillTmpDocResuContab() => DC.ExecuteProcedureNonQueryAsync("CreateAndFillTmpDocResuContab");

        /// <summary>Compacts the accounting of the documents (comma-separated ids).</summary>
        public Task ProcessCompactAccounting(string documentosIDs) => DC.ExecuteProcedureNonQueryAsync("ProcessCompactAccounting", ("documentosIDs", documentosIDs));

        public Task<int> GetTotalDocumentsNonInventoried() => Count("GetTotalDocumentsNonInventoried");

        public Task<int> GetTotalDocumentWithDifferenceBetweenDocAndSummaryValues() => Count("GetTotalDocumentWithDifferenceBetweenDocAndSummaryValues");

        public Task<int> GetTotalPendingAccountingFromCit() => Count("GetTotalPendingAccountingFromCit");

        public Task<int> GetTotalPendingAccountingFromInvent() => Count("GetTotalPendingAccountingFromInvent");

        /// <summary>Cash receipts before the date not yet verified (legalised with the document type).</summary>
        public Task<int> GetUnverifiedCashReceiptCount(DateTime fechaDesde, string tipodocLegalizaRC) =>
            Count("GetUnverifiedCashReceiptCount", ("fechaDesde", fechaDesde), ("tipodocLegalizaRC", tipodocLegalizaRC));

        public Task<List<(string, string, decimal)>> GetDocumentsItemsWithoutCab() => DocumentAmounts("GetDocumentsItemsWithoutCab");

        public Task<List<(string, string, decimal)>> GetDocumentsWithoutItemInvent() => DocumentAmounts("GetDocumentsWithoutItemInvent");

        public Task<List<(string, string, decimal)>> GetDocumentsCostsItemsWithoutDocument() => DocumentAmounts("GetDocumentsCostsItemsWithoutDocument");

        public Task<List<(string, string, decimal)>> GetDocumentsWithoutItemsInvertido() => DocumentAmounts("GetDocumentsWithoutItemsInvertido");

        public Task<List<(string, string, decimal)>> GetDocumentsAccountingItemsWithoutCab() => DocumentAmounts("GetDocumentsAccountingItemsWithoutCab");

        public Task<List<(string, string, decimal)>> GetDocumentsWithoutAccountingItems() => DocumentAmounts("GetDocumentsWithoutAccountingItems");

        /// <summary>Documents with a line repeated: type, number, article, warehouse and times.</summary>
        public async Task<List<Tuple<string, string, string, string, int>>> GetDocumentsWithItemDuplicated()
        {
            var rows = await DC.ExecuteProcedureAsync<DuplicatedItemRow>("GetDocumentsWithItemDuplicated");
            return rows.Select(r => Tuple.Create(r.tipo, r.numero, r.articuloID, r.bodegaID, r.cantidad)).ToList();
        }

        /// <summary>Ids of the documents whose inventory and accounting differ in the period.</summary>
        public Task<List<int>> GetDocumentsWithDiferencesBetweenInventoredAndAccountingResults(DateTime fechaDesde, DateTime fechaHasta) =>
            DC.ExecuteProcedureAsync<int>("GetDocumentsWithDiferencesBetweenInventoredAndAccountingResults", ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta));

        public Task<List<DocumentoContabInventarioDifResult>> GetDocumentsWithDiferencesBetweenInventoredAndAccountingSummarizedResults(DateTime fechaDesde, DateTime fechaHasta, int topRows, DateTime? fechaInicial) =>
            DC.ExecuteProcedureAsync<DocumentoContabInventarioDifResult>("GetDocumentsWithDiferencesBetweenInventoredAndAccountingSummarizedResults", ("fechaDesde", fechaDesde),
                ("fechaHasta", fechaHasta), ("topRows", topRows), ("fechaInicial", fechaInicial));

        /// <summary>Documents not yet inventoried (the first topRows; all with -1), or of the given batch.</summary>
        public Task<List<DocumentoNoInventariadoResult>> GetDocumentsNonInventoriedResults(int topRows, bool conProblemas = false, IEnumerable<int> documentosIDs = null) =>
            DC.ExecuteProcedureAsync<DocumentoNoInventariadoResult>("GetDocumentsNonInventoriedResults", ("topRows", topRows), ("conProblemas", conProblemas),
                ("documentosIDs", documentosIDs == null ? null : string.Join(",", documentosIDs)));

        /// <summary>Documents for the process audit (of the given ids, to process the given ones).</summary>
        public Task<List<DocumentoProcesoResult>> GetDocumentsProcessResults(object tipoAuditoria, IEnumerable<int> documentosFiltraIDs, IEnumerable<DocumentoContabInventarioDifResult> documentosProcesarIDs) =>
            DC.ExecuteProcedureAsync<DocumentoProcesoResult>("GetDocumentsProcessResults", ("tipoAuditoria", tipoAuditoria == null ? null : Convert.ToInt32(tipoAuditoria)),
                ("documentosFiltraIDs", documentosFiltraIDs == null ? null : string.Join(",", documentosFiltraIDs)),
                ("documentosProcesarIDs", documentosProcesarIDs == null ? null : string.Join(",", documentosProcesarIDs.Select(d => d.DocumentoID))));

        public Task<List<DocumentVerifierResult>> GetSalesInvoiceVerifierResults(DateTime fechaDesde, DateTime fechaHasta, VistaVerificacionDocumento vista,
            string[] tipodocs, string vendedorID, bool usaIntegracionSiigo) =>
            DC.ExecuteProcedureAsync<DocumentVerifierResult>("GetSalesInvoiceVerifierResults", ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta),
                ("vista", (int)vista), ("tipodocs", tipodocs == null ? null : string.Join(",", tipodocs)), ("vendedorID", vendedorID), ("usaIntegracionSiigo", usaIntegracionSiigo));

        public Task<List<DocumentVerifierResult>> GetCashReceiptVerifierResults(DateTime fechaDesde, DateTime fechaHasta, VistaVerificacionDocumento vista,
            string tipodocLegalizaRC, bool conFechaServidor, string vendedorID) =>
            DC.ExecuteProcedureAsync<DocumentVerifierResult>("GetCashReceiptVerifierResults", ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta),
                ("vista", (int)vista), ("tipodocLegalizaRC", tipodocLegalizaRC), ("conFechaServidor", conFechaServidor), ("vendedorID", vendedorID));

        public Task<List<DocumentVerifierResult>> GetTransferWareHouseVerifierResults(DateTime fechaDesde, DateTime fechaHasta, VistaVerificacionDocumento vista, string vendedorID) =>
            DC.ExecuteProcedureAsync<DocumentVerifierResult>("GetTransferWareHouseVerifierResults", ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta),
                ("vista", (int)vista), ("vendedorID", vendedorID));

        /// <summary>Electronic documents in the states, of the document classes, between the state dates.</summary>
        public Task<List<DocumentElectronicBillingResult>> GetEletronicDocumentsByStateResults(IEnumerable<ERP.Constants.EstadoDocumentoFE> estados, IEnumerable<string> clasesdoc, int topRows,
            DateTime? fechaDesde, DateTime? fechaHasta, bool incluirPOS) =>
            DC.ExecuteProcedureAsync<DocumentElectronicBillingResult>("GetEletronicDocumentsByStateResults",
                ("estados", estados == null ? null : string.Join(",", estados.Select(e => (int)e))),
                ("clasesdoc", clasesdoc == null ? null : string.Join(",", clasesdoc)), ("topRows", topRows), ("fechaDesde", fechaDesde),
                ("fechaHasta", fechaHasta), ("incluirPOS", incluirPOS));

        /// <summary>The electronic-billing state log of a document.</summary>
        public Task<List<ItEstadoFEResult>> GetItEstadoFEResults(DocumentElectronicBillingResult documento) =>
            DC.ExecuteProcedureAsync<ItEstadoFEResult>("GetItEstadoFEResults", ("documentID", documento?.Id));

        public Task<List<ArticuloRecosteoResult>> GetConteoArticulosConOrigenReajusteCosto() =>
            DC.ExecuteProcedureAsync<ArticuloRecosteoResult>("GetConteoArticulosConOrigenReajusteCosto");

        /// <summary>A document as its accounting posting reads it (procedure GetDocumentForContabResult; virtual: the SQLite stand-in has no such procedure).</summary>
        public virtual DocumentContabResult GetDocumentForContabResult(int documentoID) =>
            DC.ExecuteProcedure<DocumentContabResult>("GetDocumentForContabResult", ("documentoID", documentoID)).FirstOrDefault();

        /// <summary>The child documents of a document, as their accounting posting reads them.</summary>
        public List<DocumentContabResult> GetDocumentHijosForContabResults(int documentoID) =>
            DC.ExecuteProcedure<DocumentContabResult>("GetDocumentHijosForContabResults", ("documentoID", documentoID));

        /// <summary>The document (tracked, with its document type) and its class, for its posting; null when it does not exist.</summary>
        public DocumentoDTO GetDocumentoParaContabilizacionDTO(int documentoID)
        {
            var doc = DbSet.Include(d => d.tipodoc).FirstOrDefault(d => d.id == documentoID);
            return doc == null ? null : new DocumentoDTO { documento = doc, clasedoc = doc.tipodoc?.clasedoc };
        }

        public Task<List<ItartGeneralResult>> GetItartGeneralResults(IEnumerable<int> itartIDs) =>
            DC.ExecuteProcedureAsync<ItartGeneralResult>("GetItartGeneralResults", ("itartIDs", itartIDs == null ? null : string.Join(",", itartIDs)));

        public Task<List<ItartGeneralResult>> GetItartGeneralDespachoEnProcesoTransporteResults() =>
            DC.ExecuteProcedureAsync<ItartGeneralResult>("GetItartGeneralDespachoEnProcesoTransporteResults");

        public List<VisionPedidoResult> GetItartVisionPedidoResult(string clasedoc, DateTime? fechaDesde, DateTime? fechaHasta) =>
            DC.ExecuteProcedure<VisionPedidoResult>("GetItartVisionPedidoResult", ("clasedoc", clasedoc), ("fechaDesde", fechaDesde), ("fechaHasta", fechaHasta));

        /// <summary>The document (or the documents) waiting in the process queue, each with its document (and its lines) and its document type loaded.</summary>
        public async Task<List<QueueDocument>> GetQueueDocuments(int? documentoID = null)
        {
            var rows = await DC.ExecuteProcedureAsync<QueueDocument>("GetQueueDocuments", ("documentoID", documentoID));
            foreach (var row in rows)
            {
                row.documento ??= await DbSet.Include(d => d.itarts).Include(d => d.tipodoc).FirstOrDefaultAsync(d => d.id == row.documentoID);
                row.TipoDoc ??= row.documento?.tipodoc;
            }
            return rows;
        }

        /// <summary>The fixed-asset transactions of the document, summed for their posting.</summary>
        public List<ItTransActivoResumidoResult> GetItTransActivoResumido(int documentoID) =>
            DC.ExecuteProcedure<ItTransActivoResumidoResult>("GetItTransActivoResumido", ("documentoID", documentoID));

        /// <summary>The transaction lines of the document (each with its account, debit and credit), in their order.</summary>
        public List<ItTransContableResult> GetItTransContable(int documentoID) =>
            DC.ittran.Where(t => t.documentID == documentoID).OrderBy(t => t.orden)
                .Select(t => new ItTransContableResult { ittranx = t }).ToList();
    }
}
