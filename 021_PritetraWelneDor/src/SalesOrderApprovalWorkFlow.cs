/*
 * Runs the approval, voiding, reversal and manual approval actions for sales orders, working on
 * one document per call. Each public method locks the row with an UPDATE that only matches when
 * versionfila still equals the value in the PedidoVentaAprobaResult, reloads the document, changes
 * its states through WorkFlowHelper, saves through UoW and commits, then re-reads the row to write
 * a display text into pedapr.estado. EjecutarFlujoTrabajoPedido runs the automatic steps in a
 * fixed order: stock separation, pre-invoice assignment, recosting, commercial approval, portfolio
 * approval and a final confirmation that saves everything. The steps share state through
 * WorkFlowManager (Documentoventa, HuboCambios, settings and the log). An order left with items in
 * more than one warehouse is marked DocBodegaDual, and a later approval call splits it with
 * ParticionarPedidoPorDifBodega.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Extensions;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Utils;
using ERP.Core.WMS;
using ERP.DAL.Core;
using ERP.DAL.DataContext;
using ERP.DAL.Extensions;
using ERP.DAL.Inventario;
using ERP.DAL.Repositories;
using ERP.DAL.Sales;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Sales;
using ERP.Sales.Helpers;
using ERP.Sales.WMS;
using ERP.Sales.WMS.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using static ERP.Constants.ConstantsHelper;

namespace Pritetra.WelneDor
{
    public partial class SalesOrderApprovalWorkFlow
    {
        /// <summary>
        /// Context for raw SQL, queries and state changes, while saves go through UoW; the
        /// constructor takes it from UoW.DC so both work on the same context and connection, and
        /// the transactions opened on DC cover what UoW saves.
        /// </summary>
        public ERPContext DC { get; set; }
        public UnitOfWorkEF UoW { get; set; }

        /// <summary>
        /// Not called here; it is handed on to the document and picking factories together with
        /// UoW.
        /// </summary>
        Func<UnitOfWorkEF> DelegateCreateUoW;

        /// <summary>
        /// Supplies progress events, the log, the flow settings and parameters, and mutable state
        /// such as Documentoventa and HuboCambios that the steps read and write, so one instance
        /// should serve one document at a time.
        /// </summary>
        private SalesOrderWorkFlowManager WorkFlowManager { get; set; }


        /// <summary>
        /// UoW is required because DC is read from it; workFlowManager is stored without a check,
        /// yet every public method uses it before anything else.
        /// </summary>
        public SalesOrderApprovalWorkFlow(SalesOrderWorkFlowManager workFlowManager, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, string estadofldoc = null, bool estadoCotizacion = false)
        {
            // Fails before UoW.DC is read, which would otherwise raise a NullReferenceException
            // with no hint of which argument was missing.
            if (UoW == null)
            {
                throw new ArgumentNullException("UoW", "No se especificó el UnitOfWork para el objeto SalesOrderApprovalWorkFlow");
            }

            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            this.WorkFlowManager = workFlowManager;
        }

        /// <summary>
        /// Returns false with pedapr.estado set when the version check fails, when a dual-warehouse
        /// order is not processed, or when the flow rejects the order; returns true otherwise, with
        /// the text taken from the row as committed. Exceptions from the steps are not caught, so
        /// they leave the transaction uncommitted and reach the caller.
        /// </summary>
        public async Task<bool> EjecutarAprobacionPedido(PedidoVentaAprobaResult pedapr)
        {
            WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "Iniciando proceso, bloqueando registro..");

            Trace.WriteLine("");
            Trace.WriteLine($"****Documento: {pedapr.tipo}-{pedapr.numero}****");
            Trace.WriteLine("");

            // Every early return below leaves this using block without Commit, so disposing the
            // transaction rolls back the lock UPDATE and any work done so far.
            using (var transaction = DC.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                // Bloqueo de registros
                var stopW = Stopwatch.StartNew();
                // The self-join to the alias espejo limits the update to the row whose versionfila
                // equals the value the caller loaded; if another save changed the row since then,
                // or the id does not exist, zero rows match and the call ends as a concurrency
                // conflict. The update also holds a row lock until the transaction ends.
                if (DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET  sincronizado=1 FROM documento inner join documento espejo ON espejo.id=documento.id WHERE documento.id={0} AND espejo.versionfila={1}  ", pedapr.documentID, pedapr.versionfila) == 0)
                {
                    pedapr.estado = "Conflicto concurrencia";
                    return false;
                }
                stopW.Stop();

                documento doc1 = null;
                // DocBodegaDual is the state EjecutarFlujoTrabajoPedido sets when items end up in
                // more than one warehouse, so a second approval call on such an order splits it
                // instead of running the flow again.
                if (pedapr.estadofludoc == EstadosFludoc.DocBodegaDual.Codigo)
                {
                    DC.DetachDocumento(pedapr.documentID);
                    doc1 = await UoW.DocumentoRepo.GetWithDetailsAsync(pedapr.documentID, true, false, true, false, false, false, false, false, false, false, true, false, false, false);

                    // Unprocessed documents are skipped here with a false result, while the flow
                    // branch throws an ApplicationException for the same case.
                    if (doc1.estadoproceso != (short)ERP.Entities.Enums.ProcessingStatus.Procesado)
                    {
                        WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "El documento no está procesado. Se omitirá la aprobación...");
                        pedapr.estado = "No procesado";
                        return false;
                    }
                    await ParticionarPedidoPorDifBodega(doc1);
                }
                else
                {
                    WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "Ejecutando flujo de trabajo aprobación de pedidos");
                    // EjecutarFlujoTrabajoPedido returns false only when the customer has no city,
                    // so "No aprobado" on this path means that case; orders that simply fail the
                    // rules return true and get their text from the re-read below.
                    if (!await EjecutarFlujoTrabajoPedido(pedapr))
                    {
                        pedapr.estado = "No aprobado";
                        return false;
                    }
                }
                Fennetix.Common.Core.LoggingElapsedTime.StartTrace("Commit()");
                // Commit is reached only when no step threw; after it the state is re-read outside
                // the transaction.
                transaction.Commit();
            }

            Fennetix.Common.Core.LoggingElapsedTime.StartTrace("EjecutarAprobacionPedido.ConsultarUltimoEstado");
            //Obtenemos el estado final del documento y lo mostramos en la interfaz
            var aprobacionConResultado = DC.documento.Where(d => d.id == pedapr.documentID)
                .Select(d => new { d.anulado, d.estadofludoc, d.estado }).SingleOrDefault();
            // A voided row wins over any flow state; otherwise EjecutarAprobacion means no step
            // approved the order, and any other non-empty code shows the description of the estado
            // enum. With an empty estadofludoc, pedapr.estado keeps whatever it held before the
            // call.
            if (aprobacionConResultado.anulado)
            {
                pedapr.estado = "Anulado";
            }
            else
            {
                if (aprobacionConResultado.estadofludoc == EstadosFludoc.EjecutaAprobacion.Codigo)
                {
                    pedapr.estado = "No aprobado";
                }
                else
                {
                    if (!string.IsNullOrEmpty(aprobacionConResultado.estadofludoc))
                    {
                        pedapr.estado = ((EstadoDocumento)aprobacionConResultado.estado).GetDescription();
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Voids the order in one version-checked UPDATE, with no WorkFlowHelper state change and
        /// no reversal of separated stock; on success pedapr.estado becomes "Anulado" and the
        /// method returns true, on a version mismatch it returns false.
        /// </summary>
        public async Task<bool> EjecutarDesaprobacionPedido(PedidoVentaAprobaResult pedapr)
        {

            WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "Iniciando proceso, bloqueando registro..");

            Trace.WriteLine("");
            Trace.WriteLine($"****Documento: {pedapr.tipo}-{pedapr.numero}****");
            Trace.WriteLine("");
            using (var transaction = DC.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                // Bloqueo de registros
                var stopW = Stopwatch.StartNew();
                // Same version check as the approval lock, but the statement itself sets anulado,
                // so committing it is the whole voiding.
                if (DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET anulado = 1 FROM documento inner join documento espejo ON espejo.id=documento.id WHERE documento.id={0} AND espejo.versionfila={1}  ", pedapr.documentID, pedapr.versionfila) == 0)
                {
                    pedapr.estado = "Conflicto concurrencia";
                    return false;
                }
                stopW.Stop();

                Fennetix.Common.Core.LoggingElapsedTime.StartTrace("Commit()");
                transaction.Commit();
            }

            Fennetix.Common.Core.LoggingElapsedTime.StartTrace("EjecutarAprobacionPedido.ConsultarUltimoEstado");
            //Obtenemos el estado final del documento y lo mostramos en la interfaz
            var aprobacionConResultado = DC.documento.Where(d => d.id == pedapr.documentID)
                .Select(d => new { d.anulado, d.estadofludoc, d.estado }).SingleOrDefault();

            pedapr.estado = "Anulado";
            return true;
        }
        /// <summary>
        /// Runs inside the caller's transaction and saves nothing until
        /// EjecutarPasoConfirmacionFinal. llamadadesdedocumento is passed to the commercial step,
        /// where it turns off price and box recalculation and automatic approval; docrefreshStore
        /// is passed on to GetWithDetailsAsync.
        /// </summary>
        private async Task<bool> EjecutarFlujoTrabajoPedido(PedidoVentaAprobaResult pedidoResult, bool llamadadesdedocumento = false, bool docrefreshStore = true)
        {
            #region Inicializaciones e inicio de WorkFlowManager

            var documentoID = pedidoResult.documentID;

            // Checked before the document is loaded; this is the flow's only false result, and
            // nothing has been changed by then.
            if (pedidoResult.ciudadID == null)
            {
                WorkFlowManager.RegisterLog($"Documento: {pedidoResult.tipo}-{pedidoResult.numero}. El cliente no tiene asignada una ciudad. Vaya al catalogo de terceros y asigne una ciudad para el cliente");
                return false;
            }

            WorkFlowManager.RaiseReportProgressApproval($"{pedidoResult.tipo}-{pedidoResult.numero}", "Obteniendo documento..");

            var docPedido = await UoW.DocumentoRepo.GetWithDetailsAsync(documentoID, true, true, true, true, false, false, false, false, false, false, docrefreshStore, false, false, false);

            // An unprocessed order aborts the whole approval through the exception, which
            // EjecutarAprobacionPedido does not catch.
            if (docPedido.estadoproceso != (short)ERP.Entities.Enums.ProcessingStatus.Procesado)
            {
                throw new ApplicationException($"El documento {docPedido.tipo}-{docPedido.numero} no está procesado. El estado actual es: {Enum.GetName(typeof(ERP.Constants.EstadoProcesoSistema), docPedido.estadoproceso)}");
            }

            // The separation, pre-invoice and recosting steps read the order from
            // WorkFlowManager.Documentoventa rather than from docBVenta, so it must be set before
            // they run.
            WorkFlowManager.Documentoventa = docPedido;
            WorkFlowManager.RegisterLog("");
            WorkFlowManager.RegisterLog("Ejecutando flujo de trabajo para el pedido: " + docPedido.tipo + "-" + docPedido.numero);

            WorkFlowManager.RaiseReportProgressApproval($"{pedidoResult.tipo}-{pedidoResult.numero}", "Ejecutando flujo de trabajo..");
            #endregion

            Fennetix.Common.Core.LoggingElapsedTime.StartTrace("CambiarEstadoDocumento");
            //Actualizamos el estado del documento para que no pueda ser modificado por otro usuario mientras se ejecuta el proceso
            WorkFlowManager.RaiseReportProgressApproval($"{pedidoResult.tipo}-{pedidoResult.numero}", "Cambiando estado de documento..");
            // Because this state change belongs to the caller's transaction, an exception in any
            // later step rolls it back together with everything else.
            WorkFlowHelper.ChangeStatusDocument(DC, WorkFlowManager.Documentoventa, EstadoDocumento.EnAprobacion, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());

            #region Pasos de aprobacion
            #region Paso Separar unidades fisicas
            Fennetix.Common.Core.LoggingElapsedTime.StartTrace("SalesDocumentFactory");
            WorkFlowManager.RaiseReportProgressApproval($"{pedidoResult.tipo}-{pedidoResult.numero}", "Inicializando transaccion de ventas...");
            Fennetix.Common.Core.LoggingElapsedTime.StartTraceADONET("SalesDocumentFactory.Create");
            // docBVenta and wmsPick are disposed when these blocks end, so every step that needs
            // them runs inside.
            using (var docBVenta = SalesDocumentFactory.Create(docPedido, UoW, DelegateCreateUoW))
            {
                #region Calculo vertical
                docBVenta.CalculoVerticalItart();
                Fennetix.Common.Core.LoggingElapsedTime.FinalizeTrace(true);
                #endregion

                #region Separar unidades fisicas
                Fennetix.Common.Core.LoggingElapsedTime.StartTraceADONET("SalesOrderPickingFactory.Create");
                // The picking object gets DC's current time passed through FechaUltimoDia, plus
                // the current user.
                using (var wmsPick = SalesOrderPickingFactory.Create(UoW, docBVenta, DC.GetDateTimeWithElapsedTime().FechaUltimoDia(), DC.CurrentUser))
                {
                    // Copy taken before any step changes quantities or prices; the commercial step
                    // compares its vrtotal with the current total to get the sale variation.
                    var pedidoOriginal = docPedido.Clone();

                    // Reset for each order because the manager is shared; the separation step sets
                    // it when stock ran short, and the commercial step then refuses automatic
                    // approval.
                    WorkFlowManager.HuboCambios = false;
                    // When ApproveAndConfirmPhysicalSeparationWithoutRunningFlow is on,
                    // separation, commercial and portfolio steps are all skipped and
                    // EjecutarPasoConfirmacionFinal approves the order directly.
                    if (WorkFlowManager.ApprovalFlowSett.ExecuteSeparationOfInventoryUnits && !WorkFlowManager.ApprovalFlowSett.ApproveAndConfirmPhysicalSeparationWithoutRunningFlow)
                    {
                        await EjecutarPasoSeparacionInventarioPedido(docBVenta, wmsPick);
                    }


                    // Both flags stay false unless the company check below matches, so pre-invoice
                    // assignment and recosting run only for that company.
                    bool pasoAsignacionPedidosAPrefacturar = false;
                    bool RecostingOfOrders = false;

                    // For Cyrivik, pre-invoicing assignment and recosting always run, and the flow
                    // skips commercial auto-approval further down.
                    if (WorkFlowManager.EmpresaCediActualE == SalesOrderWorkFlowManager.empresaactualEnum.Cyrivik)
                    {
                        pasoAsignacionPedidosAPrefacturar = true;
                        RecostingOfOrders = true;
                    }

                    if (pasoAsignacionPedidosAPrefacturar)
                    {
                        // Runs after separation so the pre-invoice state is set on the items as
                        // separation left them.
                        await EjecutarPasoAsignacionPedidosAPrefacturar(docBVenta);
                    }

                    // Recosteo de pedidos, Se debe hacer despues de haber realizado la separacion de unidades fisicas
                    if (RecostingOfOrders)
                    {
                        await EjecutarPasoRecosteoPedidos(docBVenta);
                    }

                    #region Aprobacion Comercial
                    if (WorkFlowManager.ApprovalFlowSett.ExecuteCommercialApproval && !WorkFlowManager.ApprovalFlowSett.ApproveAndConfirmPhysicalSeparationWithoutRunningFlow)
                    {
                        Fennetix.Common.Core.LoggingElapsedTime.StartTrace("EjecutarPasoAprobacionComercial");
                        // The return value is not used; the step reports its outcome through
                        // doc.apropedcomer and doc.anulado, which the portfolio and confirmation
                        // steps read.
                        EjecutarPasoAprobacionComercial(docBVenta, wmsPick, llamadadesdedocumento, pedidoOriginal);
                    }
                    #endregion

                    #region Aprobacion Cartera
                    if (WorkFlowManager.ApprovalFlowSett.ExecutePortfolioApproval && !WorkFlowManager.ApprovalFlowSett.ApproveAndConfirmPhysicalSeparationWithoutRunningFlow)
                    {
                        Fennetix.Common.Core.LoggingElapsedTime.StartTrace("EjecutarPasoAprobacionCartera");
                        // The portfolio step returns false without approving when the order is
                        // voided or apropedcomer is not true, so it only approves what the
                        // commercial step (or an earlier run) approved; its result is not used
                        // either.
                        EjecutarPasoAprobacionCartera(docBVenta.Documento);
                    }
                    #endregion


                    #region Paso Confirmar despachar unidades fisicas
                    Fennetix.Common.Core.LoggingElapsedTime.StartTrace("EjecutarPasoConfirmacionFinal");
                    await EjecutarPasoConfirmacionFinal(docBVenta);
                    #endregion


                }
                #endregion
            }
            #endregion
            #endregion
            #region Validar si pedido quedo de dos bodegas
            // Items are grouped by bodegaID after the steps ran; for example items in warehouses
            // A, A and B give two groups, so the order is marked DocBodegaDual.
            if (docPedido.itarts.GroupBy(iT => iT.bodegaID).Count() > 1)
            {
                WorkFlowHelper.ChangeStatusDocument(DC, docPedido, EstadoDocumento.DocBodegaDual, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                // A separate save is needed because EjecutarPasoConfirmacionFinal already saved
                // before this state change.
                UoW.BulkSaveChanges();
            }
            #endregion
            // Decided from estadofludoc rather than from the grouping above, and passed to the
            // manager as CerrarUIAlTerminarProceso.
            if (docPedido.estadofludoc == ERP.Constants.EstadosFludoc.DocBodegaDual.Codigo)
                WorkFlowManager.CerrarUIAlTerminarProceso = true;
            return true;
        }

        /// <summary>
        /// Separates stock for the order, then marks the run as changed when any item has a
        /// positive cantidadsugerida; the reversal method restores cantidadpres from that field,
        /// which shows it keeps a quantity different from the one left after separation.
        /// </summary>
        private async Task EjecutarPasoSeparacionInventarioPedido(SalesDocument docBVenta, SalesOrderPicking wmsPick)
        {
            WorkFlowManager.RaiseReportProgressApproval($"{docBVenta.Documento.tipo}-{docBVenta.Documento.numero}", "Validando límites promocionales y separando inventario");

            try
            {
                await wmsPick.ValidarExistenciaSepararActualizarCantidadV2();

                #region Revisamos si al separar el inventario se realizó un cambio (Se encontró inventario agotado.)

                // A null cantidadsugerida counts as zero, so only items with a positive value set
                // HuboCambios.
                if (WorkFlowManager.Documentoventa.itarts.Any(t => t.cantidadsugerida.GetValueOrDefault(0) > 0))
                {
                    WorkFlowManager.HuboCambios = true;
                    if (WorkFlowManager.HuboCambios)
                    {
                        var msgHuboCambios = "Realizando separado de inventario del pedido se encontró inventario agotado.";
                        WorkFlowManager.RegisterLog(msgHuboCambios);
                        // Added to LogProblems with an empty key so it is printed by the loop
                        // below along with the picking's own problems.
                        wmsPick.LogProblems.Add("", msgHuboCambios);
                    }
                }

                #endregion

                // Imprime los mensajes de error
                foreach (var msg in wmsPick.LogProblems)
                {
                    // Each problem collected by the picking object, including the one added above,
                    // is written to the CEDI problem log.
                    WorkFlowManager.RegisterLogCediProblem("", msg.Key, msg.Value);
                }

                await WorkFlowHelper.SincronizarEstadoItartsKit(this.DC, WorkFlowManager.Documentoventa, DC.GetDateTimeWithElapsedTime(), DC.CurrentUser);
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with the original as inner exception; it propagates
                // through the flow and leaves the approval transaction uncommitted.
                throw new ApplicationException("Error realizando validaciones y seperación de inventario", ex);
            }
        }

        /// <summary>
        /// Reprices items, recomputes boxes and weight, adjusts payment terms, voids orders below
        /// the minimum sale and finally decides automatic commercial approval. It returns true
        /// whenever it does not throw, so callers read the outcome from the document's fields
        /// instead.
        /// </summary>
        private object EjecutarPasoAprobacionComercial(SalesDocument docBVenta, SalesOrderPicking wmsPick, bool llamadaDesdeDocumento, documento pedidoOriginal)
        {
            var doc = docBVenta.Documento;
            var docid = doc.tipo + "-" + doc.numero;

            // Total of the copy taken before separation and repricing, the base for the variation
            // percentage computed further down.
            decimal vTotalOriginal = pedidoOriginal.vrtotal;

            var preconIva = doc.tipodoc.preconiva;

            #region Recalcular cajas y peso por cambios en cantidad
            var qI = doc.itarts.AsEnumerable().ToList();
            int i = 0;
            int n = qI.Count();

            WorkFlowManager.RaiseReportProgressApproval(docid, "Recalculando cajas y peso");
            #region Por cambios de cantidad
            //Ignoramos los bonificados por valor
            qI = doc.itarts.AsEnumerable().Where(itnormal => !itnormal.especial.GetValueOrDefault(false)).ToList();
            i = 0;
            n = qI.Count();
            #endregion

            // Customer data is required because repricing reads cliente.cambiaprecio; the
            // exception ends the approval.
            if (doc.tercero.cliente == null)
            {
                throw new ApplicationException("El documento actual tiene relacionado un tercero pero el tercero no tiene los datos de cliente");
            }

            List<precio> precios = new List<precio>();
            // Prices are loaded once for all items, with one query covering every item's article
            // id and the parent code of each non-bonus item's base article; items without a parent
            // add null entries to the filter. The list is the in-memory source ObtenerPrecio reads
            // from.
            if (!llamadaDesdeDocumento)
            {
                List<string> filterPriceArticuloIds = doc.itarts.Select(it => it.articuloID).ToList();
                List<string> filterPriceArticuloVarianteListPadreIds = qI.Select(it => it.articulo.articulobase.articulobasepadre?.codigo).ToList();
                filterPriceArticuloIds.AddRange(filterPriceArticuloVarianteListPadreIds);

                // AsNoTracking keeps these price rows out of the change tracker, so the later
                // saves do not touch them.
                precios = DC.precio.Include(t => t.listprecio).AsNoTracking().Where(p => filterPriceArticuloIds.Contains(p.articuloID)).ToList();
            }


            // Walks only the items whose especial flag is not true; zero-priced bonus items get
            // their own loop below.
            foreach (var itart in qI)
            {
                i++;

                #region Validar precio diferente
                if (!llamadaDesdeDocumento)
                {
                    if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.RecalculateSalePriceItemIfClientHasRestrictedPriceChange)
                    {
                        WorkFlowManager.RaiseReportProgressApproval(docid, "Validando precios diferentes");
                        // Only customers not allowed to change prices get the list price put back;
                        // items of customers with cambiaprecio keep their typed price.
                        if (!doc.tercero.cliente.cambiaprecio)
                        {
                            string articuloPadreId = null;

                            if (itart.articulo.articulobase.articulobasepadreID != null)
                            {
                                articuloPadreId = itart.articulo.articulobase.articulobasepadre.codigo;
                            }

                            // The discount formula is fixed at 0 and the parent base article code,
                            // when there is one, is passed as the label name.
                            decimal price = UoW.PrecioRepo.ObtenerPrecio(itart.articulo, precios, preconIva, itart.listprecioID, itart.presentacion,
                                descuentoFormula: 0, nombreEtiquetaArticuloBasePadre: articuloPadreId);

                            // SetVrprecio runs only when the price differs, so unchanged items are
                            // not recalculated.
                            if (itart.vrprecio != price)
                            {
                                docBVenta.SetVrprecio(price, itart, false);
                            }
                        }
                    }


                    #region Recalcular WMS
                    // Boxes and weight are recomputed for every non-bonus item whenever the call
                    // does not come from the document, whether or not the price setting is on,
                    // since separation may have changed quantities.
                    docBVenta.CalcularCajas(itart);
                    docBVenta.CalcularPeso(itart);
                    #endregion
                }
                #endregion

                // Progress is i/n*100 rounded to two decimals and forced to 100 on the last item;
                // with n = 3 the messages read 33.33%, 66.67% and 100.00%.
                decimal percent = Convert.ToDecimal((double)i / n * 100);
                percent = Math.Round(percent, 2);
                if (i == n)
                    percent = 100;
                WorkFlowManager.RaiseReportProgressApproval(docid, "Recalculando precios y cajas " + percent.ToString("N2") + "%");
            }

            #region Por cambios de valor
            //Solo Bonificaciones con costo 0
            foreach (var itart in doc.itarts.Where(itnormal => itnormal.especial.GetValueOrDefault(false) && itnormal.vrprecio == 0).ToList())
            {
                i++;

                #region Validar precio diferente
                if (!llamadaDesdeDocumento)
                {
                    // Unlike the first loop, the customer's cambiaprecio is not checked here, so
                    // every zero-priced bonus item is repriced while the setting is on.
                    if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.RecalculateSalePriceItemIfClientHasRestrictedPriceChange)
                    {
                        WorkFlowManager.RaiseReportProgressApproval(docid, "Validando precios diferentes");

                        string articuloPadreId = null;

                        if (itart.articulo.articulobase.articulobasepadreID != null)
                        {
                            articuloPadreId = itart.articulo.articulobase.articulobasepadre.codigo;
                        }

                        decimal price = UoW.PrecioRepo.ObtenerPrecio(itart.articulo, precios, preconIva, itart.listprecioID, itart.presentacion, descuentoFormula: 0,
                            nombreEtiquetaArticuloBasePadre: articuloPadreId);

                        if (itart.vrprecio != price)
                        {
                            docBVenta.SetVrprecio(price, itart, false);
                        }
                    }
                }
                #endregion

                decimal percent = Convert.ToDecimal((double)i / n * 100);
                percent = Math.Round(percent, 2);
                if (i == n)
                    percent = 100;
                WorkFlowManager.RaiseReportProgressApproval(docid, "Recalculando precios promociones " + percent.ToString("N2") + "%");
            }
            #endregion
            #endregion

            // The locking UPDATE already wrote sincronizado = 1 in SQL; setting it on the tracked
            // entity keeps the later save from writing a different value back.
            if (!docBVenta.Documento.sincronizado)
            {
                docBVenta.Documento.sincronizado = true;
            }

            #region Recalcular condiciones de pago
            //Recalcular condiciones de pago:
            //  1. Verificar que el cliente tiene condicion de pago asociada y recalcualar el plazo de los items de pago asociados
            foreach (var itfpago in doc.itfpagos.ToList())
            {
                // For payment items whose fpagoID is in the configured list, the due date becomes
                // the order date and plazo becomes 0; for example plazo 30 due a month later
                // becomes plazo 0 due on the order date. The log line is written only when one of
                // them actually changed.
                if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.ReplaceDeadlineDaysOfThePaymentMethodWithZeroDays)
                {
                    if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.PaymentMethodToOverrideWithZeroDaysIds.Contains(itfpago.fpagoID))
                    {
                        bool hasRechargesForThisItem = false;
                        if (itfpago.fechaven != WorkFlowManager.Documentoventa.fecha)
                        {
                            itfpago.fechaven = WorkFlowManager.Documentoventa.fecha;
                            hasRechargesForThisItem = true;
                        }

                        if (itfpago.plazo != 0)
                        {
                            itfpago.plazo = 0;
                            hasRechargesForThisItem = true;
                        }

                        if (hasRechargesForThisItem)
                            WorkFlowManager.RegisterLog($"Se reemplaza la forma de pago con la fecha de vencimiento: '{itfpago.fechaven}' y el plazo: {itfpago.plazo} ");
                    }
                }

                //Si es un pedido con condipago, se setea la cond pago en la forma de pago, siempre y cuando cumpla la condicion
                if (docBVenta.Documento.tercero.condipagoID != null)
                {
                    // The customer's payment term supplies the fpagoID and plazo that replace the
                    // item's method when a configured rule matches.
                    var condipago = docBVenta.Documento.tercero.condipago_condipagoID;
                    if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.ReplacePaymentMethodToTheOrderAccordingToTheCustomerPaymentTerm)
                    {
                        // Each rule whose PaymentTermID equals the customer's term is tried in
                        // turn, and a later rule compares against the fpagoID an earlier one may
                        // have already replaced.
                        foreach (var aprobationPaymentMethod in WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.PaymentMethodToOverrideWithCustomerPaymentTerm)
                        {
                            if (docBVenta.Documento.tercero.condipagoID == aprobationPaymentMethod.PaymentTermID)
                            {
                                bool isMethodValid = false;

                                // "=" matches when the item's method equals
                                // PaymentMethodToCompareID and "<>" when it differs; any other
                                // operator text never matches. For example, a "<>" rule with
                                // compare id X replaces an item paid with method Y by the
                                // customer's term.
                                if (aprobationPaymentMethod.ComparisonOperatorOrderPaymentMethodIs == "=")
                                {
                                    if (itfpago.fpagoID == aprobationPaymentMethod.PaymentMethodToCompareID)
                                    {
                                        isMethodValid = true;
                                    }
                                }
                                else if (aprobationPaymentMethod.ComparisonOperatorOrderPaymentMethodIs == "<>")
                                {
                                    if (itfpago.fpagoID != aprobationPaymentMethod.PaymentMethodToCompareID)
                                    {
                                        isMethodValid = true;
                                    }
                                }

                                if (isMethodValid)
                                {
                                    itfpago.fpagoID = condipago.fpagoID;
                                    itfpago.plazo = condipago.plazo;
                                    WorkFlowManager.RegisterLog($"Se reemplaza la forma de pago '{itfpago.fpagoID}' con la condición de pago del cliente '{condipago.nombre}' ");
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            // Stays true unless the customer is inactive; it is one of the four conditions for
            // automatic approval.
            bool aprmanual = true;

            #region Evaluar reglas

            WorkFlowManager.RaiseReportProgressApproval(docid, "Evaluando reglas comerciales");

            // Variation is (1 − round(current/original, 2)) × 100: original 1000 and current 850
            // give 0.85, so 15; current 876 rounds to 0.88, so 12; a higher current total such as
            // 1100 gives −10. With an original total of 0 it stays 0.
            decimal vartotal = 0;
            if (vTotalOriginal != 0)
            {
                vartotal = (1 - decimal.Round(doc.vrtotal / vTotalOriginal, 2)) * 100;
            }

            #region Validar valor mínimo de venta
            // An order below the minimum is voided and both its promotional-limit consumption and
            // its separated items are released; the void is what later makes the portfolio and
            // confirmation steps leave the order alone.
            if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.ValidateTheMinimumSaleValue)
            {
                var vmin = WorkFlowManager.ParametrosCEDI.ValorMinimoVenta.Value;
                if (doc.vrtotal < vmin)
                {
                    WorkFlowManager.RegisterLog("Se anula y se libera el separado del pedido, porque el valor total de venta: " +
                        doc.vrtotal.ToString("$#,0.##") + " es menor a la cuantia minima: " + (vmin).ToString("$#,0.##"));
                    doc.anulado = true;
                    wmsPick.RevertirCantidadConsumoLimitePromocionConItartSeparados();
                    wmsPick.RevertirConItartSeparados();
                }
            }
            #endregion Validar valor mínimo de venta

            #region Validar Cliente Inactivo
            // Inactive customers never get automatic commercial approval.
            if (doc.tercero.inactivo)
                aprmanual = false;
            #endregion


            var aprobarComercialmente = false; //Se pone esta variable en falso, ya que hay una reglas, que cuando en el proceso se cambian cantidad, precios, ahora el pedido requeire aprobacion comercial.



            // Automatic commercial approval is skipped for Cyrivik and when the call comes from
            // the document itself. It also requires an active customer, no approval message, a
            // variation within the limit and no stock changes during separation.
            if (WorkFlowManager.EmpresaCediActualE != SalesOrderWorkFlowManager.empresaactualEnum.Cyrivik && !llamadaDesdeDocumento)
            {
                // Both checks default to passing and are only applied when their setting is on.
                var aprobarPorMensaje = true;
                if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.ValidateBusinessApprovalMessage && !string.IsNullOrEmpty(docBVenta.Documento.msjreqaprobcomer))
                {
                    aprobarPorMensaje = false;
                    WorkFlowManager.RegisterLog("No se aprueba el pedido porque tiene un mensaje de aprobación comercial");
                }

                var aprobarPorVariacionTotalVenta = true;
                // With a configured maximum of 10 and a variation of 15 the order is held; a total
                // that grew gives a negative variation and never fails this check.
                if (WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.ValidateMaximumPercentageVariationOfTheTotalSale && vartotal > WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.MaximumPercentageVariationOfTheTotalSale)
                {
                    aprobarPorVariacionTotalVenta = false;
                    WorkFlowManager.RegisterLog($"El pedido sufrió una variación de venta total del {vartotal} y el máximo permitido es de {WorkFlowManager.ApprovalFlowSett.BusinessApprovalFlow.MaximumPercentageVariationOfTheTotalSale}");
                }

                // All four must hold: active customer, no approval message, variation within the
                // limit, and no stock shortage found during separation.
                if (aprmanual && aprobarPorMensaje && aprobarPorVariacionTotalVenta && !WorkFlowManager.HuboCambios)
                {
                    // An order already approved commercially passes silently: no state change, no
                    // log line and no LogTran record.
                    if (docBVenta.Documento.apropedcomer != true)
                    {
                        WorkFlowHelper.ChangeStatusDocument(DC, doc, EstadoDocumento.PreAprobado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                        docBVenta.Documento.apropedcomer = true;
                        aprobarComercialmente = true;
                        WorkFlowManager.RaiseReportProgressApproval(docid, "Aprobación comercial realizada");
                        WorkFlowManager.RegisterLog("Aprobado comercialmente");
                    }
                }
                else
                    WorkFlowManager.RegisterLog("El pedido no fue aprobado comercialmente");
            }
            if (aprobarComercialmente)
            {
                // The approval is recorded in LogTran only when this run set it, not for orders
                // approved earlier.
                LogTran.RegistrarAprobaComer(UoW, docBVenta.Documento, true);
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Returns false without approving when the order is voided, not commercially approved, has
        /// an expired zero quota, exceeds its quota or has overdue balance; otherwise it sets
        /// apropedcarte and moves the order to Aprobado and Despachado. The rules are evaluated
        /// against the parent customer when the order belongs to a branch.
        /// </summary>
        private bool EjecutarPasoAprobacionCartera(documento doc)
        {
            var docid = doc.tipo + "-" + doc.numero;

            WorkFlowManager.RaiseReportProgressApproval(docid, "Iniciando aprobacion de cartera..");

            if (doc.anulado)
            {
                return false;
            }

            if (doc.apropedcomer.GetValueOrDefault(false) == false)
            {
                return false;
            }

            #region Validar cartera + valor pedido no superen el cupo
            try
            {
                //Se debe evaluar el cupo del tercero padre del cliente
                var tercerIdEvaluarCupo = !string.IsNullOrEmpty(doc.tercero.idpadre) ? doc.tercero.idpadre : doc.tercero.id;

                // The log line is written only when a parent id replaced the order's own customer.
                if (doc.tercero.id != tercerIdEvaluarCupo)
                {
                    WorkFlowManager.RegisterLog($"El pedido tiene asociado un cliente sucursal: {doc.terceroID1}, pero se evaluan las reglas de cartera con el tercero padre: {tercerIdEvaluarCupo} ");
                }

                WorkFlowManager.RaiseReportProgressApproval(docid, "Obteniendo saldo de cartera..");
                // Balance, quota and quota expiry are all read for the same evaluated customer,
                // the parent when there is one.
                var saldoCartera = UoW.TerceroRepo.SaldoCXC(tercerIdEvaluarCupo);
                var cupo = UoW.TerceroRepo.Cupo(tercerIdEvaluarCupo);
                var expiraCupo = UoW.TerceroRepo.GetExpiraCupo(tercerIdEvaluarCupo);
                WorkFlowManager.RaiseReportProgressApproval(docid, "Evaluando reglas de cartera..");
                var riesgoInternacional = false;
                // The exemption needs the setting on, a balance of exactly zero, exactly one
                // payment item, and that item's method in the configured list; then
                // riesgoInternacional is set and both the quota and the overdue checks are
                // skipped.
                if (WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.ApproveOrderIfPortfolioBalanceIsZeroForConfiguredPaymentMethods && saldoCartera == 0 && doc.itfpagos.Count == 1 && WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.PaymentMethodForPortfolioBalanceZeroIds.Contains(doc.itfpagos.First().fpagoID))
                {
                    WorkFlowManager.RegisterLog("El pedido fue aprobado ya que la forma de pago " + doc.itfpagos.First().fpago.detalle + " del pedido esta excluida de validacion en cartera");
                    riesgoInternacional = true;
                }
                if (!riesgoInternacional && WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.ValidatePortfolioQuota)
                {
                    // The quota is checked when it is non-zero, or when NOValidarCupoCeroCliente
                    // is false; so a customer with zero quota is only exempt while that flag is
                    // on, and otherwise any positive balance plus order total exceeds it.
                    if (cupo != 0 || !WorkFlowManager.NOValidarCupoCeroCliente)
                    {
                        // The expiry date only matters for a zero quota; dates are compared
                        // without time, so the quota still counts on its expiry day.
                        if (cupo == 0 && expiraCupo != null)
                        {
                            if (DateTime.Now.Date > expiraCupo.Value.Date)
                            {
                                WorkFlowManager.RegisterLog("No se aprueba por cartera, porque el cupo de cartera expiró el " + expiraCupo.Value.ToString("D"));
                                return false;
                            }
                        }

                        // Balance plus order total: a balance of 800 and an order of 300 give
                        // 1100.
                        var carte_pedido = (saldoCartera + doc.vrtotal);
                        // The factor is 1 when no tolerance is configured; otherwise 1 plus the
                        // tolerance converted by ToPercent.
                        var porc_cupoTolerancia = WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.PercentageToleranceOverPortfolioQuota != 0 ? 1 + (WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.PercentageToleranceOverPortfolioQuota.ToPercent()) : 1;
                        // With a factor above 1 reaching the limit already rejects (>=): quota
                        // 1000 with factor 1.10 gives 1100, and the 1100 from above is rejected.
                        // Without tolerance only exceeding rejects (>), so exactly 1000 would
                        // pass.
                        if (porc_cupoTolerancia > 1)
                        {
                            var cupoMasTolerancia = cupo * porc_cupoTolerancia;
                            if (carte_pedido >= cupoMasTolerancia)
                            {
                                WorkFlowManager.RegisterLog("No se aprueba por cartera, porque el valor de Cartera+ValorVenta: (" + carte_pedido.ToString("$#,0.##") + ") superó el cupo + %Tolerancia de: " + cupoMasTolerancia.ToString("$#,0.##"));
                                return false;
                            }
                        }
                        else
                        {
                            if ((carte_pedido) > cupo)
                            {
                                WorkFlowManager.RegisterLog("No se aprueba por cartera, porque el valor de Cartera+ValorVenta(" + carte_pedido.ToString("$#,0.##") + ") superó el cupo disponible de: " + cupo.ToString("$#,0.##"));
                                return false;
                            }
                        }
                    }
                }
                // Runs after the quota check, so a good payment average cannot undo a quota
                // rejection; it can only skip the overdue check below. The SQL function averages
                // over 6 months, and a null result or an average above the maximum leaves the flag
                // as it was.
                if (WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.ApproveOrderIfCustomerAveragePaymentIsLessThanOrEqualToSpecifiedDays)
                {
                    int? promDias = DC.ExecuteDbCommandScalar<int?>(
                        @"DECLARE @mesesPromediar as int
                            SET @mesesPromediar = 6
                            SELECT dbo.fnDiasPromedioCartera_scalar(@p0, @mesesPromediar) as itfdrela", tercerIdEvaluarCupo);
                    if (promDias != null && promDias <= WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.MaximumDaysOfPaymentAccepted)
                        riesgoInternacional = true;
                }
                if (!riesgoInternacional && WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.ValidatePastDuePortfolio)
                {
                    // Any positive amount returned for the configured number of days rejects the
                    // order.
                    decimal carteraVencida = UoW.TerceroRepo.SaldoCXC(tercerIdEvaluarCupo, pasado: false, WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.MaximumDaysPastDuePortfolio);
                    if (carteraVencida > 0)
                    {
                        WorkFlowManager.RegisterLog($"No se aprueba por cartera, porque tiene cartera vencida mayor a: {WorkFlowManager.ApprovalFlowSett.PortfolioAppovalFlow.MaximumDaysPastDuePortfolio} dias por valor de: {carteraVencida.ToString("$#,0.##")}");
                        return false;
                    }
                }
                // Reached only when every enabled check passed; an order already approved by
                // portfolio keeps its flag and gets no new log line.
                if (doc.apropedcarte.GetValueOrDefault(false) == false)
                {
                    doc.apropedcarte = true;
                    WorkFlowManager.RegisterLog("Aprobado por cartera");
                }
            }
            catch (Exception ex)
            {
                // The early false returns inside the try are unaffected; only exceptions are
                // wrapped here and they end the whole approval.
                throw new ApplicationException("Error validando saldo cartera + el cupo, para aprobar el pedido", ex);
            }
            #endregion



            try
            {
                #region Guardar estado doc
                // Also true for an order whose apropedcarte was already set before this run, so
                // its states are written again.
                if (doc.apropedcarte.GetValueOrDefault(false))
                {
                    // The portfolio approval is recorded, then the order moves to Aprobado and
                    // right after to Despachado.
                    LogTran.RegistrarAprobaCartera(UoW, doc, true);

                    WorkFlowHelper.ChangeStatusDocument(DC, doc, EstadoDocumento.Aprobado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                    WorkFlowHelper.ChangeStatusDocument(DC, doc, EstadoDocumento.Despachado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(500));

                    WorkFlowManager.RegisterLog("Aprobado");

                    // For Ixnezo, any item outside the main warehouse adds the DespachandoDos
                    // status.
                    if (WorkFlowManager.EmpresaCediActualE == SalesOrderWorkFlowManager.empresaactualEnum.Ixnezo)
                    {
                        string bodegaprincipalID = WorkFlowManager.ParametrosInventario.BodegaPrincipalID.Value;
                        if (doc.itarts.Any(it => it.bodegaID != bodegaprincipalID))
                        {
                            WorkFlowHelper.ChangeStatusDocument(DC, doc, EstadoDocumento.DespachandoDos, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                        }
                    }

                }
                #endregion

            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error guardando estado de aprobación de cartera en el documento {doc.tipo}-{doc.numero}", ex);
            }
            WorkFlowManager.RaiseReportProgressApproval(docid, "Aprobacion de cartera finalizada");

            return true;
        }

        /// <summary>
        /// Last step of the flow. When the company approves and confirms the physical separation
        /// without running the flow, the order is approved commercially and by portfolio and goes
        /// to Aprobado and then Despachado, as the portfolio step does when it approves; a voided
        /// order is left as it is. Then every change the steps made is saved in the caller's
        /// transaction. An order no step approved keeps the EnAprobacion state set at the start,
        /// which EjecutarAprobacionPedido reports as "No aprobado".
        /// </summary>
        private async Task EjecutarPasoConfirmacionFinal(SalesDocument docBVenta)
        {
            var doc = docBVenta.Documento;
            var docid = doc.tipo + "-" + doc.numero;
            WorkFlowManager.RaiseReportProgressApproval(docid, "Confirmando despacho de unidades físicas..");
            if (WorkFlowManager.ApprovalFlowSett.ApproveAndConfirmPhysicalSeparationWithoutRunningFlow && !doc.anulado)
            {
                doc.apropedcomer = true;
                doc.apropedcarte = true;
                WorkFlowHelper.ChangeStatusDocument(DC, doc, EstadoDocumento.Aprobado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                WorkFlowHelper.ChangeStatusDocument(DC, doc, EstadoDocumento.Despachado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(500));
                WorkFlowManager.RegisterLog("Aprobado y confirmado sin ejecutar el flujo de aprobación");
            }
            await UoW.BulkSaveChangesAsync();
        }

        /// <summary>
        /// Reads the loyalty program of WorkFlowManager.Documentoventa and, when that program's
        /// facturapuntos is false, sets every item to Prefacturado; when it is true the items are
        /// left as they are.
        /// </summary>
        private async Task EjecutarPasoAsignacionPedidosAPrefacturar(SalesDocument docBVenta)
        {
            WorkFlowManager.RaiseReportProgressApproval($"{docBVenta.Documento.tipo}-{docBVenta.Documento.numero}", "Asignando estado prefactura");
            try
            {
                var fideprograma = await DC.fideprograma.FindAsync(WorkFlowManager.Documentoventa.fideprogramaID);
                // A missing program stops the approval; the exception is wrapped by the catch
                // below with the original as inner exception.
                if (fideprograma == null)
                    throw new ApplicationException("No se estableció un programa de fidelización para el pedido actual. No se podrá continuar con la aprobación de este pedido");

                foreach (itart it in WorkFlowManager.Documentoventa.itarts)
                {
                    // The program does not change inside the loop, so either all items get the
                    // state or none do.
                    if (!fideprograma.facturapuntos)
                    {
                        //itart-estado = 36 - Prefacturado
                        WorkFlowHelper.ChangeStatusFactuPrograItart(DC, WorkFlowManager.Documentoventa, it, EstadoDocumento.Prefacturado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                    }
                }

            }
            catch (Exception ex)
            {

                throw new ApplicationException("Error realizando asignación de pedidos que se deben prefacturar", ex);
            }
        }

        /// <summary>
        /// Recosts the order held in WorkFlowManager.Documentoventa, wrapping any failure so it
        /// ends the approval.
        /// </summary>
        private async Task EjecutarPasoRecosteoPedidos(SalesDocument docBVenta)
        {
            WorkFlowManager.RaiseReportProgressApproval($"{docBVenta.Documento.tipo}-{docBVenta.Documento.numero}", "Recosteando pedidos");
            try
            {
                await Costeo.AnalizarYCostearDoc(WorkFlowManager.Documentoventa, UoW);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error realizando recosteo de pedidos", ex);
            }
        }

        /// <summary>
        /// Reversa la aprobación de un pedido al estado inicial.
        /// </summary>
        /// <param name="pedapr"></param>
        /// <returns></returns>
        public async Task<bool> EjecutarReversionAEstadoInicialPedido(PedidoVentaAprobaResult pedapr)
        {
            WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "Iniciando reversión...");

            // All early returns below leave without Commit, so the sincronizado update is rolled
            // back.
            using (var transaction = DC.Database.BeginTransaction())
            {
                // Bloqueo de registro y actualizar estado
                if (!(await DC.GetLockIndicatorAsync(true))) return false;

                // Same version-checked lock as the approval, but it resets sincronizado to 0; a
                // mismatch returns false and leaves pedapr.estado untouched.
                if (DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET sincronizado=0 FROM documento inner join documento espejo ON espejo.id=documento.id WHERE documento.id={0} AND espejo.versionfila={1}  ", pedapr.documentID, pedapr.versionfila) == 0) return false;

                // A tracking query returns an already tracked instance without refreshing its
                // values, so the local copy is detached first and the document is then loaded
                // again with its items and payment items.
                var doc = DC.documento.Local.SingleOrDefault(t => t.id == pedapr.documentID);
                DC.DetachDocumento(doc);
                var doc1 = await DC.documento.Include(t => t.itarts).Include(t => t.itfpagos).FirstOrDefaultAsync(d => d.id == pedapr.documentID);
                if (doc1.estadoproceso != (short)ERP.Entities.Enums.ProcessingStatus.Procesado)
                {
                    WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "El documento no está procesado. Se omitirá la aprobación...");
                    return false;
                }

                WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "Ejecutando reversión...");

                // Sales orders and POS orders go back to Pendiente with both approvals cleared;
                // transfer requests go back to Ninguno. Any other document class only gets the
                // sincronizado reset and still returns true.
                if (pedapr.ClaseDoc == ERP.Constants.ClasesComprobante.Pedido.Codigo || pedapr.ClaseDoc == ERP.Constants.ClasesComprobante.PedidoPOS.Codigo)
                {
                    using (var docBVenta = SalesDocumentFactory.Create(doc1, UoW, DelegateCreateUoW))
                    {
                        using (var wmsPick = (SalesOrderPicking)SalesOrderPickingFactory.Create(this.UoW, docBVenta, DC.GetDateTimeWithElapsedTime().FechaUltimoDia(), DC.CurrentUser))
                        {
                            // When the caller selected items, only their separation is reverted;
                            // with no selection every separated item is.
                            if (pedapr.Itarts.Any(t => t.sel))
                            {
                                var seleccionadosItartIds = pedapr.Itarts.Where(t => t.sel).Select(t => t.id).ToList();
                                wmsPick.RevertirConItartSeparados(docBVenta.Itarts.Where(t => seleccionadosItartIds.Contains(t.id)).ToList());
                            }
                            else
                            {
                                wmsPick.RevertirConItartSeparados();
                            }

                            // Promotional-limit consumption is released for the whole order
                            // whatever the selection; the transfer path has no such step.
                            wmsPick.RevertirCantidadConsumoLimitePromocionConItartSeparados();
                        }
                        // Runs after the picking object is disposed. A normal item not separated
                        // whose cantidadsugerida differs from cantidadpres gets that quantity
                        // back: cantidadpres 6 with cantidadsugerida 10 becomes 10,
                        // cantidadsugerida turns null and the item becomes unprocessed.
                        foreach (var itart in doc1.itarts)
                        {
                            //Evitar Revertir servicios y suscripciones
                            if (itart.tipoit == (short)TiposItem.Normal)
                            {
                                if (itart.separado != true && itart.cantidadsugerida != null && itart.cantidadsugerida != itart.cantidadpres)
                                {
                                    docBVenta.SetCantidadPres(itart.cantidadsugerida.Value, itart, reset: true);
                                    itart.cantidadsugerida = null;
                                    itart.estadoproceso = (short)ERP.Entities.Enums.ProcessingStatus.SinProcesar;
                                }
                            }
                        }

                        // Set to null rather than false, so the manual approval UPDATEs, which
                        // match NULL or 0, accept the order again.
                        doc1.apropedcomer = null;
                        doc1.apropedcarte = null;
                        WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.Pendiente, DC.CurrentUser, "Reversión a estado inicial", DateTime.Now);
                    }
                }
                else if (pedapr.ClaseDoc == ERP.Constants.ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo)
                {
                    using (var docInv = new InventoryNoteDocumentFactory().Create(doc1, this.UoW, DelegateCreateUoW))
                    {
                        using (var wmsPick = (InventoryTransferPicking)new InventoryTransferPickingFactory().Create(this.UoW, docInv, DC.GetDateTimeWithElapsedTime().FechaUltimoDia(), DC.CurrentUser))
                        {
                            if (pedapr.Itarts.Any(t => t.sel))
                            {
                                var seleccionadosItartIds = pedapr.Itarts.Where(t => t.sel).Select(t => t.id).ToList();
                                wmsPick.RevertirConItartSeparados(doc1.itarts.Where(t => seleccionadosItartIds.Contains(t.id)).ToList());
                            }
                            else
                            {
                                wmsPick.RevertirConItartSeparados();
                            }

                            foreach (var itart in doc1.itarts)
                            {
                                if (itart.tipoit == (short)TiposItem.Normal)
                                {
                                    if (itart.separado != true && itart.cantidadsugerida != null && itart.cantidadsugerida != itart.cantidadpres)
                                    {
                                        // vamos a pasar el item a cantidad pendiente para que cuando el usuario
                                        // quiera aprobar nuevamente le prepare la cantidad 
                                        docInv.SetCantidadPres(itart.cantidadsugerida.Value, itart, reset: true);
                                        itart.cantidadsugerida = null;
                                        itart.estadoproceso = (short)ERP.Entities.Enums.ProcessingStatus.SinProcesar;
                                    }
                                }
                            }

                            // Only the state is reset on this path; apropedcomer and apropedcarte
                            // keep their values.
                            WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.Ninguno, DC.CurrentUser, "Reversión a estado inicial", DateTime.Now);
                        }
                    }
                }

                // Saved and committed together, so a failure in either leaves the transaction
                // uncommitted when the using block ends.
                await UoW.BulkSaveChangesAsync();
                transaction.Commit();
            }

            WorkFlowManager.RaiseReportProgressApproval($"{pedapr.tipo}-{pedapr.numero}", "Reversión completada");

            //Obtenemos el estado final del documento y lo mostramos en la interfaz
            var des = DC.documento.Where(d => d.id == pedapr.documentID).Select(d => new { d.anulado, d.estadofludoc }).SingleOrDefault();
            // Unlike the approval, the display text here comes from the name in
            // EstadosFludoc.Coleccion for the stored code.
            if (des.anulado)
                pedapr.estado = "Anulado";
            else
                pedapr.estado = EstadosFludoc.Coleccion[des.estadofludoc].Nombre;

            return true;
        }

        /// <summary>
        /// Returns the number of rows the conditional UPDATE changed: 0 when the order was already
        /// approved, its version changed, or it is not processed, and 1 otherwise. It uses a
        /// TransactionScope rather than a context transaction.
        /// </summary>
        public int EjecutarAprobacionComercialManualPedido(PedidoVentaAprobaResult pedapr)
        {
            var docid = pedapr.tipo + "-" + pedapr.numero;
            WorkFlowManager.RaiseReportProgressApproval(docid, "Iniciando aprobación comercial..");
            WorkFlowManager.RegisterLog("");
            WorkFlowManager.RegisterLog("Ejecutando aprobación comercial manual para el pedido: " + docid);
            int count = 0;
            using (TransactionScope trans = TransactionUtil.CrearTransactionScope(System.Transactions.IsolationLevel.ReadCommitted))
            {
                // Matches only when apropedcomer is NULL or 0 and versionfila is unchanged, so a
                // second call on an approved order does nothing and returns 0.
                count = DC.Database.ExecuteSqlRaw(@"Update dbo.documento set apropedcomer = 1 where documento.id = {0} AND (documento.apropedcomer IS NULL OR documento.apropedcomer=0 ) AND versionfila={1} ", pedapr.documentID, pedapr.versionfila);
                if (count == 0) return count;

                // Detaching the tracked copy lets the reload below carry apropedcomer = 1 as
                // written by the UPDATE; the portfolio step needs that value to pass its
                // commercial check. tercero is included because that step reads the customer and
                // its parent id.
                var doc = DC.documento.Local.SingleOrDefault(t => t.id == pedapr.documentID);
                DC.DetachDocumento(doc);
                var doc1 = DC.documento
                .Where(d => d.id == pedapr.documentID)
                .Include(t => t.tercero)
                .Include(t => t.itarts)
                .ThenInclude(t2 => t2.articulo)
                .Include(t => t.itfpagos).FirstOrDefault();

                if (doc1.estadoproceso != (short)ERP.Entities.Enums.ProcessingStatus.Procesado)
                {
                    WorkFlowManager.RaiseReportProgressApproval(docid, "El documento no está procesado. Se omitirá la aprobación...");
                    return 0;
                }

                WorkFlowManager.RaiseReportProgressApproval(docid, "Aprobando comercialmente..");
                WorkFlowManager.RegisterLog("Aprobado comercialmente de forma manual");
                if (doc1 != null)
                {
                    LogTran.RegistrarAprobaComer(UoW, doc1, true);
                    WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.PreAprobado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                    // The portfolio rules run right away; if they reject, the order stays
                    // PreAprobado with the reason in the log, and the result is not used.
                    EjecutarPasoAprobacionCartera(doc1);
                }

                WorkFlowManager.RaiseReportProgressApproval(docid, "Guardando cambios..");
                // The state changes and the portfolio result are saved before the scope completes;
                // the raw UPDATE belongs to the same scope.
                UoW.BulkSaveChanges();
                DC.Database.GetDbConnection().Close();
                trans.Complete();
            }

            WorkFlowManager.RaiseReportProgressApproval(docid, "Aprobación finalizada");
            //Obtenemos el estado final del documento y lo mostramos en la interfaz
            var aprobacionConResultado = DC.documento.Where(d => d.id == pedapr.documentID)
                .Select(d => new { d.anulado, d.estadofludoc }).SingleOrDefault();
            if (aprobacionConResultado.anulado)
            {
                pedapr.estado = "Anulado";
            }
            else
            {
                if (aprobacionConResultado.estadofludoc == EstadosFludoc.EjecutaAprobacion.Codigo)
                {
                    pedapr.estado = "No aprobado";
                }
                else
                {
                    pedapr.estado = EstadosFludoc.Coleccion[aprobacionConResultado.estadofludoc].Nombre;
                }
            }
            return count;
        }
        /// <summary>
        /// Mirror of the manual approval: sets apropedcomer to 0, records the disapproval, moves
        /// the order to Desaprobado and saves, then optionally voids it through DocSaveManager;
        /// returns the row count of the conditional UPDATE.
        /// </summary>
        public async Task<int> EjecutarDesaprobarComercialPedido(PedidoVentaAprobaResult pedapr, bool anular = false)
        {
            var docid = pedapr.tipo + "-" + pedapr.numero;
            WorkFlowManager.RaiseReportProgressApproval(docid, "Iniciando des-aprobación..");
            int count = 0;
            using (var transaction = DC.Database.BeginTransaction())
            {
                // Matches NULL or 1, so an order already disapproved returns 0 and nothing else
                // runs.
                count = DC.Database.ExecuteSqlRaw(@"UPDATE dbo.documento SET apropedcomer = 0 WHERE documento.id = {0} AND (documento.apropedcomer IS NULL OR documento.apropedcomer=1 ) AND versionfila={1} ", pedapr.documentID, pedapr.versionfila);
                if (count == 0) return count;

                var doc = DC.documento.Local.SingleOrDefault(t => t.id == pedapr.documentID);
                DC.DetachDocumento(doc);
                var doc1 = DC.documento
                .Where(d => d.id == pedapr.documentID)
                .Include(t => t.itarts)
                .Include(t => t.itfpagos).FirstOrDefault();

                if (doc1.estadoproceso != (short)ERP.Entities.Enums.ProcessingStatus.Procesado)
                {
                    WorkFlowManager.RaiseReportProgressApproval(docid, "El documento no está procesado. Se omitirá la aprobación...");
                    return 0;
                }

                WorkFlowManager.RaiseReportProgressApproval(docid, "Des-aprobando..");
                if (doc1 != null)
                {
                    LogTran.RegistrarAprobaComer(UoW, doc1, false);

                    WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.Desaprobado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                    WorkFlowManager.RaiseReportProgressApproval(docid, "Guardando cambios..");
                    UoW.BulkSaveChanges();

                    // Voiding is saved after the Desaprobado state, both within the same
                    // transaction committed below.
                    if (anular)
                    {
                        doc1.anulado = true;
                        var docSave = new DocSaveManager(UoW, doc1);
                        await docSave.SaveDocumentAsync(false, TipoConsec: TipoConsecNuevoDoc.Anular);
                    }
                }
                transaction.Commit();
            }
            WorkFlowManager.RaiseReportProgressApproval(docid, "Des-aprobación finalizada");
            //Obtenemos el estado final del documento y lo mostramos en la interfaz
            var aprobacionConResultado = DC.documento.Where(d => d.id == pedapr.documentID)
                .Select(d => new { d.anulado, d.estadofludoc }).SingleOrDefault();
            if (aprobacionConResultado.anulado)
            {
                pedapr.estado = "Anulado";
            }
            else
            {
                if (aprobacionConResultado.estadofludoc == EstadosFludoc.EjecutaAprobacion.Codigo)
                {
                    pedapr.estado = "No aprobado";
                }
                else
                {
                    pedapr.estado = EstadosFludoc.Coleccion[aprobacionConResultado.estadofludoc].Nombre;
                }
            }
            return count;
        }
        /// <summary>
        /// Portfolio counterpart of the commercial disapproval; it leaves apropedcomer untouched
        /// and saves the state change with DC.SaveChanges before the optional void.
        /// </summary>
        public async Task<int> EjecutarDesaprobarCarteraPedido(PedidoVentaAprobaResult pedapr, bool anular = false)
        {
            var docid = pedapr.tipo + "-" + pedapr.numero;
            WorkFlowManager.RaiseReportProgressApproval(docid, "Desaprobando por cartera");
            int count = 0;
            using (var transaction = DC.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                // Matches NULL or 1; a row already at 0, a changed version or an unknown id gives
                // 0 and ends the call.
                count = DC.Database.ExecuteSqlRaw(@"UPDATE dbo.documento SET apropedcarte = 0 WHERE documento.id = {0} AND (documento.apropedcarte IS NULL OR documento.apropedcarte=1 ) AND versionfila={1} ", pedapr.documentID, pedapr.versionfila);
                if (count == 0) return count;

                var doc = DC.documento.Local.SingleOrDefault(t => t.id == pedapr.documentID);
                DC.DetachDocumento(doc);
                var doc1 = DC.documento
                .Where(d => d.id == pedapr.documentID)
                .Include(t => t.itarts)
                .Include(t => t.itfpagos).FirstOrDefault();

                if (doc1.estadoproceso != (short)ERP.Entities.Enums.ProcessingStatus.Procesado)
                {
                    WorkFlowManager.RaiseReportProgressApproval(docid, "El documento no está procesado. Se omitirá la desaprobación...");
                    return 0;
                }

                if (doc1 != null)
                {
                    LogTran.RegistrarAprobaCartera(UoW, doc1, false);
                    WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.Desaprobado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                    DC.SaveChanges();

                    if (anular)
                    {
                        doc1.anulado = true;
                        var docSave = new DocSaveManager(UoW, doc1);
                        await docSave.SaveDocumentAsync(false, TipoConsec: TipoConsecNuevoDoc.Anular);
                    }
                }

                transaction.Commit();
            }

            var aprobacionConResultado = DC.documento.Where(d => d.id == pedapr.documentID)
            .Select(d => new { d.anulado, d.estadofludoc }).SingleOrDefault();
            if (aprobacionConResultado.anulado)
            {
                pedapr.estado = "Anulado";
            }
            else
            {
                if (aprobacionConResultado.estadofludoc == EstadosFludoc.EjecutaAprobacion.Codigo)
                {
                    pedapr.estado = "No aprobado";
                }
                else
                {
                    pedapr.estado = EstadosFludoc.Coleccion[aprobacionConResultado.estadofludoc].Nombre;
                }
            }

            return count;
        }
        /// <summary>
        /// Approves by portfolio without any balance, quota or commercial check: the conditional
        /// UPDATE sets apropedcarte, and the order goes to Aprobado and Despachado like an
        /// automatic portfolio approval. Returns the UPDATE's row count.
        /// </summary>
        public int EjecutarAprobacionCarteraManualPedido(PedidoVentaAprobaResult pedapr)
        {
            var docid = pedapr.tipo + "-" + pedapr.numero;
            WorkFlowManager.RaiseReportProgressApproval(docid, "Iniciando aprobación de cartera..");
            int count = 0;
            using (TransactionScope trans = TransactionUtil.CrearTransactionScope(System.Transactions.IsolationLevel.ReadCommitted))
            {
                // Matches only when apropedcarte is NULL or 0 and versionfila is unchanged, so
                // repeating the call returns 0.
                count = DC.Database.ExecuteSqlRaw(@"UPDATE dbo.documento set apropedcarte = 1  WHERE documento.id = {0} AND (documento.apropedcarte IS NULL OR documento.apropedcarte=0 ) AND versionfila={1} ", pedapr.documentID, pedapr.versionfila);
                if (count == 0) return count;

                var doc = DC.documento.Local.SingleOrDefault(t => t.id == pedapr.documentID);
                DC.DetachDocumento(doc);
                var doc1 = DC.documento.Include(t => t.itarts)
                .Include(t => t.itfpagos).Where(d => d.id == pedapr.documentID).FirstOrDefault();

                if (doc1.estadoproceso != (short)ERP.Entities.Enums.ProcessingStatus.Procesado)
                {
                    WorkFlowManager.RaiseReportProgressApproval(docid, "El documento no está procesado. Se omitirá la aprobación...");
                    return 0;
                }

                WorkFlowManager.RaiseReportProgressApproval(docid, "Aprobando por cartera... ");
                if (doc1 != null)
                {
                    LogTran.RegistrarAprobaCartera(UoW, doc1, true);
                    WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.Aprobado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                    WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.Despachado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(500));

                    // Same rule as the automatic portfolio step: any item outside the main
                    // warehouse also adds DespachandoDos.
                    if (WorkFlowManager.EmpresaCediActualE == SalesOrderWorkFlowManager.empresaactualEnum.Ixnezo)
                    {
                        string bodegaprincipalID = WorkFlowManager.ParametrosInventario.BodegaPrincipalID.Value;
                        if (doc1.itarts.Any(it => it.bodegaID != bodegaprincipalID))
                        {
                            WorkFlowHelper.ChangeStatusDocument(DC, doc1, EstadoDocumento.DespachandoDos, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime());
                        }
                    }
                }

                WorkFlowManager.RaiseReportProgressApproval(docid, "Guardando cambios...");
                UoW.BulkSaveChanges();
                DC.Database.GetDbConnection().Close();
                trans.Complete();
            }

            WorkFlowManager.RaiseReportProgressApproval(docid, "Aprobación finalizada");
            //Obtenemos el estado final del documento y lo mostramos en la interfaz
            var aprobacionConResultado = DC.documento.Where(d => d.id == pedapr.documentID)
                .Select(d => new { d.anulado, d.estadofludoc }).SingleOrDefault();
            if (aprobacionConResultado.anulado)
            {
                pedapr.estado = "Anulado";
            }
            else
            {
                if (aprobacionConResultado.estadofludoc == EstadosFludoc.EjecutaAprobacion.Codigo)
                {
                    pedapr.estado = "No aprobado";
                }
                else
                {
                    pedapr.estado = EstadosFludoc.Coleccion[aprobacionConResultado.estadofludoc].Nombre;
                }
            }
            return count;
        }

        /// <summary>
        /// Moves the items outside the main warehouse into a new document: the loaded entity itself
        /// is re-marked as Added with id −1, so saving inserts a copy of its header, then the
        /// original row is reloaded and those items are removed from it. Returns the entity, which
        /// after a split is the new document; with no such items nothing changes and the same
        /// document is returned.
        /// </summary>
        public async Task<documento> ParticionarPedidoPorDifBodega(documento doc)
        {
            // Captured before doc.id is overwritten with −1, since the original is reloaded by
            // this id after the new document is saved.
            var docorigenID = doc.id;
            var bodegaPrincipalID = WorkFlowManager.ParametrosInventario.BodegaPrincipalID.Value;

            // Built before any change; the loop below compares items against this list by
            // reference.
            var itartParticionar = doc.itarts.Where(it => it.bodegaID != bodegaPrincipalID).ToList();
            // Every payment item is copied to the new document, not a share of them.
            var itPagosParticionar = doc.itfpagos.ToList();

            if (itartParticionar.Any())
            {
                // Read before the entity is changed; the new document gets this state, except that
                // Despachado becomes DespachandoDos.
                var EstadoAnterior = WorkFlowHelper.GetPreviousStateDocument(this.DC, doc);

                //tipo pedido por separado con todos los items de las demas bodegas
                this.DC.Entry(doc).State = EntityState.Added;
                // With the entity marked Added and id −1, the save inserts a new row and the
                // original row in the database stays as it was.
                doc.id = -1;
                doc.sincfox = null;
                doc.revisado = null;
                doc.numexterno = null;

                if (EstadoAnterior == EstadoDocumento.Despachado)
                {
                    WorkFlowHelper.ChangeStatusDocument(this.DC, doc, EstadoDocumento.DespachandoDos,
                    this.DC.CurrentUser, null, this.DC.GetDateTimeWithElapsedTime());
                }
                else
                {
                    WorkFlowHelper.ChangeStatusDocument(this.DC, doc, EstadoAnterior,
                     this.DC.CurrentUser, null, this.DC.GetDateTimeWithElapsedTime());
                }




                //Buscamos el tipo de documento PN00 y lo establecemos en el documento
                var tipoDoc = DC.tipodoc.SingleOrDefault(t => t.codigo == "PN00");
                // Thrown before anything is saved, so the caller's transaction rolls back every
                // change.
                if (tipoDoc == null) throw new ApplicationException("No se especificó un tipo de documento vàlido para la creación del nuevo documento con bodega diferente");
                doc.tipodoc = tipoDoc;

                var sdTemporal = SalesDocumentFactory.Create(doc, this.UoW, DelegateCreateUoW);
                // Computed over all items, and again after the main-warehouse items are removed.
                sdTemporal.CalculoVerticalItart();
                // The header warehouse is taken from the first item being split off. This call throws if
                // there are no such items, but the split only runs when at least one item from
                // another warehouse exists.
                doc.bodegaID = itartParticionar.First().bodegaID;

                // Iterates a copy because the loop removes items from doc.itarts.
                foreach (var it in doc.itarts.ToList())
                {
                    if (itartParticionar.Contains(it))
                    {
                        // Items from other warehouses become new rows of the new document.
                        this.DC.Entry(it).State = EntityState.Added;
                        it.id = -1;
                        sdTemporal.AddItart(it);
                    }
                    else
                    {
                        // Main-warehouse items are detached and removed so their rows stay with
                        // the original order.
                        DC.Entry(it).State = EntityState.Detached;
                        doc.itarts.Remove(it);
                    }
                }

                foreach (var fpago in itPagosParticionar.ToList())
                {
                    this.DC.Entry(fpago).State = EntityState.Added;
                    fpago.id = -1;
                }

                sdTemporal.CalculoVerticalItart();
                // A new document that ends with a zero total is saved as voided.
                if (doc.vrtotal == 0)
                {
                    doc.anulado = true;
                }

                var docSave = new DocSaveManager(UoW, doc);
                // The argument is true here because id was set to −1 above.
                await docSave.SaveDocumentAsync(doc.id <= 0);

                // The original is found again by the captured id, and a new sales document is
                // built over it to remove the items that were copied.
                var docorigen = DC.documento.SingleOrDefault(d => d.id == docorigenID);
                sdTemporal = SalesDocumentFactory.Create(docorigen, this.UoW, DelegateCreateUoW);
                //Eliminamos de docorigen todos los itarts que sean de otra bodega diferente al removerlos del item
                foreach (itart it in docorigen.itarts.ToList())
                {
                    // The same rule as the split: everything not in the main warehouse leaves the
                    // original order.
                    if (it.bodegaID != bodegaPrincipalID)
                        sdTemporal.RemoveItart(it);
                }

                // Restores the previous state when the original's current one differs; for example
                // an order that was Despachado before DocBodegaDual goes back to Despachado, while
                // its new sibling got DespachandoDos.
                if (EstadoAnterior != (EstadoDocumento)docorigen.estado)
                {
                    WorkFlowHelper.ChangeStatusDocument(this.DC, docorigen, EstadoAnterior, this.DC.CurrentUser, null,
                    this.DC.GetDateTimeWithElapsedTime());
                }

                // Saves the original's changes within the caller's transaction, which
                // EjecutarAprobacionPedido commits.
                UoW.BulkSaveChanges();

            }
            return doc;
        }

    }
}
