using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Document;
using ERP.Entities.Results;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Taxes;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>
    /// Document queries of the accounting, the verification of documents, the process queue and
    /// the integrity checks of the document manager, read from the mapped tables. The server processes
    /// (index maintenance, CreateAndFillTmpDocResuContab, ProcessCompactAccounting, CalculateTotalBalanceDocument)
    /// and the checks of what the model does not map (the unit-cost tables citinvent/ciitinvent, itinvent's
    /// amounts and compaction, the summary those processes fill) are the stored procedures named as the methods.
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

        public Task<int> GetTotalDocumentsNonInventoried() => NonInventoried().CountAsync();

        /// <summary>The documents of the inventory classes (ClaseComprobante.Inventariable) not yet inventoried (inventariado false), not voided.</summary>
        private IQueryable<documento> NonInventoried()
        {
            var clases = ERP.Constants.ClasesComprobante.Coleccion.Where(c => c.Inventariable).Select(c => c.Codigo).ToList();
            return from d in DC.documento
                   join t in DC.tipodoc on d.tipo equals t.codigo
                   where clases.Contains(t.clasedoc) && d.inventariado != true && !d.anulado
                   select d;
        }

        public Task<int> GetTotalDocumentWithDifferenceBetweenDocAndSummaryValues() => Count("GetTotalDocumentWithDifferenceBetweenDocAndSummaryValues");

        public Task<int> GetTotalPendingAccountingFromCit() => Count("GetTotalPendingAccountingFromCit");

        public Task<int> GetTotalPendingAccountingFromInvent() => Count("GetTotalPendingAccountingFromInvent");

        /// <summary>Cash receipts received before the date still pending verification (as the verifier lists them), but for those of the legalisation type.</summary>
        public Task<int> GetUnverifiedCashReceiptCount(DateTime fechaDesde, string tipodocLegalizaRC)
        {
            string recibido = ERP.Constants.EstadosFludoc.RecibidoEnServidor.Codigo, recibo = ERP.Constants.ClasesComprobante.ReciboDeCaja.Codigo;
            return (from d in DC.documento
                    join t in DC.tipodoc on d.tipo equals t.codigo
                    where t.clasedoc == recibo && d.tipo != tipodocLegalizaRC && d.sincronizado == false && d.anulado == false
                          && d.estadofludoc == recibido && d.logfecreo < fechaDesde
                    select d).CountAsync();
        }

        public Task<List<(string, string, decimal)>> GetDocumentsItemsWithoutCab() => DocumentAmounts("GetDocumentsItemsWithoutCab");

        public Task<List<(string, string, decimal)>> GetDocumentsWithoutItemInvent() => DocumentAmounts("GetDocumentsWithoutItemInvent");

        public Task<List<(string, string, decimal)>> GetDocumentsCostsItemsWithoutDocument() => DocumentAmounts("GetDocumentsCostsItemsWithoutDocument");

        public Task<List<(string, string, decimal)>> GetDocumentsWithoutItemsInvertido() => DocumentAmounts("GetDocumentsWithoutItemsInvertido");

        /// <summary>Accounting lines (itcontab) whose document does not exist, per document: their count, the document id and their debits.</summary>
        public async Task<List<(string, string, decimal)>> GetDocumentsAccountingItemsWithoutCab()
        {
            var lineas = await DC.itcontab.AsNoTracking().Where(l => !DC.documento.Any(d => d.id == l.documentID)).Select(l => new { l.documentID, l.debito }).ToListAsync();
            return lineas.GroupBy(l => l.documentID).Select(g => (g.Count().ToString(), g.Key.ToString(), g.Sum(l => l.debito))).ToList();
        }

        /// <summary>Posted documents (imputado) without accounting lines: type, number and total.</summary>
        public async Task<List<(string, string, decimal)>> GetDocumentsWithoutAccountingItems() =>
            (await DbSet.AsNoTracking().Where(d => d.imputado == true && !DC.itcontab.Any(l => l.documentID == d.id)).Select(d => new { d.tipo, d.numero, d.vrtotal }).ToListAsync())
                .Select(d => (d.tipo, d.numero, d.vrtotal)).ToList();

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

        /// <summary>
        /// Documents not yet inventoried (see NonInventoried), oldest first, the first topRows (all with -1); with conProblemas the
        /// documents of the given batch (the ones whose inventory and accounting differ), whatever their state. Each gives its id,
        /// date and whether it is posted (imputado); EstadoOperacion is the screen's.
        /// </summary>
        public Task<List<DocumentoNoInventariadoResult>> GetDocumentsNonInventoriedResults(int topRows, bool conProblemas = false, IEnumerable<int> documentosIDs = null)
        {
            var ids = documentosIDs?.ToList() ?? new List<int>();
            var query = (conProblemas ? DC.documento.Where(d => ids.Contains(d.id)) : NonInventoried()).OrderBy(d => d.fecha).ThenBy(d => d.id)
                .Select(d => new DocumentoNoInventariadoResult { DocumentoID = d.id, Fecha = d.fecha, Imputado = d.imputado == true });
            return (topRows >= 0 ? query.Take(topRows) : query).ToListAsync();
        }

        /// <summary>
        /// Documents (not voided) for the process audit (021 DocumentManagerProcessViewModel), oldest first, of the audit type
        /// (TipoFiltroAuditoriaDocumento): without posting (a posting class, imputado not set), not processed (estadoproceso other
        /// than 1), posted with unequal debits and credits, not inventoried (see NonInventoried), recosted (a line flagged
        /// origenreajustecosto) or to reprocess (documentosProcesarIDs); restricted to documentosProcesarIDs and to
        /// documentosFiltraIDs when given. Each gives its id, class, process state, inventoried, posted, costed (no line with a
        /// cost error), balanced (1 when its accounting lines' debits equal their credits), whether its month is closed and
        /// versionfila; the rest is the screen's.
        /// </summary>
        public async Task<List<DocumentoProcesoResult>> GetDocumentsProcessResults(object tipoAuditoria, IEnumerable<int> documentosFiltraIDs, IEnumerable<DocumentoContabInventarioDifResult> documentosProcesarIDs)
        {
            var tipo = tipoAuditoria == null ? (ERP.Constants.TipoFiltroAuditoriaDocumento?)null : (ERP.Constants.TipoFiltroAuditoriaDocumento)Convert.ToInt32(tipoAuditoria);
            var contabilizables = ERP.Constants.ClasesComprobante.Coleccion.Where(c => c.Contabilizable).Select(c => c.Codigo).ToList();
            IQueryable<documento> docs = tipo == ERP.Constants.TipoFiltroAuditoriaDocumento.DocumentosSinRegistrarInventario ? NonInventoried() : DbSet.Where(d => !d.anulado);
            if (tipo == ERP.Constants.TipoFiltroAuditoriaDocumento.DocumentosSinContabilizacion)
                docs = docs.Where(d => d.imputado != true && DC.tipodoc.Any(t => t.codigo == d.tipo && contabilizables.Contains(t.clasedoc)));
            else if (tipo == ERP.Constants.TipoFiltroAuditoriaDocumento.DocumentosSinProcesar)
                docs = docs.Where(d => d.estadoproceso != 1);
            else if (tipo == ERP.Constants.TipoFiltroAuditoriaDocumento.DocumentosDebitoCreditoDesigual)
                docs = docs.Where(d => d.imputado == true);
            else if (tipo == ERP.Constants.TipoFiltroAuditoriaDocumento.DocumentosRecosteados)
                docs = docs.Where(d => DC.itart.Any(i => i.documentID == d.id && i.origenreajustecosto));
            var procesar = documentosProcesarIDs?.Select(d => d.DocumentoID).ToList();
            if (procesar != null)
                docs = docs.Where(d => procesar.Contains(d.id));
            var filtra = documentosFiltraIDs?.ToList();
            if (filtra != null)
                docs = docs.Where(d => filtra.Contains(d.id));
            var rows = await (from d in docs.AsNoTracking()
                              join t in DC.tipodoc.AsNoTracking() on d.tipo equals t.codigo into tipos
                              from t in tipos.DefaultIfEmpty()
                              orderby d.fecha, d.id
                              select new { d.id, t.clasedoc, d.estadoproceso, d.inventariado, d.imputado, d.versionfila, d.fecha }).ToListAsync();
            var ids = rows.Select(r => r.id).ToList();
            var lineas = (await DC.itcontab.AsNoTracking().Where(l => ids.Contains(l.documentID)).Select(l => new { l.documentID, l.debito, l.credito }).ToListAsync()).ToLookup(l => l.documentID);
            var conErrorCosto = await DC.itart.Where(i => ids.Contains(i.documentID) && i.costerror != null).Select(i => i.documentID).Distinct().ToListAsync();
            var periodos = new PeriodoRepositoryEF(Context);
            var result = rows.Select(r => new DocumentoProcesoResult
            {
                DocumentoID = r.id,
                Clasedoc = r.clasedoc,
                EstadoProceso = (ERP.Constants.EstadoProcesoSistema)r.estadoproceso,
                Inventariado = r.inventariado == true,
                Imputado = r.imputado == true,
                Costeado = !conErrorCosto.Contains(r.id),
                Balanceado = lineas[r.id].Sum(l => l.debito) == lineas[r.id].Sum(l => l.credito) ? 1 : 0,
                PeriodoCerrado = periodos.PeriodoCerrado(r.fecha.Year, r.fecha.Month),
                versionfila = r.versionfila,
            }).ToList();
            return tipo == ERP.Constants.TipoFiltroAuditoriaDocumento.DocumentosDebitoCreditoDesigual ? result.Where(r => r.Balanceado == 0).ToList() : result;
        }

        /// <summary>
        /// The sales invoices for the verification screen (021 VerificaDocsViewModel), of the classes tipodocs and of the salesman
        /// vendedorID when given, in the view (see VerifierDocuments). usaIntegracionSiigo is applied only through the classes the
        /// caller puts in tipodocs.
        /// </summary>
        public Task<List<DocumentVerifierResult>> GetSalesInvoiceVerifierResults(DateTime fechaDesde, DateTime fechaHasta, VistaVerificacionDocumento vista,
            string[] tipodocs, string vendedorID, bool usaIntegracionSiigo)
        {
            var clases = tipodocs?.ToList() ?? new List<string>();
            return VerifierDocuments(clases, fechaDesde, fechaHasta, vendedorID, null, vista);
        }

        /// <summary>
        /// The cash receipts (class ReciboDeCaja) for the verification screen, in the view (see VerifierDocuments), but for the
        /// receipts of the type tipodocLegalizaRC (the ones the office makes to legalise a dispatch sheet); received (logfecreo)
        /// in the window, or dated (fecha) in it when conFechaServidor is false.
        /// </summary>
        public Task<List<DocumentVerifierResult>> GetCashReceiptVerifierResults(DateTime fechaDesde, DateTime fechaHasta, VistaVerificacionDocumento vista,
            string tipodocLegalizaRC, bool conFechaServidor, string vendedorID) =>
            VerifierDocuments(new List<string> { ERP.Constants.ClasesComprobante.ReciboDeCaja.Codigo }, fechaDesde, fechaHasta, vendedorID, null, vista, tipodocLegalizaRC, conFechaServidor);

        /// <summary>
        /// The transfers between warehouses (class TrasladoEntreBodegas) of the current transaction company for the verification
        /// screen, in the view (see VerifierDocuments), each with its item lines (Itarts).
        /// </summary>
        public Task<List<DocumentVerifierResult>> GetTransferWareHouseVerifierResults(DateTime fechaDesde, DateTime fechaHasta, VistaVerificacionDocumento vista, string vendedorID) =>
            VerifierDocuments(new List<string> { ERP.Constants.ClasesComprobante.TrasladoEntreBodegas.Codigo }, fechaDesde, fechaHasta, vendedorID, DC.CurrentTransactionEnterpriseID, vista);

        /// <summary>
        /// The documents of the verification screen of the classes (tipodoc codigo = tipo), received (logfecreo; fecha when
        /// porFechaRecibido is false) between fechaDesde and fechaHasta, of the salesman vendedorID and the company empresaID when
        /// given, but of the type tipoExcluido: in the view PendientesRevisionOAnulacion the ones not yet verified (sincronizado
        /// false), not voided and received on the server (estadofludoc RecibidoEnServidor), as the screen counts the ones pending
        /// before its window; in HistorialDeNoVerificados the ones voided (anulado, as the screen discards them); in InformeResumen
        /// all. Each is a DocumentVerifierResult: id, tipo, numero, fecha, numexterno of the document; clasedoc of its tipodoc;
        /// estado its estadofludoc; bodegaOrigenID its bodegaID (the warehouse the transfer's stock check reads); versionfila;
        /// Itarts its itart lines in their order (articuloID; SaldoB is the screen's to fill); in logfecreo, id order. Left
        /// unfilled (no column holds them): MensajeEstado, modifidenegada; observacanulacion and sel are the screen's input.
        /// </summary>
        private async Task<List<DocumentVerifierResult>> VerifierDocuments(List<string> clases, DateTime fechaDesde, DateTime fechaHasta, string vendedorID, int? empresaID,
            VistaVerificacionDocumento vista, string tipoExcluido = null, bool porFechaRecibido = true)
        {
            string recibido = ERP.Constants.EstadosFludoc.RecibidoEnServidor.Codigo;
            var query = from d in DC.documento.AsNoTracking()
                        join t in DC.tipodoc.AsNoTracking() on d.tipo equals t.codigo
                        where clases.Contains(t.clasedoc) && d.tipo != tipoExcluido
                        select new { d, t.clasedoc };
            query = porFechaRecibido ? query.Where(x => x.d.logfecreo >= fechaDesde && x.d.logfecreo <= fechaHasta)
                                     : query.Where(x => x.d.fecha >= fechaDesde && x.d.fecha <= fechaHasta);
            if (vista == VistaVerificacionDocumento.PendientesRevisionOAnulacion)
                query = query.Where(x => x.d.sincronizado == false && x.d.anulado == false && x.d.estadofludoc == recibido);
            else if (vista == VistaVerificacionDocumento.HistorialDeNoVerificados)
                query = query.Where(x => x.d.anulado == true);
            if (!string.IsNullOrEmpty(vendedorID))
                query = query.Where(x => x.d.vendedorID == vendedorID);
            if (empresaID != null)
                query = query.Where(x => x.d.empresaID == empresaID.Value);
            var rows = await query.OrderBy(x => x.d.logfecreo).ThenBy(x => x.d.id)
                .Select(x => new { x.d.id, x.d.tipo, x.d.numero, x.d.fecha, x.d.numexterno, x.d.estadofludoc, x.d.bodegaID, x.d.versionfila, x.clasedoc }).ToListAsync();
            var ids = rows.Select(r => r.id).ToList();
            var lineas = await DC.itart.AsNoTracking().Where(i => ids.Contains(i.documentID)).OrderBy(i => i.documentID).ThenBy(i => i.orden).ThenBy(i => i.id)
                .Select(i => new { i.documentID, i.articuloID }).ToListAsync();
            var lineasPorDoc = lineas.ToLookup(i => i.documentID);
            return rows.Select(r => new DocumentVerifierResult
            {
                id = r.id,
                tipo = r.tipo,
                numero = r.numero,
                fecha = r.fecha,
                numexterno = r.numexterno,
                clasedoc = r.clasedoc,
                estado = r.estadofludoc,
                bodegaOrigenID = r.bodegaID,
                versionfila = r.versionfila,
                Itarts = lineasPorDoc[r.id].Select(i => new DocumentVerifierItartResult { articuloID = i.articuloID }).ToList(),
            }).ToList();
        }

        /// <summary>
        /// The electronic documents listed by the electronic-billing manager (021 DocumentManagerElectronicBillingViewModel),
        /// read from the tables, oldest first (fecha, id), the first topRows of them (all with a negative topRows):
        /// <list type="bullet">
        /// <item>documents whose tipodoc (codigo = tipodocID, else tipo) is of one of clasesdoc (any class when null) and
        /// is electronic (eselectronica); documents of the POS classes (FacturaPOS, DevolucionEnVentaPOS) are listed only
        /// when incluirPOS (the company issues its POS documents as electronic ones), then whatever their eselectronica;</item>
        /// <item>in one of the states estados (any when null): documento.estadofe; a payroll document (class Nomina) is
        /// listed once per settlement of a contract (docnomicontrato of the document), by its state estadone;</item>
        /// <item>with their state recorded between the days of fechaDesde and fechaHasta (each bound only when given): the
        /// date of the latest entry of their state log (itestadofe.fechahora; for a payroll row, the entries of its
        /// settlement), the date the clients of 010 write with each state they store.</item>
        /// </list>
        /// Each row is filled as GetDocumentForElectronicBilling fills a document (header, tipodoc resolution, tercero1 with
        /// its city and department, company, salesman, docrela1, itart lines with article and tariva, itfpago lines with their
        /// fpago, tax totals with the withholding rates; StatusMessage is the message of the latest itestadofe entry), and:
        /// EstadoDocFE is estadofe as an EstadoDocumentoFE and NomEstadoDocumentoFE its name (null for a value that enum does
        /// not name); versionfila is documento.versionfila; for a payroll row DocNomiContratoId is the settlement, Cufe its cune,
        /// EstadoDocFE its estadone and the third party (TerceroID1, NomTercero and the other Tercero* fields) the employee of
        /// the settlement's contrato.
        /// Left unfilled (no column of these tables holds them): TerceroAgenRet, TerceroAutoRete, TerceroSucursalNomComercial;
        /// Seleccionado, ProcessException are the view model's own.
        /// </summary>
        public async Task<List<DocumentElectronicBillingResult>> GetEletronicDocumentsByStateResults(IEnumerable<ERP.Constants.EstadoDocumentoFE> estados, IEnumerable<string> clasesdoc, int topRows,
            DateTime? fechaDesde, DateTime? fechaHasta, bool incluirPOS)
        {
            var clases = clasesdoc?.ToList();
            var estadosFE = estados?.Select(e => (short)e).ToList();
            var estadosNE = estados?.Select(e => (int)e).ToList();
            var clasesPOS = new List<string> { ERP.Constants.ClasesComprobante.FacturaPOS.Codigo, ERP.Constants.ClasesComprobante.DevolucionEnVentaPOS.Codigo };
            string nomina = ERP.Constants.ClasesComprobante.Nomina.Codigo;
            DateTime? desde = fechaDesde?.Date;
            DateTime? hasta = fechaHasta?.Date.AddDays(1);

            var docs = from d in DC.documento.AsNoTracking()
                       join t in DC.tipodoc.AsNoTracking() on (d.tipodocID ?? d.tipo) equals t.codigo
                       select new { d.id, d.fecha, d.estadofe, t.clasedoc, t.eselectronica };
            if (clases != null)
                docs = docs.Where(x => clases.Contains(x.clasedoc));
            docs = incluirPOS
                ? docs.Where(x => clasesPOS.Contains(x.clasedoc) || x.eselectronica == true)
                : docs.Where(x => !clasesPOS.Contains(x.clasedoc) && x.eselectronica == true);

            var facturas = docs.Where(x => x.clasedoc != nomina);
            if (estadosFE != null)
                facturas = facturas.Where(x => estadosFE.Contains(x.estadofe));
            if (desde != null)
                facturas = facturas.Where(x => DC.itestadofe.Where(e => e.documentID == x.id && e.docnomicontratoID == null).Max(e => (DateTime?)e.fechahora) >= desde);
            if (hasta != null)
                facturas = facturas.Where(x => DC.itestadofe.Where(e => e.documentID == x.id && e.docnomicontratoID == null).Max(e => (DateTime?)e.fechahora) < hasta);
            var claves = facturas.OrderBy(x => x.fecha).ThenBy(x => x.id).Select(x => new { x.id, x.fecha, docnomicontratoID = (int?)null });
            if (topRows >= 0)
                claves = claves.Take(topRows);
            var keys = await claves.ToListAsync();

            if (clases == null || clases.Contains(nomina))
            {
                var nominas = from x in docs
                              where x.clasedoc == nomina
                              join n in DC.docnomicontrato.AsNoTracking() on (int?)x.id equals n.documentID
                              select new { x.id, x.fecha, n.estadone, docnomicontratoID = (int?)n.id };
                if (estadosNE != null)
                    nominas = nominas.Where(x => estadosNE.Contains(x.estadone));
                if (desde != null)
                    nominas = nominas.Where(x => DC.itestadofe.Where(e => e.docnomicontratoID == x.docnomicontratoID).Max(e => (DateTime?)e.fechahora) >= desde);
                if (hasta != null)
                    nominas = nominas.Where(x => DC.itestadofe.Where(e => e.docnomicontratoID == x.docnomicontratoID).Max(e => (DateTime?)e.fechahora) < hasta);
                var clavesNomina = nominas.OrderBy(x => x.fecha).ThenBy(x => x.id).ThenBy(x => x.docnomicontratoID).Select(x => new { x.id, x.fecha, x.docnomicontratoID });
                if (topRows >= 0)
                    clavesNomina = clavesNomina.Take(topRows);
                keys.AddRange(await clavesNomina.ToListAsync());
                keys = keys.OrderBy(k => k.fecha).ThenBy(k => k.id).ThenBy(k => k.docnomicontratoID).ToList();
                if (topRows >= 0)
                    keys = keys.Take(topRows).ToList();
            }
            if (keys.Count == 0)
                return new List<DocumentElectronicBillingResult>();

            return await BuildElectronicBillingResults(keys.Select(k => (k.id, k.docnomicontratoID)).ToList());
        }

        /// <summary>
        /// The electronic-billing rows of the given documents (with their payroll settlement when one is given), read from
        /// their tables as GetEletronicDocumentsByStateResults describes; a document that does not exist gives no row.
        /// </summary>
        private async Task<List<DocumentElectronicBillingResult>> BuildElectronicBillingResults(List<(int id, int? docnomicontratoID)> keys)
        {
            var ids = keys.Select(k => k.id).Distinct().ToList();
            var documentos = await DC.documento.AsNoTracking().Where(d => ids.Contains(d.id)).ToDictionaryAsync(d => d.id);
            var nominasIDs = keys.Where(k => k.docnomicontratoID != null).Select(k => k.docnomicontratoID.Value).ToList();
            var liquidaciones = await DC.docnomicontrato.AsNoTracking().Where(n => nominasIDs.Contains(n.id)).ToDictionaryAsync(n => n.id);
            var contratosIDs = liquidaciones.Values.Select(n => n.contratoID).Distinct().ToList();
            var empleados = await DC.contrato.AsNoTracking().Where(c => contratosIDs.Contains(c.id)).ToDictionaryAsync(c => c.id, c => c.terceroID);

            var relasIDs = documentos.Values.Where(d => d.docrela1ID != null).Select(d => d.docrela1ID.Value).Distinct().ToList();
            var relas = await DC.documento.AsNoTracking().Where(d => relasIDs.Contains(d.id)).ToDictionaryAsync(d => d.id);
            var tiposIDs = documentos.Values.Concat(relas.Values).Select(d => d.tipodocID ?? d.tipo).Where(t => t != null).Distinct().ToList();
            var tipos = await DC.tipodoc.AsNoTracking().Where(t => tiposIDs.Contains(t.codigo)).ToDictionaryAsync(t => t.codigo);
            var tercerosIDs = documentos.Values.SelectMany(d => new[] { d.terceroID1 ?? d.terceroID, d.vendedorID }).Concat(empleados.Values)
                .Where(t => t != null).Distinct().ToList();
            var terceros = await DC.tercero.AsNoTracking().Where(t => tercerosIDs.Contains(t.id)).ToDictionaryAsync(t => t.id);
            var empresas = await DC.empresa.AsNoTracking().ToDictionaryAsync(e => e.id);
            var ciudadesIDs = terceros.Values.Select(t => t.ciudadID).Concat(empresas.Values.Select(e => e.ciudadID)).Where(c => c != null).Distinct().ToList();
            var ciudades = await DC.ciudad.AsNoTracking().Where(c => ciudadesIDs.Contains(c.codigo)).ToDictionaryAsync(c => c.codigo);
            var dptosIDs = ciudades.Values.Select(c => c.dptoID).Where(c => c != null).Distinct().ToList();
            var dptos = await DC.dpto.AsNoTracking().Where(p => dptosIDs.Contains(p.codigo)).ToDictionaryAsync(p => p.codigo);
            var taretesIDs = documentos.Values.SelectMany(d => new[] { d.tareteID, d.tarete_ivaID }).Where(t => t != null).Distinct().ToList();
            var taretes = await DC.tarete.AsNoTracking().Where(t => taretesIDs.Contains(t.codigo)).ToDictionaryAsync(t => t.codigo, t => t.porcentaje);
            var taricasIDs = documentos.Values.Select(d => d.taricaID).Where(t => t != null).Distinct().ToList();
            var taricas = await DC.tarica.AsNoTracking().Where(t => taricasIDs.Contains(t.codigo)).ToDictionaryAsync(t => t.codigo, t => t.pica);

            var lineas = await DC.itart.AsNoTracking().Where(i => ids.Contains(i.documentID)).OrderBy(i => i.documentID).ThenBy(i => i.orden).ThenBy(i => i.id).ToListAsync();
            var articulosIDs = lineas.Select(i => i.articuloID).Where(a => a != null).Distinct().ToList();
            var articulos = await DC.articulo.AsNoTracking().Where(a => articulosIDs.Contains(a.id)).ToDictionaryAsync(a => a.id, a => a.nombre);
            var tarivasIDs = lineas.Select(i => i.tarivaID).Where(t => t != null).Distinct().ToList();
            var tarivas = await DC.tariva.AsNoTracking().Where(t => tarivasIDs.Contains(t.codigo)).ToDictionaryAsync(t => t.codigo, t => t.esinc);
            var pagos = await (from i in DC.itfpago.AsNoTracking()
                               where ids.Contains(i.documentID)
                               join f in DC.fpago.AsNoTracking() on i.fpagoID equals f.codigo
                               orderby i.documentID, i.orden
                               select new { i.documentID, pago = new ItFpagoForElectronicBillingResult
                               {
                                   tipo = f.tipo,
                                   tipopago = f.tipopago,
                                   vrfpago = i.vrfpago,
                                   nombrefpago = f.detalle,
                                   FechaVen = i.fechaven,
                                   Plazo = i.plazo,
                               } }).ToListAsync();
            var estadosLog = (await DC.itestadofe.AsNoTracking().Where(e => ids.Contains(e.documentID)).OrderBy(e => e.fechahora).ThenBy(e => e.id)
                .Select(e => new { e.documentID, e.docnomicontratoID, e.observac }).ToListAsync()).ToLookup(e => e.documentID);
            var lineasPorDoc = lineas.ToLookup(i => i.documentID);
            var pagosPorDoc = pagos.ToLookup(p => p.documentID, p => p.pago);

            var results = new List<DocumentElectronicBillingResult>();
            foreach (var k in keys)
            {
                if (!documentos.TryGetValue(k.id, out var d))
                    continue;
                var liquidacion = k.docnomicontratoID == null ? null : Find(liquidaciones, k.docnomicontratoID.Value);
                string terceroID = liquidacion == null ? d.terceroID1 ?? d.terceroID
                    : empleados.TryGetValue(liquidacion.contratoID, out var empleadoID) ? empleadoID : null;
                string tipodocID = d.tipodocID ?? d.tipo;
                var td = Find(tipos, tipodocID);
                var ter = Find(terceros, terceroID);
                var terCiudad = Find(ciudades, ter?.ciudadID);
                var terDpto = Find(dptos, terCiudad?.dptoID);
                var emp = (empresas.TryGetValue(d.empresaID, out var empresa) ? empresa : null) ?? empresas.Values.OrderBy(e => e.id).FirstOrDefault();
                var empCiudad = Find(ciudades, emp?.ciudadID);
                var empDpto = Find(dptos, empCiudad?.dptoID);
                var vend = Find(terceros, d.vendedorID);
                var rela = d.docrela1ID != null && relas.TryGetValue(d.docrela1ID.Value, out var relaDoc) ? relaDoc : null;
                var relaTd = rela == null ? null : Find(tipos, rela.tipodocID ?? rela.tipo);
                int estado = liquidacion?.estadone ?? d.estadofe;
                var estadoFE = (ERP.Constants.EstadoDocumentoFE)estado;

                results.Add(new DocumentElectronicBillingResult
                {
                    Id = d.id,
                    Tipo = d.tipo,
                    TipodocCodigo = td?.codigo ?? tipodocID,
                    Numero = d.numero,
                    Fecha = d.fecha,
                    LogFeCreoDocumento = d.logfecreo,
                    Clase = td?.clasedoc,
                    ClaseDoc = td?.clasedoc,
                    SubTipoDoc = td?.subtipodoc,
                    TipodocResol = td?.resoldian,
                    TipodocPrefijResol = td?.prefijoresol,
                    NumResolDesde = td?.resoldesde,
                    NumResolHasta = td?.resolhasta,
                    FechaResolDesde = td?.fechresol,
                    FechaResolHasta = td?.fechresolhasta,
                    TipodocPreConIva = td?.preconiva ?? d.preconiva,
                    ClaveTecResol = td?.resolclaveelectro,
                    TipodocContingenciaFE = td?.contingenciafe ?? false,
                    TipodocExportacion = td?.exportacion ?? false,
                    Encabezado = td == null ? null : string.Join(Environment.NewLine, new[] { td.encabe1, td.encabe2, td.encabe3, td.encabe4 }.Where(x => !string.IsNullOrWhiteSpace(x))),
                    PieDePagina = td?.piepagina,
                    Observac = d.observac,
                    NumeroOrdenCompra = d.refordencom,
                    Peso = d.peso ?? 0,
                    Bolsas = (int)d.bolsas,
                    EsFacturaDeObsequio = d.facturaobsequio,
                    Imputado = d.imputado == true,
                    Cufe = liquidacion == null ? d.cufe : liquidacion.cune,
                    EbDocumentid = d.ebdocumentid?.ToString(),
                    EstadoDocFE = estadoFE,
                    NomEstadoDocumentoFE = Enum.IsDefined(estadoFE) ? estadoFE.ToString() : null,
                    StatusMessage = estadosLog[d.id].LastOrDefault(e => e.docnomicontratoID == k.docnomicontratoID)?.observac,
                    versionfila = d.versionfila,
                    DocNomiContratoId = k.docnomicontratoID,
                    VendedorID = d.vendedorID,
                    TerceroNomVendedor = vend?.nombre,
                    TerceroApeVendedor = vend == null ? null : $"{vend.apellido1} {vend.apellido2}".Trim(),

                    NomTercero = ter?.nombrecompleto ?? ter?.nombre,
                    TerceroID1 = ter?.id ?? terceroID,
                    TerceroID1DigVer = ter?.digver,
                    TerceroClaseID = ter?.claseid,
                    TerceroNombre1 = ter?.nombre,
                    TerceroApellido1 = ter?.apellido1,
                    TerceroApellido2 = ter?.apellido2,
                    TerceroNomComercial = ter?.nombrec ?? ter?.nombre,
                    TerceroPerjuridic = ter?.perjuridic ?? false,
                    TerceroRegimen = ter?.regimen,
                    TerceroRegimenSimpleTributacion = ter?.regimensimpletributacion ?? false,
                    TerceroGranContr = ter?.grancontr ?? false,
                    TerceroDireccion = ter?.direccion,
                    TerceroDireccion2 = ter?.direccion2,
                    TerceroTelefono = ter?.telefono,
                    TerceroMovil = ter?.movil,
                    TerceroEmail = ter?.email,
                    TerceroCodCiudad = terCiudad?.codigo ?? ter?.ciudadID,
                    TerceroNomCiudad = terCiudad?.nombre,
                    TerceroCodDpto = terDpto?.codigo ?? terCiudad?.dptoID,
                    TerceroNomDpto = terDpto?.nombre,
                    TerceroCodPais = terDpto?.paisID,

                    EmpresaCodCiudad = empCiudad?.codigo ?? emp?.ciudadID,
                    EmpresaNomCiudad = empCiudad?.nombre,
                    EmpresaCodDpto = empDpto?.codigo ?? empCiudad?.dptoID,
                    EmpresaNomDpto = empDpto?.nombre,
                    EmpresaCodPais = empDpto?.paisID,

                    DocRela1ID = d.docrela1ID,
                    DocRela1Num = rela?.numero,
                    DocRela1Fecha = rela?.fecha ?? default,
                    DocRela1Cufe = rela?.cufe,
                    DocRela1ClaseDoc = relaTd?.clasedoc,
                    DocRela1TipodocResol = relaTd?.resoldian,
                    DocRela1ClaveTecResol = relaTd?.resolclaveelectro,
                    DocRela1EsElectronica = relaTd?.eselectronica ?? false,
                    DocRela1NumResolDesde = relaTd?.resoldesde,
                    DocRela1NumResolHasta = relaTd?.resolhasta,
                    DocRela1FechaResolDesde = relaTd?.fechresol,
                    DocRela1FechaResolHasta = relaTd?.fechresolhasta,

                    VrSubtotal = d.vrsubtotal,
                    VrDescuento = d.vrdto,
                    VrDtoGlobal = d.vrdtoglobal,
                    VrImpuestoBolsas = d.vrimpbolsa,
                    VrTotal = d.vrtotal,
                    VrTotalExtranjero = d.vrtotalextranjero,
                    ImptoForElectronicBillingResult = new ImptoForElectronicBillingResult
                    {
                        VrIva = d.vriva,
                        VrIco = d.vripocon,
                        VrReteI = d.vrretei,
                        VrReteIc = d.vrreteic,
                        VrRetef = d.vrretef,
                        VrBomberil = d.vrbomberil,
                        VrImpBolsa = d.vrimpbolsa,
                        TaretePorcent = d.tareteID != null && taretes.TryGetValue(d.tareteID, out var porcentaje) ? porcentaje : 0,
                        TareteIVAporcen = d.tarete_ivaID != null && taretes.TryGetValue(d.tarete_ivaID, out var porcentajeIva) ? porcentajeIva : 0,
                        TaricaPorcent = d.taricaID != null && taricas.TryGetValue(d.taricaID, out var pica) ? pica : 0,
                    },
                    ItartForElectronicBillingResult = lineasPorDoc[d.id].Select(x => new ItartForElectronicBillingResult
                    {
                        ArticuloID = x.articuloID,
                        NomArticulo = x.articuloID != null && articulos.TryGetValue(x.articuloID, out var nombre) ? nombre : x.articuloID,
                        BodegaID = x.bodegaID,
                        Cantidad = x.cantidad ?? 0,
                        CantidadPres = x.cantidadpres,
                        Presentacion = x.presentacion,
                        Empaques = x.cajas,
                        Detalle = x.detalle,
                        VrUnit = x.vrunit,
                        VrUnitExtranjero = x.vrunitextranjero,
                        VrDto = x.vrdto,
                        VrDtoGlobal = x.vrdtoglobal,
                        PIva = x.piva,
                        VrIva = x.vriva,
                        VrIco = x.vrico,
                        VrIcoUnit = x.vricouni,
                        VrReteIva = x.vrreteiva,
                        VrTotal = x.vrtotal,
                        VrTotalExtranjero = x.vrtotalextranjero,
                        TarIvaID = x.tarivaID,
                        TarIvaEsImpoconsumo = x.tarivaID != null && tarivas.TryGetValue(x.tarivaID, out var esinc) && esinc,
                    }).ToList(),
                    ItFpagoForElectronicBillingResults = pagosPorDoc[d.id].ToList(),
                });
            }
            return results;
        }

        /// <summary>The electronic-billing state log of a document (of its payroll settlement, for a payroll row), oldest first.</summary>
        public Task<List<ItEstadoFEResult>> GetItEstadoFEResults(DocumentElectronicBillingResult documento)
        {
            int id = documento?.Id ?? 0;
            int? nominaID = documento?.DocNomiContratoId;
            return DC.itestadofe.AsNoTracking().Where(e => e.documentID == id && e.docnomicontratoID == nominaID).OrderBy(e => e.fechahora).ThenBy(e => e.id)
                .Select(e => new ItEstadoFEResult { id = e.id, fechahora = e.fechahora, estadofe = e.estadofe, observac = e.observac }).ToListAsync();
        }

        /// <summary>The articles whose lines were flagged for a cost readjustment (origenreajustecosto), per company, to recost between the first and last date of those documents.</summary>
        public Task<List<ArticuloRecosteoResult>> GetConteoArticulosConOrigenReajusteCosto() =>
            (from i in DC.itart
             where i.origenreajustecosto
             join d in DC.documento on i.documentID equals d.id
             group d by new { i.articuloID, d.empresaID } into g
             select new ArticuloRecosteoResult { ArticuloID = g.Key.articuloID, EmpresaID = g.Key.empresaID, FechaDesdeRecosteo = g.Min(d => d.fecha), FechaHastaRecosteo = g.Max(d => d.fecha), Seleccionado = true })
            .ToListAsync();

        /// <summary>
        /// A document as its accounting posting reads it (contabUtil, ImpuFaventa, ImpuFacompra, ImpuNotaInventario,
        /// ImpuTorvivik), or null when it does not exist. Read untracked from the tables:
        /// <list type="bullet">
        /// <item>header: documento; ClaseDoc, SubTipoDoc, TipodocCcostoID, TipodocInvePerio, TipodocAplicaTasaCambio,
        /// TipodocAplicaIvaAsumido, TipodocReteFuenteAsumida from its tipodoc (codigo = documento.tipo); EmpresaInveperio from
        /// its empresa; Tercero1PadreID (idpadre) and TerRegimenSimpleTributacion from the tercero terceroID1; DocRela1Tipo from
        /// the document docrela1ID; NombreConcepto (detalle) from concepto; ProgramaCcostoID from the fideprograma.</item>
        /// <item>ImptoTarResult: the document's own withholdings and taxes: the tarete of tareteID, taretecreeID and
        /// tarete_ivaID (account, inverse account, percentage), the tarica of taricaID (pica, ctareticaID, detalle) and the
        /// tarbomb of that tarica, with the document's amounts vrretef, vrretecree, vrretei, vriva, vrreteic, vrbomberil and
        /// vrimpbolsa.</item>
        /// <item>ItImptoReteResults: the document's itimptorete rows (in their order): tarete, its accounts, porcevalor,
        /// vrbaseimponible and vrimpuesto (VrRetef).</item>
        /// <item>ItartsForContabResults: the document's itart lines (in their order) with their articulo (name, type, account
        /// group), tariva (accounts, INC flag, name), areadatos (company), bodega (data area) and the VAT rate of the parent
        /// line (itartpID); GrupoCtasResult is the articulo's grupoctas with its ctasingredev rows.</item>
        /// <item>ItFpagoInfoResults: the document's itfpago rows (in their order), the account from their fpago.</item>
        /// <item>Itcontabsauto: empty; the posting fills it.</item>
        /// </list>
        /// Left unfilled (no column of these tables is named for them; the callers read the defaults): TipoContabilizacion,
        /// ImptoTarResult.TareteVrBaseImponible, item TerceroID1 (itart has no third party: the posting falls back to the
        /// document's), TipoServArt, CtaInvenArtID, CtaIvaRedencionID, esIVAAsumido, TarIvaCtaGastoIvaConsumoID,
        /// TipoImpExogena, and of GrupoCtasResult ccostoID, datosextra, ctaproduprocesoID, ctaingredevcompID,
        /// ctagastodevcompID, ctapasivoestimadorecepcionordencompraID, CtaIngreVenExID, CtaDevVenExID.
        /// Virtual: a test may hand its own rows.
        /// </summary>
        public virtual DocumentContabResult GetDocumentForContabResult(int documentoID) =>
            DocumentsForContab(DC.documento.AsNoTracking().Where(d => d.id == documentoID)).FirstOrDefault();

        /// <summary>
        /// The child documents of a document (those whose docrela1ID is the document, as ImpuTorvivik marks them posted),
        /// in id order, each read as GetDocumentForContabResult reads a document (its own lines, withholdings and payments).
        /// </summary>
        public List<DocumentContabResult> GetDocumentHijosForContabResults(int documentoID) =>
            DocumentsForContab(DC.documento.AsNoTracking().Where(d => d.docrela1ID == documentoID).OrderBy(d => d.id));

        /// <summary>The value of the key in the map; null for a null or missing key.</summary>
        private static T Find<K, T>(Dictionary<K, T> map, K key) where T : class => key != null && map.TryGetValue(key, out var value) ? value : null;

        /// <summary>An account id of tariva stored as a number (0: none) as the account code the posting writes.</summary>
        private static string CuentaID(int cuentaID) => cuentaID == 0 ? null : cuentaID.ToString();

        /// <summary>The documents of the query as their posting reads them (see GetDocumentForContabResult).</summary>
        private List<DocumentContabResult> DocumentsForContab(IQueryable<documento> query)
        {
            var docs = query.ToList();
            if (docs.Count == 0)
                return new List<DocumentContabResult>();
            var ids = docs.Select(d => d.id).ToList();

            var tiposIDs = docs.Select(d => d.tipo).Where(t => t != null).Distinct().ToList();
            var tipos = DC.tipodoc.AsNoTracking().Where(t => tiposIDs.Contains(t.codigo)).ToDictionary(t => t.codigo);
            var empresasIDs = docs.Select(d => d.empresaID).Distinct().ToList();
            var empresas = DC.empresa.AsNoTracking().Where(e => empresasIDs.Contains(e.id)).ToDictionary(e => e.id);
            var tercerosIDs = docs.Select(d => d.terceroID1).Where(t => t != null).Distinct().ToList();
            var terceros = DC.tercero.AsNoTracking().Where(t => tercerosIDs.Contains(t.id)).ToDictionary(t => t.id);
            var relasIDs = docs.Where(d => d.docrela1ID != null).Select(d => d.docrela1ID.Value).Distinct().ToList();
            var relas = DC.documento.AsNoTracking().Where(d => relasIDs.Contains(d.id)).Select(d => new { d.id, d.tipo }).ToDictionary(d => d.id, d => d.tipo);
            var conceptosIDs = docs.Select(d => d.conceptoID).Where(c => c != null).Distinct().ToList();
            var conceptos = DC.concepto.AsNoTracking().Where(c => conceptosIDs.Contains(c.codigo)).ToDictionary(c => c.codigo);
            var programasIDs = docs.Where(d => d.fideprogramaID != null).Select(d => d.fideprogramaID.Value).Distinct().ToList();
            var programas = DC.fideprograma.AsNoTracking().Where(p => programasIDs.Contains(p.id)).ToDictionary(p => p.id);

            var retes = DC.itimptorete.AsNoTracking().Where(r => ids.Contains(r.documentoID)).OrderBy(r => r.documentoID).ThenBy(r => r.orden).ToList();
            var retesPorDoc = retes.ToLookup(r => r.documentoID);
            var taretesIDs = docs.SelectMany(d => new[] { d.tareteID, d.taretecreeID, d.tarete_ivaID }).Concat(retes.Select(r => r.tareteID))
                .Where(t => t != null).Distinct().ToList();
            var taretes = DC.tarete.AsNoTracking().Where(t => taretesIDs.Contains(t.codigo)).ToDictionary(t => t.codigo);
            var taricasIDs = docs.Select(d => d.taricaID).Where(t => t != null).Distinct().ToList();
            var taricas = DC.tarica.AsNoTracking().Where(t => taricasIDs.Contains(t.codigo)).ToDictionary(t => t.codigo);
            var tarbombsIDs = taricas.Values.Select(t => t.tarbombID).Where(t => t != null).Distinct().ToList();
            var tarbombs = DC.tarbomb.AsNoTracking().Where(t => tarbombsIDs.Contains(t.codigo)).ToDictionary(t => t.codigo);

            var fpagos = (from f in DC.itfpago.AsNoTracking()
                          where ids.Contains(f.documentID)
                          join fp in DC.fpago on f.fpagoID equals fp.codigo into fps
                          from fp in fps.DefaultIfEmpty()
                          orderby f.documentID, f.orden, f.id
                          select new ItFpagoInfoResult
                          {
                              id = f.id,
                              DocumentoID = f.documentID,
                              fpagoID = f.fpagoID,
                              cuentaID = fp.cuentaID,
                              ccostoID = f.ccostoID,
                              num = f.num,
                              terceroID = f.terceroID,
                              vrfpago = f.vrfpago,
                          }).ToList().ToLookup(f => f.DocumentoID);

            var itarts = DC.itart.AsNoTracking().Where(i => ids.Contains(i.documentID)).OrderBy(i => i.documentID).ThenBy(i => i.orden).ThenBy(i => i.id).ToList();
            var itartsPorDoc = itarts.ToLookup(i => i.documentID);
            var articulosIDs = itarts.Select(i => i.articuloID).Where(a => a != null).Distinct().ToList();
            var articulos = DC.articulo.AsNoTracking().Where(a => articulosIDs.Contains(a.id))
                .Select(a => new { a.id, a.nombre, a.tipo, a.grupoctasID }).ToDictionary(a => a.id);
            var padresIDs = itarts.Select(i => i.itartpID).Where(p => p != 0).Distinct().ToList();
            var padresTariva = DC.itart.AsNoTracking().Where(i => padresIDs.Contains(i.id)).Select(i => new { i.id, i.tarivaID }).ToDictionary(i => i.id, i => i.tarivaID);
            var tarivasIDs = itarts.Select(i => i.tarivaID).Where(t => t != null).Distinct().ToList();
            var tarivas = DC.tariva.AsNoTracking().Where(t => tarivasIDs.Contains(t.codigo)).ToDictionary(t => t.codigo);
            var areasIDs = itarts.Where(i => i.areadatosID != null).Select(i => i.areadatosID.Value).Distinct().ToList();
            var areasEmpresa = DC.areadatos.AsNoTracking().Where(a => areasIDs.Contains(a.id)).ToDictionary(a => a.id, a => a.empresaID);
            var bodegasIDs = itarts.Select(i => i.bodegaID).Where(b => b != null).Distinct().ToList();
            var bodegasArea = DC.bodega.AsNoTracking().Where(b => bodegasIDs.Contains(b.codigo)).ToDictionary(b => b.codigo, b => b.areadatosID);
            var gruposIDs = articulos.Values.Select(a => a.grupoctasID).Where(g => g != null).Distinct().ToList();
            var ctasIngreDev = DC.ctasingredev.AsNoTracking().Where(c => gruposIDs.Contains(c.grupoctasID)).OrderBy(c => c.id).ToList();
            var grupos = DC.grupoctas.AsNoTracking().Where(g => gruposIDs.Contains(g.id)).ToList().ToDictionary(g => g.id, g => new GrupoCtasResult
            {
                id = g.id,
                nombre = g.nombre,
                clase = g.clase,
                inveperio = g.inveperio,
                ctainventID = g.ctainventID,
                ctaipoconID = g.ctaipoconID,
                ctacostovenID = g.ctacostovenID,
                ctacostocomID = g.ctacostocomID,
                ctadevcompID = g.ctadevcompID,
                CtasIngreDevResults = ctasIngreDev.Where(c => c.grupoctasID == g.id).Select(c => new CtaIngreDevResult
                {
                    Id = c.id,
                    GrupoCtasID = c.grupoctasID,
                    TarIvaID = c.tarivaID,
                    CtaIngreID = c.ctaingreID,
                    CtaDevVenID = c.ctadevvenID,
                }).ToList(),
            });

            var results = new List<DocumentContabResult>();
            foreach (var d in docs)
            {
                var tipo = Find(tipos, d.tipo);
                // a sale's items leave the inventory: their cost (stored with the sign of the item's quantity) goes with that exit's sign
                var salida = ERP.Constants.ClasesComprobante.Coleccion[tipo?.clasedoc]?.Enumeracion is ERP.Constants.ClaseComprobanteEnum.FacturaVenta or ERP.Constants.ClaseComprobanteEnum.RemisionPorVentaRealizada;
                var tercero = Find(terceros, d.terceroID1);
                var tarete = Find(taretes, d.tareteID);
                var taretecree = Find(taretes, d.taretecreeID);
                var tareteiva = Find(taretes, d.tarete_ivaID);
                var tarica = Find(taricas, d.taricaID);
                var tarbomb = Find(tarbombs, tarica?.tarbombID);
                var result = new DocumentContabResult
                {
                    Id = d.id,
                    Tipo = d.tipo,
                    Numero = d.numero,
                    AreadatosID = d.areadatosID ?? 0,
                    CcostoID = d.ccostoID,
                    ConceptoID = d.conceptoID,
                    NombreConcepto = Find(conceptos, d.conceptoID)?.detalle,
                    Estado = d.estado,
                    EstadoFactuProg = d.estadofactuprog,
                    EstadoFludoc = d.estadofludoc,
                    EsFacturaObsequio = d.facturaobsequio,
                    DocRela1ID = d.docrela1ID,
                    DocRela1Tipo = d.docrela1ID != null && relas.TryGetValue(d.docrela1ID.Value, out var relaTipo) ? relaTipo : null,
                    Observac = d.observac,
                    ProgramaCcostoID = d.fideprogramaID != null && programas.TryGetValue(d.fideprogramaID.Value, out var programa) ? programa.ccostoID : null,
                    TerceroID1 = d.terceroID1,
                    Tercero2ID = d.tercero2ID,
                    Tercero1PadreID = tercero?.idpadre,
                    TerRegimenSimpleTributacion = tercero?.regimensimpletributacion,
                    EmpresaInveperio = empresas.TryGetValue(d.empresaID, out var empresa) && empresa.inveperio,
                    ClaseDoc = tipo?.clasedoc,
                    SubTipoDoc = tipo?.subtipodoc,
                    TipodocCcostoID = tipo?.ccostoID,
                    TipodocInvePerio = tipo?.inveperio ?? false,
                    TipodocAplicaTasaCambio = tipo?.aplicatasacambio ?? false,
                    TipodocAplicaIvaAsumido = tipo?.aplicaivaasumido ?? false,
                    TipodocReteFuenteAsumida = tipo?.retefuenteasumida ?? false,
                    Bolsas = d.bolsas,
                    VrBono = d.vrbono ?? 0,
                    VrDtoGlobal = d.vrdtoglobal,
                    VrFletes = d.vrfletes,
                    VrIbuaIcui = d.vribuaicui,
                    VrIngresoRedePunto = d.vringresoredepunto ?? 0,
                    VrSubtotal = d.vrsubtotal,
                    VrTotal = d.vrtotal,
                    ImptoTarResult = new DocumentImptoTareteResult
                    {
                        TareteID = d.tareteID,
                        TareteCuentaID = tarete?.cuentaID,
                        TareteCuentaInversaID = tarete?.cuentainversaID,
                        TaretePorcent = tarete?.porcentaje,
                        VrRetef = d.vrretef,
                        TareteCreeID = d.taretecreeID,
                        TareteCREEcuentaID = taretecree?.cuentaID,
                        TareteCreePorcent = taretecree?.porcentaje,
                        VrReteCree = d.vrretecree,
                        Tarete_IvaID = d.tarete_ivaID,
                        TareteIVACuentaID = tareteiva?.cuentaID,
                        TareteIVAporcen = tareteiva?.porcentaje,
                        VrReteI = d.vrretei,
                        VrIva = d.vriva,
                        TaricaID = d.taricaID,
                        TaricaCuentaID = tarica?.ctareticaID,
                        TaricaPorcen = tarica?.pica,
                        TaricaDetalle = tarica?.detalle,
                        VrReteIc = d.vrreteic,
                        TarBombID = tarica?.tarbombID,
                        TarbombCuentaID = tarbomb?.cuentaID,
                        TarBombPorcen = tarbomb?.porcentaje,
                        VrBomberil = d.vrbomberil,
                        VrImpBolsa = d.vrimpbolsa,
                    },
                    ItImptoReteResults = retesPorDoc[d.id].Select(r =>
                    {
                        var rete = Find(taretes, r.tareteID);
                        return new DocumentImptoTareteResult
                        {
                            TareteID = r.tareteID,
                            TareteCuentaID = rete?.cuentaID,
                            TareteCuentaInversaID = rete?.cuentainversaID,
                            TaretePorcent = r.porcevalor,
                            TareteVrBaseImponible = r.vrbaseimponible,
                            VrRetef = r.vrimpuesto,
                        };
                    }).ToList(),
                    ItFpagoInfoResults = fpagos[d.id].ToList(),
                };

                foreach (var i in itartsPorDoc[d.id])
                {
                    var articulo = Find(articulos, i.articuloID);
                    var tariva = Find(tarivas, i.tarivaID);
                    result.ItartsForContabResults.Add(new DocumentContabItartResult
                    {
                        Id = i.id,
                        Orden = i.orden,
                        ArticuloID = i.articuloID,
                        NomArticulo = articulo?.nombre,
                        TipoArt = articulo?.tipo,
                        GrupoCtasResult = Find(grupos, articulo?.grupoctasID),
                        Especial = i.especial,
                        Cantidad = i.cantidad ?? 0,
                        AreaDatosID = i.areadatosID ?? 0,
                        AreadatosEmpresaID = i.areadatosID != null && areasEmpresa.TryGetValue(i.areadatosID.Value, out var empresaID) ? empresaID : 0,
                        AreaDatosBodegaID = i.bodegaID != null && bodegasArea.TryGetValue(i.bodegaID, out var bodegaArea) ? bodegaArea : null,
                        ccostoID = i.ccostoID,
                        CcostoIDItem = i.ccostoID,
                        // contabUtil.GetCcosto: the line's cost centre, else the group's (grupoctas has none), else the document's
                        CcostoFinalID = !string.IsNullOrEmpty(i.ccostoID) ? i.ccostoID : d.ccostoID,
                        CostError = i.costerror?.ToString(),
                        CtaSalidaID = i.ctasalidaID,
                        Detalle = i.detalle,
                        GrupoImptoID = i.grupoimptoID,
                        ItartRId = i.itartrID ?? 0,
                        ItartPadreTarivaID = padresTariva.TryGetValue(i.itartpID, out var padreTariva) ? padreTariva : null,
                        Ref1 = i.ref1,
                        Ref2 = i.ref2,
                        Ref3 = i.ref3,
                        TarIvaID = i.tarivaID,
                        PIva = i.piva,
                        NombreTarIva = tariva?.nombre,
                        TarIvaEsInc = tariva?.esinc ?? false,
                        CtaIvaVentaID = tariva?.ctaivaventaID,
                        CtaIvaDevVentaID = tariva?.ctaivadevventaID,
                        CtaIvaCompraID = tariva?.ctaivacompraID,
                        CtaIvaDevCompraID = tariva?.ctaivadevcompraID,
                        CtaIvaAsumidoID = tariva == null ? null : CuentaID(tariva.ctaivaasumidoID),
                        TarIvaCtaIvaConsumoID = tariva == null ? null : CuentaID(tariva.ctaivaconsumoID),
                        VrCostoTotal = salida ? -i.vrcostototal : i.vrcostototal,
                        VrDto = i.vrdto,
                        VrIbuaIcui = i.vribuaicui,
                        VrIco = i.vrico,
                        VrIva = i.vriva,
                        VrReteIva = i.vrreteiva,
                        VrTotal = i.vrtotal,
                        VrValor1 = i.vrvalor1,
                        VrValor2 = i.vrvalor2,
                        VrValor3 = i.vrvalor3,
                    });
                }
                results.Add(result);
            }
            return results;
        }

        /// <summary>The document (tracked, with its document type) and its class, for its posting; null when it does not exist.</summary>
        public DocumentoDTO GetDocumentoParaContabilizacionDTO(int documentoID)
        {
            var doc = DbSet.Include(d => d.tipodoc).FirstOrDefault(d => d.id == documentoID);
            return doc == null ? null : new DocumentoDTO { documento = doc, clasedoc = doc.tipodoc?.clasedoc };
        }

        /// <summary>The order items of the ids (see ItartGeneral).</summary>
        public Task<List<ItartGeneralResult>> GetItartGeneralResults(IEnumerable<int> itartIDs)
        {
            var ids = itartIDs?.ToList() ?? new List<int>();
            return ItartGeneral(DC.itart.Where(i => ids.Contains(i.id)));
        }

        /// <summary>The order items in the state EnProcesoDespachoTransporte (see ItartGeneral).</summary>
        public Task<List<ItartGeneralResult>> GetItartGeneralDespachoEnProcesoTransporteResults() =>
            ItartGeneral(DC.itart.Where(i => i.estado == (short)ERP.Constants.EstadoDocumento.EnProcesoDespachoTransporte));

        /// <summary>
        /// The items as the distribution center lists them, in document and line order: the line's id, document, order, the
        /// order of its parent line (itartpID), article and its name, state (and its EstadoDocumento name), direct dispatch and
        /// extra data; its document's type, number, extra data and third party's name (terceroID1); and the purchase-order line
        /// it is tied to (itpedreladoccedi.itordcompraID).
        /// </summary>
        private async Task<List<ItartGeneralResult>> ItartGeneral(IQueryable<itart> lineas)
        {
            var rows = await (from i in lineas.AsNoTracking()
                              join d in DC.documento.AsNoTracking() on i.documentID equals d.id
                              join a in DC.articulo.AsNoTracking() on i.articuloID equals a.id into arts
                              from a in arts.DefaultIfEmpty()
                              join t in DC.tercero.AsNoTracking() on d.terceroID1 equals t.id into ters
                              from t in ters.DefaultIfEmpty()
                              orderby i.documentID, i.orden
                              select new ItartGeneralResult
                              {
                                  id = i.id,
                                  documentID = i.documentID,
                                  orden = i.orden,
                                  ordenpadre = DC.itart.Where(p => p.id == i.itartpID).Select(p => (int?)p.orden).FirstOrDefault(),
                                  articuloID = i.articuloID,
                                  nomarticulo = a.nombre,
                                  estado = i.estado,
                                  TipoDocumento = d.tipo,
                                  NumeroDocumento = d.numero,
                                  NomTerceroDoc = t.nombre,
                                  despachodirecto = i.despachodirecto,
                                  DatosExtra = i.datosextra,
                                  DatosExtraDoc = d.datosextra,
                                  ItPedRelaDocCediItOrdCompraID = DC.itpedreladoccedi.Where(r => r.itpedID == i.id).Select(r => r.itordcompraID).FirstOrDefault(),
                              }).ToListAsync();
            rows.ForEach(r => r.NomEstado = Enum.GetName(typeof(ERP.Constants.EstadoDocumento), r.estado));
            return rows;
        }

        /// <summary>
        /// The lines of the documents of the class clasedoc (not voided) dated between two dates (each bound when given), for the
        /// Vision order file, in date, document and line order: the document's customer (terceroID1), type, number, date,
        /// salesman; the line's number (orden), warehouse (else the document's), article, barcode (articulo.codbarra), detail (else the article's
        /// name), unit (articulo.nombrepres), quantity (cantidadpres), unit price, VAT rate, percentage and value, total and
        /// price list (else the document's).
        /// </summary>
        public List<VisionPedidoResult> GetItartVisionPedidoResult(string clasedoc, DateTime? fechaDesde, DateTime? fechaHasta) =>
            (from i in DC.itart.AsNoTracking()
             join d in DC.documento.AsNoTracking() on i.documentID equals d.id
             join t in DC.tipodoc.AsNoTracking() on d.tipo equals t.codigo
             join a in DC.articulo.AsNoTracking() on i.articuloID equals a.id into arts
             from a in arts.DefaultIfEmpty()
             where t.clasedoc == clasedoc && !d.anulado && (fechaDesde == null || d.fecha >= fechaDesde) && (fechaHasta == null || d.fecha <= fechaHasta)
             orderby d.fecha, d.id, i.orden
             select new VisionPedidoResult
             {
                 clienteID = d.terceroID1,
                 bodegaID = i.bodegaID ?? d.bodegaID,
                 tipo = d.tipo,
                 numero = d.numero,
                 articuloID = i.articuloID,
                 codigo = i.orden,
                 codbar = a.codbarra,
                 detalle = i.detalle ?? a.nombre,
                 nombrepres = a.nombrepres,
                 cantidadpres = i.cantidadpres,
                 vrunit = i.vrunit,
                 tarivaID = i.tarivaID,
                 piva = i.piva,
                 vriva = i.vriva,
                 vrtotal = i.vrtotal,
                 fecha = d.fecha,
                 vendedorID = d.vendedorID,
                 listprecioID = i.listprecioID ?? d.listprecioID,
             }).ToList();

        /// <summary>
        /// The document (or the documents) waiting in the process queue (estadoproceso neither processed, 1, nor being processed, 4),
        /// each with its document (and its lines) and its document type loaded; estadoshistoricos names the states of its history (flujodoc).
        /// </summary>
        public async Task<List<QueueDocument>> GetQueueDocuments(int? documentoID = null)
        {
            var docs = await DbSet.Include(d => d.itarts).Include(d => d.tipodoc)
                .Where(d => (documentoID == null || d.id == documentoID) && d.estadoproceso != 1 && d.estadoproceso != (int)ERP.Constants.EstadoProcesoSistema.Procesando)
                .OrderBy(d => d.id).ToListAsync();
            var ids = docs.Select(d => d.id).ToList();
            var historia = (await DC.flujodoc.AsNoTracking().Where(f => ids.Contains(f.documentID)).OrderBy(f => f.fechahora).ThenBy(f => f.id)
                .Select(f => new { f.documentID, f.estado }).ToListAsync()).ToLookup(f => f.documentID, f => int.TryParse(f.estado, out int e) ? ((ERP.Constants.EstadoDocumento)e).ToString() : f.estado);
            return docs.Select(d => new QueueDocument
            {
                documentoID = d.id,
                documento = d,
                TipoDoc = d.tipodoc,
                tipo = d.tipo,
                numero = d.numero,
                estadofludoc = d.estadofludoc,
                estadoproceso = d.estadoproceso,
                estadoshistoricos = string.Join(",", historia[d.id]),
                versionfila = d.versionfila,
            }).ToList();
        }

        /// <summary>
        /// The fixed-asset transactions of the document (its ittran lines tied to an asset, ittranactivo), summed per transaction
        /// type, asset group, data area, counter account and third party for their posting.
        /// </summary>
        public List<ItTransActivoResumidoResult> GetItTransActivoResumido(int documentoID) =>
            (from t in DC.ittran.AsNoTracking()
             where t.documentID == documentoID
             join ta in DC.ittranactivo.AsNoTracking() on t.id equals ta.ittranID
             join a in DC.atfactivo.AsNoTracking() on ta.activoID equals a.id
             select new { ta.tipotransac, a.grupoactivoID, t.areadatosID, t.cuentacontrapID, t.terceroID, t.vrdebito, t.vrcredito }).ToList()
            .GroupBy(x => new { x.tipotransac, x.grupoactivoID, x.areadatosID, x.cuentacontrapID, x.terceroID })
            .Select(g => new ItTransActivoResumidoResult
            {
                tipotransac = g.Key.tipotransac,
                grupoactivoID = g.Key.grupoactivoID,
                areadatosID = g.Key.areadatosID,
                cuentacontrapID = g.Key.cuentacontrapID,
                terceroID = g.Key.terceroID,
                totdebito = g.Sum(x => x.vrdebito),
                totcredito = g.Sum(x => x.vrcredito),
            }).ToList();

        /// <summary>The transaction lines of the document (each with its account, debit and credit), in their order.</summary>
        public List<ItTransContableResult> GetItTransContable(int documentoID) =>
            DC.ittran.Where(t => t.documentID == documentoID).OrderBy(t => t.orden)
                .Select(t => new ItTransContableResult { ittranx = t }).ToList();
    }
}
