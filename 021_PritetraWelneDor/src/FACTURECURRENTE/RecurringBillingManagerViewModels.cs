/*
 * Two view models drive the recurring-billing screens, turning user commands into calls on
 * RecurringBillingManager, RecurringBillingSchedulerManager and ProcessTaskManager.
 * RecurringBillingManagerViewModel loads the documents for the current status view into a bound
 * list and runs bulk state changes on the selected rows. RecurringBillingSchedulerManagerViewModel
 * loads schedule configurations and schedules, generates invoices and changes schedule states.
 * Both talk to the view only through delegate fields such as progress, completion and close
 * callbacks. The view must assign those delegates and then call Initialize before any command
 * runs.
 */
using ERP.Constants;
using ERP.Constants.RecurringBilling;
using ERP.Core.Services;
using ERP.DAL.Repositories;
using ERP.DAL.RepositoryCriteria;
using ERP.Entities.Results.RecurringBilling;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.FACTURECURRENTE
{
    /// <summary>
    /// View model for the recurring-billing document list, whose rows carry a Selecciona flag that
    /// every bulk command reads.
    /// </summary>
    public class RecurringBillingManagerViewModel : Fennetix.Common.MVVM.ViewModelBase
    {
        /// <summary>
        /// Exposes the DC context of the unit of work passed to the constructor.
        /// </summary>
        public ERP.DAL.Core.ERPContext OC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Factory for new units of work. It is passed to the managers and to each
        /// ProcessTaskManager created after an operation.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        public Action<RecurrBillingManagerStatusView> ChangeViewCommand;
        public Action LoadDocumentCompleted;
        public Action LoadDocumentItemsCompleted;
        /// <summary>
        /// Captured by RecurringBillingManager when Initialize runs, so it must be assigned before
        /// Initialize for the manager to receive it.
        /// </summary>
        public RecurringBillingManager.ShowOperationProgressDeleg ShowOperationProgress;
        public Action HideOperationProgress;
        public Action CloseForm;
        public Action<bool> HideSelectionColumn;

        public RecurrBillingManagerStatusView CurrentRecurrBillStatusView { get; set; }
        /// <summary>
        /// Set to true by ExecuteOperationCommand before it changes states, and reset only by a
        /// successful LoadAllDocumentResults. While true, further operations are refused.
        /// </summary>
        public bool MustRefreshData { get; set; }
        public RecurringBillingManager RecurringBillingManager { get; set; }
        /// <summary>
        /// Reads and writes go straight to RecurringBillingManager, so this property needs
        /// Initialize to have run first.
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde
        {
            get => this.RecurringBillingManager.FiltroFechaEstadoDesde;
            set => this.RecurringBillingManager.FiltroFechaEstadoDesde = value;
        }

        public DateTime? FiltroFechaEstadoHasta
        {
            get => this.RecurringBillingManager.FiltroFechaEstadoHasta;
            set => this.RecurringBillingManager.FiltroFechaEstadoHasta = value;
        }

        public RecurringBillingManagerViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
        }

        /// <summary>
        /// Creates the manager and the results list. Both are null until this runs, so loading or
        /// filtering before it fails.
        /// </summary>
        public void Initialize()
        {
            this.RecurringBillingManager = new RecurringBillingManager(UoW, DelegateCreateUoW, ShowOperationProgress);
            
            FacturasResults = new BindingList<ERP.Entities.Results.Document.PedidoVentaResult>();
        }

        /// <summary>
        /// Stores the view before invoking ChangeViewCommand, so the handlers and the following
        /// load both see the new status. Pass loadData false to switch the view without querying.
        /// </summary>
        public async Task ChangeViewAndLoadData(RecurrBillingManagerStatusView recurrBillingManagerStatusView, bool loadData = true)
        {
            CurrentRecurrBillStatusView = recurrBillingManagerStatusView;
            ChangeViewCommand.Invoke(recurrBillingManagerStatusView);

            if (loadData)
                await LoadAllDocumentResults();
        }

        public BindingList<ERP.Entities.Results.Document.PedidoVentaResult> FacturasResults { get; set; }

        /// <summary>
        /// Clears the list before the query, so a failure leaves it empty. IsLoading and
        /// MustRefreshData are reset only on the success path, while the finally block always hides
        /// the progress display.
        /// </summary>
        public async Task LoadAllDocumentResults()
        {
            base.IsLoading = true;
            FacturasResults.Clear();

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Cargando datos");

                HideSelectionColumn?.Invoke(true);
                // The manager chooses which documents to return from CurrentRecurrBillStatusView,
                // which ChangeViewAndLoadData sets.
                var result = await RecurringBillingManager.GetDocumentsResults(CurrentRecurrBillStatusView);
                // Rows are added one at a time to the existing BindingList, so controls bound to
                // that instance see each addition.
                foreach (var item in result)
                    this.FacturasResults.Add(item);

                MustRefreshData = false;
                base.IsLoading = false;

                LoadDocumentCompleted.Invoke();
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error cargando datos");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
            }
        }

        /// <summary>
        /// Maps the current view to the document state it lists. Programadas and Desaprobadas both
        /// map to Almacenado, and any other view yields the enum's zero value.
        /// </summary>
        public EstadoDocumento CurrentViewFactuProgDocumentState()
        {
            switch (CurrentRecurrBillStatusView)
            {
                case RecurrBillingManagerStatusView.Programadas:
                    return EstadoDocumento.Almacenado;
                case RecurrBillingManagerStatusView.Desaprobadas:
                    return EstadoDocumento.Almacenado;
                case RecurrBillingManagerStatusView.Creadas:
                    return EstadoDocumento.Cartera; 
                case RecurrBillingManagerStatusView.Enviadas:
                    return EstadoDocumento.ContabilizadoPorApp;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Takes ownership of IsLoading only if nothing else has set it. The export method calls
        /// this while it is already loading, and the flag check stops this method from clearing the
        /// caller's flag.
        /// </summary>
        public async Task LoadDocumentItems(List<ERP.Entities.Results.Document.PedidoVentaResult> facturasResults)
        {
            var isLoading = false;

            if (!base.IsLoading)
            {
                base.IsLoading = true;
                isLoading = true;
            }

            // The manager fills the item collections of the given documents. The view is then told
            // through LoadDocumentItemsCompleted.
            await RecurringBillingManager.GetItDocumentResults(facturasResults);

            if (isLoading)
                base.IsLoading = false;

            LoadDocumentItemsCompleted.Invoke();
        }

        /// <summary>
        /// Bills the selected rows and then clears the whole list. ProcessedDocsCount is shown
        /// without being reset here, unlike ExecuteOperationCommand.
        /// </summary>
        public async Task BillPreInvoiceCommand()
        {
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Generando facturas");
                HideSelectionColumn.Invoke(false);
                base.IsLoading = true;

                await RecurringBillingManager.BillPreInvoices(FacturasResults.Where(a => a.Selecciona).ToList());

                FacturasResults.Clear();

                ShowOperationProgress?.Invoke(true, "Por favor espere", "Ejecutando procesos");
                // After billing, a ProcessTaskManager built from a fresh-unit-of-work factory
                // loads the task schedulers (argument true) so follow-up processes run before the
                // summary message.
                var newTaskManager = new ProcessTaskManager(DelegateCreateUoW);
                await newTaskManager.LoadTasksSchedulers(true);
                base.Messaging.ShowMsgBox($"Proceso finalizado, elementos facturados: {RecurringBillingManager.ProcessedDocsCount}", "Operación completada");
                LoadDocumentCompleted.Invoke();
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error generando facturas");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
                base.IsLoading = false;
            }
        }


        /// <summary>
        /// Exports the item lines of the selected documents to the Excel file at rutaarchivo when
        /// exportar is true. When exportar is false, it only builds the integration object for that
        /// path.
        /// </summary>
        public async Task<Tuple<ExcelFileIntegration<ItartPedidoPrefacturaExcel>, List<ERP.Entities.itart>>> ComandoExportImportExcelPlanilla(bool exportar, string rutaarchivo)
        {
            var ExcelFileIntegrationItPedidoVentaPlanillaDespacho = new ExcelFileIntegration<ItartPedidoPrefacturaExcel>(rutaarchivo);

            var itartImportados = new List<ERP.Entities.itart>();
            if (exportar)
            {
                var pedidosVentaResult = new List<ERP.Entities.Results.Document.PedidoVentaResult>();
                // Collects only the selected documents whose item lists are still empty, so that
                // items are loaded just for those rows.
                foreach (var item in FacturasResults.Where(t => t.Selecciona).ToList())
                {
                    if (!item.ItartPedidoVentaResults.Any())
                    {
                        pedidosVentaResult.Add(item);
                    }
                }

                if (pedidosVentaResult.Any())
                {
                    await LoadDocumentItems(pedidosVentaResult);
                }

                // Flattens each selected document into its item lines and keeps only lines with no
                // OrdenPadre. For example, a selected order with three lines, one of them child of
                // another, exports two rows.
                var itartsDespacho = FacturasResults
                        .SelectMany(pedRes => pedRes.ItartPedidoVentaResults, (pedRes, itRes) =>
                            new { pedRes, itRes })
                        .Where(a => a.pedRes.Selecciona && a.itRes.OrdenPadre == null)  // Select if a.pedRes.Selecciona & ordenpadre = null
                        .Select(a => new ItartPedidoPrefacturaExcel
                        {
                            articulo = a.itRes.articuloID,
                            orden = a.itRes.orden,
                            cantidad = a.itRes.cantidadpres,
                            vrventatotal = a.itRes.vrtotal,
                            documentId = a.itRes.documentID,
                            estado = (int)a.itRes.Estado,
                            idarticulo = a.itRes.nomarticulo,
                            pedido = a.pedRes.tipo + a.pedRes.numero,
                            vrunitario = a.itRes.vrunit
                        })
                        .ToList();

                // The export runs on a thread-pool thread, and the await resumes here once the
                // file is written.
                await Task.Run(() => ExcelFileIntegrationItPedidoVentaPlanillaDespacho.Export(itartsDespacho));

            }

            // Returns the integration object together with the itart list declared at the top of
            // the method.
            return new Tuple<ExcelFileIntegration<ItartPedidoPrefacturaExcel>, List<ERP.Entities.itart>>(ExcelFileIntegrationItPedidoVentaPlanillaDespacho, itartImportados);
        }

        /// <summary>
        /// Toggles the selection of every row. If no row is selected, all become selected. If any
        /// row is selected, all are cleared. With three rows and one selected, All returns false
        /// and every row is set to false. With an empty list, nothing changes.
        /// </summary>
        public void MarcarTodosRemisiones()
        {
            var todos = FacturasResults.All(it => !it.Selecciona);

            foreach (var it in FacturasResults)
            {
                it.Selecciona = todos;
            }
        }


        /// <summary>
        /// Returns true, after telling the user to query again, when a previous operation has
        /// changed document states since the last load.
        /// </summary>
        private bool VerifyMustRefreshData()
        {
            if (MustRefreshData)
            {
                base.Messaging.ShowMsgBox("No se puede realizar la operación. Debe consultar nuevamente los datos", "Recargar la información");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Common path for the four state-change commands. It checks the refresh guard, applies the
        /// chosen manager operation to the selected rows, runs the follow-up processes and reports
        /// the processed count.
        /// </summary>
        private async Task ExecuteOperationCommand(RecurrBillingManagerTypeOperation newOperation, string messsageOperation)
        {
            if (VerifyMustRefreshData())
                return;

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Generando prefacturas");
                HideSelectionColumn?.Invoke(false);
                base.IsLoading = true;

                // The selection is copied to a list before any state change, so the manager works
                // on a fixed set of rows.
                var docs = FacturasResults.Where(t=> t.Selecciona).ToList();
                // The flag is raised before the operation starts, so even a failed run blocks
                // further commands until the data is reloaded.
                MustRefreshData = true;

                // The operation names that appear in this switch each map to one manager call. Any
                // other value skips straight to the follow-up processes.
                switch (newOperation)
                {
                    case RecurrBillingManagerTypeOperation.PreInvoiceAsSent:
                        await RecurringBillingManager.CheckPreInvoicesAsSent(docs);
                        break;
                    case RecurrBillingManagerTypeOperation.Bill:
                        await RecurringBillingManager.BillPreInvoices(docs);
                        break;
                    case RecurrBillingManagerTypeOperation.DisapproveDoc:
                        await RecurringBillingManager.DisapprovePreInvoices(docs);
                        break;
                    case RecurrBillingManagerTypeOperation.MovingToPreInvoice:
                        await RecurringBillingManager.MovePreInvoicesDissaprovedToPreInvoices(docs);
                        break;
                        
                }

                ShowOperationProgress?.Invoke(true, "Por favor espere", "Ejecutando procesos");
                var newTaskManager = new ProcessTaskManager(DelegateCreateUoW);
                await newTaskManager.LoadTasksSchedulers(true);
                base.Messaging.ShowMsgBox($"Proceso finalizado, elementos prefacturados: {RecurringBillingManager.ProcessedDocsCount}", "Operación completada");

                // The count is reset after it is shown, so the next operation reports only its own
                // documents.
                RecurringBillingManager.ProcessedDocsCount = 0;

                // Iterates over a copy, since removing from the BindingList while enumerating it
                // directly would throw. Only the processed, selected rows stay visible.
                foreach (var item in FacturasResults.ToList())
                {
                    if (!item.Selecciona)
                    {
                        FacturasResults.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error generando cambio de estado para el documento");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
                base.IsLoading = false;
            }
        }

        /// <summary>
        /// Disapproves the selected pre-invoices through the shared operation path.
        /// </summary>
        public async Task DisapprovePreInvoicesCommand()
        {
            await ExecuteOperationCommand(RecurrBillingManagerTypeOperation.DisapproveDoc, "Desaprobando prefacturas");
        }

        /// <summary>
        /// Marks the selected pre-invoices as sent through the shared operation path.
        /// </summary>
        public async Task CheckPreInvoicesAsSentCommand()
        {
            await ExecuteOperationCommand(RecurrBillingManagerTypeOperation.PreInvoiceAsSent, "Marcando como prefacturas enviadas");
        }

        /// <summary>
        /// Moves the selected disapproved documents back to pre-invoiced through the shared
        /// operation path.
        /// </summary>
        public async Task MovePreInvoicesDissaprovedToPreInvoicesCommand()
        {
            await ExecuteOperationCommand(RecurrBillingManagerTypeOperation.MovingToPreInvoice, "Moviendo a prefacturado");
        }

        /// <summary>
        /// Bills the selected pre-invoices through the shared path, which, unlike
        /// BillPreInvoiceCommand, keeps the selected rows and applies the refresh guard.
        /// </summary>
        public async Task BillPreInvoicesCommand()
        {
            await ExecuteOperationCommand(RecurrBillingManagerTypeOperation.Bill, "Generando facturas");
        }
    }

    /// <summary>
    /// View model for the scheduling screen. It lists schedule configurations and the schedules for
    /// a billing day, and generates invoices or changes states from them.
    /// </summary>
    public class RecurringBillingSchedulerManagerViewModel : Fennetix.Common.MVVM.ViewModelBase
    {
        public ERP.DAL.Core.ERPContext OC;
        private UnitOfWorkEF UoW;
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        public Action LoadDataCompleted;
        /// <summary>
        /// Passed to RecurringBillingManager in Initialize, so it must be set beforehand to reach
        /// the manager.
        /// </summary>
        public RecurringBillingManager.ShowOperationProgressDeleg ShowOperationProgress;
        public Action HideOperationProgress;
        public Action CloseForm;
        public ERP.Core.RecurringBilling.RecurringBillingSchedulerManager RecurringBillingSchedulerManager { get; set; }
        public RecurringBillingManager RecurringBillingManager { get; set; }

        /// <summary>
        /// Holds the configuration the view has marked as current. Nothing else in this class reads
        /// it.
        /// </summary>
        public FavRecurrConfigProgramacionResult CurrentFavRecurrConfigProgramacionResult
        {
            get;set;
        }

        public RecurringBillingSchedulerManagerViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
        }

        /// <summary>
        /// Creates both managers and both lists. Every load method depends on these objects
        /// existing.
        /// </summary>
        public void Initialize()
        {
            RecurringBillingSchedulerManager = new ERP.Core.RecurringBilling.RecurringBillingSchedulerManager(UoW, DelegateCreateUoW);

            this.RecurringBillingManager = new RecurringBillingManager(UoW, DelegateCreateUoW, ShowOperationProgress);

            FavRecurrConfigProgramacionResults = new BindingList<ERP.Entities.Results.RecurringBilling.FavRecurrConfigProgramacionResult>();
            FavRecurrProgramacionResults = new BindingList<FavRecurrProgramacionResult>();
        }

        public BindingList<ERP.Entities.Results.RecurringBilling.FavRecurrConfigProgramacionResult> FavRecurrConfigProgramacionResults { get; set; }

        public BindingList<ERP.Entities.Results.RecurringBilling.FavRecurrProgramacionResult> FavRecurrProgramacionResults { get; set; }

        /// <summary>
        /// Fills the existing configuration list in place, so bindings to that instance stay valid.
        /// </summary>
        public async Task LoadAllConfigProgramacionResults()
        {
            base.IsLoading = true;
            FavRecurrConfigProgramacionResults.Clear();

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Cargando datos");
                var result = await RecurringBillingSchedulerManager.GetConfigProgramacionResults();
                foreach (var item in result)
                    this.FavRecurrConfigProgramacionResults.Add(item);

                base.IsLoading = false;

                LoadDataCompleted.Invoke();
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error cargando datos");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
            }
        }

        /// <summary>
        /// Clears the current list, then assigns a new BindingList built from the query result.
        /// Anything holding the old instance must read the property again, for example from
        /// LoadDataCompleted.
        /// </summary>
        public async Task LoadAllProgramacionResults(DateTime diaFacturacion)
        {
            base.IsLoading = true;
            FavRecurrProgramacionResults.Clear();

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Cargando datos");
                var result = await RecurringBillingSchedulerManager.GetProgramacionResults(diaFacturacion);

                FavRecurrProgramacionResults = new BindingList<FavRecurrProgramacionResult>(result);

                base.IsLoading = false;

                LoadDataCompleted.Invoke();
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error cargando datos");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
            }
        }

        /// <summary>
        /// Runs in two independent phases. The invoice generation uses the currently loaded
        /// schedules, and the process run follows. The second try block executes even when the
        /// first one fails and has already invoked CloseForm.
        /// </summary>
        public async Task GenerateInvoicesFromASchedule()
        {
            base.IsLoading = true;
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Generando facturas..");
                // Passes the whole loaded schedule list, not a selection, so the schedules loaded
                // for the chosen day determine what is invoiced.
                await RecurringBillingManager.GenerateInvoicesFromASchedule(FavRecurrProgramacionResults);

                base.IsLoading = false;

                LoadDataCompleted.Invoke();
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error cargando datos");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
            }

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Ejecutando procesos");
                // IsLoading is raised again, because the first phase cleared it on success.
                base.IsLoading = true;
                var newTaskManager = new ProcessTaskManager(DelegateCreateUoW);
                await newTaskManager.LoadTasksSchedulers(true);
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error ejecutando procesos");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
                base.IsLoading = false;
            }
        }

        /// <summary>
        /// Changes the state of one schedule and then runs the pending processes, using the same
        /// two-phase structure as GenerateInvoicesFromASchedule.
        /// </summary>
        public async Task ChangueStatusDocument(ERP.Entities.Results.RecurringBilling.FavRecurrProgramacionResult currentDocument, int status)
        {
            base.IsLoading = true;
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Cambiando estado..");

                // Status codes map as 0 to Montada, 1 to Cancelada and 2 to Suspendida. Any other
                // number keeps this initial Montada, so a code of 5 also mounts the schedule.
                var newStatus = RecurrBillingScheduleState.Montada;
                switch (status)
                {
                    case 0:
                        newStatus = RecurrBillingScheduleState.Montada;
                        break;
                    case 1:
                        newStatus = RecurrBillingScheduleState.Cancelada;
                        break;
                    case 2:
                        newStatus = RecurrBillingScheduleState.Suspendida;
                        break;
                }

                // The manager applies the new state to the given schedule record.
                await RecurringBillingManager.ChangeSheduleStatus(currentDocument, newStatus);

                base.IsLoading = false;

                LoadDataCompleted.Invoke();
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error actualizando datos");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
            }

            // The process run follows the state change even when that change failed. Its own
            // failure shows a separate message and closes the form.
            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Ejecutando procesos");
                base.IsLoading = true;
                var newTaskManager = new ProcessTaskManager(DelegateCreateUoW);
                await newTaskManager.LoadTasksSchedulers(true);
            }
            catch (Exception ex)
            {
                base.Messaging.ShowMsgException(ex, "Error ejecutando procesos");

                HideOperationProgress.Invoke();
                CloseForm.Invoke();
            }
            finally
            {
                HideOperationProgress.Invoke();
                base.IsLoading = false;
            }
        }
    }
}
