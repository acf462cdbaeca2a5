/*
 * Drives a screen for billing points-redemption dispatch documents. It holds a bindable list of
 * document results and passes loading, price recalculation and billing to
 * PointsRedemptionBillingManager. The view is kept up to date through callback delegates and the
 * IsLoading flag. Initialize must run before anything else, because it creates the manager and the
 * list that every other member uses. MustRefreshData is set by each processing command and cleared
 * only by a full reload, so processing commands cannot be chained without re-querying. The Excel
 * export splits lines across third parties, using distributedLines so that a line is never split
 * twice between reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities.Results.Document;
using Fennetix.Common.MVVM;
using ERP.Constants;
using Fennetix.Common.Data.Core;
using ERP.Core;

namespace Pritetra.WelneDor.FACTUREDPUNTOS
{
    /// <summary>
    /// The view is expected to assign the callback delegates before use. ChangeViewCommand,
    /// LoadDocumentCompleted, LoadDocumentItemsCompleted, HideOperationProgress and CloseForm are
    /// invoked without a null check.
    /// </summary>
    public class PointsRedemptionBillingManagerViewModel : ViewModelBase
    {
        /// <summary>
        /// The data context taken from the unit of work in the constructor. The export uses it to
        /// look up third-party names.
        /// </summary>
        public ERPContext OC;

        /// <summary>
        /// The unit of work passed to the manager. The export also reads company and settings data
        /// from it.
        /// </summary>
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Factory for fresh units of work, handed to the manager and to ProcessTaskManager.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Lines already split by the export's billing distribution, compared with the HashSet's
        /// default equality. It is cleared only by LoadAllDocumentResults, so a second export
        /// before a reload skips lines that were already split.
        /// </summary>
        private HashSet<ItartPedidoVentaResult> distributedLines = new HashSet<ItartPedidoVentaResult>();

        /// <summary>
        /// The status view whose documents LoadAllDocumentResults queries.
        /// </summary>
        public PointsRedemptionBillingStatusView RedemptionBillingStatusView { get; set; }

        /// <summary>
        /// Called with the new status so the view can switch its layout before data loads.
        /// </summary>
        public Action<PointsRedemptionBillingStatusView> ChangeViewCommand;

        /// <summary>
        /// Raised after a full reload succeeds. It is not raised when loading throws.
        /// </summary>
        public Action LoadDocumentCompleted;

        public Action LoadDocumentItemsCompleted;

        /// <summary>
        /// Shows the progress indicator. Calls use the null-conditional operator, so leaving it
        /// unassigned just skips the indicator.
        /// </summary>
        public ShowOperationProgressDeleg ShowOperationProgress;
        public Action HideOperationProgress;
        public Action CloseForm;
        /// <summary>
        /// Receives true when a reload starts and false when a processing command starts.
        /// </summary>
        public Action<bool> HideSelectionColumn;

        /// <summary>
        /// Set to true by the processing commands and back to false by a successful reload. While
        /// it is true, VerifyMustRefreshData blocks further processing.
        /// </summary>
        public bool MustRefreshData { get; set; }

        public PointsRedemptionBillingManager RedemptionBillingManager { get; set; }

        /// <summary>
        /// Passes straight through to the manager, so it throws if read or set before Initialize.
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde
        {
            get
            {
                return RedemptionBillingManager.FiltroFechaEstadoDesde;
            }
            set
            {
                RedemptionBillingManager.FiltroFechaEstadoDesde = value;
            }
        }

        public DateTime? FiltroFechaEstadoHasta
        {
            get
            {
                return RedemptionBillingManager.FiltroFechaEstadoHasta;
            }
            set
            {
                RedemptionBillingManager.FiltroFechaEstadoHasta = value;
            }
        }

        private bool _ColSelVisible;
        /// <summary>
        /// Raises a change notification so bound grid columns update. BillReferralsCommand hides
        /// the column after billing.
        /// </summary>
        public bool ColSelVisible
        {
            get
            {
                return _ColSelVisible;
            }
            set
            {
                _ColSelVisible = value;
                OnPropertyChanged("ColSelVisible");
            }
        }

        /// <summary>
        /// Only stores dependencies. The manager and result list are created later, in Initialize.
        /// </summary>
        public PointsRedemptionBillingManagerViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            OC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
        }

        /// <summary>
        /// The grid's data source. Commands read the Selecciona flag of each entry to choose which
        /// documents to process.
        /// </summary>
        public BindingList<PedidoVentaResult> RemisionDespachoResults { get; set; }

        /// <summary>
        /// Replaces both the manager and the list. Calling it again discards any loaded state held
        /// by the previous manager.
        /// </summary>
        public void Initialize()
        {
            RedemptionBillingManager = new PointsRedemptionBillingManager(UoW, DelegateCreateUoW);
            RemisionDespachoResults = new BindingList<PedidoVentaResult>();
        }

        public async Task ChangeViewAndLoadData(PointsRedemptionBillingStatusView pointsRedemptionBillingStatus, bool loadData = true)
        {
            RedemptionBillingStatusView = pointsRedemptionBillingStatus;

            // Notifies the view before loading so that the layout matches the status being
            // queried.
            ChangeViewCommand(pointsRedemptionBillingStatus);

            if (loadData)
            {
                await LoadAllDocumentResults();
            }
        }

        /// <summary>
        /// Returns true and shows a message when a processing command already ran since the last
        /// reload. Callers abort in that case.
        /// </summary>
        private bool VerifyMustRefreshData()
        {
            if (this.MustRefreshData)
            {
                this.Messaging.ShowMsgBox("No se puede realizar la operación. Debe consultar nuevamente los datos", "Recargar la información", Fennetix.Common.MVVM.Messaging.MsgBoxMode.OK);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reloads every document for the current status view. It clears the list and the
        /// distribution tracking first, so the list stays empty if the query fails.
        /// </summary>
        public async Task LoadAllDocumentResults()
        {
            IsLoading = true;

            RemisionDespachoResults.Clear();
            // Cleared together with the list because clones created by an earlier export belonged
            // to the discarded results.
            distributedLines.Clear();

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Cargando datos");

                HideSelectionColumn?.Invoke(true);

                var results = await RedemptionBillingManager.GetDocumentsResults(RedemptionBillingStatusView);

                foreach (var item in results)
                {
                    RemisionDespachoResults.Add(item);
                }

                // Only a successful reload re-enables the processing commands.
                MustRefreshData = false;

                IsLoading = false;

                LoadDocumentCompleted();
            }
            catch (Exception ex)
            {
                // A load failure closes the form. HideOperationProgress is called here and again
                // in finally.
                this.Messaging.ShowMsgException(ex, "Error cargando datos");
                HideOperationProgress();
                CloseForm();
            }
            finally
            {
                HideOperationProgress();
            }
        }

        /// <summary>
        /// Loads the detail lines of the given documents through the manager.
        /// </summary>
        public async Task LoadDocumentItems(List<PedidoVentaResult> remisionesDespachoResults)
        {
            // Tracks whether this call took ownership of IsLoading. When an outer operation
            // already set the flag, this call leaves it set for the outer operation to clear.
            bool ownerIsLoading = false;

            if (IsLoading == false)
            {
                IsLoading = true;
                ownerIsLoading = true;
            }

            await RedemptionBillingManager.GetItartPedidoVentaResults(remisionesDespachoResults);

            if (ownerIsLoading == true)
            {
                IsLoading = false;
            }

            LoadDocumentItemsCompleted();
        }

        /// <summary>
        /// Recalculates prices for the selected documents. Afterwards only those documents remain
        /// in the grid.
        /// </summary>
        public async Task RecalculateSalesOrderPricesCommand()
        {
            if (VerifyMustRefreshData())
            {
                return;
            }

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Recalculando precios..");

                HideSelectionColumn?.Invoke(false);

                IsLoading = true;

                // Set before the manager call, so even a failed recalculation forces a reload
                // before the next command.
                MustRefreshData = true;

                await RedemptionBillingManager.RecalculateSalesOrderPrices(RemisionDespachoResults.Where(t => t.Selecciona).ToList());

                // The filter is copied with ToList because removing items while enumerating the
                // BindingList would invalidate the enumeration.
                foreach (var item in RemisionDespachoResults.Where(t => !t.Selecciona).ToList())
                {
                    RemisionDespachoResults.Remove(item);
                }
            }
            catch (Exception ex)
            {
                this.Messaging.ShowMsgException(ex, "Error recalculando precios de venta en la remision y pedido relacionado");
                HideOperationProgress();
                CloseForm();
                // Returning here skips the success message after an exception.
                return;
            }
            finally
            {
                HideOperationProgress();
                IsLoading = false;
            }

            // Success is reported only when the manager recorded no validation errors. Any errors
            // are left to the manager's own reporting.
            if (RedemptionBillingManager.ErrorValidations.Any() == false)
            {
                this.Messaging.ShowMsgBox("Operación completada correctamente", "Recalculo precios", Fennetix.Common.MVVM.Messaging.MsgBoxMode.OK);
            }

        }

        /// <summary>
        /// Bills the selected documents, then runs the scheduled processes through
        /// ProcessTaskManager in a second, separately guarded phase.
        /// </summary>
        public async Task BillReferralsCommand()
        {
            if (VerifyMustRefreshData())
            {
                return;
            }

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Generando facturas");

                HideSelectionColumn?.Invoke(false);

                IsLoading = true;

                // Marks the data stale before billing, so the grid cannot be billed twice without
                // a reload.
                MustRefreshData = true;

                await RedemptionBillingManager.BillReferrals(RemisionDespachoResults.Where(t => t.Selecciona).ToList());

                // Leaves only the billed documents visible, as in
                // RecalculateSalesOrderPricesCommand.
                foreach (var item in RemisionDespachoResults.Where(t => !t.Selecciona).ToList())
                {
                    RemisionDespachoResults.Remove(item);
                }
            }
            catch (Exception ex)
            {
                Messaging.ShowMsgException(ex, "Error generando facturas");
                HideOperationProgress();
                CloseForm();
            }
            finally
            {
                HideOperationProgress();
                IsLoading = false;
            }

            try
            {
                ShowOperationProgress?.Invoke(true, "Por favor espere", "Ejecutando procesos");

                // Hides the selection column once the documents have been billed.
                ColSelVisible = false;

                IsLoading = true;
                // Gets its own factory so the processes run on units of work of their own.
                var tam = new ProcessTaskManager(DelegateCreateUoW);
                await tam.LoadTasksSchedulers();
            }
            catch (Exception ex)
            {
                Messaging.ShowMsgException(ex, "Error ejecutando procesos");
                HideOperationProgress();
                CloseForm();
            }
            finally
            {
                HideOperationProgress();
                IsLoading = false;
            }
        }

        /// <summary>
        /// When exportar is false, it returns the integration object for the path together with an
        /// empty list and touches no data. When exportar is true, it builds and writes the points
        /// billing sheet. The returned list is never filled in this method.
        /// </summary>
        public async Task<Tuple<ExcelFileIntegration<ItartFacturaVentaRedePuntosExcel>, List<ERP.Entities.itart>>>
            ComandoExportImportExcelPlanilla(bool exportar, string rutaarchivo)
        {
            var ExcelFileIntegrationItPedidoVentaPlanillaDespacho = new ExcelFileIntegration<ItartFacturaVentaRedePuntosExcel>(rutaarchivo);
            List<ERP.Entities.itart> octvalord = new List<ERP.Entities.itart>();

            if (exportar)
            {
                //Consulta las lineas que no estan reportadas para la generacion y cargue de la planilla
                List<PedidoVentaResult> pedresultados = new List<PedidoVentaResult>();
                // Selected documents whose lines have not been loaded yet get their lines fetched
                // first. Otherwise they would contribute no rows to the sheet.
                foreach (var pr in RemisionDespachoResults.Where(t => t.Selecciona).ToList())
                {
                    if (!pr.ItartPedidoVentaResults.Any())
                    {
                        pedresultados.Add(pr);
                    }
                }
                if (pedresultados.Any())
                {
                    await ComandoCargarItemsPedido(pedresultados);
                }

                //Ajustacion distribucion de facturacion
                List<PedidoVentaResult> Ajustados = new List<PedidoVentaResult>();
                // The company's own tax ID. Rows whose third party is the company get zero taxed
                // and untaxed income below.
                String nitEmpresa = UoW.EmpresaRepo.GetEmpresa().nit;
                SalesCompanySettings SalesCompanySettings = new SalesCompanySettings(UoW);
                PellarelSettings PellarelSettings = new PellarelSettings(UoW);
                // Documents of this type are excluded from the distribution and name lookup. Their
                // lines pass through unchanged.
                var tipodocParaFacturarValores = SalesCompanySettings.TipodocParaFacturarRemisionDespachoValores.Value;
                List<ERP.Core.DatosExtra.Pellarel.ProgramaNoFacturaCliente> programsNoFacturables = new List<ERP.Core.DatosExtra.Pellarel.ProgramaNoFacturaCliente>();
                // The optional JSON setting lists, per program, the third parties that are not
                // billed. When the setting is empty, the list stays empty and Facturable is left
                // as loaded.
                if (!string.IsNullOrEmpty(PellarelSettings.ConfigProgramaNoFacturaCliente.Value))
                {
                    programsNoFacturables = Fennetix.Common.Serialization.JsonSerialization.Deserialize<List<ERP.Core.DatosExtra.Pellarel.ProgramaNoFacturaCliente>>(PellarelSettings.ConfigProgramaNoFacturaCliente.Value);
                }
                // Iterates over every document, selected or not. Selection is applied only when
                // the rows are built.
                foreach (PedidoVentaResult favResult in RemisionDespachoResults)
                {
                    if (tipodocParaFacturarValores != favResult.tipo)
                    {
                        // The line list is snapshotted with ToList because clones are appended to
                        // it inside the loop.
                        foreach (ItartPedidoVentaResult itfavResult in favResult.ItartPedidoVentaResults.ToList())
                        {
                            // HashSet.Add returns false for a line that is already tracked. This
                            // skips originals and clones from an earlier export, so they are not
                            // split again.
                            if (!distributedLines.Add(itfavResult))
                            {
                                continue;
                            }
                            ERP.Core.DatosExtra.PedidoVentaCyrivikDatosExtra pvdatosextra = ERP.Core.DatosExtra.DatosExtraHelper.FindObject<ERP.Core.DatosExtra.PedidoVentaCyrivikDatosExtra>(favResult.datosextra);
                            // SingleOrDefault throws if the setting holds two entries with the
                            // same program ID.
                            var SettingConfigProgramBd = programsNoFacturables.SingleOrDefault(t => t.FideProgramaId == favResult.FideProgramaID);
                            var alreadyCloned = false;
                            // Each distribution entry gets one line. The first entry reuses the
                            // original line, and every later entry gets a clone appended to the
                            // document. For example, factors 0.6 and 0.4 on a line worth 1000
                            // points leave the original at 600 and add a clone at 400.
                            foreach (var item in pvdatosextra.DistribucionFacturacion)
                            {
                                ItartPedidoVentaResult newitem = itfavResult;
                                // Clones copy the extra-data and parent results separately. This
                                // keeps each split's PorceDistribFact, Nit_Tercero and Facturable
                                // from being written onto the original's objects.
                                if (alreadyCloned)
                                {
                                    newitem = Fennetix.Common.Serialization.CloneHelper.Clone(itfavResult);
                                    newitem.vringresopuntos = newitem.originalvringresopuntos;

                                    if (itfavResult.ItartPedidoCyrivikExtraResult != null)
                                    {
                                        newitem.ItartPedidoCyrivikExtraResult = Fennetix.Common.Serialization.CloneHelper.Clone(itfavResult.ItartPedidoCyrivikExtraResult);
                                        if (itfavResult.ItartPedidoCyrivikExtraResult.PedidoCyrivikDatosExtraResult != null)
                                        {
                                            newitem.ItartPedidoCyrivikExtraResult.PedidoCyrivikDatosExtraResult = Fennetix.Common.Serialization.CloneHelper.Clone(itfavResult.ItartPedidoCyrivikExtraResult.PedidoCyrivikDatosExtraResult);
                                        }
                                    }

                                    if (itfavResult.ItartPedidoVentaPadreResult != null)
                                    {
                                        newitem.ItartPedidoVentaPadreResult = Fennetix.Common.Serialization.CloneHelper.Clone(itfavResult.ItartPedidoVentaPadreResult);
                                    }

                                    // The clone is registered as distributed so a later export in
                                    // the same load does not split it again.
                                    favResult.ItartPedidoVentaResults.Add(newitem);
                                    distributedLines.Add(newitem);
                                }
                                alreadyCloned = true;

                                // This assumes ItartPedidoCyrivikExtraResult is present on every
                                // line of a document that gets distributed.
                                newitem.ItartPedidoCyrivikExtraResult.PorceDistribFact = item.Factor;
                                newitem.ItartPedidoCyrivikExtraResult.Nit_Tercero = item.TerceroID;
                                // The value is always scaled from originalvringresopuntos, not
                                // from the current value. This keeps the result correct when a
                                // line has already been scaled, and it is rounded to four
                                // decimals.
                                newitem.vringresopuntos = decimal.Round(newitem.originalvringresopuntos * item.Factor, 4);

                                newitem.ItartPedidoCyrivikExtraResult.PorceDistribFact = item.Factor;

                                if(SettingConfigProgramBd != null && SettingConfigProgramBd.NoFacturaClienteIds != null)
                                {
                                    // The setting lists third parties that are not billed, so a
                                    // listed ID yields Facturable false and any other ID yields
                                    // true.
                                    bool NoFacturaCliente = !SettingConfigProgramBd.NoFacturaClienteIds.Contains(item.TerceroID);
                                    newitem.ItartPedidoCyrivikExtraResult.Facturable = NoFacturaCliente;
                                }
                            }

                        }
                    }
                    Ajustados.Add(favResult);
                }
                //Consulta de nombres de terceros
                var terceroIds = RemisionDespachoResults.SelectMany(pedRes => pedRes.ItartPedidoVentaResults,
                    (pedRes, itRes) => itRes.ItartPedidoCyrivikExtraResult.Nit_Tercero).ToList();

                // One query fetches the names of every third party referenced by any line. The
                // names are then matched in memory below.
                var listaTercerosPas0 = (from ter in OC.tercero
                                         where terceroIds.Contains(ter.id)
                                         select new { id = ter.id, nombrecompleto = ter.nombrecompleto }).ToList();
                foreach (var pedidoVentaResult in Ajustados)
                {
                    if (tipodocParaFacturarValores != pedidoVentaResult.tipo)
                    {
                        foreach (ItartPedidoVentaResult itfavResult in pedidoVentaResult.ItartPedidoVentaResults.ToList())
                        {
                            // Lines without a third-party ID keep whatever name they already had.
                            if (!string.IsNullOrEmpty(itfavResult.ItartPedidoCyrivikExtraResult.Nit_Tercero))
                            {
                                itfavResult.ItartPedidoCyrivikExtraResult.Nombre_TerceroPasivoPuntos = listaTercerosPas0
                                .SingleOrDefault(t => t.id == itfavResult.ItartPedidoCyrivikExtraResult.Nit_Tercero)?.nombrecompleto;
                            }
                        }
                    }
                }
                //Listado de lineas que corresponden a pedidos/remisiones para facturacion
                var itartsDespacho = (from pedRes in Ajustados
                                      from itRes in pedRes.ItartPedidoVentaResults
                                      where pedRes.Selecciona && itRes.OrdenPadre == null
                                      select new ItartFacturaVentaRedePuntosExcel
                                      {
                                          // The rows come only from selected documents and from
                                          // lines with no OrdenPadre. If vrtotal is zero, the
                                          // taxable base falls back to the points value in
                                          // currency. The second related document prefers the
                                          // third relation's values when they are present.
                                          id = itRes.id,
                                          orden = itRes.orden,
                                          articuloID = itRes.articuloID,
                                          nomarticulo = itRes.nomarticulo,
                                          clasedoc = pedRes.clasedoc,
                                          tipo = pedRes.tipo,
                                          numero = pedRes.numero,
                                          afiliado = pedRes.nomcliente,
                                          vrcostototal = itRes.vrcostototal,
                                          porcpagopuntos = itRes.ItartPedidoCyrivikExtraResult.PorcPagoPuntos,
                                          porcpagodinero = itRes.ItartPedidoCyrivikExtraResult.PorcPagoDinero,
                                          vringresopuntos = itRes.vringresopuntos,
                                          porcedistribfact = itRes.ItartPedidoCyrivikExtraResult.PorceDistribFact,
                                          nitterceropasivopuntos = itRes.ItartPedidoCyrivikExtraResult.Nit_Tercero,
                                          nombreterceropasivopuntos = itRes.ItartPedidoCyrivikExtraResult.Nombre_TerceroPasivoPuntos,
                                          puntosredimidos = itRes.ItartPedidoCyrivikExtraResult.PuntosRedimidos,
                                          fechadespacho = itRes.ItartPedidoCyrivikExtraResult.FechaDespacho,
                                          fechaentrega = itRes.ItartPedidoCyrivikExtraResult.FechaEntrega,
                                          despachodirecto = itRes.DespachoDirecto,
                                          programa = itRes.ItartPedidoCyrivikExtraResult.PedidoCyrivikDatosExtraResult.Programa,
                                          nombreestado = itRes.estadonom,
                                          docrelatiponumero = pedRes.docRela1TipoNumero,
                                          docrelanumero = pedRes.docRela1Numero,
                                          docrela2tiponumero = pedRes.docRela3TipoNumero ?? pedRes.docRela2TipoNumero,
                                          docrela2numero = pedRes.docRela3Numero ?? pedRes.docRela2Numero,
                                          fechafactura = pedRes.fecha,
                                          itempellarel = itRes.ItartPedidoCyrivikExtraResult?.Item,
                                          vriva = itRes.vriva,
                                          piva = itRes.piva,
                                          facturabasegravable = itRes.vrtotal == decimal.Zero ? itRes.ItartPedidoCyrivikExtraResult.VrIngresoPuntosMoneda : itRes.vrtotal,
                                          facturable = itRes.ItartPedidoCyrivikExtraResult.Facturable
                                      }).ToList();

                foreach (var lineaExcel in itartsDespacho)
                {
                    // A nonzero distribution factor recomputes the base and VAT from the line's
                    // total cost. For example, a cost of 200 with 19% VAT and factor 0.5 gives a
                    // base of 100 and VAT of 19.
                    if (lineaExcel.porcedistribfact != decimal.Zero)
                    {
                        lineaExcel.facturabasegravable = decimal.Round(lineaExcel.vrcostototal * lineaExcel.porcedistribfact, 4);
                        lineaExcel.vriva = decimal.Round(lineaExcel.vrcostototal * lineaExcel.piva / 100m * lineaExcel.porcedistribfact, 4);
                    }

                    // Taxed income equals the base only when VAT is nonzero, and untaxed income is
                    // the points value minus the taxed part. For example, 150 points with a base
                    // of 100 at 19% gives 100 taxed and 50 untaxed. Both are zero when the third
                    // party is the company itself.
                    lineaExcel.vringresogravado = lineaExcel.nitterceropasivopuntos == nitEmpresa ? decimal.Zero : (lineaExcel.piva != decimal.Zero ? lineaExcel.facturabasegravable : decimal.Zero);
                    lineaExcel.vringresonogravado = lineaExcel.nitterceropasivopuntos == nitEmpresa ? decimal.Zero : lineaExcel.vringresopuntos - lineaExcel.vringresogravado;

                    // Sales-return documents export every amount with a negative sign, so they
                    // offset sales in the sheet.
                    if (lineaExcel.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                    {
                        lineaExcel.vringresopuntos = decimal.Negate(lineaExcel.vringresopuntos);
                        lineaExcel.facturabasegravable = decimal.Negate(lineaExcel.facturabasegravable);
                        lineaExcel.vringresogravado = decimal.Negate(lineaExcel.vringresogravado);
                        lineaExcel.vringresonogravado = decimal.Negate(lineaExcel.vringresonogravado);
                        lineaExcel.vriva = decimal.Negate(lineaExcel.vriva);
                    }
                }

                // The file is written on a thread-pool thread, so the UI thread is not blocked
                // during the write.
                var impSalidaTask = Task.Run(() => ExcelFileIntegrationItPedidoVentaPlanillaDespacho.Export(itartsDespacho));
                await impSalidaTask;
            }

            return new Tuple<ExcelFileIntegration<ItartFacturaVentaRedePuntosExcel>, List<ERP.Entities.itart>>(ExcelFileIntegrationItPedidoVentaPlanillaDespacho, octvalord);
        }

        /// <summary>
        /// Acts as a toggle. When nothing is selected it selects everything, and when anything is
        /// selected it clears every selection. An empty list does nothing.
        /// </summary>
        public void MarcarTodosRemisiones()
        {
            var value = RemisionDespachoResults.All(it => !it.Selecciona);
            foreach (var it in RemisionDespachoResults)
            {
                it.Selecciona = value;
            }
        }

        /// <summary>
        /// Unlike LoadDocumentItems, this sets and clears IsLoading unconditionally and raises no
        /// completion callback.
        /// </summary>
        public async Task ComandoCargarItemsPedido(List<PedidoVentaResult> pedidoResults)
        {
            IsLoading = true;
            await RedemptionBillingManager.GetItartPedidoVentaResults(pedidoResults);
            IsLoading = false;
        }

        /// <summary>
        /// The default caption and description apply when callers omit them.
        /// </summary>
        public delegate void ShowOperationProgressDeleg(bool show, string caption = "Por favor espere", string description = "Realizando operación");
    }
}
