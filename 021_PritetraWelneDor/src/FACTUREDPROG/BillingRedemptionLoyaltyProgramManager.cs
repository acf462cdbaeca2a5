/*
 * Drives the loyalty-program pre-invoice workflow for sales orders: it queries candidate orders,
 * creates a pre-invoice per order, moves pre-invoice items between workflow states, recosts and
 * reprices, bills pre-invoices into a new cloned document, and deletes pre-invoice items. Lookups,
 * PreBillRedemptions and the recost step use the unit of work given to the constructor. The other
 * state-changing methods open a fresh unit of work and transaction per document through
 * DelegateCreateUoW, so each document commits or fails on its own. The usual order is
 * GetDocumentsResults to get the rows, then one of the action methods on those rows.
 * BillPreInvoices runs the recost step before it clones anything. ProcessedDocsCount counts the
 * documents finished across these calls.
 */
using Fennetix.Common.Data.Core.Repositories.CUD.Update;
using Fennetix.Common.Data.Core.Repositories.Queries;
using Fennetix.Common.Data.Core.Repositories.Queries.Dynamic.Pagination;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Documents.Clone;
using ERP.DAL.Core;
using ERP.DAL.Helpers.Queries;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Filters.Document;
using ERP.Entities.Results.Document;
using ERP.Sales;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ERP.Sales.SalesDocuments;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Fennetix.Common.Data.Core.Repositories.CUD.Delete;
using static ERP.Constants.BillingRedemptionsLoyalyProgram;
using Enumerable = System.Linq.Enumerable;


namespace Pritetra.WelneDor.FACTUREDPROG
{
    /// <summary>
    /// Gestor de facturacion de documentos de fidelización a programa
    /// </summary>
    public partial class BillingRedemptionLoyaltyProgramManager
    {
        /// <summary>
        /// Assigned once in the constructor from UoW.DC, so it shares the constructor's unit of
        /// work context.
        /// </summary>
        public ERPContext DC;
        /// <summary>
        /// Shared unit of work for queries, PreBillRedemptions and the recost step; the
        /// per-document methods do not save through it.
        /// </summary>
        readonly UnitOfWorkEF UoW;
        /// <summary>
        /// Called once per document in the state-change, billing and delete methods, and handed to
        /// the recost processor, so each document gets its own context and transaction.
        /// </summary>
        private readonly Func<UnitOfWorkEF> DelegateCreateUoW;

        /// <summary>
        /// Mensajes de advertencia
        /// </summary>
        public StringBuilder WarningMessages;

        /// <summary>
        /// Its ToString() value must match exactly one billredemptionloyaltyprogram row;
        /// GetDocumentsResults reads its filters from that row.
        /// </summary>
        private BillRedemtionsLoyaltyTypeOperation TypeOperation;

        /// <summary>
        /// Filtro por fecha de estado desde
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde { get; set; }
        /// <summary>
        /// Filtro por fecha de estado hasta
        /// </summary>
        public DateTime? FiltroFechaEstadoHasta { get; set; }
        /// <summary>
        /// Filtro por programa de fidelización relacionado al item
        /// </summary>
        public List<int> FiltroFidePrograma { get; set; }

        /// <summary>
        /// Mensajes de error
        /// </summary>
        public List<string> ErrorValidations { get; set; }

        /// <summary>
        /// Cantidad de documentos procesados
        /// </summary>
        public int ProcessedDocsCount { get; set; }

        /// <summary>
        /// WarningMessages is not created here; every append uses ?., so warnings are dropped until
        /// a caller assigns a StringBuilder.
        /// </summary>
        public BillingRedemptionLoyaltyProgramManager(BillRedemtionsLoyaltyTypeOperation typeOperation, UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            DC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
            ErrorValidations = new List<string>();
            TypeOperation = typeOperation;
        }

        /// <summary>
        /// Returns the rows for one status view: orders matching the view's configured filters,
        /// plus, when the view lists tipodoc IDs, extra rows that hold only a documentID for the
        /// documents skipped as repeats.
        /// </summary>
        public async Task<List<PedidoVentaResult>> GetDocumentsResults(BillingRedemptionLoyaltyProgramStatusView billingRedemptionLoyaltyProgramStatusView)
        {
            // Tipodoc IDs enabled for the sales-order function in company settings; they feed the
            // query generator.
            var pedidosTipodocIDsEnabled = new SalesCompanySettings(UoW).ObtenerTiposDocAsociadosAFunction(Functions.pedidosvtascomp);
            // SingleAsync throws when no row or more than one row matches the operation type, so
            // the configuration must hold exactly one row per type.
            var BillingRedemptionLoyaltyProgramResults = await UoW.DC.billredemptionloyaltyprogram.SingleAsync(r => r.BillingRedemptionLoyaltyProgramTypeOperation == TypeOperation.ToString());
            // A view with no filter entry gives null filters, and later ?. reads then pass nulls
            // to the generator; two entries for the same view make SingleOrDefault throw.
            var filters = BillingRedemptionLoyaltyProgramResults.BillingRedemptionLoyaltyProgramFilters.SingleOrDefault(s => s.BillingRedemptionLoyaltyProgramStatusView == billingRedemptionLoyaltyProgramStatusView);
            // When filters is null, the ?. chain yields null and the repeated-document block below
            // is skipped.
            var pedidosBugTipodocIDsEnabled = filters?.TipodocIDs.Fill(new TipodocFilter().TiposDocAdmitidos).Evaluate(t => t.TiposDocAdmitidosIDs, t => t.tipodocID_Excluded ?? false).Select(tipodoc => tipodoc.tipodoc.id).ToList();

            // Built from the enabled tipodocs and the view's operator, value and selected loyalty
            // programs; the same instance is reused for every query below.
            var f = new HashQueryGeneratorPedidoLealtad(pedidosTipodocIDsEnabled, filters?.OperadorMatematico, filters?.Valor, filters?.SelectedFidePrograms);

            List<PedidoVentaResult> bugsSales = new List<PedidoVentaResult>();
            // Only views whose filter lists tipodoc IDs collect the skipped documents as result
            // rows.
            if (pedidosBugTipodocIDsEnabled != null)
            {
                var consecutivoConIDsPedidosConBugRepetidos = await f.GeneraConsecutivoTipodocsQueryStr().GetResultsAsync<PedidoVentaResult>(UoW.DC.Database.GetDbConnection());
                // The count is the sum over groups; for example, groups reporting 2 and 3 repeated
                // documents give "Se omitieron 5 documentos".
                WarningMessages?.Append($"Se omitieron {consecutivoConIDsPedidosConBugRepetidos.Sum(t => t.NumDocsRepetidos)} documentos por tener items asociados repetidos. ");
                // For each group, every document ID except the top one becomes a result row
                // carrying only documentID.
                bugsSales = consecutivoConIDsPedidosConBugRepetidos.SelectMany(t => t.DocumentIDsExceptTop1).Select(docID => new PedidoVentaResult() { documentID = docID }).ToList();
            }
            // The repeat query runs here for every view, whether or not the block above ran, and
            // its result drives the main filter query.
            var consecutivoConIDsPedidosRepetidos = await f.GeneraConsecutivoTipodocsQueryStr().GetResultsAsync<PedidoVentaResult>(UoW.DC.Database.GetDbConnection());
            WarningMessages?.Append($"Se omitieron {consecutivoConIDsPedidosRepetidos.Sum(t => t.NumDocsRepetidos)} documentos por tener items asociados repetidos. ");

            // The filter query text is built from the repeated-document groups and stored on the
            // generator before it runs.
            var queryStrConsecutive = f.HashQueryGeneratorFilters(consecutivoConIDsPedidosRepetidos);
            f.queryStrConsecutive = queryStrConsecutive;
            var pedidoVentaResults = await f.GetResultsAsync<PedidoVentaResult>(UoW.DC.Database.GetDbConnection());

            // Skipped-document rows are placed after the main results.
            pedidoVentaResults.AddRange(bugsSales);
            return pedidoVentaResults;
        }

        /// <summary>
        /// Loads every itart of the listed documents with articulo included and projects them
        /// through GetItartPedidoVentaResultsFromItarts with true.
        /// </summary>
        public async Task<List<ItartPedidoVentaResult>> GetItartPedidoVentaResults(List<PedidoVentaResult> remisionDespachoResults)
        {
            return (await UoW.ItartRepo.GetAsync(filter: t => remisionDespachoResults.Select(t => t.documentID).Contains(t.documentID), includeProperties: "articulo")).GetItartPedidoVentaResultsFromItarts(UoW.DC, true);
        }




        /// <summary>
        /// Creates one pre-invoice per order on the shared unit of work, with no explicit
        /// transaction, so orders saved before a failure stay saved. Each order's items are linked
        /// to the new pre-invoice items, and both sides get their workflow status.
        /// </summary>
        public async Task PreBillRedemptions(List<PedidoVentaResult> pedidosPrefacturaRequeridaResults)
        {
            var pedidosPorPrefacturarIDs = pedidosPrefacturaRequeridaResults.Select(t => t.documentID).ToList();
            // The setting is checked before the loop, so a missing value stops the call before any
            // order is touched.
            if (string.IsNullOrEmpty(new SalesCompanySettings(UoW).TipodocParaPreFacturarPedidos.Value))
            {
                throw new ArgumentNullException("preFacturarTipodocID", "No se estableció un tipo de documento para pre-facturas. Configúrelo en el submodulo de facturacion de redencion a programa");
            }
            foreach (var pedVentaID in pedidosPorPrefacturarIDs)
            {
                var pedVenta = UoW.DocumentoRepo.GetById(pedVentaID, true);
                // The pre-invoice is built from the loaded order, with the order passed as the
                // selected source document.
                var docPrefactura = UoW.DocumentoRepo.CreateDocumentAndApply(DocRequestType.preFacturasAnticipo, docSelecc: pedVenta);
                var fvSalesDoc = SalesDocumentCreatorAndCalc.Calculate(docPrefactura, UoW.DC, true, false, true, true);
                // A null calculation result aborts the whole call; pre-invoices saved for earlier
                // orders remain.
                if (fvSalesDoc == null)
                {
                    throw new ApplicationException($"Algun item de la prefactura {pedVenta.numero} requiere recosteo");
                }
                var DocSaveManager = new DocSaveManager(UoW, docPrefactura);
                // The pre-invoice is saved before the item loop, which then finds each of its
                // items through itartrID.
                await DocSaveManager.SaveDocumentAsync(true);
                foreach (var itPedVenta in pedVenta.itarts)
                {
                    itPedVenta.estado = 1;
                    // Single throws unless exactly one pre-invoice item points back to this order
                    // item.
                    var itPrefactura = docPrefactura.itarts.Single(t => t.itartrID == itPedVenta.id);
                    // The distribution factor is 1 because each order item maps to one whole
                    // pre-invoice item.
                    GenerateChangeStatusFactuProg(UoW, itPrefactura, itPedVenta, 1);

                    itPrefactura.estadofactuprog = (short)EstadoDocumento.PrefacturaCreada;
                    // The timestamp comes from GetDateTimeWithElapsedTime(-1), as in every status
                    // change in this class.
                    WorkFlowHelper.ChangeStatusFactuPrograItart(UoW.DC, docPrefactura, itPrefactura, EstadoDocumento.PrefacturaCreada, UoW.DC.CurrentUser, observacEstado: "Pre-factura generada", fechaAlteracion: UoW.DC.GetDateTimeWithElapsedTime(-1));
                }

                // Persists the order items' estado, the link rows and the status changes for this
                // order before counting it.
                await UoW.BulkSaveChangesAsync(disableChangeDetection: false);
                ProcessedDocsCount++;
            }
        }

        /// <summary>
        /// Creates or updates the itpedrelafactuprog row for an order item, then marks that order
        /// item as prefactured. Find uses the order item id as the key, so each order item keeps at
        /// most one link, and prefacturing it again overwrites the pre-invoice item and the factor.
        /// </summary>
        private void GenerateChangeStatusFactuProg(UnitOfWorkEF UoW, itart itartNew, itart itemPedOriginal, decimal factorDistribucion, string observacEstado = null)
        {
            //Crear itpedrelafactuprog
            var itpedrelafactuprog = UoW.DC.itpedrelafactuprog.Find(itemPedOriginal.id);
            if (itpedrelafactuprog == null)
            {
                itpedrelafactuprog = new itpedrelafactuprog();
            }
            itpedrelafactuprog.itped = itemPedOriginal;
            itpedrelafactuprog.itprefactura = itartNew;
            itpedrelafactuprog.factordistrib = factorDistribucion;
            // The link is passed to Add only when it is not already tracked.
            if (UoW.DC.Entry(itpedrelafactuprog).State == EntityState.Detached)
                UoW.DC.itpedrelafactuprog.Add(itpedrelafactuprog);

            // Without a custom note, the status entry reads "Pedido prefacturado".
            WorkFlowHelper.ChangeStatusFactuPrograItart(UoW.DC, itemPedOriginal.documento, itemPedOriginal, EstadoDocumento.PedidoPrefacturado, UoW.DC.CurrentUser, observacEstado: observacEstado ?? "Pedido prefacturado", fechaAlteracion: UoW.DC.GetDateTimeWithElapsedTime(-1));
        }

        /// <summary>
        /// The given IDs are loaded as pre-invoice documents. Each one is handled in its own unit
        /// of work and transaction: its items get estado 1 and PrefacturaDisaprobada, and the
        /// changes are committed.
        /// </summary>
        public async Task DisapprovePreInvoices(List<PedidoVentaResult> pedidosPrefacturadosResults)
        {
            var pedidosPorDesaprobarIDsGroupedByIDs = pedidosPrefacturadosResults.Select(t => t.documentID).ToList();
            // The setting check runs before any document, so a missing setting changes nothing.
            if (string.IsNullOrEmpty(new SalesCompanySettings(UoW).TipodocParaPreFacturarPedidos.Value))
            {
                throw new ArgumentNullException("preFacturarTipodocID", "No se estableció un tipo de documento para pre-facturas. Configúrelo en el submodulo de facturacion de redencion a programa");
            }
            foreach (var pedVentaID in pedidosPorDesaprobarIDsGroupedByIDs)
            {
                using (var UoWEx = DelegateCreateUoW())
                {
                    var docPrefactura = UoWEx.DocumentoRepo.GetById(pedVentaID);
                    // If an exception is thrown before Commit, disposing the transaction discards
                    // this document's changes; documents committed earlier stay changed.
                    using (IDbContextTransaction trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        foreach (var itPrefactura in docPrefactura.itarts)
                        {
                            itPrefactura.estado = 1;
                            itPrefactura.estadofactuprog = (short)EstadoDocumento.PrefacturaDisaprobada;
                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, itPrefactura.documento, itPrefactura, EstadoDocumento.PrefacturaDisaprobada, UoWEx.DC.CurrentUser, observacEstado: "Prefactura desaprobada", fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        }
                        // All item status changes for the document are written in one bulk save
                        // inside the transaction.
                        await UoWEx.BulkSaveChangesAsync(disableChangeDetection: false);
                        trans.Commit();
                        UoWEx.Dispose();
                        ProcessedDocsCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Same per-document pattern as DisapprovePreInvoices, but it moves every item of each
        /// pre-invoice to PrefacturaEnviadaParaAprobar with the note "Prefactura enviada".
        /// </summary>
        public async Task CheckPreInvoicesAsSent(List<PedidoVentaResult> pedidosPrefacturadosResults)
        {
            var pedidosPorCheckearIDs = pedidosPrefacturadosResults.Select(t => t.documentID).ToList();
            if (string.IsNullOrEmpty(new SalesCompanySettings(UoW).TipodocParaPreFacturarPedidos.Value))
            {
                throw new ArgumentNullException("preFacturarTipodocID", "No se estableció un tipo de documento para pre-facturas. Configúrelo en el submodulo de facturacion de redencion a programa");
            }

            foreach (var pedVentaID in pedidosPorCheckearIDs)
            {
                using (var UoWEx = DelegateCreateUoW())
                {
                    var docPrefactura = UoWEx.DocumentoRepo.GetById(pedVentaID);
                    // Each document commits on its own, so a failure partway leaves earlier
                    // documents marked as sent.
                    using (IDbContextTransaction trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        foreach (var itPrefactura in docPrefactura.itarts)
                        {
                            itPrefactura.estado = 1;
                            itPrefactura.estadofactuprog = (short)EstadoDocumento.PrefacturaEnviadaParaAprobar;
                            var observaciones = "Prefactura enviada";

                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, itPrefactura.documento, itPrefactura, EstadoDocumento.PrefacturaEnviadaParaAprobar, UoWEx.DC.CurrentUser, observaciones, fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        }
                        await UoWEx.BulkSaveChangesAsync(disableChangeDetection: false);
                        trans.Commit();
                        UoWEx.Dispose();
                        ProcessedDocsCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Same per-document pattern, but it puts every item of each pre-invoice back to
        /// PedidoPrefacturado, which returns disapproved pre-invoices to the prefactured state.
        /// </summary>
        public async Task MovePreInvoicesDissaprovedToPreInvoices(List<PedidoVentaResult> pedidosPrefacturadosResults)
        {
            var pedidosPorPasarIDs = pedidosPrefacturadosResults.Select(t => t.documentID).ToList();
            if (string.IsNullOrEmpty(new SalesCompanySettings(UoW).TipodocParaPreFacturarPedidos.Value))
            {
                throw new ArgumentNullException("preFacturarTipodocID", "No se estableció un tipo de documento para pre-facturas. Configúrelo en el submodulo de facturacion de redencion a programa");
            }
            foreach (var pedVentaID in pedidosPorPasarIDs)
            {
                using (var UoWEx = DelegateCreateUoW())
                {
                    var docPrefactura = UoWEx.DocumentoRepo.GetById(pedVentaID);
                    // The transaction covers only this document's items and ends at Commit; the
                    // next ID starts a new unit of work.
                    using (IDbContextTransaction trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        foreach (var itPrefactura in docPrefactura.itarts)
                        {
                            itPrefactura.estado = 1;
                            itPrefactura.estadofactuprog = (short)EstadoDocumento.PedidoPrefacturado;

                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, itPrefactura.documento, itPrefactura, EstadoDocumento.PedidoPrefacturado, UoWEx.DC.CurrentUser, "Pedido prefacturado", fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        }
                        await UoWEx.BulkSaveChangesAsync(disableChangeDetection: false);
                        trans.Commit();
                        UoWEx.Dispose();
                        ProcessedDocsCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Turns each selected pre-invoice into a new document of the configured billing tipodoc.
        /// Each pre-invoice is cloned in its own unit of work and transaction, under a row-version
        /// check, and the items on both documents are marked PrefacturaFacturada.
        /// </summary>
        public async Task BillPreInvoices(List<PedidoVentaResult> pedidosPrefacturadosResults, EstadoDocumento currentEstadoFactuProg)
        {
            // Reset here so the count reflects only this billing run.
            ProcessedDocsCount = 0;
            var pedidosPrefacturadosToProcessResults = pedidosPrefacturadosResults.Where(t => t.Selecciona).ToList();
            var itartIds = pedidosPrefacturadosToProcessResults.Select(t => t.documentID).ToList();
            string prefacturaFVTipodocID = null;
            SalesCompanySettings salesCompanySettings = new SalesCompanySettings(UoW);
            // obtenemos el tipodocID de la prefactura
            prefacturaFVTipodocID = salesCompanySettings.TipodocParaFacturarPrefacturas.Value;

            if (string.IsNullOrEmpty(prefacturaFVTipodocID))
                throw new ArgumentNullException("prefacturaFVTipodocID", "No se estableció un tipo de documento para facturar las prefacturas. Configúrelo en el submodulo de facturacion de fidelización de programa");

            // Recosting runs first and commits on its own, so cloned items carry the recalculated
            // values, and the recost stays even if billing later fails.
            await RecostSalesOrderAndRecalculatePrices(pedidosPrefacturadosToProcessResults, currentEstadoFactuProg);

            // Iterates only the rows with Selecciona set, the same rows given to the recost step
            // above; rows are handled in ascending number order.
            foreach (var prefacturaResult in pedidosPrefacturadosToProcessResults.OrderBy(t => t.numero))
            {
                using (var UoWEx = DelegateCreateUoW())
                {
                    int prefacturaID = prefacturaResult.documentID;
                    // Items and payment lines are loaded with the document because both are cloned
                    // below.
                    documento prefacturaACambiarEstado = await UoWEx.DC.documento.Include(t => t.itarts).Include(t => t.itfpagos).SingleAsync(d => d.id == prefacturaID);
                    using (IDbContextTransaction trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        // The no-op UPDATE matches only when versionfila still equals the loaded
                        // value; 0 affected rows means another user changed the document, so this
                        // document is rolled back and the exception ends the whole loop.
                        if (await UoWEx.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estado=documento.estado FROM documento inner join documento espejo ON espejo.id=documento.id WHERE documento.id={0} AND espejo.versionfila={1}  ", prefacturaACambiarEstado.id, prefacturaACambiarEstado.versionfila) == 0)
                        {
                            trans.Rollback();
                            throw new ApplicationException("Otro usuario modificó concurrentemente este documento. Se perderán los datos realizados por el usuario actual");
                        }

                        EntityEntry<documento> entry = UoWEx.DC.Entry(prefacturaACambiarEstado);
                        PropertyValues originalValues = entry.OriginalValues;
                        PropertyValues databaseValues = await entry.GetDatabaseValuesAsync();
                        // Resets the tracked original values to the row as it is now, after the
                        // UPDATE above, so the later save compares against current database
                        // values.
                        originalValues.SetValues(databaseValues);

                        // Only documents with estadoproceso 1 are billed; any other value aborts
                        // this and every remaining document.
                        if (prefacturaACambiarEstado.estadoproceso != 1)
                        {
                            trans.Rollback();
                            throw new ApplicationException($"El documento {prefacturaACambiarEstado.tipo}-{prefacturaACambiarEstado.numero} no está procesado. Se omitirá la acción..");
                        }

                        var currentTipodoc = UoWEx.TipoDocRepo.GetQuery().Include(t => t.tarete).Include(t => t.fpago)
                                           .Single(t => t.codigo == prefacturaFVTipodocID);
                        var closedDoc = DocumentCloneHelper.GetClonedDocument(prefacturaACambiarEstado, UoWEx, true, true, true, false, false, true, false, true);
                        var closedDocFav = closedDoc.DocClonado;
                        UoWEx.DocumentoRepo.Add(closedDocFav);
                        closedDocFav.tipodoc = currentTipodoc;
                        // docrela1ID links the new document back to the pre-invoice it came from.
                        closedDocFav.docrela1ID = prefacturaID;
                        closedDocFav.areadatosID = currentTipodoc.areadatosID;
                        // The new document's areadatosID comes from the billing tipodoc, and it
                        // starts as Procesado_Correcto.
                        closedDocFav.estado = (short)EstadoEnum.Procesado_Correcto;

                        foreach (var itPrefacturaClonada in closedDoc.ItartsClonados)
                        {
                            // Each cloned item points back, through itartrID, to the pre-invoice
                            // item it was copied from.
                            itPrefacturaClonada.itartrID = itPrefacturaClonada.originalID;
                            closedDocFav.itarts.Add(itPrefacturaClonada);

                            // When a link row exists for the source pre-invoice item, it also
                            // records the new item, which completes the chain from order item to
                            // pre-invoice item to billed item.
                            var itpedrelafactuprog = UoWEx.DC.itpedrelafactuprog.SingleOrDefault(t => t.itprefacturaID == itPrefacturaClonada.originalID);
                            if (itpedrelafactuprog != null)
                            {
                                itpedrelafactuprog.itfactura = itPrefacturaClonada;
                            }

                        }
                        foreach (var itPrefacturaFpagoClonada in closedDoc.ItfpagosClonados)
                        {
                            // Payment lines take the billing tipodoc's areadatosID, like the
                            // document itself.
                            itPrefacturaFpagoClonada.areadatosID = currentTipodoc.areadatosID;
                            closedDocFav.itfpagos.Add(itPrefacturaFpagoClonada);
                        }

                        closedDocFav.fecha = UoWEx.DC.GetDateTimeWithElapsedTime(-1);
                        foreach (var prefacturaFav in closedDocFav.itarts)
                        {
                            // Status is set on the new document's items before it is saved, so the
                            // status records are saved with it.
                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, closedDocFav, prefacturaFav, EstadoDocumento.PrefacturaFacturada, UoWEx.DC.CurrentUser, fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        }
                        WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, closedDocFav, EstadoDocumento.Procesado_Correcto, UoWEx.DC.CurrentUser, "Prefactura facturada", fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        WorkFlowHelper.ChangeStatusFactuPrograDocument(UoWEx.DC, closedDocFav, EstadoDocumento.PrefacturaFacturada, UoWEx.DC.CurrentUser, "Prefactura facturada", fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        DocSaveManager DocSaveManager = new DocSaveManager(UoWEx, closedDocFav);
                        // The new document is saved with TipoConsecNuevoDoc.DocConsecutivoConFecha
                        // as the numbering option.
                        await DocSaveManager.SaveDocumentAsync(true, TipoConsecNuevoDoc.DocConsecutivoConFecha, false
                            );
                        // The source pre-invoice's items are also marked PrefacturaFacturada, each
                        // with a freshly read timestamp.
                        foreach (var prefacturaFav in prefacturaACambiarEstado.itarts)
                        {
                            DateTime fechaHoraActual = UoWEx.DC.GetDateTimeWithElapsedTime(-1);
                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, prefacturaACambiarEstado, prefacturaFav, EstadoDocumento.PrefacturaFacturada, UoWEx.DC.CurrentUser, fechaAlteracion: fechaHoraActual);
                        }
                        // Saves the source-item status changes, then commits everything for this
                        // document in one transaction before counting it.
                        await UoWEx.SaveAsync();
                        trans.Commit();
                        ProcessedDocsCount++;
                    }
                }
            }
        }


        /// <summary>
        /// Loads the given itart IDs with articulo and documento and projects them with false;
        /// estadoFactuProg is not read.
        /// </summary>
        public async Task<List<ItartPedidoVentaResult>> ValidateAndObtainOrderItemsToBeRecostedAndSalesPrices(List<int> itartIds, EstadoDocumento estadoFactuProg)
        {
            return (await UoW.ItartRepo.GetAsync(filter: t => itartIds.Contains(t.id), includeProperties: "articulo,documento"))
                .GetItartPedidoVentaResultsFromItarts(DC, false);
        }

        /// <summary>
        /// When CostearRemisioneYFacturasVenta is off, it does nothing. Otherwise it recosts and
        /// reprices the items of the given orders through RecostAndRecalcPricesProcessor, and a
        /// completion callback copies the new values onto the matching pre-invoice items.
        /// </summary>
        public async Task RecostSalesOrderAndRecalculatePrices(List<PedidoVentaResult> pedidosResults, EstadoDocumento estadoFactuProg)
        {
            if (!new SalesCompanySettings(UoW).CostearRemisioneYFacturasVenta.Value)
            {
                //Nothing
            }
            else
            {
                // The item rows are loaded once, before processing, and are used both as the
                // processor's input and by the callback.
                var itemPedidosResults = (await UoW.ItartRepo.GetAsync(filter: t => pedidosResults.Select(t => t.documentID).Contains(t.documentID), includeProperties: "articulo")).GetItartPedidoVentaResultsFromItarts(UoW.DC, true);

                // The start notification uses a modal that disables interaction; the other two
                // carry format placeholders that the processor fills as it runs.
                var progressStart = new ProgressNotificationProperties("Procesando recosteo y recalculo de precios", mostrarModalDisableInteraction: true);
                var progressRecosteo = new ProgressNotificationProperties("Tiempo Total Transcurrido: {0} segundos, recosteando {1}, tiempo estimado restante: {2} segundos\r\nCantidad a recostear {3}/{4}")
                {
                    NotifyViaSignalR = true
                };
                var progressRecalc = new ProgressNotificationProperties("Tiempo Total Transcurrido: {0} segundos, recalculando precios {1}, tiempo estimado restante: {2} segundos\r\nCantidad a procesar {3}/{4}")
                {
                    NotifyViaSignalR = true
                };
                // The work runs on a thread-pool thread and is awaited, so the method returns only
                // after RecostAndRecalcPrices finishes.
                await Task.Run(async () =>
                {
                    var RecostAndRecalcPricesProcessor = new RecostAndRecalcPricesProcessor(UoW, UoW.DC.CurrentUserID, progressRecosteo, progressRecalc, progressStart)
                    {
                        DelegateCreateUoW = DelegateCreateUoW
                    };
                    // Registered before the run starts so that it is in place when the processor
                    // reports completion.
                    RecostAndRecalcPricesProcessor.ModifyProgressNotificationPropertiesFinished((progressNotificationPropsToModify) =>
                    {
                        // Only items that the processor listed in ItartIDsPorCostear are
                        // considered.
                        var itemPedidosResultsToProcess = itemPedidosResults.Where(t => RecostAndRecalcPricesProcessor.ItartIDsPorCostear.Contains(t.itartID)).ToList();
                        ValidateAndObtainOrderItemsToBeRecostedAndSalesPrices(itemPedidosResultsToProcess.Select(t => t.itartID).ToList(), estadoFactuProg);
                        var clonedNotifyProp = progressNotificationPropsToModify.Clone();

                        // Values are copied only when the finished notification's title or message
                        // contains "ejecutada correctamente"; any other outcome leaves
                        // pre-invoices untouched.
                        if ((clonedNotifyProp.Title != null && clonedNotifyProp.Title.Contains("ejecutada correctamente"))
                        || (clonedNotifyProp.Message != null && clonedNotifyProp.Message.Contains("ejecutada correctamente")))
                        {
                            // Inside the callback, this local hides the UoW field, so every lookup
                            // and save below uses a new unit of work.
                            var UoW = DelegateCreateUoW();
                            foreach (var itemPedidoResult in itemPedidosResultsToProcess)
                            {
                                var itPedVenta = itemPedidoResult.itart;
                                // Only items whose product was actually recalculated are copied to
                                // their pre-invoice item; an order item with no pre-invoice item
                                // is skipped.
                                // (ERP model: the processor reports article codes, and the
                                // pre-invoice line points to the order line through itartrID.)
                                if (RecostAndRecalcPricesProcessor.ProductIDsRecalculated.Contains(itPedVenta.articuloID))
                                {
                                    // SingleOrDefault throws if more than one pre-invoice item
                                    // points to the same order item.
                                    var itPrefactura = UoW.DC.itart.Include(t => t.documento).SingleOrDefault(t => t.itartrID == itPedVenta.id);
                                    if (itPrefactura != null)
                                    {
                                        // Quantities, cost, price, tax and totals are copied field
                                        // by field from the order item onto the pre-invoice item.
                                        itPrefactura.cantidad = itPedVenta.cantidad;
                                        itPrefactura.cantidadpres = itPedVenta.cantidadpres;
                                        itPrefactura.vrcosto = itPedVenta.vrcosto;
                                        itPrefactura.vrcostototal = itPedVenta.vrcostototal;
                                        itPrefactura.vrprecio = itPedVenta.vrprecio;
                                        itPrefactura.vrunit = itPedVenta.vrunit;
                                        itPrefactura.vrsubtotal = itPedVenta.vrsubtotal;
                                        itPrefactura.vriva = itPedVenta.vriva;
                                        itPrefactura.vrtotal = itPedVenta.vrtotal;

                                        // The item goes back to PrefacturaCreada with a note that
                                        // it was recosted and repriced.
                                        WorkFlowHelper.ChangeStatusFactuPrograItart(UoW.DC, itPrefactura.documento, itPrefactura, EstadoDocumento.PrefacturaCreada, UoW.DC.CurrentUser, observacEstado: "Prefactura recosteada y precio recalculado", fechaAlteracion: UoW.DC.GetDateTimeWithElapsedTime(-1));
                                    }
                                }
                            }
                            // A single bulk save writes every copied pre-invoice item for the run.
                            UoW.BulkSaveChanges(false);
                        }
                    });
                    // The callback above depends on ItartIDsPorCostear and ProductIDsRecalculated,
                    // which this run fills.
                    await RecostAndRecalcPricesProcessor.RecostAndRecalcPrices(itemPedidosResults);
                });

            }
        }




        /// <summary>
        /// Elimina items de prefactura
        /// </summary>
        public async Task DeletePreInvoiceItems(int prefacturaID, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress, List<int> selectionItartIds)
        {
            // Everything happens in one unit of work and one transaction, so the removals, link
            // deletions and status changes commit together or not at all.
            using (var UoWEx = DelegateCreateUoW())
            {
                using (IDbContextTransaction trans = UoWEx.DC.Database.BeginTransaction())
                {
                    // The boolean flags choose which parts of the document are loaded with it.
                    documento prefacturaDocument = await UoWEx.DocumentoRepo.GetWithDetailsAsync(prefacturaID
                            , true, false, false, false, false, false, false, false, false
                            , false, true, false, false, false);
                    // Item removal and recalculation go through the SalesDocument wrapper rather
                    // than by editing the entity directly.
                    ERP.Sales.SalesDocument docSales = SalesDocumentFactory.Create(prefacturaDocument,UoWEx , DelegateCreateUoW, false);

                    var itpedRelacionadostoChangeState = new List<int>();
                    // Eliminamos los items seleccionados de la prefactura
                    foreach (var itPrefactura in prefacturaDocument.itarts.ToList())
                    {
                        if (selectionItartIds.Contains(itPrefactura.id))
                        {
                            // Only items whose id is in selectionItartIds are removed; the others
                            // stay on the pre-invoice.
                            docSales.RemoveItart(itPrefactura, true, true);

                            // The link row for a removed item is deleted, so its order item is no
                            // longer tied to any pre-invoice item.
                            var itpedrelafactuprog = UoWEx.DC.itpedrelafactuprog.SingleOrDefault(t => t.itprefacturaID == itPrefactura.id);
                            if (itpedrelafactuprog != null)
                            {
                                UoWEx.ItPedRelaFactuProgRepo.Remove(itpedrelafactuprog);
                            }

                            // itartrID.Value throws when a selected item has no source order item.
                            itpedRelacionadostoChangeState.Add(itPrefactura.itartrID.Value);
                        }
                    }

                    // Runs once after all removals, so it works on the final item set.
                    docSales.CalculoVerticalItart();

                    // The source order items go back to PrefacturaRequerida, and their documents
                    // get the same status; an order with several removed items has its document
                    // status set once per item.
                    foreach (var itPedVenta in await UoWEx.DC.itart.Include(t => t.documento).Where(it => itpedRelacionadostoChangeState.Contains(it.id)).ToListAsync())
                    {
                        WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, itPedVenta.documento, itPedVenta, EstadoDocumento.PrefacturaRequerida, UoWEx.DC.CurrentUser, fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        WorkFlowHelper.ChangeStatusFactuPrograDocument(UoWEx.DC, itPedVenta.documento, EstadoDocumento.PrefacturaRequerida, UoWEx.DC.CurrentUser, "Prefactura requerida", fechaAlteracion: UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                    }

                    // Nothing is committed unless every step above succeeds.
                    await UoWEx.SaveAsync();
                    trans.Commit();
                    UoWEx.Dispose();
                }
            }
        }
    }
}
