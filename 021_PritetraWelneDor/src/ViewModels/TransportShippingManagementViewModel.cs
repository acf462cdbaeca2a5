/*
 * Builds transport dispatch lists from sales order items. The user picks a carrier, origin city,
 * destination cities and services, which LoadInfoThirdServiceTransport can pre-fill and
 * ValidateInput checks. CalculatePreviewServiceTransportation reloads the order items and has
 * TransportShippingManagement compute preview rows into PlaniEntregaDetResults. SaveNewList then
 * persists a header, its detail rows and the status changes of the covered items and their
 * component items in one bulk save. Other methods remove a detail row, void a saved list
 * (returning items to Aprobado) and export a saved list to Excel in two layouts.
 * CurrentPlaniEntregaResult must be set before the void and export methods run, and all work
 * shares the UoWEF unit of work.
 */
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Utils;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Result;
using ERP.Entities.Results.CEDI;
using Fennetix.Common.MVVM;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;
using System.Transactions;
using ERP.Core.Exceptions;
using System;
using System.IO;
using System.Linq.Expressions;

namespace Pritetra.WelneDor.ViewModels
{
    public class TransportShippingManagementViewModel : ViewModelBase
    {
        /// <summary>
        /// Plain auto-property that does not call OnPropertyChanged, so a binding sees a new value
        /// only when it reads the property again.
        /// </summary>
        public bool IsBusy { get; set; }
        /// <summary>
        /// Shared by every method; entities added or changed here stay in its context until a
        /// BulkSaveChangesAsync call writes them.
        /// </summary>
        public UnitOfWorkEF UoWEF;

        /// <summary>
        /// Built over the same unit of work; after LoadInfoThirdServiceTransport its
        /// ThirdServiceTransport holds the selected carrier's settings, or null.
        /// </summary>
        public TransportShippingManagement TransportShipping { get; set; }

        public string OriginCityID { get; set; }
        public List<string> DestinationsCitiesIds { get; set; }
        public string ThirdpartyTransporterID { get; set; }
        public bool UsePackageService { get; set; }
        public bool UseMessagingService { get; set; }
        public bool UseServiceValues { get; set; }
        public bool ExclusiveConditionCity { get; set; }
        public string PathFileNameServiceTransport { get; set; }
        /// <summary>
        /// Read by AnularPlaniEntrega and both export methods for its id and transportaID, so it
        /// must be set before they are called.
        /// </summary>
        public PlanientregaResult CurrentPlaniEntregaResult { get; set; }
        /// <summary>
        /// Builds a new array on each read, in the fixed order messaging, package, values; for
        /// example, messaging and values selected gives [Mensajeria, Valores], and nothing selected
        /// gives an empty array.
        /// </summary>
        public TipoServicioTransporte[] ServicesToCalcule
        {
            get
            {
                List<TipoServicioTransporte> idsServiciosTransporte = new List<TipoServicioTransporte>();
                if (UseMessagingService)
                {
                    idsServiciosTransporte.Add(TipoServicioTransporte.Mensajeria);
                }
                if (UsePackageService)
                {
                    idsServiciosTransporte.Add(TipoServicioTransporte.Paqueteo);
                }
                if (UseServiceValues)
                {
                    idsServiciosTransporte.Add(TipoServicioTransporte.Valores);
                }

                return idsServiciosTransporte.ToArray();
            }
        }

        List<PlaniEntregaDetResult> _planiEntregaDetResults;
        /// <summary>
        /// Only assigning a new list raises the change; Clear and AddRange on the current list do
        /// not, which is why the preview raises it by hand.
        /// </summary>
        public List<PlaniEntregaDetResult> PlaniEntregaDetResults
        {
            get { return _planiEntregaDetResults; }
            set
            {
                _planiEntregaDetResults = value;
                OnPropertyChanged("PlaniEntregaDetResults");
            }
        }

        /// <summary>
        /// Keyed by input property name with one message per key; ValidateInput rebuilds it on each
        /// call.
        /// </summary>
        public Dictionary<string, string> ValidationErrors { get; set; }

        /// <summary>
        /// Kept as one list instance and refilled in place by the preview, then handed to the
        /// transport calculation.
        /// </summary>
        public List<ItartGeneralResult> ItartGeneralDespachoEnProcesoTransporteResults { get; set; }

        /// <summary>
        /// All collections start empty so validation, preview and save never meet a null list after
        /// construction.
        /// </summary>
        public TransportShippingManagementViewModel(UnitOfWorkEF UoW)
        {
            UoWEF = UoW;
            TransportShipping = new TransportShippingManagement(UoW);

            DestinationsCitiesIds = new List<string>();
            PlaniEntregaDetResults = new List<PlaniEntregaDetResult>();
            ValidationErrors = new Dictionary<string, string>();
            ItartGeneralDespachoEnProcesoTransporteResults = new List<ItartGeneralResult>();
        }

        /// <summary>
        /// Only records messages; it neither throws nor stops the other methods, so callers must
        /// check ValidationErrors before calculating or saving.
        /// </summary>
        public void ValidateInput()
        {            
            // Needed because Dictionary.Add throws on a key that is already present, and old
            // messages would otherwise remain after the input is corrected.
            ValidationErrors.Clear();

            if (string.IsNullOrEmpty(ThirdpartyTransporterID) )
            {
                ValidationErrors.Add("ThirdpartyTransporterID", "*El campo transportador es requerido");
            }

            if (string.IsNullOrEmpty(OriginCityID))
            {
                ValidationErrors.Add("OriginCityID", "*El campo ciudad origen es requerido");
            }

            if (DestinationsCitiesIds.Any() == false)
            {
                ValidationErrors.Add("DestinationsCitiesIds", "*Debe seleccionar al menos una ciudad de destino");
            }

            // No service chosen is reported under the UsePackageService key.
            if (!UseMessagingService && !UsePackageService && !UseServiceValues)
            {
                ValidationErrors.Add("UsePackageService", "*Debe seleccionar al menos un servicio");
            }

            // Values may only be chosen alone; for example, values plus messaging adds one message
            // under UseServiceValues, while values alone passes.
            if (UseServiceValues)
            {
                if (UseMessagingService || UsePackageService)
                {
                    ValidationErrors.Add("UseServiceValues", "*El servicio de valores no puede estar con otros servicios");
                }

            }
        }               

        /// <summary>
        /// Método que carga ítems de pedido de venta que no hayan cumplido condiciones para ser añadidos a la lista de transporte.
        /// ej: centro de operación diferente al centro de operación del documento configurado en el parámetro general solicitado por lista de despacho transporte,
        /// o tengan un estado diferente a aprobado o pendiente transporte.
        /// </summary>
        public async Task CalculatePreviewServiceTransportation()
        {
            // Reloads the order items that are candidates for transport, then computes the preview
            // rows from the current inputs.
            IsBusy = true;

            //Cargar pedidos ítems de pedidos
            List<ItartGeneralResult> itResults = await UoWEF.DocumentoRepo.GetItartGeneralDespachoEnProcesoTransporteResults();
            // Refilled in place rather than replaced, so the same list instance is passed to the
            // calculation.
            ItartGeneralDespachoEnProcesoTransporteResults.Clear();
            ItartGeneralDespachoEnProcesoTransporteResults.AddRange(itResults);


            // ServicesToCalcule is evaluated here, so the services checked at this moment decide
            // which rows are produced.
            var planiEntregaDetResResults = await TransportShipping.CalculateTransportation(ThirdpartyTransporterID,
                                                                     ServicesToCalcule,
                                                                     OriginCityID,
                                                                     DestinationsCitiesIds,
                                                                     ExclusiveConditionCity,
                                                                     ItartGeneralDespachoEnProcesoTransporteResults);
            // Rows from an earlier run are cleared before the new ones are added, so running the
            // preview twice does not leave repeated rows for SaveNewList.
            PlaniEntregaDetResults.Clear();
            PlaniEntregaDetResults.AddRange(planiEntregaDetResResults);

            // Raised explicitly because Clear and AddRange bypass the property setter.
            OnPropertyChanged("PlaniEntregaDetResults");

            IsBusy = false;
        }

        /// <summary>
        /// Nothing is written until BulkSaveChangesAsync at the end, so the header, detail rows and
        /// all status changes are saved together or the call fails as a whole.
        /// </summary>
        public async Task SaveNewList()
        {            
            IsBusy = true;
            // Destination ids are stored as JSON text; the list starts Abierta, of type Pedidos,
            // with vehiculoID 0, and the two DateTime.Now reads may differ slightly.
            planientrega newPlanientrega = new planientrega
            {
                ciudadorigenID = OriginCityID,
                ciudaddestinoIds = JsonSerialization.Serialize(DestinationsCitiesIds),
                estado = EstadosPlaniEntrega.Abierta.Codigo,
                fecha = DateTime.Now,
                tipo = TipoPlaniEntrega.Pedidos.Codigo,
                fechacreacion = DateTime.Now,
                transportaID = ThirdpartyTransporterID,
                usaserviciomensajeria = UseMessagingService,
                usaserviciopaqueteo = UsePackageService,
                usaserviciovalores = UseServiceValues,
                vehiculoID = 0
            };
            // Registered before the details so each detail can link to it through its navigation
            // property and get its key on save.
            UoWEF.PlaniEntregaRepo.Add(newPlanientrega);

            var pedidoIds = PlaniEntregaDetResults.Select(t => t.documentID).ToList();

            //Se obtienen ids de ítems de pedidos
            var itartIds = PlaniEntregaDetResults.SelectMany(t => t.ItartsContieneIds, (t, t2) => t2).ToList();

            // The document is included because each status change needs the item's document.
            var itartsPed = await UoWEF.DC.itart.Include(t => t.documento).Where(it => itartIds.Contains(it.id)).ToListAsync();

            var pedidosLibres = itartsPed.Select(it => new { documentID = it.documentID, orden = it.orden }).ToList();

            // Document ids and parent orden values are collected separately, so the query below
            // matches any component whose document and ordenpadre each appear somewhere in the
            // lists, even from different items.
            var componentesDocumentoIdsPedidos = pedidosLibres.Select(it => it.documentID).Distinct().ToList();
            var componentesOrdenPedidos = pedidosLibres.Select(it => it.orden).ToList();
            // Component items are those whose ordenpadre points at the orden of a selected item.
            var ComponentesItartsPedido = await UoWEF.DC.itart.Include(it => it.documento).Where(it => componentesDocumentoIdsPedidos.Contains(it.documentID) && it.ordenpadre != null
                                                                                             && componentesOrdenPedidos.Contains((int)it.ordenpadre)).ToListAsync();

            // Taken once so every status change in this save carries the same timestamp.
            DateTime fechahoraestado = UoWEF.DC.GetDateTime();

            foreach (var itRes in PlaniEntregaDetResults)
            {
                // Copies matching properties from the preview row; id is reset to 0 so the row is
                // inserted as new, enums are stored as ints and the item ids as JSON text.
                planientregadt p = itRes.CloneTo<planientregadt>(ignoreErrorOnCopySource: true);
                p.id = 0;
                p.serviciotransporte = (int)itRes.serviciotransporte;
                p.tipoempaque = (int)itRes.tipoempaque;
                p.itartidscontiene = JsonSerialization.Serialize(itRes.ItartsContieneIds);
                p.observac = itRes.observac;
                UoWEF.planientregadtRepo.Add(p);
                // The link to the header is made through the navigation property, because the
                // header has no key until it is saved.
                p.planientrega = newPlanientrega;

                // Filters the already loaded items in memory instead of querying once per row.
                var itPed = itartsPed.Where(it => itRes.ItartsContieneIds.Contains(it.id)).ToList();

                foreach (var it in itPed)
                {
                    await WorkFlowHelper.ChangeStatusItart(
                        UoWEF.DC,
                        it.documento,
                        it,
                        EstadoDocumento.EnProcesoDespachoTransporte,
                        UoWEF.DC.CurrentUser,
                        $"[{EstadoDocumento.EnProcesoDespachoTransporte.ToString()}] desde lista de despacho transporte",
                        fechahoraestado,
                        true);
                }
            }

            //Agregando componentes al despacho y se cambia el estado [Por despachar]
            foreach (var itComponente in ComponentesItartsPedido)
            {
                // Narrows the loose match above to the exact document and orden pair; a component
                // with no such parent among the selected items gets no status change, and
                // SingleOrDefault throws if two loaded items share one pair.
                var itPedido = itartsPed.Where(it => it.documentID == itComponente.documentID && it.orden == itComponente.ordenpadre).SingleOrDefault();
                if (itPedido != null)
                {
                    await WorkFlowHelper.ChangeStatusItart(
                        UoWEF.DC,
                        itComponente.documento,
                        itComponente,
                        EstadoDocumento.EnProcesoDespachoTransporte,
                        UoWEF.DC.CurrentUser,
                        $"Componente [{EstadoDocumento.EnProcesoDespachoTransporte.ToString()}] desde lista de despacho transporte. Item padre: {itComponente.ordenpadre}",
                        fechahoraestado,
                        true);
                }
            }

            try
            {
                // Writes the header, the detail rows and every status change made above.
                await UoWEF.BulkSaveChangesAsync();
            }
            catch (Exception ex)
            {
                // The original error is kept as the inner exception, and the finally block clears
                // IsBusy whether or not the save fails.
                throw new ApplicationException("Error creando lista de servicios de transporte con todos los pedidos", ex);
            }
            finally
            {
                IsBusy = false;
            }            
        }

        /// <summary>
        /// Copies the carrier's defaults into the inputs, or resets them when no carrier is found;
        /// no change notifications are raised for these properties.
        /// </summary>
        public async Task LoadInfoThirdServiceTransport()
        {
            await TransportShipping.LoadInfoThirdServiceTransport(ThirdpartyTransporterID);            

            if (TransportShipping.ThirdServiceTransport != null)
            {
                OriginCityID = TransportShipping.ThirdServiceTransport.CiudadOrigenID;
                ExclusiveConditionCity = TransportShipping.ThirdServiceTransport.CondicionCiudadDestinoEsEscluyente;
                // Any cities already selected are cleared before the carrier's defaults are added.
                DestinationsCitiesIds.Clear();
                DestinationsCitiesIds.AddRange(TransportShipping.ThirdServiceTransport.CiudadesDestinoPreferenciaIds);
                UseMessagingService = TransportShipping.ThirdServiceTransport.OfreceServicioMensajeria;
                UsePackageService = TransportShipping.ThirdServiceTransport.OfreceServicioPaqueteo;
                UseServiceValues = TransportShipping.ThirdServiceTransport.OfreceServicioValores;
            }
            else
            {
                // After a reset, ValidateInput reports missing origin, destinations and services
                // until the user fills them in.
                OriginCityID = null;
                ExclusiveConditionCity = false;
                DestinationsCitiesIds.Clear();
                UseMessagingService = false;
                UsePackageService = false;
                UseServiceValues = false;
            }
        }

        /// <summary>
        /// A row with id 0 exists only in the preview and is just removed from the list; a saved
        /// row has its items returned to Aprobado and is deleted from the database inside a
        /// transaction.
        /// </summary>
        public async Task QuitarPlaniEntregaDt(PlaniEntregaDetResult currentPlanientregaDt)
        {
            if (currentPlanientregaDt.id != 0)
            {
                // Complete is reached only after the status changes, the delete and the save
                // succeed; if anything throws first, the scope is disposed uncompleted and the
                // work is rolled back.
                using (TransactionScope tran = TransactionUtil.CrearTransactionScope(System.Transactions.IsolationLevel.ReadCommitted))
                {
                    //Obtener pedido
                    var docPedido = UoWEF.DocumentoRepo.GetById(currentPlanientregaDt.documentID);

                    //Obtener ítems de pedido
                    var itartsPed = UoWEF.DC.itart.Where(it => currentPlanientregaDt.ItartsContieneIds.Contains(it.id)).ToList();

                    foreach (var it in itartsPed)
                    {
                        await WorkFlowHelper.ChangeStatusItart(
                            UoWEF.DC,
                            docPedido,
                            it,
                            EstadoDocumento.Aprobado,
                            UoWEF.DC.CurrentUser,
                            $"Se devuelve a estado: [{EstadoDocumento.Aprobado.ToString()}] por eliminación del item de la lista de despacho transporte");
                    }

                    await UoWEF.planientregadtRepo.DeleteAsync(t => t.id == currentPlanientregaDt.id);
                    await UoWEF.DocumentoRepo.BulkSaveChangesAsync();

                    tran.Complete();
                }
            }
            else
            {
                // List.Remove drops the first entry equal to the argument and does nothing if none
                // is found.
                PlaniEntregaDetResults.Remove(currentPlanientregaDt);
            }
        }

        public async Task AnularPlaniEntrega()
        {
            // An unknown list id ends the method quietly, with nothing changed.
            var plaEntrega = UoWEF.PlaniEntregaRepo.GetById(CurrentPlaniEntregaResult.id);

            if (plaEntrega is null)
            {
                return;
            }

            // Obtener los ítems de la planilla de servicio transporte
            var plaientregasDt = UoWEF.PlaniEntregaRepo.GetPlaniEntregaDtResults(CurrentPlaniEntregaResult.id);
            var pedidoIds = plaientregasDt.Select(t => t.documentID).ToList();

            // Loads every item of every order on the list, not only the items the list covers, so
            // the check below covers whole documents.
            var itartsPedido = await UoWEF.DC.itart.Include(t => t.documento).Where(it => pedidoIds.Contains(it.documentID)).ToListAsync();
            int[] estadoDocPermitidos = new[] { (int)EstadoDocumento.EnProcesoDespachoTransporte, (int)EstadoDocumento.Aprobado };

            // One item of those documents in any state other than EnProcesoDespachoTransporte or
            // Aprobado blocks the void; the exception comes before any change, so nothing is
            // modified.
            if (itartsPedido.Any(t => estadoDocPermitidos.Contains(t.estado) == false))
            {
                throw new ValidationException($"No se puede anular la lista porque hay documentos relacionados allí que tienen un estado diferente a {ConstantsHelper.GetDescription(EstadoDocumento.EnProcesoDespachoTransporte)} y {ConstantsHelper.GetDescription(EstadoDocumento.Aprobado)} ");
            }

            //Asignando estado a planillas
            plaEntrega.estado = EstadosPlaniEntrega.Anulada.Codigo;

            foreach (var plDetResult in plaientregasDt)
            {
                var itsToUpdate = itartsPedido.Where(it => plDetResult.ItartsContieneIds.Contains(it.id)).ToList();                

                foreach (var it in itsToUpdate)
                {
                    // Items already in Aprobado are skipped, so only items still in dispatch are
                    // moved back.
                    if (it.estado == (int)EstadoDocumento.Aprobado)
                    {
                        continue;
                    }

                    var observac = $"Cambio de estado de: [{ConstantsHelper.GetDescription(EstadoDocumento.EnProcesoDespachoTransporte)}] a: [{ConstantsHelper.GetDescription(EstadoDocumento.Aprobado)}] por anulación de la lista de despacho transporte";
                    await WorkFlowHelper.ChangeStatusItart(
                        UoWEF.DC,
                        it.documento,
                        it,
                        EstadoDocumento.Aprobado,
                        UoWEF.DC.CurrentUser,
                        observac);
                }
            }

            // One save writes the list status and all item status changes.
            await UoWEF.BulkSaveChangesAsync();

        }

        /// <summary>
        /// Creates or overwrites the file at PathFileNameServiceTransport, loads the list's carrier
        /// and names the worksheet after the carrier's flat-file format; the stream is disposed
        /// when the method ends, after the export.
        /// </summary>
        public async Task ComandoExportExcelPlanilla()
        {
            using Stream excelFileCreate = new FileStream(PathFileNameServiceTransport, FileMode.Create);
            await TransportShipping.LoadInfoThirdServiceTransport(CurrentPlaniEntregaResult.transportaID);

            string nameWorkSheet = string.Empty;

            // A missing carrier gives null here, which falls to the default branch like any format
            // not listed.
            switch (TransportShipping.ThirdServiceTransport?.PlanoServicioTransportadora)
            {
                case TipoArchivoPlanoServicioTransportadora.CyrivikFormatoDetalleSaferbo:
                    nameWorkSheet = "Detalle_saferbo";
                    break;

                case TipoArchivoPlanoServicioTransportadora.CyrivikFormatoServientrega:
                    nameWorkSheet = "Servientrega";
                    break;

                case TipoArchivoPlanoServicioTransportadora.CyrivikFormatoTCC:
                    nameWorkSheet = "TCC";
                    break;

                case TipoArchivoPlanoServicioTransportadora.CyrivikFormatoDeprisa:
                    nameWorkSheet = "Deprisa";
                    break;

                case TipoArchivoPlanoServicioTransportadora.CyrivikFormatoAlDia:
                    nameWorkSheet = "AlDia";
                    break;

                default:
                    break;
            }

            SimpleExcelExporter simpleExcel = new SimpleExcelExporter(excelFileCreate, nameWorkSheet);

            // Obtener los ítems de la planilla de servicio transporte
            var planiEntregaDetResultsToExcel = UoWEF.PlaniEntregaRepo.GetPlaniEntregaDtResults(CurrentPlaniEntregaResult.id);

            // The item ids of each row are stored as JSON text and parsed into ItartsContieneIds;
            // for example, "[12,15]" appends 12 and 15, and rows with empty text add nothing.
            foreach (var planieDtRes in planiEntregaDetResultsToExcel)
            {
                if (!string.IsNullOrEmpty(planieDtRes.itartcontieneidscad))
                {
                    var plaIds = JsonSerialization.Deserialize<List<int>>(planieDtRes.itartcontieneidscad);
                    planieDtRes.ItartsContieneIds.AddRange(plaIds);
                }
            }

            // Every item id of the list, passed as one batch so the item data is loaded in a
            // single repository call.
            var itartContieneA = planiEntregaDetResultsToExcel.SelectMany(t => t.ItartsContieneIds, (t, t2) => t2).ToList();
            var itartEmbarqueResults = await UoWEF.DocumentoRepo.GetItartGeneralResults(itartContieneA);
            // Writing the rows, including how the items are grouped under each list row, is left
            // to TransportShipping.
            TransportShipping.ExportToExcel(simpleExcel, planiEntregaDetResultsToExcel, itartEmbarqueResults);
        }

        /// <summary>
        /// Writes one spreadsheet row per item of the current list to rutaarchivo, with dispatch
        /// data and any related purchase order.
        /// </summary>
        public async Task ComandoExportExcelPlanillaDetallada(string rutaarchivo)
        {
            ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel> excelFilePlanillaDespachoTransportadoraReporting = new ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel>(rutaarchivo, null);

            // Obtener los ítems de la planilla de servicio transporte
            var planiEntregaDetResultsToExcel = UoWEF.PlaniEntregaRepo.GetPlaniEntregaDtResults(CurrentPlaniEntregaResult.id);

            // Same parsing of the stored JSON item ids as in the other export.
            foreach (var planieDtRes in planiEntregaDetResultsToExcel)
            {
                if (!string.IsNullOrEmpty(planieDtRes.itartcontieneidscad))
                {
                    var plaIds = JsonSerialization.Deserialize<List<int>>(planieDtRes.itartcontieneidscad);
                    planieDtRes.ItartsContieneIds.AddRange(plaIds);
                }
            }

            var itartIds = planiEntregaDetResultsToExcel.SelectMany(t => t.ItartsContieneIds, (t, t2) => t2).ToList();

            var itGenRes = await UoWEF.DocumentoRepo.GetItartGeneralResults(itartIds);
            // Ids of the purchase order items linked to the order items, without repeats, so each
            // is looked up once.
            var itOrdenesCompraIds = itGenRes.Where(t => t.ItPedRelaDocCediItOrdCompraID.HasValue).Select(t => t.ItPedRelaDocCediItOrdCompraID).Distinct().ToList();

            // Lista de ítems de orden de compra relacionados con ítems de pedido
            var itartOCResults = await (from d in UoWEF.DC.documento
                                        join it in UoWEF.DC.itart on d.id equals it.documentID
                                        where itOrdenesCompraIds.Contains(it.id)
                                        select new
                                        {
                                            it.documentID,
                                            d.tipo,
                                            d.numero,
                                            d.fecha,
                                            itartID = it.id
                                        }).ToListAsync();

            List<ItartPedidoVentaPlanillaDespachoExcel> itartPedRows = new List<ItartPedidoVentaPlanillaDespachoExcel>();

            foreach (var itartGenResult in itGenRes)
            {
                ItartPedidoVentaPlanillaDespachoExcel itartPedRow = new ItartPedidoVentaPlanillaDespachoExcel()
                {
                    id = itartGenResult.id,
                    orden = itartGenResult.orden,
                    articuloID = itartGenResult.articuloID,
                    nomarticulo = itartGenResult.nomarticulo,
                    tipo = itartGenResult.TipoDocumento,
                    numero = itartGenResult.NumeroDocumento,
                    despachodirecto = itartGenResult.despachodirecto ?? false
                };

                // The programa column is filled only when the order document's extra data has a
                // non-empty Programa.
                var datosExtraPedido = DatosExtraHelper.FindObject<PedidoVentaCyrivikDatosExtra>(itartGenResult.DatosExtraDoc);
                if (datosExtraPedido != null)
                {
                    if (!string.IsNullOrEmpty(datosExtraPedido.Programa))
                    {
                        itartPedRow.programa = datosExtraPedido.Programa;
                    }
                }

                // Dispatch fields, the afiliado name and the purchase order data are filled only
                // when the item has its own extra data.
                if (!string.IsNullOrEmpty(itartGenResult.DatosExtra))
                {
                    var itarDatosExtraPedido = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(itartGenResult.DatosExtra);
                    if (itarDatosExtraPedido != null)
                    {
                        itartPedRow.numguia = itarDatosExtraPedido.NumeroGuia;
                        itartPedRow.fechadespacho = itarDatosExtraPedido.FechaDespacho;
                        itartPedRow.fechaentrega = itarDatosExtraPedido.FechaEntrega;
                        itartPedRow.numeroexternoremisionfactura = itarDatosExtraPedido.NumExternoRemisionFactura;
                        itartPedRow.numeroexternoremision = itarDatosExtraPedido.NumExternoRemision;
                        itartPedRow.fechafactura = itarDatosExtraPedido.FechaFactura;
                        itartPedRow.nombretransportador = itarDatosExtraPedido.NomTransportador;
                        itartPedRow.documentopersonarecibe = itarDatosExtraPedido.DocumentoPersonaRecibe;
                        itartPedRow.nombrepersonarecibe = itarDatosExtraPedido.NombrePersonaRecibe;
                        itartPedRow.afiliado = itartGenResult.NomTerceroDoc;
                        if (itartGenResult.ItPedRelaDocCediItOrdCompraID.HasValue) 
                        {
                            // A linked purchase order item that the query did not return aborts
                            // the whole export with an error naming the order and article; no file
                            // is written, because Export runs only after the loop.
                            var itOC = itartOCResults.SingleOrDefault(t => t.itartID == itartGenResult.ItPedRelaDocCediItOrdCompraID);
                            if (itOC == null)
                            {
                                throw new ApplicationException($"No se encontró la orden de compra para [item de orden de compra]: {itartGenResult.ItPedRelaDocCediItOrdCompraID} en el pedido: {itartGenResult.TipoDocumento}-{itartGenResult.NumeroDocumento}, articuloID: {itartGenResult.articuloID}");
                            }

                            // Type and number are joined with no separator.
                            itartPedRow.nroordencompra = itOC.tipo + itOC.numero;
                            itartPedRow.fechaordencompra = itOC.fecha;
                        }
                    }
                }

                itartPedRows.Add(itartPedRow);
            }

            // All rows are written in one call after every item has been processed.
            excelFilePlanillaDespachoTransportadoraReporting.Export(itartPedRows);
        }
    }
}
