/*
 * Drives a purchase-order management screen. It loads purchase orders, purchases or remissions
 * into OrdenCompraResults, and the user marks rows through each row's Sel flag. Most commands walk
 * the selected rows and open a fresh unit of work for each order through DelegateCreateUoW. They
 * hand the real work to PurchaseOrderManagement, PurchaseReceiptManagement or
 * GestionDespachoPedido, then run pending scheduled processes through
 * ProcessTaskManager.LoadTasksSchedulers(true). Progress text from every manager is forwarded to
 * the InfoProceso event. Updating costs takes three steps: StartEditingForUpdatePurchaseCosts,
 * then ConfirmUpdatePurchaseCosts or RejectUpdatePurchaseCosts, then UpdatePurchaseCostsCommand.
 */
using Fennetix.Common.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Results.Purchase;
using System.Collections.Generic;
using System.Linq;
using System;
using ERP.Constants;
using ERP.Constants.PurchaseManagement;
using ERP.Constants.CEDI;
using ERP.Entities.Results.Document;
using System.Threading.Tasks;
using ERP.DAL.Core;
using ERP.Core;

using ERP.Core.Exceptions;
using ClosedXML.Excel;
using ERP.Core.DatosExtra;
using Microsoft.EntityFrameworkCore;
using ERP.Core.GestionesDocumentos;
using ERP.Entities.DTOs;
using Fennetix.Common.WebApi.Client.Responses;
using Object = System.Object;
using ERP.Core.Purchase;
using Pritetra.WelneDor.CEDI;
using ERP.Entities;
using System.Text;



namespace Pritetra.WelneDor.ViewModels
{
    public class GestionOrdenCompraViewModel : BindableUI
    {
        /// <summary>
        /// EF context of the main unit of work, set in Initialize. It is used to detach tracked
        /// documents, read the current date and look up document types.
        /// </summary>
        public ERPContext OC;
        /// <summary>
        /// Main unit of work, used for reads and for saving the purchase return. Per-order commands
        /// use their own short-lived units instead.
        /// </summary>
        public UnitOfWorkEF UoW;
        /// <summary>
        /// Factory for a new unit of work. Each per-order command disposes the one it creates at
        /// the end of its using block, and the factory is also passed down to the managers and to
        /// ProcessTaskManager.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Company purchase settings, built once in Initialize from the main unit of work and
        /// handed to every manager instance this class creates.
        /// </summary>
        private PurchaseCompanySettings ParametrosCompra;
        private InventoryCompanySettings ParametrosInventario;

        /// <summary>
        /// Callback that lets the view enable or disable its command buttons. It is invoked with
        /// true when cost editing starts and with false when it is confirmed or rejected.
        /// </summary>
        public delegate void EnabledCommandButtonsForCurrentOperation(bool isInEditMode, PurchaseOrderTypeOperation purchaseOrderTypeOperation);
        public EnabledCommandButtonsForCurrentOperation EnabledCommandButtons;

        public delegate void InfoProcesoEventHandler(string mensaje);
        /// <summary>
        /// Receives every progress message; all the notifyProgress lambdas and the dispatch handler
        /// forward to it.
        /// </summary>
        public event InfoProcesoEventHandler InfoProceso;

        public bool ProcesandoOperacion { get; set; }

        public bool EditandoOrdenDeCompra { get; set; }

        public bool GuardandoDocumento { get; set; }

        /// <summary>
        /// The states passed to the last CargarOrdenesCompra call.
        /// </summary>
        public ERP.Constants.EstadoDocumento[] EstadosDocFiltra { get; set; }
        /// <summary>
        /// Rows shown in the grid. A row's Sel flag decides whether the batch commands act on it,
        /// and a ValidationException raised for a row is written into its estadonom.
        /// </summary>
        public List<OrdenCompraResult> OrdenCompraResults { get; set; }

        /// <summary>
        /// The focused row. The cost-editing methods dereference it without a check, so it must be
        /// set before they are called.
        /// </summary>
        public OrdenCompraResult OrdenCompraCurrentResult { get; set; }

        public bool EditandoPedidosVenta { get; set; }

        /// <summary>
        /// Replaced, not appended to, after each order in UpdatePurchaseCostsCommand. It therefore
        /// holds the builder of the last order processed there, and Initialize starts it empty.
        /// </summary>
        public StringBuilder WarningMessages;

        /// <summary>
        /// Passed to every manager created here. The receipt and dispatch commands set it to
        /// Create, and it keeps that value afterwards.
        /// </summary>
        public PurchaseOrderTypeOperation? TypeOperation { get; set; }
        /// <summary>
        /// Tracks the cost-update edit mode: Update while editing, None after a confirm or a
        /// reject.
        /// </summary>
        public PurchaseOrderTypeOperation IntentionTypeOperation { get; set; }
        public PurchaseOrderSubModule PurchaseSubModule { get; set; }
        public PurchaseOrderSubModuleView VistaActual { get; set; }
        /// <summary>
        /// Pairs built from the ClaseDocRecepcionOrdenCompra dictionary, with each key cast to int
        /// as idenum and its text as descripcion.
        /// </summary>
        public List<enumeracion> ClasesDocsRecepcionOrdenCompra { get; set; }

        public DateTime? FechaParaNuevaRemisionDespachoPedidoDirecto { get; set; }
        /// <summary>
        /// Lower date bound for GetOrdenes. Initialize sets it to the context date minus two months
        /// at midnight; AddMonths clamps the day, so a day 31 becomes day 30 when the target month
        /// has 30 days.
        /// </summary>
        public DateTime FiltroComprasFechaDesde { get; set; }

        public GestionOrdenCompraViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, PurchaseOrderSubModule tipoOperacion)
        {
            // Must run before anything else reads OC, the settings or the date filter, because it
            // is what sets them.
            Initialize(UoW);

            DelegateCreateUoW = delegateCreateUoW;
            this.PurchaseSubModule = tipoOperacion;
            ClasesDocsRecepcionOrdenCompra = ConstantsHelper.GetDiccionario<ClaseDocRecepcionOrdenCompra>().Select(t => new enumeracion() { idenum = (int)t.Key, descripcion = t.Value }).ToList();      
            OrdenCompraResults = new List<OrdenCompraResult>();
        }

        void Initialize(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
            // Both settings objects are built from the main unit of work, not from the per-order
            // units created later.
            this.ParametrosCompra = new PurchaseCompanySettings(UoW, null);
            this.ParametrosInventario = new InventoryCompanySettings(UoW);
            FiltroComprasFechaDesde = OC.GetDateTime().AddMonths(-2).Date;
            WarningMessages = new StringBuilder();
        }

        void OnNotificaProgreso(string mensaje)
        {
            InfoProceso?.Invoke(mensaje);
        }

        /// <summary>
        /// Sets selection only on rows that IsNotFilterRow accepts, passing it the row's list
        /// position. If chequear is null, it becomes true only when no row is selected. For
        /// example, with three rows of which one is selected, it becomes false and every visible
        /// row is cleared. With filterChanged true, visible rows keep their current state.
        /// </summary>
        public void SelectAllVisibleOrders(Func<int, bool> IsNotFilterRow, bool? chequear = null, bool filterChanged = false)
        {
            chequear = chequear ?? OrdenCompraResults.All(it => it.Sel == false); // Cuando en la grilla no selecciono todas las ordenes de compra, entonces las selecciono; si ya estan todas entonces las deselecciono
            foreach (var it in OrdenCompraResults.AsEnumerable())
            {
                // IndexOf returns the first position whose element compares equal, so the
                // predicate sees that position.
                if (IsNotFilterRow(OrdenCompraResults.IndexOf(it)))
                {
                    if (filterChanged == false)
                    {
                        it.Sel = chequear.Value;
                    }
                }
                else
                {
                    // Rows the predicate rejects are always unselected, whatever chequear or
                    // filterChanged hold.
                    it.Sel = false;
                }
            }
        }



        /// <summary>
        /// Picks the document class to query. The ConsultaExistenciaRemision view takes priority
        /// and selects the remission-receipt class. Otherwise, states containing Completado or
        /// RecepcionadaEnCEDIDespachoDirecto select the purchases class, and any other states
        /// select the purchase-order class. For example, a call with Pendiente alone in another
        /// view queries purchase orders.
        /// </summary>
        private async Task<List<OrdenCompraResult>> GetOrdenes(ERP.Constants.EstadoDocumento[] estados, List<int> comprasIds = null)
        {
            // Set to true here, but this method never resets it.
            ProcesandoOperacion = true;
            var purchaseOrderManagement = new ERP.Core.Purchase.PurchaseOrderManagement(PurchaseSubModule, TypeOperation, UoW, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
            string comprobanteClase = ClasesComprobante.OrdenDeCompra.Codigo;
            if (VistaActual == PurchaseOrderSubModuleView.ConsultaExistenciaRemision)
            {
                comprobanteClase = ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo;
            }
            else if (estados.Contains(ERP.Constants.EstadoDocumento.Completado) || estados.Contains(ERP.Constants.EstadoDocumento.RecepcionadaEnCEDIDespachoDirecto))
            {
                comprobanteClase = ClasesComprobante.Compras.Codigo;
            }
            // The two boolean flags report whether the submodule is direct delivery and whether
            // the current view is the CEDI tray. comprasIds, when given, narrows the query to
            // those ids.
            return await purchaseOrderManagement.GetOrdenes(estados, FiltroComprasFechaDesde, comprobanteClase, PurchaseSubModule == PurchaseOrderSubModule.PurchasesOfDirectlyDelivery, VistaActual == PurchaseOrderSubModuleView.OrdenDespachoDirectoBandejaCEDI, comprasIds);
        }

        // Se cargan las ordenes de compra 
        public async Task CargarOrdenesCompra(ERP.Constants.EstadoDocumento[] estados)
        {
            ProcesandoOperacion = true;
            // Replaces the whole list, so any previous row selection is lost.
            OrdenCompraResults = await GetOrdenes(estados);
            EstadosDocFiltra = estados;
        }




        // Permite actualizar los item de itsart (pedido venta) cuando la orden de compra es desde despacho directo; ademas reemplaza los datos externos del documento (plataformas) desde la orden de compra. 
        public async Task ComandoLoadItartPedidoVentaResults(ItartOrdenCompraResult itartOrdenCompraResult)
        {
            var orderManagement = new ERP.Core.Purchase.PurchaseReceiptManagement(PurchaseSubModule, TypeOperation, UoW, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
            this.ProcesandoOperacion = true;
            // The flag stays true if the load throws, because there is no try/finally.
            await orderManagement.LoadItPedidoVentaResults(itartOrdenCompraResult);
            this.ProcesandoOperacion = false;
        }

        // busca los pedidos de venta relacionados usando el item de itsart (pedido venta)
        public async Task<List<int>> GetSalesOrderItemsIdsRelatedToPurchaseOrderCommand(ItartOrdenCompraResult itartOrdenCompraResult, bool incluirItemPadre = false)
        {
            var orderManagement = new ERP.Core.Purchase.PurchaseReceiptManagement(PurchaseSubModule, TypeOperation, UoW, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
            ProcesandoOperacion = true;
            // The export calls this with incluirItemPadre set to true; elsewhere it defaults to
            // false.
            var itartsIds = await orderManagement.GetSalesOrderItemsIdsRelatedToPurchaseOrder(itartOrdenCompraResult.id, incluirItemPadre);
            ProcesandoOperacion = false;
            return itartsIds;
        }

        /// <summary>
        /// Changes the state of every selected order to nuevoEstadodoc, each inside its own unit of
        /// work, then runs pending processes once at the end.
        /// </summary>
        public async Task ComandoCambiarEstadoOrdenes(ERP.Constants.EstadoDocumento nuevoEstadodoc)
        {
            // Document entities in the main context that are added, modified or deleted are
            // detached. The main context stops tracking them, and their pending changes there are
            // dropped before per-order units touch the same documents.
            var entriesChangeTracker = OC.ChangeTracker.Entries().Where(it => it.Entity is documento && it.State != EntityState.Unchanged).ToList();
            foreach (var et in entriesChangeTracker)
            {
                et.State = EntityState.Detached;
            }

            foreach (var res in OrdenCompraResults)
            {
                if (res.Sel)
                {
                    // When cancelling, an order that is not direct delivery is skipped unless it
                    // is already Cancelado. For example, a selected Pendiente warehouse order is
                    // skipped, while a direct order is processed.
                    if (nuevoEstadodoc == EstadoDocumento.Cancelado && res.DespachoDirecto == false && res.Estado != nuevoEstadodoc)
                    {
                        continue;
                    }
                    // Takes every item of the order, not only the items marked Sel.
                    var itartIdsToChange = res.ItartsOrdenCompraResults.Select(t => t.id).ToList();
                    using (var UoWCompra = DelegateCreateUoW())
                    {
                        try
                        {
                            // The document is reloaded through the per-order unit, so the change
                            // works on an entity tracked by that unit rather than by OC.
                            var documentToReceive = await UoWCompra.DocumentoRepo.GetWithDetailsAsync(res.documentoID, true, true, true, true, false, false, false, false, false, false, true, false, false, false);

                            // Lets the manager create a DocSaveManager for whatever unit and
                            // document it needs to save.
                            PurchaseOrderManagement.CreateDocSaveManager createDocSaveManager = (uowInput, docImput) => new DocSaveManager(uowInput, docImput);
                            Action<string> notifyProgress = (string message) =>
                            {
                                InfoProceso?.Invoke(message);
                            };
                            await new PurchaseOrderManagement(PurchaseSubModule, TypeOperation, UoWCompra, DelegateCreateUoW, ParametrosCompra, ParametrosInventario).ChangePurchaseStatus(documentToReceive, nuevoEstadodoc, itartIdsToChange, createDocSaveManager, notifyProgress);
                        }
                        catch (ValidationException ex)
                        {
                            res.estadonom = ex.Message;
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            // Pending processes run once, after all selected orders have been handled.
            OnNotificaProgreso("Esperando procesos..");
            var processTaskManager = new ProcessTaskManager(DelegateCreateUoW, null);
            await processTaskManager.LoadTasksSchedulers(true);
            ProcesandoOperacion = false;
        }

        // Pasa a  estado Completado o Remision en proceso o boleta en proceso – o estado personalizado – la orden de compra de la compra u orden de compra seleccionada en la grilla de compra
        public async Task ComandoCompletarRecepcion(ERP.Constants.EstadoDocumento nuevoestadodoc, bool entradaParcial)
        {
            // Set to Create before any manager is constructed, because every manager receives it
            // in its constructor.
            TypeOperation = PurchaseOrderTypeOperation.Create;
            var contextEntries = OC.ChangeTracker.Entries().Where(it => it.Entity is documento && it.State != EntityState.Unchanged).ToList(); // si no hago esto, entonces puede quedar registrada al rastreador funciones de la compra desde la relación con el pedido de venta
            foreach (var et in contextEntries)
            {
                et.State = EntityState.Detached;
            }

            // Accumulates the ids of documents created across the whole loop, not only those of
            // the current order.
            var comprasORemisionesGeneradasIds = new List<int>();

            foreach (OrdenCompraResult ordenRes in OrdenCompraResults)
            {
                if ((ordenRes.Sel))
                {
                    using (var UoWCompra = DelegateCreateUoW())
                    {
                        try
                        {
                            var documentSaveManager = new PurchaseOrderManagement.CreateDocSaveManager((uowInput, docImput) => new DocSaveManager(uowInput, docImput));

                            var notifyProgress = (string message) =>
                            {
                                InfoProceso?.Invoke(message);
                            };
                            var entity = await new ERP.Core.Purchase.PurchaseReceiptManagement(PurchaseSubModule, TypeOperation, UoWCompra, DelegateCreateUoW, ParametrosCompra, ParametrosInventario).CrearCompraORemision(ordenRes, nuevoestadodoc, documentSaveManager, entradaParcial, notifyProgress);
                            // A null entity adds nothing, but the process run and dispatch below
                            // still happen for this order.
                            if (entity != null)
                            {
                                comprasORemisionesGeneradasIds.Add(entity.id);
                            }
                        }
                        catch (ValidationException ex)
                        {
                            ordenRes.estadonom = ex.Message;
                            // Skips the process run and the dispatch for this order only.
                            continue;
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    // Unlike the state-change command, pending processes run after each selected
                    // order, inside the loop.
                    InfoProceso?.Invoke("Ejecutando procesos pendientes..");
                    var processTaskManager = new ProcessTaskManager(DelegateCreateUoW, null);
                    await processTaskManager.LoadTasksSchedulers(true);

                    // Passes the list built so far. With selected orders A and B, the first call
                    // receives A's id and the second receives the ids of A and B, and the dispatch
                    // reload only returns those still in RecepcionadaEnCEDIDespachoDirecto.
                    if (PurchaseSubModule == PurchaseOrderSubModule.PurchasesOfDirectlyDelivery)
                    {
                        await ComandoRemisionarPedidosDespachoDirectoDeComprasRecepcionadas(comprasORemisionesGeneradasIds);
                    }
                    ProcesandoOperacion = false;
                }
            }
        }

        /// <summary>
        /// Reloads the given purchases restricted to the RecepcionadaEnCEDIDespachoDirecto state,
        /// marks every one selected and dispatches them as an explicit list, so the grid rows are
        /// left untouched. It returns the count from ComandoRemisionarPedidosDespachoDirecto.
        /// </summary>
        public async Task<int> ComandoRemisionarPedidosDespachoDirectoDeComprasRecepcionadas(List<int> comprasIds)
        {
            var ordenesCompraResultsExplicitos = await GetOrdenes(new ERP.Constants.EstadoDocumento[] { ERP.Constants.EstadoDocumento.RecepcionadaEnCEDIDespachoDirecto }, comprasIds);
            foreach (var item in ordenesCompraResultsExplicitos)
            {
                item.Sel = true;
            }
            return await ComandoRemisionarPedidosDespachoDirecto(ordenesCompraResultsExplicitos);
        }

        // Generar remisión de  la orden de compra en despacho directo recepcionada en CEDI
        public async Task<int> ComandoRemisionarPedidosDespachoDirecto(List<OrdenCompraResult> ordenesCompraResultsExplicitos = null)
        {
            // Counts orders for which a remission call was made, not items.
            int nRegAfecta = 0;
            InfoProceso?.Invoke("Ejecutando procesos pendientes..");
            var processTaskManager = new ProcessTaskManager(DelegateCreateUoW, null);
            // Pending processes run before any remission is created, so earlier scheduled work is
            // finished first.
            await processTaskManager.LoadTasksSchedulers(true);

            TypeOperation = PurchaseOrderTypeOperation.Create;
            // When no explicit list is given, the grid rows are used.
            foreach (var ordenCompraRes in ordenesCompraResultsExplicitos ?? OrdenCompraResults)
            {
                if ((ordenCompraRes.Sel))
                {
                    ProcesandoOperacion = true;
                    using (var UoWCompra = DelegateCreateUoW())
                    {
                        try
                        {
                            Action<string> notifyProgress = (string message) =>
                            {
                                InfoProceso?.Invoke(message);
                            };

                            var purchaseReceiptManagement = new ERP.Core.Purchase.PurchaseReceiptManagement(PurchaseSubModule, TypeOperation, UoWCompra, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);

                            // One dispatch handler per order, bound to that order's unit of work
                            // and using the direct-dispatch delivery method; its progress messages
                            // go to GestionDespacho_InfoProceso.
                            GestionDespachoPedido gestionDespacho = new GestionDespachoPedido(DeliveryMethodSaleOrder.DespachoDirecto,false, UoWCompra, DelegateCreateUoW);
                            gestionDespacho.InfoProceso -= GestionDespacho_InfoProceso;
                            gestionDespacho.InfoProceso += GestionDespacho_InfoProceso;

                            // The remission date comes from the purchase order row.
                            gestionDespacho.FechaParaNuevaRemisionDespachoPedidoDirecto = ordenCompraRes.FechaSalidaRemisionDespacho;
                            List<int> itartsPedidosIds = new List<int>();
                            foreach (ItartOrdenCompraResult itOrdCompraRes in ordenCompraRes.ItartsOrdenCompraResults)
                            {
                                itOrdCompraRes.CargadosItartsPedidoVentaRelacionados = false;
                                await purchaseReceiptManagement.LoadItPedidoVentaResults(itOrdCompraRes);
                                foreach (ItartPedidoVentaResult it in itOrdCompraRes.ItartsPedidoVentaResults)
                                {
                                    // Sales-order items that already have an ItRemiDespachoID are
                                    // left out. For example, three linked items where one has a
                                    // value yield two ids.
                                    if (!it.ItRemiDespachoID.HasValue)
                                    {
                                        itartsPedidosIds.Add(it.id);
                                    }
                                }
                            }
                            // The remission is only requested when at least one id was collected.
                            if (itartsPedidosIds.Any())
                            {
                                await gestionDespacho.RemisionarPedidosDeDespachoDirectoPendientes(itartsPedidosIds);
                                nRegAfecta++;
                            }

                            // Cleared before completion, so if completion fails with a validation
                            // error the row stays unselected and shows the message.
                            ordenCompraRes.Sel = false;

                            // Completion to Completado runs even when no ids were collected and no
                            // remission was made.
                            await purchaseReceiptManagement.CompletarCompraDirectaEnProceso(ordenCompraRes, ERP.Constants.EstadoDocumento.Completado, notifyProgress);
                            ordenCompraRes.estadonom = "Completada";
                        }
                        catch (ValidationException ex)
                        {
                            // Records the message and continues with the next order; any other
                            // exception propagates and stops the loop.
                            ordenCompraRes.estadonom = ex.Message;
                            continue;
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }
            }


            return nRegAfecta;
        }

        /// <summary>
        /// Forwards the dispatch handler's progress text to this view model's subscribers.
        /// </summary>
        private void GestionDespacho_InfoProceso(string mensaje)
        {
            InfoProceso?.Invoke(mensaje);
        }




        // Se reinician los calculos para posible operación actualización de costo en  orden de compra, o compra
        public void RejectUpdatePurchaseCosts()
        {
            // Clears the selection on every order and every item, so no leftover selection reaches
            // UpdatePurchaseCostsCommand.
            foreach (var ordenCompraRes in OrdenCompraResults)
            {
                ordenCompraRes.Sel = false;
                foreach (var itartRes in ordenCompraRes.ItartsOrdenCompraResults)
                {
                    itartRes.Sel = false;
                }
            }
            // The view is notified with the intention that is ending before it is reset to None.
            EnabledCommandButtons?.Invoke(false, IntentionTypeOperation);
            IntentionTypeOperation = PurchaseOrderTypeOperation.None;
        }

        /// <summary>
        /// Enters cost-edit mode. It clears every order and item selection, then selects only the
        /// focused order so that UpdatePurchaseCostsCommand later acts on that order alone.
        /// </summary>
        public void StartEditingForUpdatePurchaseCosts()
        {
            IntentionTypeOperation = PurchaseOrderTypeOperation.Update;
            foreach (var ordenCompraRes in OrdenCompraResults)
            {
                ordenCompraRes.Sel = false;
                foreach (var itartRes in ordenCompraRes.ItartsOrdenCompraResults)
                {
                    itartRes.Sel = false;
                }
            }
            OrdenCompraCurrentResult.Sel = true;
            EnabledCommandButtons?.Invoke(true, IntentionTypeOperation);
        }

        // Realiza validaciones de los items seleccionados buscando que estén asociados antes de realizar el algoritmo de actualización de costos históricos de compra y pedido de venta
        public void ConfirmUpdatePurchaseCosts()
        {
            if (OrdenCompraCurrentResult.ItartsOrdenCompraResults.Any(t => t.Sel) == false)
            {
                throw new ValidationException("Debe seleccionar al menos una fila para actualizar el costo", null);
            }
            var itartsSeleccionados = OrdenCompraCurrentResult.ItartsOrdenCompraResults.Where(t => t.Sel).ToList();
            if (itartsSeleccionados.Any())
            {
                foreach (var item in itartsSeleccionados)
                {
                    if (OrdenCompraCurrentResult.ItartsOrdenCompraResults.Any(t => (t.articuloID == item.articuloID) && t.Sel == false))
                    {
                        throw new ValidationException("Debe seleccionar todos los items del articulo: " + item.articuloID + "-" + item.nomarticulo, null);
                    }
                }
            }
            // The order's Sel is left set, so UpdatePurchaseCostsCommand still picks up the
            // focused order.
            EnabledCommandButtons?.Invoke(false, IntentionTypeOperation);
            IntentionTypeOperation = PurchaseOrderTypeOperation.None;
        }

        /// <summary>
        /// Updates costs for each selected order in its own unit of work, passing the ids of the
        /// selected items. There is no catch here, so the first exception stops the loop and skips
        /// the process run.
        /// </summary>
        public async Task UpdatePurchaseCostsCommand()
        {
            foreach (var ordenRes in OrdenCompraResults)
            {
                if (ordenRes.Sel)
                {
                    // Stays null when no item is selected, and null is what the manager then
                    // receives.
                    List<int> itemsCompraIds = null;
                    var itartsOrdenCompraSeleccionados = ordenRes.ItartsOrdenCompraResults.Where(t => t.Sel).ToList();
                    if (itartsOrdenCompraSeleccionados.Any())
                    {
                        itemsCompraIds = itartsOrdenCompraSeleccionados.Select(t => t.id).ToList();
                    }

                    using (var UoWCompra = DelegateCreateUoW())
                    {
                        PurchaseOrderManagement.CreateDocSaveManager createDocSaveManager = (uowInput, docImput) => new DocSaveManager(uowInput, docImput);
                        Action<string> notifyProgress = (string message) =>
                        {
                            InfoProceso?.Invoke(message);
                        };

                        var purchaseOrderManagement = new ERP.Core.Purchase.PurchaseOrderManagement(PurchaseSubModule, TypeOperation, UoWCompra, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
                        await purchaseOrderManagement.UpdatePurcharseCosts(ordenRes.documentoID, createDocSaveManager, notifyProgress, itemsCompraIds);
                        // Overwrites the warnings of earlier orders handled in this loop.
                        WarningMessages = purchaseOrderManagement.WarningMessages;
                    }
                }
            }

            InfoProceso?.Invoke("Esperando procesos..");
            var processTaskManager = new ProcessTaskManager(DelegateCreateUoW, null);
            await processTaskManager.LoadTasksSchedulers(true);
        }




        // Se agrupan las compras u ordenes de compra dentro de un mismo comprobante de compras o orden de compra. Se realiza para las ordenes de compra y para las compras
        public async Task ComandoAgruparOrdenesCompra()
        {
            List<int> ordenesIds = OrdenCompraResults.Where(ordRes => ordRes.Sel).Select(ordRes => ordRes.documentoID).ToList();

            using (var UoWCompra = DelegateCreateUoW())
            {
                PurchaseOrderManagement.CreateDocSaveManager createDocSaveManager = (uowInput, docImput) => new DocSaveManager(uowInput, docImput);
                Action<string> notifyProgress = (string message) =>
                {
                    InfoProceso?.Invoke(message);
                };
                var purchaseOrderManagement = new ERP.Core.Purchase.PurchaseOrderManagement(PurchaseSubModule, TypeOperation, UoWCompra, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
                  await purchaseOrderManagement.GroupPurchaseOrders(ordenesIds, createDocSaveManager, notifyProgress);
            }

            InfoProceso?.Invoke("Esperando procesos..");
            var processTaskManager = new ProcessTaskManager(DelegateCreateUoW, null);
            await processTaskManager.LoadTasksSchedulers(true);
        }




        // Se convierte la orden de compra de modalidad de entrega de bodega a directa si el parametro es false. sino se convierte de modalidad de entrega de directa a bodega
        public async Task ConvertirOrdenCompraBodegaADirectaODirectoABodega(bool convertirEnBodega, string tipodocumentoAConvertir, string numerodocumentoAConvertir)
        {
            using (var UoWCompra = DelegateCreateUoW())
            {
                PurchaseOrderManagement.CreateDocSaveManager createDocSaveManager = (uowInput, docImput) => new DocSaveManager(uowInput, docImput);
                Action<string> notifyProgress = (string message) =>
                {
                    InfoProceso?.Invoke(message);
                };
                var purchaseOrderManagement = new ERP.Core.Purchase.PurchaseOrderManagement(PurchaseSubModule, TypeOperation, UoWCompra, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
                await purchaseOrderManagement.SwitchDeliveryMethodPurchaseOrder(convertirEnBodega, tipodocumentoAConvertir, numerodocumentoAConvertir, createDocSaveManager, notifyProgress);
               
            }

            // Pending processes run after the conversion's unit of work has been disposed.
            OnNotificaProgreso("Ejecutando procesos..");
            var processTaskManager = new ProcessTaskManager(DelegateCreateUoW, null);
            await processTaskManager.LoadTasksSchedulers(true);
        }



        /// <summary>
        /// Writes the dispatch sheet to rutaarchivo. For every item of the selected direct orders
        /// it gathers the linked sales-order item ids, parent items included. It then loads their
        /// general data through the main unit, drops Anulado ones, fills extra fields from document
        /// and item data, and exports only top-level items.
        /// </summary>
        public async Task ComandoExportExcelPlanillaPedidosDirectos(string rutaarchivo)
        {
            if (OrdenCompraResults.Any(t => t.Sel) == false)
            {
                throw new ValidationException("Debe seleccionar al menos una orden de compra para exportar los pedidos", null);
            }

            // Any selected row that is not direct delivery rejects the whole export before any
            // data is read.
            if (OrdenCompraResults.Any(t => t.Sel && t.DespachoDirecto == false))
            {
                throw new ValidationException("Sólo puede seleccionar ordenes de compra directas", null);
            }

            ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel> ExcelFileIntegrationItPedidoVentaPlanillaDespacho = new ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel>(rutaarchivo);

            var ordenesCompraResultsSeleccionados = OrdenCompraResults.Where(t => t.Sel).ToList();
            var itartPedidoIds = new List<int>();
            foreach (var ordCompraRes in ordenesCompraResultsSeleccionados)
            {
                foreach (var itCompraResult in ordCompraRes.ItartsOrdenCompraResults)
                {
                    var itartIdsItHijos = await GetSalesOrderItemsIdsRelatedToPurchaseOrderCommand(itCompraResult, true);
                    itartPedidoIds.AddRange(itartIdsItHijos);
                }
            }

            // Loads through the main unit of work, not through a per-order one.
            var itartPedidoVentaResultsFull = await UoW.DocumentoRepo.GetItartGeneralResults(itartPedidoIds);
            var itartPedidoVentaPlanillaDespachoExcels = new List<ItartPedidoVentaPlanillaDespachoExcel>();
            foreach (var itartGenResult in itartPedidoVentaResultsFull)
            {
                if (itartGenResult.estado == (int)ERP.Constants.EstadoDocumento.Anulado)
                {
                    continue;
                }

                var itPedVentaPlaDespacho = new ItartPedidoVentaPlanillaDespachoExcel()
                {
                    id = itartGenResult.id,
                    orden = itartGenResult.orden,
                    ordenpadre = itartGenResult.ordenpadre,
                    articuloID = itartGenResult.articuloID,
                    nomarticulo = itartGenResult.nomarticulo,
                    tipo = itartGenResult.TipoDocumento,
                    numero = itartGenResult.NumeroDocumento,                    
                    afiliado = itartGenResult.NomTerceroDoc,
                    nombreestado = itartGenResult.NomEstado,
                    despachodirecto = itartGenResult.despachodirecto.GetValueOrDefault(false) 
                };

                // Program comes from the document-level extra data and is only set when it is
                // non-empty.
                var docPedVentaDatosExtra = DatosExtraHelper.FindObject<PedidoVentaCyrivikDatosExtra>(itartGenResult.DatosExtraDoc);
                if (docPedVentaDatosExtra != null)
                {
                    if (!string.IsNullOrEmpty(docPedVentaDatosExtra.Programa))
                    {
                        itPedVentaPlaDespacho.programa = docPedVentaDatosExtra.Programa;
                    }
                }


                // The item-level fields, including the purchase order number, are only filled when
                // the item's DatosExtra is non-empty and FindObject returns an object.
                if (string.IsNullOrEmpty(itartGenResult.DatosExtra) == false)
                {
                    var docItPedVentaDatosExtra = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(itartGenResult.DatosExtra);
                    if (docItPedVentaDatosExtra != null)
                    {
                        itPedVentaPlaDespacho.numguia = docItPedVentaDatosExtra.NumeroGuia;
                        itPedVentaPlaDespacho.fechadespacho = docItPedVentaDatosExtra.FechaDespacho;
                        itPedVentaPlaDespacho.fechaentrega = docItPedVentaDatosExtra.FechaEntrega;

                        itPedVentaPlaDespacho.numeroexternoremisionfactura = docItPedVentaDatosExtra.NumExternoRemisionFactura;
                        itPedVentaPlaDespacho.numeroexternoremision = docItPedVentaDatosExtra.NumExternoRemision;
                        itPedVentaPlaDespacho.fechafactura = docItPedVentaDatosExtra.FechaFactura;

                        itPedVentaPlaDespacho.nombretransportador = docItPedVentaDatosExtra.NomTransportador;

                        itPedVentaPlaDespacho.documentopersonarecibe = docItPedVentaDatosExtra.DocumentoPersonaRecibe; 
                        itPedVentaPlaDespacho.nombrepersonarecibe = docItPedVentaDatosExtra.NombrePersonaRecibe; 

                        if (itartGenResult.ItPedRelaDocCediItOrdCompraID.HasValue)
                        {
                            // The purchase order is looked up among the loaded rows by item id.
                            // SingleOrDefault throws if two rows contain that item id.
                            var ordComp = OrdenCompraResults.Where(t => t.ItartsOrdenCompraResults.Any(t2 => t2.id == itartGenResult.ItPedRelaDocCediItOrdCompraID)).SingleOrDefault();

                            // The order number is formed by concatenating Tipo and Numero.
                            itPedVentaPlaDespacho.nroordencompra = ordComp.Tipo + ordComp.Numero;
                            itPedVentaPlaDespacho.fechaordencompra = ordComp.Fecha;
                        }
                    }
                }
                itartPedidoVentaPlanillaDespachoExcels.Add(itPedVentaPlaDespacho);
            }

            // Asigna fecha de entrega del item hijo al NroOrdenCompra del item padre
            foreach (var gpDocs in itartPedidoVentaPlanillaDespachoExcels.GroupBy(t => {
                    return new { t.tipo, t.numero }; 
            }))
            {
                // Children are the items of the same document whose ordenpadre equals the parent's
                // orden. The parent takes the purchase order number only when every child carries
                // the same one. For example, children with A and A give the parent A, while A and
                // B leave the parent unchanged.
                foreach (var itPed in gpDocs.Where(t => t.ordenpadre.HasValue == false))
                {
                    var itPedHijos = gpDocs.Where(t => t.ordenpadre == itPed.orden);
                    if (itPedHijos.Any() && itPedHijos.All(t => t.nroordencompra == itPedHijos.First().nroordencompra))
                    {
                        itPed.nroordencompra = itPedHijos.First().nroordencompra;
                    }
                }
            }

            // Only items without a parent are written, ordered by purchase order number; child
            // items only matter through the number copied up above.
            ExcelFileIntegrationItPedidoVentaPlanillaDespacho.Export(itartPedidoVentaPlanillaDespachoExcels.Where(t => t.ordenpadre.HasValue == false).OrderBy(t => t.nroordencompra).ToList());
        }


        // Crea una devolucion en compra auxiliar para facilitar la creación de de devolución en compra desde una orden de compra.
        public async Task GenerarDevolucionEnCompra(Func<documento, ERP.Core.DocCompra> LaunchFrmRecursivDoc)
        {
            // Same detaching as in the receipt commands, so stale document changes in the main
            // context are not saved with the return.
            var entriesChangeTracker = OC.ChangeTracker.Entries().Where(it => it.Entity is documento && it.State != EntityState.Unchanged).ToList(); 
            foreach (var et in entriesChangeTracker)
            {
                et.State = EntityState.Detached;
            }
            string devolCompraTipodocId = "DC02";
            var devoluCompraTipoDoc = OC.tipodoc.Where(td=> td.codigo == devolCompraTipodocId).SingleOrDefault() ;
            // The document type's consec is padded to ten digits with leading zeros; for example,
            // 42 becomes 0000000042.
            var devolCompraNroDoc = devoluCompraTipoDoc.consec.ToString().PadLeft(10, '0');

            var docDevolCompraAuxiliar = new documento()
            {
                tipodoc = devoluCompraTipoDoc,
                tipo = devolCompraTipodocId,
                numero = devolCompraNroDoc,
                fecha = System.DateTime.Now.Date            
            };
            var compra = LaunchFrmRecursivDoc(docDevolCompraAuxiliar);
            if (compra == null)
            {
                // Returns before the transaction, so nothing is written and ProcesandoOperacion is
                // left as it was.
                return;
            }
            // If saving throws, Commit is never reached and disposing the uncommitted transaction
            // rolls it back.
            using (var trans = UoW.DC.Database.BeginTransaction())
            {
                // Flattens the sales-order item ids linked to every item of the return through
                // itordcomprarelaitpedidos_itordcompraID.
                var itartsPedidosRelatedIds = compra.Documento.itarts.SelectMany(t => t.itordcomprarelaitpedidos_itordcompraID, (t, itPedidoRela) => itPedidoRela.itpedID).ToList();

                var configurationOperationChangeStatusDocument = new ConfigurationOperationChangeStatusDocument();
                configurationOperationChangeStatusDocument.NewStatusForItartsPedidoVentas.Add(new NewStatusForItart()
                {
                    NewStatus = EstadoDocumento.DevueltaParcial,
                    Observation = "Cambio de estado generado por devolución en compra",
                    ItartsIDToApplyNewStatus = itartsPedidosRelatedIds
                });

                // The order process targets Pendiente, carries the sales-order status change and
                // turns off the inventory existence check.
                var configuracionProcesoOrdenCompra = new ConfiguracionProcesoOrdenCompra
                {
                    NuevoEstadoc = (int)EstadoDocumento.Pendiente,
                    ConfigOperationChangeStatusDocument = configurationOperationChangeStatusDocument,
                    ValidarExistenciaInventario = false
                };
                var propsValidateOperations = new List<proceso>();
                var procesoChangeStatusPedidosVenta = ProcessTaskManager.CreateProcessBussines(configuracionProcesoOrdenCompra, OC.CurrentUser);
                propsValidateOperations.Add(procesoChangeStatusPedidosVenta);

                var manager = new DocSaveManager(UoW, compra.Documento);
                // The document is saved as new when its id is zero or less, with the automatic
                // numbering type and the process attached.
                await manager.SaveDocumentAsync(compra.Documento.id <= 0, TipoConsec: TipoConsecNuevoDoc.Automatico, ValidarExistLock: false, procesos: propsValidateOperations);

                trans.Commit();
            }
            // Pending processes run only after the commit, outside the transaction.
            OnNotificaProgreso("Ejecutando procesos pendientes..");
            var processTaskManager = new ProcessTaskManager(DelegateCreateUoW, null);
            await processTaskManager.LoadTasksSchedulers(true);

            ProcesandoOperacion = false;
        }
    }
}
