/*
 * Drives a screen that lists sales orders for loyalty-program redemption billing by status view
 * and moves the selected ones through prefacturing, sending, billing, disapproval, recosting and
 * item removal. The view model holds a UnitOfWorkEF plus a factory for fresh ones, builds a
 * BillingRedemptionLoyaltyProgramManager in Initialize, and hands filters, queries and state
 * changes to it. The form is driven back through delegate fields for progress, button state, view
 * switching and closing. Rows live in a BindingList whose Selecciona flags pick the orders each
 * command acts on. MustRefreshData blocks a second operation until the list is reloaded.
 */
using Fennetix.Common.MVVM;
using Fennetix.Common.MVVM.ViewModels;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Results.Document;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static ERP.Constants.BillingRedemptionsLoyalyProgram;
using ERP.Entities;
using Fennetix.Common.Core;

namespace Pritetra.WelneDor.FACTUREDPROG
{
    public class BillingRedemptionLoyaltyProgramManagerViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Context taken from the injected unit of work in the constructor; GetFideProgramaList
        /// queries through it.
        /// </summary>
        public ERPContext OC;
        UnitOfWorkEF UoW;
        // Delegado para crear un ERPContext distinto al del UoW.
        Func<UnitOfWorkEF> DelegateCreateUoW { get; set; }
        #region Delegates
        /// <summary>
        /// Callers may pass only the flag and get the default caption and description texts.
        /// </summary>
        public delegate void ShowOperationProgressDeleg(
            bool show,
            string caption = "Por favor espere",
            string description = "Realizando operación");
        /// <summary>
        /// ShowOperationProgress, HideSelectionColumn and EnabledCommandButtons are invoked with a
        /// null check, but HideOperationProgress, CloseForm, ChangeViewCommand,
        /// LoadDocumentCompleted and LoadDocumentItemsCompleted are called directly, so the form
        /// must assign them before any command or load runs.
        /// </summary>
        public ShowOperationProgressDeleg ShowOperationProgress;
        public Action HideOperationProgress;
        public Action CloseForm;
        public delegate void EnabledCommandButtonsForCurrentOperation(bool isInEditMode, BillRedemtionsLoyaltyTypeOperation BillTypeOperation);
        public EnabledCommandButtonsForCurrentOperation EnabledCommandButtons;
        public Action<BillingRedemptionLoyaltyProgramStatusView> ChangeViewCommand;
        public Action LoadDocumentCompleted;
        public Action LoadDocumentItemsCompleted;
        #endregion
        #region Variables

        private BillingRedemptionLoyaltyProgramStatusView _currentBillingView;
        public BillingRedemptionLoyaltyProgramStatusView CurrentBillingView { get => _currentBillingView; set => _currentBillingView = value; }
        public bool IsEditing { get; set; }
        
        /// <summary>
        /// Set true as soon as a state-changing command starts and cleared only when
        /// LoadAllDocumentResults finishes without error; while true, VerifyMustRefreshData stops
        /// every command with a message.
        /// </summary>
        public bool MustRefreshData { get; set; }
        /// <summary>
        /// Replaced by the manager's warnings after each order in DeletePreInvoiceItemsCommand, so
        /// after several orders it holds those of the last one processed.
        /// </summary>
        public StringBuilder WarningMessages;
        public BillingRedemptionLoyaltyProgramManager BillingRedemptionLoyaltyProgramManager { get; set; }
        /// <summary>
        /// Read once by Initialize and by DeletePreInvoiceItemsCommand when they build a manager;
        /// changing it later does not affect the existing manager.
        /// </summary>
        public BillRedemtionsLoyaltyTypeOperation TypeOperation { get; set; }
        /// <summary>
        /// DeletionPreInvoiceItems while the item-deletion edit mode is active, NONE after it is
        /// confirmed or undone.
        /// </summary>
        public BillRedemtionsLoyaltyTypeOperation IntentionTypeOperation { get; set; }
        /// <summary>
        /// Order whose items the deletion edit mode works on;
        /// StartEditingForDeletionOfPreInvoiceItems and ConfirmDeletionOfPreInvoiceItems
        /// dereference it, so it must be set before they run.
        /// </summary>
        public PedidoVentaResult? PedidoVentaCurrentResult { get; set; }
        /// <summary>
        /// Maps the current view to the document state passed to BillPreInvoices and
        /// RecostSalesOrderAndRecalculatePrices; any view without a case gives
        /// EstadoDocumento.NONE.
        /// </summary>
        public EstadoDocumento CurrentViewFactuProgDocumentState()
        {
            switch (CurrentBillingView)
            {
                case BillingRedemptionLoyaltyProgramStatusView.PREFACTURADO:
                    return EstadoDocumento.PEDIDO_ENPREFACTURADO;
                case BillingRedemptionLoyaltyProgramStatusView.PREFACT_ENVIADO:
                    return EstadoDocumento.PEDIDO_PREFACTURAENVIADA;
                case BillingRedemptionLoyaltyProgramStatusView.FACTURACION:
                    return EstadoDocumento.PEDIDO_ENFACTURACION;
                case BillingRedemptionLoyaltyProgramStatusView.DESAPROBADO:
                    return EstadoDocumento.PEDIDO_DESAPROBADO;
                case BillingRedemptionLoyaltyProgramStatusView.FACTURADO:
                    return EstadoDocumento.PEDIDO_FACTURADO;
                default:
                    return EstadoDocumento.NONE;
            }
        }
        /// <summary>
        /// The filter properties store nothing here and pass straight through to the manager, so
        /// touching them before Initialize throws NullReferenceException.
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde
        {
            set => BillingRedemptionLoyaltyProgramManager.FiltroFechaEstadoDesde = value;
            get => BillingRedemptionLoyaltyProgramManager.FiltroFechaEstadoDesde;
        }
        public DateTime? FiltroFechaEstadoHasta
        {
            set => BillingRedemptionLoyaltyProgramManager.FiltroFechaEstadoHasta = value;
            get => BillingRedemptionLoyaltyProgramManager.FiltroFechaEstadoHasta;
        }
        public List<int>? FiltroFidePrograma
        {
            set => BillingRedemptionLoyaltyProgramManager.FiltroFidePrograma = value;
            get => BillingRedemptionLoyaltyProgramManager.FiltroFidePrograma;
        }
        public Action<bool> HideSelectionColumn;
        #endregion
        #region Queries
        /// <summary>
        /// Runs the query again on every read and returns only programs whose facturapuntos flag is
        /// false.
        /// </summary>
        public List<fideprograma> GetFideProgramaList => OC.fideprograma.Where(f => !f.facturapuntos).ToList();
        #endregion
        public BindingList<PedidoVentaResult> PedidosPreFacturaResults { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// OC shares the context of the given unit of work, while DelegateCreateUoW is kept for
        /// operations that need their own context.
        /// </summary>
        public BillingRedemptionLoyaltyProgramManagerViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
        }
        #endregion

        /// <summary>
        /// TypeOperation must be set before this call because the manager captures it here; the
        /// result list is also replaced, dropping any previous rows.
        /// </summary>
        public void Initialize()
        {
            this.BillingRedemptionLoyaltyProgramManager = new BillingRedemptionLoyaltyProgramManager(this.TypeOperation, UoW, DelegateCreateUoW);
            PedidosPreFacturaResults = new BindingList<PedidoVentaResult>();

        }
        /// <summary>
        /// CurrentBillingView is set first because LoadAllDocumentResults passes it to
        /// GetDocumentsResults; with loadData false only the view switches and the old rows stay.
        /// </summary>
        public async Task ChangeViewAndLoadData(BillingRedemptionLoyaltyProgramStatusView programRedemptionLoyaltyProgramManager, bool loadData = true)
        {
            CurrentBillingView = programRedemptionLoyaltyProgramManager;
            ChangeViewCommand(programRedemptionLoyaltyProgramManager);
            if (loadData)
            {
                await LoadAllDocumentResults();
            }
        }
        public async Task LoadAllDocumentResults()
        {
            IsLoading = true;
            // Cleared before the try, so stale rows disappear even when the fetch fails.
            this.PedidosPreFacturaResults.Clear();
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Cargando datos");
                HideSelectionColumn?.Invoke(true);
                var remisionesDespachoResults = await BillingRedemptionLoyaltyProgramManager.GetDocumentsResults(CurrentBillingView);
                // Rows are added one at a time into the existing BindingList rather than replacing
                // it, so any grid bound to it sees each addition.
                foreach (var result in remisionesDespachoResults)
                {
                    this.PedidosPreFacturaResults.Add(result);
                }
                // Only this success path re-enables commands blocked by VerifyMustRefreshData.
                MustRefreshData = false;
                IsLoading = false;
                LoadDocumentCompleted();
            }
            catch (Exception ex)
            {
                // A load failure shows the error and closes the form instead of leaving a partial
                // list.
                Messaging.ShowMsgException(ex, "Error cargando datos");
                HideOperationProgress();
                CloseForm();
            }
            finally
            {
                HideOperationProgress();
            }
        }
        /// <summary>
        /// IsLoading is cleared only if this call was the one that set it, so a load already in
        /// progress keeps the flag on until its own end.
        /// </summary>
        public async Task LoadDocumentItems(List<PedidoVentaResult> remisionesDespachoResults)
        {
            var ownerIsLoading = false;
            if (!IsLoading)
            {
                IsLoading = true;
                ownerIsLoading = true;
            }
            await BillingRedemptionLoyaltyProgramManager.GetItartPedidoVentaResults(remisionesDespachoResults);
            if (ownerIsLoading)
            {
                IsLoading = false;
            }
            LoadDocumentItemsCompleted();

        }
        /// <summary>
        /// Returns true after telling the user to reload, and every command returns at once on
        /// true.
        /// </summary>
        private bool VerifyMustRefreshData()
        {
            if (MustRefreshData)
            {
                Messaging.ShowMsgBox(
                          "No se puede realizar la operación. Debe consultar nuevamente los datos",
                          "Recargar la información");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shared path for the status-change commands: guard, snapshot the selected rows, run the
        /// chosen manager operation, run scheduled tasks, report the count, then keep only the rows
        /// that were selected.
        /// </summary>
        private async Task ExecuteOperationCommand(BillRedemtionsLoyaltyTypeOperation newOperation, string messsageOperation)
        {
            if (VerifyMustRefreshData())
            {
                return;
            }
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", messsageOperation);
                HideSelectionColumn?.Invoke(false);
                IsLoading = true;
                // The selection is copied to a list before the await, so later checkbox changes do
                // not alter what the operation receives.
                var selectedRemisionDespachoResults = PedidosPreFacturaResults.Where(t => t.Selecciona).ToList();
                // Set before the manager call, so even a failure part way through forces a reload
                // before the next operation.
                MustRefreshData = true;
                switch (newOperation)
                {
                    case BillRedemtionsLoyaltyTypeOperation.PreBillRedemptions:
                        await BillingRedemptionLoyaltyProgramManager.PreBillRedemptions(selectedRemisionDespachoResults);
                        break;
                    case BillRedemtionsLoyaltyTypeOperation.CheckPreInvoicesAsSent:
                        await BillingRedemptionLoyaltyProgramManager.CheckPreInvoicesAsSent(selectedRemisionDespachoResults);
                        break;
                    case BillRedemtionsLoyaltyTypeOperation.BillPreInvoices:
                        await BillingRedemptionLoyaltyProgramManager.BillPreInvoices(selectedRemisionDespachoResults, CurrentViewFactuProgDocumentState());
                        break;
                    case BillRedemtionsLoyaltyTypeOperation.DisapprovePreInvoices:
                        await BillingRedemptionLoyaltyProgramManager.DisapprovePreInvoices(selectedRemisionDespachoResults);
                        break;
                    case BillRedemtionsLoyaltyTypeOperation.MovePreInvoicesDissaprovedToPreInvoices:
                        await BillingRedemptionLoyaltyProgramManager.MovePreInvoicesDissaprovedToPreInvoices(selectedRemisionDespachoResults);
                        break;
                    // Any other operation value does nothing here but still runs the task step and
                    // the report below.
                    default:
                        break;
                }
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Ejecutando procesos");
                // Scheduled tasks load with units of work from the factory instead of the shared
                // one.
                ProcessTaskManager processTaskManager = new ProcessTaskManager(DelegateCreateUoW);
                await processTaskManager.LoadTasksSchedulers();
                Messaging.ShowMsgBox(
                       $"Proceso finalizado, elementos prefacturados: {BillingRedemptionLoyaltyProgramManager.ProcessedDocsCount}",
                       $"Operación completada");
                // Reset after display so the next operation's message counts from zero.
                BillingRedemptionLoyaltyProgramManager.ProcessedDocsCount = 0;
                // ToList takes a snapshot first because removing from the BindingList while
                // enumerating it throws InvalidOperationException; the grid is left with the rows
                // the operation received.
                foreach (var t in PedidosPreFacturaResults.Where(t => !t.Selecciona).ToList())
                    PedidosPreFacturaResults.Remove(t);
            }
            catch (Exception ex)
            {
                // Any failure in the operation or task step shows the error and closes the form.
                Messaging.ShowMsgException(ex, "Error generando cambio de estado para el documento");
                HideOperationProgress();
                this.CloseForm();
            }
            finally
            {
                HideOperationProgress();
                IsLoading = false;
            }
        }
        /// <summary>
        /// Each command method here only chooses the operation and progress text for
        /// ExecuteOperationCommand.
        /// </summary>
        public async Task PreBillRedemptionsCommand()
        {
            await ExecuteOperationCommand(BillRedemtionsLoyaltyTypeOperation.PreBillRedemptions, "Generando prefacturas");
        }
        public async Task DisapprovePreInvoicesCommand()
        {
            await ExecuteOperationCommand(BillRedemtionsLoyaltyTypeOperation.DisapprovePreInvoices, "Desaprobando prefacturas");
        }
        public async Task CheckPreInvoicesAsSentCommand()
        {
            await ExecuteOperationCommand(BillRedemtionsLoyaltyTypeOperation.CheckPreInvoicesAsSent, "Marcando como prefacturas enviadas");
        }
        public async Task MovePreInvoicesDissaprovedToPreInvoicesCommand()
        {
            await ExecuteOperationCommand(BillRedemtionsLoyaltyTypeOperation.MovePreInvoicesDissaprovedToPreInvoices, "Moviendo a prefacturado");
        }
        public async Task BillPreInvoicesCommand()
        {
            await ExecuteOperationCommand(BillRedemtionsLoyaltyTypeOperation.BillPreInvoices, "Generando facturas");
        }
        /// <summary>
        /// Follows the same guard, progress and MustRefreshData rules as ExecuteOperationCommand,
        /// but calls the recost directly and skips the task step and count report.
        /// </summary>
        public async Task RecostSalesOrderAndRecalculatePricesCommand()
        {
            if (VerifyMustRefreshData())
            {
                return;
            }
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Costeando artículos");
                HideSelectionColumn?.Invoke(false);
                IsLoading = true;
                MustRefreshData = true;
                var pedidosPreFacturaSeleccionados = PedidosPreFacturaResults.Where(t => t.Selecciona).ToList();
                await BillingRedemptionLoyaltyProgramManager.RecostSalesOrderAndRecalculatePrices(
                    pedidosPreFacturaSeleccionados, 
                    CurrentViewFactuProgDocumentState());
                // The success message appears only when the manager collected no validation
                // errors; otherwise this method shows nothing about them.
                if (!BillingRedemptionLoyaltyProgramManager.ErrorValidations.Any())
                {
                    Messaging.ShowMsgBox(
                        $"Operación completada correctamente",
                        $"Recosteo y recalculo precios");
                }
                foreach (var t in PedidosPreFacturaResults.Where(t => !t.Selecciona).ToList())
                    PedidosPreFacturaResults.Remove(t);
            }
            catch (Exception ex)
            {
                Messaging.ShowMsgException(ex, "Error costeando artículos");
                HideOperationProgress();
                this.CloseForm();
            }
            finally
            {
                HideOperationProgress();
                IsLoading = false;
            }
        }
        /// <summary>
        /// Builds the Excel integration for the given path; with exportar true it writes the
        /// selected orders' items to the file, and with false it only returns the integration and
        /// the list.
        /// </summary>
        public async Task<Tuple<ExcelFileIntegration<ItartPedidoPrefacturaExcel>,
                List<itart>>> ComandoExportImportExcelPlanilla(bool exportar, string rutaarchivo)
        {
            List<ItartPedidoPrefacturaExcel> itartsDespacho;
            var ExcelFileIntegrationItPedidoPrefacturaFidePrograma = new ExcelFileIntegration<ItartPedidoPrefacturaExcel>(rutaarchivo);
            List<itart> itartImportados = new List<itart>();
            if (exportar)
            {
                var pedidosPreFacturaResultsSinItems = new List<PedidoVentaResult>();
                // Items are loaded only for selected orders whose item list is still empty, so
                // already loaded items are not fetched again.
                foreach (var pedidoRes in PedidosPreFacturaResults.Where(t => t.Selecciona).ToList())
                {
                    if (!pedidoRes.ItartPedidoVentaResults.Any())
                    {
                        pedidosPreFacturaResultsSinItems.Add(pedidoRes);
                    }
                }
                if (pedidosPreFacturaResultsSinItems.Any())
                {
                    await ComandoCargarItemsPedido(pedidosPreFacturaResultsSinItems);
                }
                // One row per top-level item of each selected order: items with an OrdenPadre
                // value are children of another line and are left out.
                itartsDespacho = (from pedRes in PedidosPreFacturaResults
                                  from itRes in pedRes.ItartPedidoVentaResults
                                  where pedRes!.Selecciona && !itRes.OrdenPadre.HasValue
                                  select new ItartPedidoPrefacturaExcel
                                  {
                                      pedido = itRes.PedidoVentaResult!.numero,
                                      numeroexterno = itRes.NumExterno,
                                      documentId = pedRes.documentID,
                                      orden = itRes.orden,
                                      idarticulo = itRes.articuloID,
                                      articulo = itRes.nomarticulo,
                                      estado = pedRes.estadodoc,
                                      vrventatotal = itRes.vrtotal,
                                      vrcostototal = itRes.vrcostototal,
                                      vrunitario = itRes.vrunit,
                                      diasestado = itRes.DiasEstadoActual,
                                      porpagoenpuntos = itRes.ItartPedidoValemasExtraResult.PorcPagoPuntos,
                                      porpagoendinero = itRes.ItartPedidoValemasExtraResult.PorcPagoDinero,
                                      ventaendinero = itRes.ItartPedidoValemasExtraResult.ValorVentaEnDinero,
                                      vringresopuntos = itRes.ItartPedidoValemasExtraResult.VrIngresoPuntosMoneda,
                                      cantidad = itRes.cantidadpres,
                                      idlistprecio = itRes.listprecioID,
                                      listadeprecio = itRes.nomlistprecio
                                  }).ToList();
                // The export runs on a thread-pool thread so the caller's thread is not held while
                // the file is written.
                await Task.Run(() =>
                {
                    ExcelFileIntegrationItPedidoPrefacturaFidePrograma.Export(itartsDespacho);
                });
            }

            return new Tuple<ExcelFileIntegration<ItartPedidoPrefacturaExcel>, List<itart>>(
                ExcelFileIntegrationItPedidoPrefacturaFidePrograma, itartImportados);
        }
        /// <summary>
        /// Toggles the whole list: if no row is selected all become selected, otherwise all are
        /// cleared, e.g. three rows with one checked end with none checked.
        /// </summary>
        public void MarcarTodosRemisiones()
        {
            bool todosSeleccionados = this.PedidosPreFacturaResults.All(it => it.Selecciona == false);
            foreach (var Result in this.PedidosPreFacturaResults)
                Result.Selecciona = todosSeleccionados;
        }

        /// <summary>
        /// Unlike LoadDocumentItems, this sets and clears IsLoading regardless of its earlier value
        /// and does not raise LoadDocumentItemsCompleted.
        /// </summary>
        public async Task ComandoCargarItemsPedido(List<PedidoVentaResult> pedidoResults)
        {
            IsLoading = true;
            await BillingRedemptionLoyaltyProgramManager.GetItartPedidoVentaResults(pedidoResults);
            IsLoading = false;
        }
        /// <summary>
        /// Cancels the deletion edit mode by clearing every order and item check.
        /// </summary>
        public void UndoDeletionOfPreInvoiceItems()
        {
            foreach (var pedidoRes in PedidosPreFacturaResults)
            {
                pedidoRes.Selecciona = false;
                foreach (var itRes in pedidoRes.ItartPedidoVentaResults)
                {
                    itRes.sel = false;
                }
            }
            // The callback runs before the reset so it receives the operation being left rather
            // than NONE.
            EnabledCommandButtons?.Invoke(false, IntentionTypeOperation);
            this.IntentionTypeOperation = BillRedemtionsLoyaltyTypeOperation.NONE;

        }
        /// <summary>
        /// Enters deletion edit mode with only the current order selected and no item checked, so
        /// deletion later applies to that order alone.
        /// </summary>
        public void StartEditingForDeletionOfPreInvoiceItems()
        {
            IntentionTypeOperation = BillRedemtionsLoyaltyTypeOperation.DeletionPreInvoiceItems;
            foreach (var pedidoRes in PedidosPreFacturaResults)
            {
                pedidoRes.Selecciona = false;
                foreach (var itRes in pedidoRes.ItartPedidoVentaResults)
                {
                    itRes.sel = false;
                }
            }
            PedidoVentaCurrentResult.Selecciona = true;
            EnabledCommandButtons?.Invoke(true, IntentionTypeOperation);

        }
        /// <summary>
        /// Validates the item checks of the current order, throwing ValidationException when none
        /// is checked or when a checked item has an unchecked child, e.g. item with orden 3 checked
        /// while a line with OrdenPadre 3 is not.
        /// </summary>
        public void ConfirmDeletionOfPreInvoiceItems()
        {
            var selecteditmes = PedidoVentaCurrentResult.ItartPedidoVentaResults.Where(t=>t.sel).ToList();

            if (!selecteditmes.Any())
                throw new ValidationException("Debe seleccionar al menos una fila para realizar la acción");
            foreach (var item in selecteditmes)
            {
                if(PedidoVentaCurrentResult.ItartPedidoVentaResults.Any(t=>t.OrdenPadre==item.orden && !t.sel))
                    throw new ValidationException("Debe seleccionar todos los items del articulo: "+item.articuloID+"-"+item.nomarticulo);
            }
            // Reached only when validation passes; a thrown exception leaves edit mode and
            // intention unchanged.
            EnabledCommandButtons?.Invoke(false, IntentionTypeOperation);
            this.IntentionTypeOperation = BillRedemtionsLoyaltyTypeOperation.NONE;
        }
        /// <summary>
        /// Removes the checked items from each selected order, one order at a time, each with its
        /// own unit of work and manager.
        /// </summary>
        public async Task DeletePreInvoiceItemsCommand()
        {
            if (VerifyMustRefreshData())
            {
                return;
            }
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Ejecutando operacion");
                HideSelectionColumn?.Invoke(false);
                IsLoading = true;
                MustRefreshData = true;
                // Unselected orders are dropped from the list first, so the loop below and the
                // grid keep only the orders being changed.
                foreach (var t in PedidosPreFacturaResults.Where(t => !t.Selecciona).ToList())
                    PedidosPreFacturaResults.Remove(t);
                foreach (var pedidoRes in PedidosPreFacturaResults)
                {
                    if (pedidoRes.Selecciona)
                    {
                        // Stays null when the order has no checked item; the manager receives null
                        // rather than an empty list.
                        List<int>? itArtIdsOrders = null;
                        List<ItartPedidoVentaResult> seleccionados = pedidoRes.ItartPedidoVentaResults.Where(t => t.sel).ToList();
                        if (seleccionados.Any())
                        {
                            itArtIdsOrders = seleccionados
                                .Select(t => t.id).ToList();
                        }
                        // A new unit of work per order is disposed at the end of each iteration,
                        // so each order's changes use a context separate from the shared one.
                        using (var UoWPrefactura = DelegateCreateUoW())
                        {

                            // The manager builds its save managers through this factory, on the
                            // unit of work and document it passes in.
                            BillingRedemptionLoyaltyProgramManager.CreateDocSaveManager createDocSaveManager = (UnitOfWorkEF uowInput, documento docImput) => new DocSaveManager(uowInput, docImput);
                            // Lets the manager report progress text through the form's overlay
                            // while it works.
                            Action<string> showMessageProcess = (message) => { ShowOperationProgress?.Invoke(true, "Por favor espere", message); };
                            BillingRedemptionLoyaltyProgramManager billingRedemptionLoyaltyProgram = new BillingRedemptionLoyaltyProgramManager(TypeOperation, UoWPrefactura, DelegateCreateUoW);
                            await billingRedemptionLoyaltyProgram.DeletePreInvoiceItems(pedidoRes.documentID, createDocSaveManager, showMessageProcess, itArtIdsOrders);
                            this.WarningMessages = billingRedemptionLoyaltyProgram.WarningMessages;
                        }
                    }
                }
                // Shown after all selected orders finish; a failure on any order jumps to the
                // catch and closes the form.
                Messaging.ShowMsgBox(
                      "Operación completada",
                      "Retirar items");
            }
            catch (Exception ex)
            {
                Messaging.ShowMsgException(ex, "Error ejecutando procesos");
                HideOperationProgress();
                this.CloseForm();
            }
            finally
            {
                HideOperationProgress();
                IsLoading = false;
            }

        }
    }
}
