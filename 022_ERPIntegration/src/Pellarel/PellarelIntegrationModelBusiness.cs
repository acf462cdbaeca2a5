/*
 * Brings redemption orders from a SOAP service into the local ERP as sales documents, using a JSON
 * staging store kept in a settings value. GetPedidosRedencionPellarelDesdeServicioWeb reads the
 * orders and merges them into that store. ConvertPellarelSalesOrderAndImportToPritelor then
 * validates them, creates missing customers, establishments and postal addresses, records problems
 * on each order, and turns the problem-free ones into PedidoVenta objects. ImportSalesOrders
 * builds or extends one ERP document per order with SalesDocument, retries after failures, and
 * removes the saved orders from the store. The conversion must run before the import, because it
 * fills the shared lists of existing codes, customers, addresses and articles that the import
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Data.Core.Repositories.EF;
using Newtonsoft.Json.Linq;
using ERP.Integration.Model.LocalERP;
using System.Diagnostics;
using ERP.Core;
using ERP.Entities.Integration;
using Newtonsoft.Json;
using ERP.Integration.Core;
using ERP.Integration.Model.ExternalERPs.Pellarel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Fennetix.Common.Data.Core.Common;
using System.Buffers;
using Fennetix.Common.DataIO;
using Microsoft.EntityFrameworkCore;
using Z.EntityFramework.Plus;
using ERP.DAL.Repositories;
using ERP.Sales;
using ERP.Entities;
using ERP.Constants;
using ERP.Sales.Services;
using Fennetix.Common.Core;
using Microsoft.VisualBasic;
using ERP.Core.DatosExtra;
using ERP.Integration.Core.ExternalERPs.Pellarel;
using System.Linq.Expressions;
using Fennetix.Common.Data.DataTransfer;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Integration.Model.ExternalERPs;
using Fennetix.Common.Synchronization;
using Microsoft.Data.SqlClient;
using GalnoLio;
using EstadoDocumento = ERP.Constants.EstadoDocumento; // ERP.Entities.Integration also holds an EstadoDocumento (a data class); these states are ERP.Constants ones
using documento = ERP.Entities.documento; // ERP.Entities.Integration also holds a documento (a DTO); this code works on the table entity


namespace ERP.Integration.Pellarel
{
    public partial class PellarelIntegrationModel : IntegrationModelBase
    {

        /// <summary>
        /// Holds the service address, the credentials and the program, language, role and
        /// device-type values sent on every SOAP call. The constructor rejects a null value.
        /// </summary>
        public PellarelConnectionConfiguration PellarelConnectionConfiguration { get; set; }
        public int nPedidosLeidosERPExterno = 0;
        /// <summary>
        /// Set to true by any logged error, registered order problem or failed step, and never set
        /// back to false in this class. Callers read it after a run to know whether anything went
        /// wrong.
        /// </summary>
        public bool AnyErrorOrValidationFailed { get; set; }
        /// <summary>
        /// Optional callback that receives each log message as plain text, while Trace gets the
        /// HTML-wrapped form. It is invoked only when assigned.
        /// </summary>
        public Action<string> ReportProgress;


        #region Propiedades
        /// <summary>
        /// Pairs of (tipo, numexterno) for ERP documents that already exist for the incoming
        /// orders. ConvertPellarelSalesOrderToPriteLorSalesOrder fills it. ImportSalesOrders reads
        /// it to choose between creating and extending a document, and appends each order it saves,
        /// so the conversion has to run first.
        /// </summary>
        List<Tuple<string, string>> codigosexternosPedidosIdsExistentes = new List<Tuple<string, string>>();
        /// <summary>
        /// Customers found for the incoming order ids, plus those created during conversion, so
        /// that address creation can find the owner of each new address.
        /// </summary>
        List<tercero> tercerosExistentes = new List<tercero>();
        List<articulo> articulosExistentes = new List<articulo>();
        /// <summary>
        /// Postal addresses whose external code matches an order item's address id, extended with
        /// the addresses created during conversion.
        /// </summary>
        List<direccionpostal> direccionesExistentes = new List<direccionpostal>();
        #endregion



        #region Constructores


        /// <summary>
        /// Both the shared unit of work and the factory go to the base class. The methods below use
        /// UOW for bulk validation and DelegateCreateUoWEFDC for steps that need their own unit of
        /// work, such as the staging-store update and each per-order save.
        /// </summary>
        public PellarelIntegrationModel(ERP.DAL.Repositories.UnitOfWorkEF uow, Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateNewUnitOfworkWithERPContext
                            , PellarelConnectionConfiguration pellarelConnectionConfiguration
            )
                : base(uow, delegateCreateNewUnitOfworkWithERPContext)
            {
                if (pellarelConnectionConfiguration == null)
                    throw new ArgumentNullException(nameof(PellarelConnectionConfiguration));

                this.PellarelConnectionConfiguration = pellarelConnectionConfiguration;
            }

        #endregion


        #region Independent API methods - Must be public

        /// <summary>
        /// Serves only entities whose type has the simple name of PedidoVenta, with data from
        /// GetPedidosRedencion for the last sync date; any other type throws. The result is cast to
        /// List&lt;TRemote&gt;, and that cast throws InvalidCastException when TRemote does not
        /// match what GetPedidosRedencion returns.
        /// </summary>
        public override async Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly,
            int last_Sync_Version, DateTime last_Sync_Date)
        {   object resultEntities = null;
            // Comparing Name rather than the Type itself means any type called PedidoVenta, from
            // any namespace, takes this branch.
            if (localType.Name == typeof(PedidoVenta).Name){
                resultEntities = await GetPedidosRedencion(last_Sync_Date);
            }

            else
            {
                throw new Exception($"La sincronización de la entidad no se ha configurado. Entidad: {localType.Name}. Sincronizacion Base.");
            }

                
            return (List<TRemote>)resultEntities;

        }

        /// <summary>
        /// Attaches a problem to one order, and optionally to one of its items by Item number. An
        /// order with any problem is left out of the conversion and stays in the staging store, so
        /// the order's ProblemDetails list must already exist.
        /// </summary>
        void RegisterProblemInCurrentDataSource(string message, GalnoLio.PedidosLogisticaEntity pedidosLogisticaEntity, int? itemId = null)
        {

            // A null order is rejected because the problem has nowhere to be stored. Callers that
            // look the order up with SingleOrDefault reach this when no order matches.
            if (pedidosLogisticaEntity == null)
                throw new InvalidOperationException($"El parametro '{nameof(pedidosLogisticaEntity)}' es nulo, por lo tanto no se puede crear un registro de problema asociado a él");

            AnyErrorOrValidationFailed = true;
            // PedidoId is copied from the order so each problem records which order it belongs to.
            pedidosLogisticaEntity.ProblemDetails.Add(
                new PellarelProblemDetail()
                {
                    PedidoId = pedidosLogisticaEntity.IDPedido,
                    ItemId = itemId,
                    Message = message
                }
            );

            // Problems go to Trace as error-styled HTML but, unlike RecordConnectorEventLog, they
            // are not passed to ReportProgress.
            Trace.WriteLine(FormatTextInHtml(message, true));
           

        }

        /// <summary>
        /// Logs a message to Trace as HTML and to ReportProgress as plain text. A message flagged
        /// as an error also raises AnyErrorOrValidationFailed; a non-error call never clears it.
        /// </summary>
        private void RecordConnectorEventLog(string message, bool isErrorOrValidation = false)
        {
            if (isErrorOrValidation)
                AnyErrorOrValidationFailed = isErrorOrValidation;

            Trace.WriteLine(FormatTextInHtml(message, isErrorOrValidation));
            ReportProgress?.Invoke(message);

        }


        /// <summary>
        /// Merges changed orders into the staging store, which is kept as JSON in
        /// DatosPedidosRedencionAIntegrar. Each order replaces the stored order with the same
        /// IDPedido, and an order in Delete state only removes it. Returns the whole merged list,
        /// including orders stored by earlier runs. Without changed orders (null) it only reads the store, as the
        /// connector view model does when it loads (021 PellarelSalesOrderConnectorManagerViewModel.LoadData).
        /// </summary>
        public async Task<List<GalnoLio.PedidosLogisticaEntity>> UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource(
            List<GalnoLio.PedidosLogisticaEntity> changedSalesOrders = null)
        {
            // This empty data source is used as-is when the stored setting is empty.
            PellarelPriteLorSalesOrderDataSource pellarelPriteLorSalesOrderDataSource = new PellarelPriteLorSalesOrderDataSource();

            // The settings read, merge and save run synchronously on a thread-pool thread with
            // their own unit of work, so this work never touches the shared UOW context.
            await Task.Run(() =>
            {
                using (ERP.DAL.Repositories.UnitOfWorkEF _uow = this.DelegateCreateUoWEFDC())
                {
                    // DatosPedidosRedencionAIntegrar is the setting that holds the whole staging
                    // store as one JSON document.
                    var pellarelSettings = new ERP.Core.PellarelSettings(_uow);

                    // If the setting is empty, the store starts from a new
                    // PellarelPriteLorSalesOrderDataSource.
                    if (!String.IsNullOrEmpty(pellarelSettings.DatosPedidosRedencionAIntegrar.Value))
                        pellarelPriteLorSalesOrderDataSource = JsonConvert.DeserializeObject<ERP.Integration.Model.ExternalERPs.Pellarel.PellarelPriteLorSalesOrderDataSource>(pellarelSettings.DatosPedidosRedencionAIntegrar.Value);


                    if(changedSalesOrders != null)
                    foreach (var changedSalesOrder in changedSalesOrders)
                    {
                        // SingleOrDefault throws if the store ever held two orders with the same
                        // IDPedido. The remove-then-add below keeps the ids unique.
                        var existingSalesOrder = pellarelPriteLorSalesOrderDataSource.Data.SingleOrDefault(t => t.IDPedido == changedSalesOrder.IDPedido);

                        if (existingSalesOrder != null)
                            pellarelPriteLorSalesOrderDataSource.Data.Remove(existingSalesOrder);

                        // An order in Delete state is only removed; any other order replaces the
                        // stored one. ImportSalesOrders relies on this by sending Delete entries
                        // that carry only the id of each imported order.
                        if (changedSalesOrder.EntityState != (int)EntityState.Delete)
                            pellarelPriteLorSalesOrderDataSource.Data.Add(changedSalesOrder);

                    }

                    // The whole store is re-serialized and compared with the stored text, so a run
                    // that changes nothing skips the save. An empty setting differs from any
                    // serialized store, so it gets written the first time.
                    var newDocsString = JsonConvert.SerializeObject(pellarelPriteLorSalesOrderDataSource);
                    if (pellarelSettings.DatosPedidosRedencionAIntegrar.Value != newDocsString)
                    {
                        RecordConnectorEventLog("Salvando los datos en el contenedor de datos externo");
                        pellarelSettings.DatosPedidosRedencionAIntegrar.Value = newDocsString;
                        pellarelSettings.DatosPedidosRedencionAIntegrar.Save(false);
                        RecordConnectorEventLog("Datos guardados correctamente en el contenedor de datos externo");
                    }
                }
            });


            // Returns the merged Data list rather than the changed orders, so callers get every
            // order still waiting in the store.
            return pellarelPriteLorSalesOrderDataSource.Data;
        }

        /// <summary>
        /// Runs two phases in order: first the conversion (validation, master-data creation,
        /// PedidoVenta building, store update), then the import into ERP documents.
        /// tipodocRedencionID selects the document type for both. The returned list holds every
        /// converted order, whether or not the import saved it.
        /// </summary>
        public async Task<List<PedidoVenta>> ConvertPellarelSalesOrderAndImportToPritelor(
            List<GalnoLio.PedidosLogisticaEntity> pedidosLogisticaEntities, string tipodocRedencionID = "PEF1")
        {
            List<PedidoVenta> pellarelPedidosPreparedForImport;
            try
            {
                // Any exception from the conversion stops the whole call before the import starts.
                pellarelPedidosPreparedForImport = await ConvertPellarelSalesOrderToPriteLorSalesOrder(pedidosLogisticaEntities, tipodocRedencionID);
            }
            catch (Exception ex)
            {
                AnyErrorOrValidationFailed = true;

                // Joins the messages of the exception and each inner exception with spaces, e.g.
                // "A B C" for three nested levels. The loop leaves ex pointing at the innermost
                // exception, and that is the one rethrown below.
                string globalErrorStr = ex.Message;
                while (ex.InnerException != null)
                {
                    globalErrorStr += " " + ex.InnerException.Message;
                    ex = ex.InnerException;
                }

                var erpOrderProcessingMessage = $"Error preparando pedidos desde Pellarel -------------->>> {globalErrorStr}";
                RecordConnectorEventLog(erpOrderProcessingMessage ?? "", true);
                // Rethrown after logging, so the caller sees the failure and the import is never
                // attempted.
                throw ex;
            }

            // ImportSalesOrders logs its failures and sets AnyErrorOrValidationFailed instead of
            // rethrowing them, so callers should check that flag after this returns.
            await this.ImportSalesOrders(pellarelPedidosPreparedForImport, tipodocRedencionID);
            return pellarelPedidosPreparedForImport;

        }


        /// <summary>
        /// Reads the current orders from the SOAP service and, when paraImportar is true, merges
        /// them into the staging store. The result is then the whole store, including orders left
        /// over from earlier runs. With leerServicioPellarel false the service is not called, so
        /// only stored orders are returned.
        /// </summary>
        public async Task<List<GalnoLio.PedidosLogisticaEntity>> GetPedidosRedencionPellarelDesdeServicioWeb(
            bool paraImportar = true, bool leerServicioPellarel = true)
        {
            // Stays empty when leerServicioPellarel is false, so the store update below only reads
            // the stored orders.
            List<GalnoLio.PedidosLogisticaEntity> pedidosLogisticaEntities = new List<GalnoLio.PedidosLogisticaEntity>();


            // Uses the SOAP 1.2 endpoint from the client's generated configuration, unless
            // UriServicioweb is set; in that case that address replaces it.
            var client = new GalnoLio.PedidosSoapClient(GalnoLio.PedidosSoapClient.EndpointConfiguration.PedidosSoap12);
            if (!string.IsNullOrEmpty(PellarelConnectionConfiguration.UriServicioweb))
            {
                client = new GalnoLio.PedidosSoapClient(GalnoLio.PedidosSoapClient.EndpointConfiguration.PedidosSoap12, PellarelConnectionConfiguration.UriServicioweb);
            }

            try
            {
                var stopWatchTest = Stopwatch.StartNew();
                RecordConnectorEventLog("Inicio de lectura pedidos Pellarel");

                if (leerServicioPellarel)
                {
                    // The service returns the orders currently marked as ready for logistics. They
                    // are sorted by ascending IDPedido before they are logged and stored.
                    pedidosLogisticaEntities = (await client.PedidosMarcarVigentesparaOrdenarLogisticaToListAsync(this.PellarelConnectionConfiguration.Usuario, this.PellarelConnectionConfiguration.Clave,
                        this.PellarelConnectionConfiguration.IdPrograma, this.PellarelConnectionConfiguration.IdIdioma, this.PellarelConnectionConfiguration.IdRoleAutenticado, (byte)this.PellarelConnectionConfiguration.IdTipoEquipoOrigen)).Body.PedidosMarcarVigentesparaOrdenarLogisticaToListResult.lstPedidos.OrderBy(t => t.IDPedido).ToList();

                    // Each order gets a fresh empty problem list, which
                    // RegisterProblemInCurrentDataSource needs to exist.
                    pedidosLogisticaEntities.ForEach(t => t.ProblemDetails = new List<PellarelProblemDetail>());

                    // Counts items across all orders, e.g. three orders with 2, 1 and 4 items give
                    // 7.
                    var totalItemsPedidosLeidos = pedidosLogisticaEntities
                        .SelectMany(p => p.lstPedidosPremiosLogistica).Count();
                    RecordConnectorEventLog($"Tiempo transcurrido consumiendo servicio web pellarel: {stopWatchTest.ElapsedMilliseconds.ToString()}ms, Pedidos: {pedidosLogisticaEntities.Count}, ItemsPedidos: {totalItemsPedidosLeidos}");
                }



                var pellarelPedidos = pedidosLogisticaEntities;
                var PellarelPedidosItems = pellarelPedidos.SelectMany(p => p.lstPedidosPremiosLogistica).Count();


                RecordConnectorEventLog($"Total pedidos acumulados a procesar: {pellarelPedidos.Count}, ItemsPedidos: {PellarelPedidosItems}");


            }
            catch (Exception ex)
            {
                // Any failure while reading, including a SOAP fault, is wrapped with a fixed
                // message, with the original kept as InnerException.
                var exception = new Exception("Error descargando pedidos de redención desde el servicio web Pellarel", ex);
                throw exception;
            }

            // Without paraImportar the caller gets only what the service returned, and the store
            // is left untouched.
            if (paraImportar)
                try
                {
                    var stopWatchTest = Stopwatch.StartNew();
                    // From here on the list is the whole store, including orders left over from
                    // earlier runs. The counts logged below can therefore exceed the counts read
                    // from the service.
                    pedidosLogisticaEntities = await UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource(pedidosLogisticaEntities);
                    RecordConnectorEventLog($"Tiempo transcurrido almacenando datos en contenedor intermedio: {stopWatchTest.ElapsedMilliseconds}ms");
                }
                catch (Exception ex)
                {

                    // Store failures set the error flag before being wrapped, unlike service
                    // failures above, which are only rethrown.
                    this.AnyErrorOrValidationFailed = true;
                    var milog = new Exception("Error almacenando pedidos de redención en la base de datos. ", ex);
                    throw milog;
                }

            var pellarelPedidosItems = pedidosLogisticaEntities.SelectMany(p => p.lstPedidosPremiosLogistica).Count();

            RecordConnectorEventLog($"Pedidos a importar: {pedidosLogisticaEntities.Count}, ItemsPedidos: {pellarelPedidosItems} ");
            return pedidosLogisticaEntities;
        }

        /// <summary>
        /// Parses data as a JSON array and writes it back with Json.NET's default indented
        /// formatting. Input that is not an array makes JArray.Parse throw.
        /// </summary>
        private string FixSchemaJsonForlstPedidosPremiosLogistica(string data)
        {
            return JArray.Parse(data).ToString();
        }



        #region Import orders Methods

        /// <summary>
        /// Creates one customer per Cliente in batch mode on the shared UOW context and returns the
        /// created entities in input order.
        /// </summary>
        public async Task<List<tercero>> ImportarTerceros(List<Cliente> tercerosACrear)
        {
            List<tercero> listaTercerosNuevos = new List<tercero>();
            ThirdCRUDHelper ThirdCrudHelp = new ThirdCRUDHelper(UOW.DC) { BatchMode = true };

            foreach (var item in tercerosACrear)
            {
                // Each creation is awaited before the next starts, so customers are created one at
                // a time in list order.
                var tercero = await ThirdCrudHelp.CreateCustomer(item);
                listaTercerosNuevos.Add(tercero);
            }
            if (listaTercerosNuevos.Any())
                RecordConnectorEventLog("Importando nuevos terceros");
            // The batch is confirmed and UOW is bulk-saved even when the list is empty.
            ThirdCrudHelp.ConfirmBatchOperation();
            await UOW.BulkSaveChangesAsync(false);


            return listaTercerosNuevos;
        }

        /// <summary>
        /// Follows the same batch pattern as ImportarTerceros for postal addresses, creating each
        /// one linked to the customer in its tuple. The created entities are returned so the caller
        /// can add them to its cache.
        /// </summary>
        public async Task<List<direccionpostal>> ImportarDirecciones(List<Tuple<DireccionPostal, tercero>> direccionesPostalesTerceros)
        {
            List<direccionpostal> listaDirecciones = new List<direccionpostal>();
            AddressCRUDHelper AddressCRUDHelp = new AddressCRUDHelper(UOW.DC) { BatchMode = true };
            foreach (var item in direccionesPostalesTerceros)
            {
                var direccion = AddressCRUDHelp.CreatePostalAddressRelatingThird(item.Item1, item.Item2);
                listaDirecciones.Add(direccion);
            }

            AddressCRUDHelp.ConfirmBatchOperation();
            await UOW.BulkSaveChangesAsync(false);


            return listaDirecciones;
        }

        /// <summary>
        /// Turns each PedidoVenta into an ERP sales document, each in its own unit of work. A new
        /// order gets a full document; an order whose (tipo, numexterno) is already in
        /// codigosexternosPedidosIdsExistentes only gets the lines it does not have yet. A failure
        /// ends the current pass, marks the order to be skipped and starts another pass. At the
        /// end, every saved order is removed from the staging store. Its result is always true.
        /// </summary>
        private async Task<bool> ImportSalesOrders(
            List<ERP.Entities.Integration.PedidoVenta> pedidos, string TipodocPE = "PEF1")
        {
            var stopwatch = Stopwatch.StartNew();

            RecordConnectorEventLog("Inicio de importación de pedidos a PRITELOR");
            // Kept across passes so the catch block knows which order caused a failure.
            PedidoVenta erpOrderBeingProcessed = null;
            // Counts consecutive failed passes: each failure adds one, and each saved order resets
            // it to zero.
            int errors = 0;

            bool stringResultProcessed = false;
            string globalErrorStr = null;

            SalesDocument salesDocumentBuilder = null;
            int promocionCounter = 0;
            string articuloId = string.Empty;

            // numexterno values saved in this call. They are used to skip those orders on later
            // passes and, at the end, to delete them from the staging store.
            List<string> pedidosIdsConvertidos = new List<string>();

            while (!stringResultProcessed)
            {

                // Before a retry pass, entities still marked Added on the shared UOW context are
                // detached, so a later save on that context does not write them.
                if (errors > 0)
                {
                    foreach (var entry in UOW.DC.ChangeTracker.Entries().ToList())
                    {
                        if (entry.State == Microsoft.EntityFrameworkCore.EntityState.Added)
                        {
                            entry.State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                        }
                    }
                }

                // Because the count resets on each success, the loop stops after six failures in a
                // row: the first pass plus five retries with no order saved between them.
                if (errors > 5)//reintente cinco veces antes de detener la sincronización por problemas de exportación
                    break;



                string[] documentsIdsProccessedWithErrors = { };
                using (var pedidosQueryEnumerator = pedidos.GetEnumerator())
                {
                    try
                    {
                        while (pedidosQueryEnumerator.MoveNext())
                        {
                            var PED = pedidosQueryEnumerator.Current;
                            // Orders that caused a failure in an earlier pass carry
                            // OmitirCreacionPorError and are not attempted again in this call.
                            if (PED.OmitirCreacionPorError || documentsIdsProccessedWithErrors.Any() && !documentsIdsProccessedWithErrors.Contains(PED.numexterno))
                                continue;

                            // Each order has its own unit of work, disposed in the finally block,
                            // so a failing order leaves no tracked changes in the next order's
                            // context.
                            var unitOfworkProcess = this.DelegateCreateUoWEFDC.Invoke();

                            try
                            {

                                ProductCRUDHelper productCRUDHelp = new ProductCRUDHelper(unitOfworkProcess.DC);
                                ThirdCRUDHelper ThirdCrudHelp = new ThirdCRUDHelper(unitOfworkProcess.DC);

                                AddressCRUDHelper AddressCRUDHelp = new AddressCRUDHelper(unitOfworkProcess.DC);



                                // Recorded before any database change for the order, so the catch
                                // block can flag this order.
                                erpOrderBeingProcessed = PED;

                                promocionCounter++;
                                var pedredencionNumeroexterno = PED.numexterno;
                                var pedredencionTipodocumento = PED.tipo;
                                // Matches on both document type and external number.
                                // SingleOrDefault relies on the Any guard further down, which
                                // keeps each pair in the list only once.
                                var pedidoWithTheSameExternalCode = this.codigosexternosPedidosIdsExistentes.SingleOrDefault(t => t.Item2 == pedredencionNumeroexterno && t.Item1 == pedredencionTipodocumento);
                                if (pedidoWithTheSameExternalCode != null)
                                {
                                    // An order saved earlier in this call is also in the list by
                                    // now, so on a retry pass it would look like an existing
                                    // order. This check skips it instead of processing it again.
                                    if (pedidosIdsConvertidos.Contains(PED.numexterno))
                                        continue;
                                    RecordConnectorEventLog($"Importando pedido existente: {pedredencionNumeroexterno}");

                                }
                                else
                                {
                                    RecordConnectorEventLog($"Importando nuevo pedido: {pedredencionNumeroexterno}");
                                }

                                // The server date from the database is used as the status-change
                                // date, so every header and line change for this order gets the
                                // same timestamp.
                                DateTime serversystemdate = unitOfworkProcess.DC.GetDateTime();

                                // New orders get a builder for a new document of type TipodocPE on
                                // this machine; existing orders load the stored document by id.
                                if (pedidoWithTheSameExternalCode == null)
                                    salesDocumentBuilder = new SalesDocument(unitOfworkProcess, TipodocPE, Environment.MachineName, this.DelegateCreateUoWEFDC);
                                else
                                {
                                    // Single throws when no document, or more than one, has this
                                    // tipo and numexterno, and that failure goes through the retry
                                    // path.
                                    var newIdDoc = unitOfworkProcess.DC.documento.Where(d => d.tipo == pedredencionTipodocumento && d.numexterno == pedredencionNumeroexterno).Select(d => d.id).Single();
                                    salesDocumentBuilder = new SalesDocument(unitOfworkProcess, newIdDoc, this.DelegateCreateUoWEFDC);
                                }


                                // Promotions, the zero-total check and stock details on items are
                                // turned off, so the document's values come from the order rather
                                // than from those rules.
                                salesDocumentBuilder.PromocionesActivadas = false;
                                salesDocumentBuilder.ValidarVrTotalCero = false;
                                salesDocumentBuilder.OmitirPonerInfoStockEnItem = true;

                                documento documento = salesDocumentBuilder.Documento;
                                // Header fields are written only for new documents. An existing
                                // document keeps its header and only receives missing lines.
                                if (pedidoWithTheSameExternalCode == null)
                                {
                                    salesDocumentBuilder.SetNumexterno(PED.numexterno);
                                    documento.tipo = pedredencionTipodocumento;
                                    // numero is numexterno left-padded with zeros to ten
                                    // characters, e.g. "4821" becomes "0000004821". The
                                    // existing-line query below rebuilds the number the same way.
                                    documento.numero = pedredencionNumeroexterno.PadLeft(10, '0');
                                    documento.anulado = false;
                                    documento.revisado = null;
                                    documento.fecha = Convert.ToDateTime(PED.fecha);
                                    // fecha1 and fecha2 take only the date part of the creation
                                    // date.
                                    documento.fecha1 = PED.fechacreacion.Date;
                                    documento.fecha2 = PED.fechacreacion.Date;
                                    documento.anulado = false;
                                    documento.estadoproceso = 1;
                                    documento.vendedorID = PED.vendedorID;
                                    documento.cobradorID = PED.cobradorID;
                                    documento.logfecreo = DateTime.Now;
                                    documento.areadatosID = PED.areadatosID;

                                    documento.datosextra = PED.datosextra;
                                    documento.fideprogramaID = PED.FideProgramaID;

                                    // The customer is loaded through this unit of work's
                                    // repository rather than taken from the conversion cache,
                                    // which belongs to the shared context.
                                    var terceroImporter = unitOfworkProcess.TerceroRepo.GetById(PED.terceroID1);
                                    salesDocumentBuilder.SetCliente(terceroImporter, false);
                                    documento.tercero = terceroImporter;


                                    // A second party is set only when the order names an
                                    // establishment that is a different party from the customer.
                                    if (PED.TerceroPedido != null && PED.TerceroPedidoEstablecimiento != null && PED.TerceroPedido.id != PED.TerceroPedidoEstablecimiento.id)
                                    {
                                        var terceroPedidoEstablecimiento = unitOfworkProcess.TerceroRepo.GetById(PED.TerceroPedidoEstablecimiento.id);
                                        salesDocumentBuilder.SetTercero2(terceroPedidoEstablecimiento);
                                    }

                                }
                                // A new document is marked unsynchronized and moved to Validado
                                // once, with the current user and the server date.
                                if (pedidoWithTheSameExternalCode == null)
                                {
                                    documento.sincronizado = false;
                                    ERP.Core.WorkFlowHelper.ChangeStatusDocument(unitOfworkProcess.DC, documento, EstadoDocumento.Validado,
                                        unitOfworkProcess.DC.CurrentUser, null, serversystemdate);
                                }

                                #region Foma de pago

                                if (pedidoWithTheSameExternalCode == null)
                                {
                                    // All payment details end up on one payment line. The first
                                    // detail creates it with value 0, and later details only
                                    // change its payment form, so with several details the last
                                    // one's form wins. A form id that is not found falls back to
                                    // form "002".
                                    foreach (var item in PED.DetallesPago)
                                    {
                                        var fpago = unitOfworkProcess.FPagoRepo.GetById(item.fpagoID);
                                        fpago = fpago ?? unitOfworkProcess.FPagoRepo.GetById("002");

                                        itfpago itfpago = null;
                                        if (salesDocumentBuilder.Itfpagos.Count() == 0)
                                            itfpago = salesDocumentBuilder.AddItfpago(fpago, 0);
                                        else
                                        {
                                            itfpago = salesDocumentBuilder.Itfpagos.First();
                                            salesDocumentBuilder.SetFpago(fpago, itfpago);

                                        }

                                        itfpago.areadatosID = PED.areadatosID;
                                    }
                                }

                                #endregion

                                // Pairs of (articuloID, datosextra) for the lines already on an
                                // existing document, used to detect lines that were imported
                                // before.
                                List<Tuple<string, string>> ItemsFromTheExistentDoc = new List<Tuple<string, string>>();

                                if (pedidoWithTheSameExternalCode != null)
                                {
                                    // The lines are found by tipo and the ten-digit padded numero,
                                    // the same value set on new documents above.
                                    var numeroConCeros = pedredencionNumeroexterno.PadLeft(10, '0');
                                    var itemsExistentesQuery = from d in unitOfworkProcess.DocumentoRepo.GetQuery()
                                                               join it in unitOfworkProcess.ItartRepo.GetQuery() on d.id equals it.documentID
                                                               where d.tipo == pedredencionTipodocumento && d.numero == numeroConCeros
                                                               select new { it.articuloID, it.datosextra };

                                    foreach (var itemExistente in itemsExistentesQuery.ToList())
                                    {
                                        ItemsFromTheExistentDoc.Add(new Tuple<string, string>(itemExistente.articuloID, itemExistente.datosextra));
                                    }
                                }

                                // Reset for each order so the error message names an article of
                                // the current order, or none.
                                articuloId = string.Empty;

                                #region "Codificar"

                                foreach (var item in PED.DetallesPedido)
                                {

                                    var xarticuloID = item.articuloID;


                                    // Lines with no article id are dropped without a problem being
                                    // recorded.
                                    if (xarticuloID == null || String.IsNullOrEmpty(xarticuloID))
                                    {
                                        continue;
                                    }

                                    articuloId = xarticuloID;
                                    bool itemAlreadyExists = false;
                                    // A line counts as already imported when the document has a
                                    // line with the same article whose extra data carries the same
                                    // Item number. For example, an existing line for article
                                    // "00042" with Item 2 makes an incoming "00042" line with Item
                                    // 2 be skipped, while one with Item 3 is added.
                                    if (ItemsFromTheExistentDoc.Any() && pedidoWithTheSameExternalCode != null)
                                    {
                                        foreach (var itemExistente in ItemsFromTheExistentDoc.Where(it => it.Item1 == xarticuloID).ToList())
                                        {
                                            ItartPedidoVentaCyrivikDatosExtra itemNuevoPellarelDx = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(item.datosextra);
                                            if (itemNuevoPellarelDx != null)
                                            {
                                                ItartPedidoVentaCyrivikDatosExtra itemExistentePellarelDx = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(itemExistente.Item2);
                                                if (itemExistentePellarelDx != null && itemNuevoPellarelDx.Item == itemExistentePellarelDx.Item && xarticuloID == itemExistente.Item1)
                                                {
                                                    itemAlreadyExists = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (itemAlreadyExists)
                                        continue;

                                    // Loads the article, with its account group included, through
                                    // this order's unit of work.
                                    var existingArticulo = unitOfworkProcess.ArticuloRepo.GetByIDWithIncludeGrupoCtas(xarticuloID);
                                    // A missing article is created from item.articulo and the line
                                    // is then skipped, so that line is not added to the document
                                    // in this pass.
                                    if (existingArticulo == null)
                                    {
                                        existingArticulo = await productCRUDHelp.CreateProduct(item.articulo);
                                        continue;
                                    }
                                    else
                                    {
                                        // Only existing documents log each added line; new
                                        // documents get all their lines without a per-line log.
                                        if (pedidoWithTheSameExternalCode != null)
                                            RecordConnectorEventLog($"Se agregó un nuevo item: {item.orden.ToString()} - {existingArticulo.detalle}, al pedido existente: {pedredencionNumeroexterno}");

                                    }


                                    // The price list is set on the document before AddItart. The
                                    // quantity given to AddItart is replaced right after by
                                    // cantidadpres, and the line's extra data and point income are
                                    // copied from the order line.
                                    salesDocumentBuilder.SetListPrecioDoc(item.listprecioID);
                                    var itArtnew = salesDocumentBuilder.AddItart(existingArticulo, cant: 1, true);
                                    itArtnew.detalle = item.detalle;
                                    salesDocumentBuilder.SetCantidadPres(item.cantidadpres, itArtnew, false);
                                    itArtnew.datosextra = item.datosextra;

                                    itArtnew.vringresoredepunto = item.vringresoredepunto;

                                    // Adding a line to an existing document moves the document
                                    // back to Validado and unsynchronized, once for each added
                                    // line.
                                    if (pedidoWithTheSameExternalCode != null)
                                    {
                                        documento.sincronizado = false;
                                        ERP.Core.WorkFlowHelper.ChangeStatusDocument(unitOfworkProcess.DC, documento, EstadoDocumento.Validado,
                                            unitOfworkProcess.DC.CurrentUser, null, serversystemdate);
                                    }

                                    // Every added line is also moved to Validado, with the same
                                    // user and date as the header.
                                    await ERP.Core.WorkFlowHelper.ChangeStatusItart(unitOfworkProcess.DC, documento, itArtnew, EstadoDocumento.Validado,
                                        unitOfworkProcess.DC.CurrentUser, null, serversystemdate);


                                    // tipoit 1 is set during conversion for kit articles. The
                                    // kit's child lines, those whose ordenpadre equals its orden,
                                    // get the kit's extra data and the Validado state as well.
                                    if (itArtnew.tipoit == 1)
                                    {
                                        var ItemsHijos = documento.itarts.Where(it => it.ordenpadre == itArtnew.orden);
                                        foreach (var itHijo in ItemsHijos)
                                        {
                                            itHijo.datosextra = itArtnew.datosextra;
                                            await ERP.Core.WorkFlowHelper.ChangeStatusItart(unitOfworkProcess.DC, documento, itHijo, EstadoDocumento.Validado,
                                                unitOfworkProcess.DC.CurrentUser, null, serversystemdate);
                                        }

                                    }
                                }

                                #endregion


                                // Totals are recomputed from the lines once all lines are added
                                // and before saving. observac, imputado and monedaext are then set
                                // for new and existing documents alike.
                                salesDocumentBuilder.CalculoVerticalItart();
                                documento.observac = PED.observacion;
                                documento.imputado = true;
                                documento.monedaext = PED.monedaext;

                                // Saving happens per order, so orders saved before a failure stay
                                // saved while the failing order is skipped on the next pass.
                                await salesDocumentBuilder.SaveAsync();

                                // A successful save resets the failure count, so only consecutive
                                // failures count toward the retry limit.
                                errors = 0;

                                if (!pedidosIdsConvertidos.Contains(PED.numexterno))
                                    pedidosIdsConvertidos.Add(PED.numexterno);

                                // Recording the pair makes later passes, and later calls on this
                                // instance, treat the order as existing. The Any check keeps each
                                // pair once for the SingleOrDefault lookup above.
                                if (!this.codigosexternosPedidosIdsExistentes.Any(t => t.Item1 == PED.tipo && t.Item2 == PED.numexterno))
                                {
                                    this.codigosexternosPedidosIdsExistentes.Add(new Tuple<string, string>(PED.tipo,
                                        PED.numexterno));
                                }

                            }
                            finally
                            {
                                if (unitOfworkProcess != null)
                                    unitOfworkProcess.Dispose();

                            }

                        }

                        // Reached only when the enumeration finishes without an exception, which
                        // ends the outer loop.
                        stringResultProcessed = true;

                        documentsIdsProccessedWithErrors = null; //reiniciar el control de documentos con errores ya que terminó esta iteración
                    }
                    catch (Exception ex)
                    {
                        AnyErrorOrValidationFailed = true;

                        // The order being processed is flagged so later passes skip it. It stays
                        // in the staging store because it is not in pedidosIdsConvertidos.
                        if (erpOrderBeingProcessed != null)
                            erpOrderBeingProcessed.OmitirCreacionPorError = true;

                        // Flattened the same way as in
                        // ConvertPellarelSalesOrderAndImportToPritelor: the messages of every
                        // nesting level joined with spaces.
                        globalErrorStr = ex.Message;
                        while (ex.InnerException != null)
                        {
                            globalErrorStr += " " + ex.InnerException.Message;
                            ex = ex.InnerException;
                        }

                        if (UOW.DC != null)
                        {
                            // Added entities on the shared context are detached, and
                            // AcceptAllChanges marks the rest as unchanged, so pending edits on
                            // that context are left out of any later save.
                            foreach (var entry in UOW.DC.ChangeTracker.Entries().ToList())
                            {
                                if (entry.State == Microsoft.EntityFrameworkCore.EntityState.Added)
                                {
                                    entry.State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                                }
                            }
                            UOW.DC.ChangeTracker.AcceptAllChanges();
                        } //eliminar todos los cambios que se hayan realizado en los objetos antes de llamar a contextdb.savechanges

                        var erpOrderProcessingMessage =
                            $"Error sincronizando datos de Pedidos Pellarel, pedido: {erpOrderBeingProcessed?.numexterno}, articuloID: {articuloId} -------------->>> {globalErrorStr}.";
                        RecordConnectorEventLog(erpOrderProcessingMessage ?? "", true);
                        errors++;
                        // Goes back to the outer while loop. The next pass starts again from the
                        // first order, skipping flagged and already-saved orders.
                        continue; //hubo una excepción al procesar en el contexto actual, por tanto se reintenta
                    }
                }

            }

            // Runs even when the retries ran out, so every order saved in this call is removed
            // from the staging store.
            try
            {
                RecordConnectorEventLog(
                    $"Tiempo transcurrido para importar {pedidos.Count} pedidos a PRITELOR: {stopwatch.ElapsedMilliseconds}ms");
                // Each numexterno is turned back into IDPedido with Convert.ToInt64. This works
                // because the conversion sets numexterno to IDPedido.ToString(); e.g. "4821"
                // becomes 4821.
                var orderEntities = pedidosIdsConvertidos.Select(o => new GalnoLio.PedidosLogisticaEntity()
                {IDPedido = Convert.ToInt64(o),EntityState=(int)EntityState.Delete}).ToList();//no importa la entidad como se devuelve al método, solo el ID

                await UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource(orderEntities);
            }
            catch (Exception ex)
            {
                // A failed store update is logged together with any earlier pass error text, and
                // it does not undo the documents already saved.
                this.AnyErrorOrValidationFailed = true;

                globalErrorStr += $"\r\n {ex.Message}";
                while (ex.InnerException != null)
                {
                    globalErrorStr += " " + ex.InnerException.Message;
                    ex = ex.InnerException;
                }

                var erpOrderProcessingMessage =
                    $"Error almacenando información de los pedidos externos Pellarel en Paramconfig--> {globalErrorStr}.";
                RecordConnectorEventLog(erpOrderProcessingMessage ?? "", true);
            }

            return true;

        }
        #endregion


        /// <summary>
        /// Checks the orders against ERP master data, creates missing customers, establishments and
        /// addresses, records a problem on each order that cannot be imported, and builds one
        /// PedidoVenta for each problem-free order. It fills the shared lists read by
        /// ImportSalesOrders, and ends by writing the orders, with their problems, back to the
        /// staging store.
        /// </summary>
        private async Task<List<PedidoVenta>> ConvertPellarelSalesOrderToPriteLorSalesOrder(
        List<PedidosLogisticaEntity> pedidosLogisticaEntities, string tipodocRedencionID = "PEF1")
        {
            var stopwatch = Stopwatch.StartNew();
            string empleadoDefaultParaPedidosRedencionID = "900353867";//este empleado lo que hace es asignar el vendedor y el cobrador para los pedidos de redencion


            List<PedidoVenta> pedidos = new List<PedidoVenta>();

            #region Obtener artículos externos
            // Order ids as strings, compared with documento.numexterno, which the conversion sets
            // the same way.
            var codigosexternosPedidosIds = pedidosLogisticaEntities.Select(p => Convert.ToString(p.IDPedido)).ToList();
            var codigosExternosDireccionesIds = new List<string>();
            foreach (var pedido in pedidosLogisticaEntities)
            {
                foreach (var prmi in pedido.lstPedidosPremiosLogistica)
                {
                    // The IdDireccion of every item, compared with direccionpostal.codigoexterno.
                    codigosExternosDireccionesIds.Add(Convert.ToString(prmi.IdDireccion));
                }
            }


            // Customer ids plus establishment ids, when present, so both kinds of party are loaded
            // in one query.
            var tercerosPedidosIds = pedidosLogisticaEntities.Select(p => p.terceroID1).ToList();
            tercerosPedidosIds.AddRange(pedidosLogisticaEntities.Where(p => p.NumeroIDEstablecimiento != null).Select(p => p.NumeroIDEstablecimiento).ToList());

            // Article codes are IDPremio left-padded to five digits, plus a "-IDCaracteristica"
            // code for items with a variant. For example, IDPremio 42 with IDCaracteristica 7
            // gives both "00042" and "00042-7"; Union removes repeats.
            var articulosPEdidosIds = pedidosLogisticaEntities.SelectMany(p => p.lstPedidosPremiosLogistica, (p, prmi) => prmi.IDPremio.ToString().Trim().PadLeft(5, '0')).ToList();
            articulosPEdidosIds = articulosPEdidosIds.Union(pedidosLogisticaEntities.SelectMany(p => p.lstPedidosPremiosLogistica, (p, prmi) => new { p, prmi })
                .Where(a => a.prmi.IDCaracteristica != 0).Select(a => a.prmi.IDPremio.ToString().Trim().PadLeft(5, '0') + "-" + a.prmi.IDCaracteristica.ToString().Trim())).ToList();

            // Future queries from Z.EntityFramework.Plus are only queued here. Materializing the
            // first one below sends all four in one database round trip.
            var codigosexternosPedidosIdsExistentesQueryF = UOW.DC.documento.AsNoTracking().Where(q => q.tipo == tipodocRedencionID && codigosexternosPedidosIds.Contains(q.numexterno))
                        .Select(r => new { r.tipo, r.numexterno }).Future();

            var tercerosExistentesQueryF = UOW.DC.tercero.Include(t => t.tercerobase).Where(t => tercerosPedidosIds.Contains(t.id)).Future();//Obtiene el cliente externo

            var direccionesExistentesQueryF = UOW.DC.direccionpostal.Where(d => codigosExternosDireccionesIds.Contains(d.codigoexterno)).Future();


            var articulosExistentesQueryF = UOW.DC.articulo.Include(t => t.presentaciones).Where(a => articulosPEdidosIds.Contains(a.codigo)).Future();

            #endregion Obtener artículos externos



            // Materializing the futures fills the shared caches;
            // codigosexternosPedidosIdsExistentes is read later by ImportSalesOrders.
            this.codigosexternosPedidosIdsExistentes = codigosexternosPedidosIdsExistentesQueryF.Select(r => new Tuple<string, string>(r.tipo, r.numexterno)).ToList();
            this.tercerosExistentes = tercerosExistentesQueryF.ToList();
            this.direccionesExistentes = direccionesExistentesQueryF.ToList();
            this.articulosExistentes = articulosExistentesQueryF.ToList();


            #region Import terceros
            var tercerosExistentesIds = this.tercerosExistentes.Select(t => t.id).ToList();
            var tercerosACrear = new List<Cliente>();

            // All city codes and names are loaded once for the membership checks below.
            var ciudades = UOW.DC.ciudad.Select(t => new { t.codigo, t.nombre }).ToList();

            foreach (var pedRedencionX in pedidosLogisticaEntities)
            {
                // Problems left from an earlier validation of a stored order are cleared, so only
                // this run's checks decide whether the order is converted.
                pedRedencionX.ProblemDetails.Clear();

                var currentOrderNumber = pedidosLogisticaEntities.Count;
                // IndexOf gives the 1-based position, e.g. "3 de 10" for the third of ten orders.
                RecordConnectorEventLog($"Validando pedido: {pedRedencionX.IDPedido}. {pedidosLogisticaEntities.IndexOf(pedRedencionX) + 1} de {currentOrderNumber}");

                //NOTE: Trim es necesario porque por si acaso en algun momento accidentalmente enviaron caracteres invalidos en el id del tercero
                var pedRedenTerceroID1 = pedRedencionX.terceroID1.Trim(new char[] { '\r', '\n' });
                if (!tercerosExistentesIds.Contains(pedRedenTerceroID1))
                {
                    // When several orders belong to the same new customer, that customer is queued
                    // only once.
                    if (!tercerosACrear.Any(t => t.id == pedRedenTerceroID1))//no se debe volver a crear
                    {
                        var clienteNuevo = new Cliente();
                        clienteNuevo.id = pedRedenTerceroID1;
                        clienteNuevo.nombre1 = pedRedencionX.NombrePersonaReclama;
                        // Contact data comes from the order's first item, so each order is
                        // expected to carry at least one item.
                        clienteNuevo.direccion = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().Direccion;
                        var telefono = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().Telefono1;
                        // Telefono2 is used only when Telefono1 is null or empty, and an empty
                        // email gets a fixed placeholder.
                        if (string.IsNullOrEmpty(telefono))
                        {
                            telefono = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().Telefono2;

                        }
                        clienteNuevo.telefonos = telefono;
                        var correo = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().Email;
                        if (string.IsNullOrEmpty(correo))
                        {
                            correo = "sincorreo@cliente.example";
                        }
                        clienteNuevo.email = correo;
                        var codigoCiudad = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().CodCiudad;
                        // Strings.Len treats null as length 0. For example, "AB123" becomes "123".
                        // Codes of two characters or fewer leave ciudadID empty, and the check
                        // below reports that.
                        if (codigoCiudad != null && Strings.Len(codigoCiudad) > 2)
                        {   //Las dos primeras posiciones se ignoran ya que Pellarel envía un prefijo antes del codigo de la ciudad
                            clienteNuevo.ciudadID = codigoCiudad.Substring(2, codigoCiudad.Length - 2);
                        }
                        // A missing or unknown city is recorded as a problem on the order, but the
                        // customer is still queued and created.
                        if (string.IsNullOrEmpty(clienteNuevo.ciudadID))
                        {
                            string strErrorValidacion = $"El pedido {pedRedencionX.Numero}, para el afiliado: {pedRedenTerceroID1} no tiene una ciudad válida";
                            this.RegisterProblemInCurrentDataSource(strErrorValidacion, pedRedencionX);
                        }
                        else if (!ciudades.Any(t => t.codigo == clienteNuevo.ciudadID))
                        {
                            string strErrorValidacion = $"El pedido {pedRedencionX.Numero}, para el afiliado: {pedRedenTerceroID1} tiene asignada la ciudad {clienteNuevo.ciudadID} que no existe en la base de datos del ERP";
                            this.RegisterProblemInCurrentDataSource(strErrorValidacion, pedRedencionX);
                        }
                        // Maps the external id-type code to an ERP party class; unknown codes
                        // become CedulaCiudadania.
                        clienteNuevo.claseid = homologarClaseDocumento(pedRedencionX.TipoDocTercero);
                        // plazo, cupo, cuponfactura and listprecioID are fixed defaults for every
                        // customer created here.
                        clienteNuevo.plazo = 30;
                        clienteNuevo.cupo = 10000000000; //valor por defecto en PRITELOR
                        clienteNuevo.cuponfactura = 0;
                        clienteNuevo.listprecioID = "002";//valor por defecto en PRITELOR
                        tercerosACrear.Add(clienteNuevo);
                    }

                }
                else
                {
                    // For a known customer, the city, address, phone and email are compared with
                    // the first item's values and changed on the entity loaded from UOW. Empty
                    // incoming values are recorded as problems and leave the field as it is.
                    var ciudadPellarel = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().CodCiudad;
                    var direccionPellarel = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().Direccion;
                    var telefonoPellarel = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().Telefono1;
                    var correoElectronico = pedRedencionX.lstPedidosPremiosLogistica.FirstOrDefault().Email;
                    var terceroCreado = UOW.TerceroRepo.GetById(pedRedenTerceroID1);

                    if (string.IsNullOrEmpty(ciudadPellarel))
                    {
                        var xMensaje = $"Se está intentando actualizar la ciudad del afiliado: {pedRedenTerceroID1}, pero no es posible porque la ciudad que proviene del sistema Pellarel está vacía";
                        this.RegisterProblemInCurrentDataSource(xMensaje, pedRedencionX);
                    }
                    // The city is replaced only when it differs and the new code exists. An
                    // unknown code is recorded as a problem, and the old city stays.
                    if (ciudadPellarel != null && Strings.Len(ciudadPellarel) > 2)
                    {   //Las dos primeras posiciones se ignoran ya que Pellarel envía un prefijo antes del codigo de la ciudad
                        var ciudadFinalID = ciudadPellarel.Substring(2, ciudadPellarel.Length - 2);
                        if (terceroCreado.ciudadID != ciudadFinalID)
                        {
                            if(!ciudades.Any(t => t.codigo == ciudadFinalID))
                            {
                                var xMensaje = $"Se está intentando actualizar la ciudad del afiliado: {pedRedenTerceroID1}, pero no es posible porque la ciudad que se intenta asignar: {ciudadFinalID} no existe en la base de datos del ERP. Pedido {pedRedencionX.Numero}";
                                this.RegisterProblemInCurrentDataSource(xMensaje, pedRedencionX);
                            }
                            else
                            {
                                terceroCreado.ciudadID = ciudadFinalID;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(direccionPellarel))
                    {
                        var xMensaje = $"Se está intentando actualizar la dirección del afiliado: {pedRedenTerceroID1}, pero no es posible porque el campo que proviene del sistema Pellarel está vacío";
                        this.RegisterProblemInCurrentDataSource(xMensaje, pedRedencionX);
                    }
                    else if (terceroCreado.direccion != direccionPellarel)
                    {
                        var xMensaje = $"Pedido: {pedRedencionX.IDPedido}. Se actualizó la dirección para el afiliado: {pedRedenTerceroID1}. Valor anterior: {terceroCreado.direccion}, Valor nuevo: {direccionPellarel}.";
                        terceroCreado.direccion = direccionPellarel;
                        this.RecordConnectorEventLog(xMensaje);
                    }

                    if (string.IsNullOrEmpty(telefonoPellarel))
                    {
                        var xMensaje = $"Se está intentando actualizar el telefono del afiliado: {pedRedenTerceroID1}, pero no es posible porque el campo que proviene del sistema Pellarel está vacío";
                        this.RegisterProblemInCurrentDataSource(xMensaje, pedRedencionX);
                    }
                    else if (terceroCreado.telefono != telefonoPellarel)
                    {
                        var xMensaje = $"Pedido: {pedRedencionX.IDPedido}. Se actualizó el telefono para el afiliado: {pedRedenTerceroID1}. Valor anterior: {terceroCreado.telefono}, Valor nuevo: {telefonoPellarel}.";
                        terceroCreado.telefono = telefonoPellarel;
                        this.RecordConnectorEventLog(xMensaje);
                    }
                    if (string.IsNullOrEmpty(correoElectronico))
                    {
                        var xMensaje = $"Se está intentando actualizar el email del afiliado: {pedRedenTerceroID1}, pero no es posible porque el campo que proviene del sistema Pellarel está vacío";
                        this.RegisterProblemInCurrentDataSource(xMensaje, pedRedencionX);
                    }
                    else if (terceroCreado.email != correoElectronico)
                    {
                        var xMensaje = $"Pedido: {pedRedencionX.IDPedido}. Se actualizó el email para el afiliado: {pedRedenTerceroID1}. Valor anterior: {terceroCreado.email}, Valor nuevo: {correoElectronico}.";
                        terceroCreado.email = correoElectronico;
                        this.RecordConnectorEventLog(xMensaje);
                    }
                }


            }
            RecordConnectorEventLog("Validación inicial de pedidos completada");

            // Customers are created before establishments, so an establishment id that is also a
            // new customer is not created twice.
            var tercerosNuevos = await ImportarTerceros(tercerosACrear);

            #endregion

            #region Import niveles centro de distribución facturación
            var newtercerosACrear = new List<Cliente>();
            foreach (var pedRedencionX in pedidosLogisticaEntities)
            {

                var numeroIDEstablecimiento = pedRedencionX.NumeroIDEstablecimiento?.Trim(new char[] { '\r', '\n' });
                // Establishment ids are trimmed of line breaks. Each one that is not already
                // existing, just created or already queued is created with only its id, name and
                // class.
                if (!String.IsNullOrEmpty(numeroIDEstablecimiento) && !tercerosExistentesIds.Contains(numeroIDEstablecimiento))
                {

                    if (!tercerosNuevos.Select(t => t.id).Contains(numeroIDEstablecimiento) && !newtercerosACrear.Any(t => t.id == numeroIDEstablecimiento))
                    {
                        var doc = new Cliente();
                        doc.id = numeroIDEstablecimiento;
                        doc.nombre1 = pedRedencionX.NombreEstablecimiento;
                        doc.claseid = homologarClaseDocumento(pedRedencionX.TipoDocEstablecimiento);
                        newtercerosACrear.Add(doc);
                    }


                }
            }

            var tercerosCreados = (await ImportarTerceros(newtercerosACrear));
            tercerosNuevos.AddRange(tercerosCreados);

            // New customers and establishments are added to the cache so the address step can link
            // new addresses to them.
            this.tercerosExistentes.AddRange(tercerosNuevos);


            #endregion

            #region Import de direcciones

            var direccionesPostalesTerceros = new List<Tuple<DireccionPostal, tercero>>();
            foreach (var PED in pedidosLogisticaEntities)
            {
                var premiosPedido = PED.lstPedidosPremiosLogistica;
                for (int i = 0; i < premiosPedido.Length; i++)
                {
                    var itpedido = premiosPedido[i];
                    // An address is created once per IdDireccion, skipping ids that are already in
                    // the ERP or already queued by an earlier item.
                    if (!this.direccionesExistentes.Any(t => t.codigoexterno == itpedido.IdDireccion.ToString()) &&
                        !direccionesPostalesTerceros.Any(t => t.Item1.codigoexterno == itpedido.IdDireccion.ToString()))
                    {
                        DireccionPostal direccionPostalPExport = new DireccionPostal();
                        direccionPostalPExport.codigoexterno = itpedido.IdDireccion.ToString();

                        direccionPostalPExport.nomciudad = itpedido.Ciudad;
                        direccionPostalPExport.descripcion = itpedido.TipoDirEntrega;
                        direccionPostalPExport.direccion = itpedido.Direccion;
                        // The owner is looked up in the cache by the order's terceroID1;
                        // SingleOrDefault returns null when no cached customer has that id.
                        var terceroImporter = this.tercerosExistentes.SingleOrDefault(t => t.id == PED.terceroID1);

                        var tupleDireccionTercero = new Tuple<DireccionPostal, tercero>(direccionPostalPExport, terceroImporter);

                        direccionesPostalesTerceros.Add(tupleDireccionTercero);
                    }
                }

            }


            var direccionesCreadas = (await this.ImportarDirecciones(direccionesPostalesTerceros));
            this.direccionesExistentes.AddRange(direccionesCreadas);

            #endregion
            #region Import artículos
            var articulosExistentesIds = this.articulosExistentes.Select(t => t.codigo).ToList();


            var articulosCatalogoPellarelVar = new List<string>();

            // Distinct combinations of order number and item data, so each missing article is
            // reported once per item of each order.
            var articulosCatalogosPellarelPedidoXI =
                        (from ped in pedidosLogisticaEntities
                        from it in ped.lstPedidosPremiosLogistica
                        group ped by new
                        {
                            NumeroPedido = ped.Numero,
                            it.IDPremio,
                            it.Item,
                            it.IDCaracteristica,
                            it.Caracteristica,
                            it.Nombre
                        }
                        into Group
                        select new
                        {
                            Group.Key.NumeroPedido,
                            Group.Key.IDPremio,
                            Group.Key.Item,
                            Group.Key.IDCaracteristica,
                            Group.Key.Caracteristica,
                            Group.Key.Nombre
                        }).ToList();

            foreach (var idPremioPedido in articulosCatalogosPellarelPedidoXI)
            {
                // Right keeps the last five characters of the zero-prefixed id: 42 gives "0000042"
                // and then "00042". A variant adds "-IDCaracteristica".
                var xarticuloIDFinal = Fennetix.Common.Core.StringHelper.Right("00000" + Convert.ToString(idPremioPedido.IDPremio), 5);
                if (idPremioPedido.IDCaracteristica != 0)
                    xarticuloIDFinal = xarticuloIDFinal + "-" + idPremioPedido.IDCaracteristica.ToString();

                if (!articulosExistentesIds.Contains(xarticuloIDFinal))
                {
                    // The order is found again by Numero so the problem can be attached to the
                    // item; SingleOrDefault throws if two orders share a Numero.
                    var pedido = pedidosLogisticaEntities.SingleOrDefault(t => t.Numero == idPremioPedido.NumeroPedido);
                    var xMensaje = $"Artículo: {xarticuloIDFinal} - {idPremioPedido.Nombre}, Caracteristica: {idPremioPedido.IDCaracteristica} - {idPremioPedido.Caracteristica} no existe en la base de datos";
                    this.RegisterProblemInCurrentDataSource(xMensaje, pedido, idPremioPedido.Item);

                }
            }
            RecordConnectorEventLog("Validando precios de venta..");

            // Distinct (order, catalog, prize, item) tuples for the price checks. The catalog id
            // as a string is the ERP price-list code.
            var lstpreciosventaPellarelPed = (from ped in pedidosLogisticaEntities
                                              from it in ped.lstPedidosPremiosLogistica
                                              group ped by new
                                              {
                                                  ped.IDPedido,
                                                  NumeroPedido = ped.Numero,
                                                  IdCatalogo = this.ConvertIdCatalogoToString(it.IdCatalogo),
                                                  it.IDPremio,
                                                  it.Item
                                              } into Group
                                              select new
                                              {
                                                  Group.Key.NumeroPedido,
                                                  Group.Key.IDPedido,
                                                  Group.Key.Item,
                                                  Group.Key.IdCatalogo,
                                                  Group.Key.IDPremio
                                              }).ToList();

            var CatalogosOkProcAge = UOW.DC.listprecio.Select(lpr => lpr.codigo).ToList();
            foreach (var lprePedido in lstpreciosventaPellarelPed)
            {

                // A catalog id with no matching listprecio.codigo is recorded as a problem on that
                // item.
                if (!CatalogosOkProcAge.Contains(lprePedido.IdCatalogo))
                {
                    var pedido = pedidosLogisticaEntities.SingleOrDefault(t => t.IDPedido == lprePedido.IDPedido);

                    var xMensaje = $"El Catalogo(listprecio): {lprePedido.IdCatalogo} no existe en la base de datos";
                    this.RegisterProblemInCurrentDataSource(xMensaje, pedido, lprePedido.Item);

                }
            }



            // Loads every (listprecioID, articuloID) pair from the price table once; each item is
            // then checked in memory.
            var listapreciosventaArticulosPellarelPedExist = (await UOW.DC.precio.Select(pre => new { pre.listprecioID, pre.articuloID }).ToListAsync());
            foreach (var lprePedido in lstpreciosventaPellarelPed)
            {

                // The check uses the five-digit prize code without the variant suffix, so one
                // price row per base article and catalog covers all of its variants.
                if (!listapreciosventaArticulosPellarelPedExist.Any(t => t.articuloID == lprePedido.IDPremio.ToString().PadLeft(5, '0')
                        && t.listprecioID == lprePedido.IdCatalogo))
                {
                    var pedido = pedidosLogisticaEntities.SingleOrDefault(t => t.IDPedido == lprePedido.IDPedido);
                    var xMensaje = $"El precio de venta con Catalogo(listprecio): {lprePedido.IdCatalogo} para el Articulo: {lprePedido.IDPremio.ToString().PadLeft(5, '0')} no existe en la base de datos";
                    this.RegisterProblemInCurrentDataSource(xMensaje, pedido, lprePedido.Item);
                }
            }


            RecordConnectorEventLog("Validación de precios de venta completada");
            RecordConnectorEventLog($"Tiempo transcurrido importando datos maestros nuevos detectados {stopwatch.ElapsedMilliseconds}ms");
            #endregion Import artículos

            if (articulosCatalogoPellarelVar.Any())
            {
                var xMensajeError =
                    $"No se realizará la importación de pedidos. Se encontraron artículos inexistentes";
                RecordConnectorEventLog(xMensajeError ?? "", true);

                throw new Exception(xMensajeError);
            }

            // Program ids as strings are matched to fideprograma.codigo, and cost-center NITs are
            // matched to party ids.
            var pellarelProgramaIds = pedidosLogisticaEntities.Select(t => t.IDPrograma.ToString()).ToList();
            var programaFideliadosIds = UOW.DC.fideprograma.AsNoTracking().Where(fd => pellarelProgramaIds.Contains(fd.codigo)).ToList();

            var facturacionProgramaDistribTerceroIds = pedidosLogisticaEntities.SelectMany(ped => ped.lstPedidosCentrosCosto, (ped, cco) => cco.NitCentroCosto).ToList();

            var distribFacturacionFideliadosTerceroIds = UOW.TerceroRepo.GetQuery().AsNoTracking().Where(t => facturacionProgramaDistribTerceroIds.Contains(t.id)).ToList();

            RecordConnectorEventLog("Realizando validaciones adicionales sobre los pedidos..");
            List<short> idsProgramasFideliadosNoExistentes = new List<short>();
            var ccofideliadosConvREquivalenciaYNONitConvertir = new List<String>();
            foreach (var pedRedencionX in pedidosLogisticaEntities.ToList())
            {
                // Each item with a quantity above 1 is recorded as a separate problem.
                if (pedRedencionX.lstPedidosPremiosLogistica.Any(t => t.Cantidad > 1))
                {
                    foreach (var itpedido in pedRedencionX.lstPedidosPremiosLogistica)
                    {
                        if (itpedido.Cantidad > 1)
                        {
                            string strErrorValidacion = $"Item de pedido: {itpedido.Item}, Premio: {itpedido.IDPremio}  tiene cantidad actual: {itpedido.Cantidad} y las reflas de negocio no permiten que esta cantidad sea mayor a 1";
                            this.RegisterProblemInCurrentDataSource(strErrorValidacion, pedRedencionX, itpedido.Item);
                        }

                    }
                }

                //Si el pedido de redención no tiene un programa fideliado existente en PRITELOR
                var strIdPrograma = pedRedencionX.IDPrograma.ToString();
                // An order whose program has no fideprograma row gets a problem, which guarantees
                // that the lookup during header building finds one.
                var pedredenProgramaIDFideliados = programaFideliadosIds.Where(t => t.codigo == strIdPrograma).SingleOrDefault();
                if (pedredenProgramaIDFideliados == null)
                {
                    if (!idsProgramasFideliadosNoExistentes.Contains(pedRedencionX.IDPrograma))
                        idsProgramasFideliadosNoExistentes.Add(pedRedencionX.IDPrograma);
                    string strErrorValidacion = $"No se encontró el Id.Progrma: {pedRedencionX.IDPrograma} - {pedRedencionX.Programa} en la base de datos en PRITELOR. El campo equivalente en PRITELOR es la tabla fideprograma.codigo";
                    this.RegisterProblemInCurrentDataSource(strErrorValidacion, pedRedencionX);
                }

                #region Distrib factur fide

                // For cost centers whose NitCentroCosto is not a known party, names in this fixed
                // list are rewritten on the order to a single fixed party id, and any other value
                // is recorded as a problem. The rewrite changes the order object itself, so the
                // new id reaches the extra data built below and the staging store.
                var centrosCostoCyrivik = new List<string>() { "BH BARRANQUILLA", "BH POBLADO", "BH USAQUEN", "BH PARQUE 93", "EK HOTEL", "BH BICENTENARIO", "MERCURE BH ZONA FINANCIERA", "BS ROSALES", "MERCURE BH RETIRO", "BH QUINTA" };
                foreach (var PEDCentroCosto in pedRedencionX.lstPedidosCentrosCosto)
                {
                    if (!distribFacturacionFideliadosTerceroIds.Any(t => t.id == PEDCentroCosto.NitCentroCosto))
                    {
                        if (centrosCostoCyrivik.Contains(PEDCentroCosto.NitCentroCosto))
                        {
                            PEDCentroCosto.NitCentroCosto = "1101810101";
                        }
                        else
                        {
                            if (!ccofideliadosConvREquivalenciaYNONitConvertir.Contains(PEDCentroCosto.NitCentroCosto))
                                ccofideliadosConvREquivalenciaYNONitConvertir.Add(PEDCentroCosto.NitCentroCosto);

                            string strErrorValidacion = $"No se encontró el tercero en PRITELOR con identificacion: {PEDCentroCosto.NitCentroCosto}, y es necesario para la distribución de la facturacion para el programa: {pedRedencionX.IDPrograma} - {pedRedencionX.Programa}";
                            this.RegisterProblemInCurrentDataSource(strErrorValidacion, pedRedencionX);
                        }
                    }
                }

                #endregion Distrib factur fide

            }


            #region Creación de pedidos


            RecordConnectorEventLog("Iniciando creación de pedidos...");



            // The document type supplies the warehouse and data area copied to every header and
            // line.
            var tipoDef = UOW.TipoDocRepo.GetById(tipodocRedencionID);



            bool anyOrderWithoutProblems = true;
            // All over an empty list is true, so an empty batch also logs that all orders have
            // problems.
            if (pedidosLogisticaEntities.All(t => t.ProblemDetails.Any()))
            {
                anyOrderWithoutProblems = false;
                RecordConnectorEventLog("Todos los pedidos tienen problemas. Convertidos cero pedidos");
            }
            var currentOrderNumberF = pedidosLogisticaEntities.Count;
            foreach (var pedRedencionX in pedidosLogisticaEntities)
            {
                // Only orders with no recorded problem are converted; the others stay in the
                // staging store with their problems.
                if (!pedRedencionX.ProblemDetails.Any())
                {

                    RecordConnectorEventLog($"Convirtiendo pedido: {pedRedencionX.IDPedido}. {pedidosLogisticaEntities.IndexOf(pedRedencionX) + 1} de {currentOrderNumberF}");


                    #region Encabezado


                    // For example, IDPedido 4821 gives codigoexterno "0000004821" and numexterno
                    // "4821". ImportSalesOrders keys on numexterno and pads it the same way for
                    // numero.
                    var xnumero = pedRedencionX.IDPedido.ToString().PadLeft(10, '0');// se usa en varias partes
                    var pedRedenTerceroID1 = pedRedencionX.terceroID1.Trim(new char[] { '\r', '\n' });
                    var PEDEncabezado = new PedidoVenta();
                    PEDEncabezado.tipo = tipodocRedencionID;
                    PEDEncabezado.codigoexterno = xnumero;
                    PEDEncabezado.numexterno = pedRedencionX.IDPedido.ToString();
                    PEDEncabezado.fecha = pedRedencionX.Fecha;
                    // idexterno is null when IdCuenta is null.
                    PEDEncabezado.idexterno = pedRedencionX.IdCuenta != null ? (long?)pedRedencionX.IdCuenta : null;

                    PEDEncabezado.terceroID1 = pedRedenTerceroID1;

                    PEDEncabezado.vendedorID = empleadoDefaultParaPedidosRedencionID;
                    PEDEncabezado.cobradorID = empleadoDefaultParaPedidosRedencionID;

                    PEDEncabezado.monedaext = pedRedencionX.CodMoneda;


                    var strIdPrograma = pedRedencionX.IDPrograma.ToString();
                    var pedRedenProgIDFideliados = programaFideliadosIds.Where(t => t.codigo == strIdPrograma).SingleOrDefault();


                    // pedRedenProgIDFideliados is not null here, because an order without a
                    // matching program already has a problem and was skipped.
                    PEDEncabezado.FideProgramaID = pedRedenProgIDFideliados.id;
                    // Subtotal, total, discount and the payment line all take ValorPunto ×
                    // PuntosRedimidos, e.g. 50 × 200 = 10000.
                    PEDEncabezado.vrsubtotal = Convert.ToDecimal(pedRedencionX.ValorPunto * pedRedencionX.PuntosRedimidos);
                    PEDEncabezado.vrtotal = Convert.ToDecimal(pedRedencionX.ValorPunto * pedRedencionX.PuntosRedimidos);
                    PEDEncabezado.vrdescuento = Convert.ToDecimal(pedRedencionX.ValorPunto * pedRedencionX.PuntosRedimidos);
                    // Coordinates are stored as "X,Y" text.
                    PEDEncabezado.geocoordenadas = pedRedencionX.GeocoordenadasX + "," + pedRedencionX.GeocoordenadasY;
                    PEDEncabezado.observacion = pedRedencionX.Observac;
                    // terceroID2 takes the establishment id as sent, without the line-break trim
                    // used when the establishment was created.
                    PEDEncabezado.terceroID2 = pedRedencionX.NumeroIDEstablecimiento;
                    PEDEncabezado.estadoproceso = 1;
                    PEDEncabezado.estado = (short)EstadoDocumento.Validado;
                    PEDEncabezado.bodegaID = tipoDef.bodegaID;
                    PEDEncabezado.areadatosID = tipoDef.areadatosID;

                    // Order-level extra data is serialized as a one-element list of DatosExtra,
                    // which ImportSalesOrders copies to the document unchanged.
                    var pedidoCyrivikDatosExtra = new PedidoVentaCyrivikDatosExtra();
                    pedidoCyrivikDatosExtra.Programa = pedRedencionX.Programa;
                    pedidoCyrivikDatosExtra.TipoDocEstablecimiento = pedRedencionX.TipoDocEstablecimiento;
                    pedidoCyrivikDatosExtra.IdPrograma = (int?)pedRedencionX.IDPrograma;
                    pedidoCyrivikDatosExtra.IDPunto = pedRedencionX.IdPunto;
                    pedidoCyrivikDatosExtra.Punto = pedRedencionX.Punto;
                    pedidoCyrivikDatosExtra.PuntosRedimidos = (decimal)pedRedencionX.PuntosRedimidos;
                    pedidoCyrivikDatosExtra.ValorPunto = (decimal)pedRedencionX.ValorPunto;
                    pedidoCyrivikDatosExtra.NombrePersonaReclama = pedRedencionX.NombrePersonaReclama;
                    pedidoCyrivikDatosExtra.IdentifAutorizadoARecibir = pedRedencionX.IdentifAutorizadoARecibir;
                    pedidoCyrivikDatosExtra.NombresAutorizadoARecibir = pedRedencionX.NombresAutorizadoARecibir;
                    pedidoCyrivikDatosExtra.Detalles = pedRedencionX.Detalles;
                    pedidoCyrivikDatosExtra.NumeroIDEstablecimiento = pedRedencionX.NumeroIDEstablecimiento;
                    pedidoCyrivikDatosExtra.OrigenRedencion = pedRedencionX.Origen;
                    pedidoCyrivikDatosExtra.CodExternoEnOrigenPuntos = pedRedencionX.CodExterno;
                    pedidoCyrivikDatosExtra.DistribucionFacturacion = new List<DistribucionFacturacionDatosExtra>();
                    // One distribution entry per cost center, carrying the NIT after any rewrite
                    // made during validation.
                    foreach (var PEDCentroCosto in pedRedencionX.lstPedidosCentrosCosto)
                    {
                        var distribucionFacturacionDx = new DistribucionFacturacionDatosExtra()
                        {
                            Numero = PEDCentroCosto.Numero,
                            CodCentroCosto = PEDCentroCosto.CodCentroCosto,
                            TerceroID = PEDCentroCosto.NitCentroCosto,
                            Factor = (decimal)PEDCentroCosto.FactorDistribucion
                        };


                        pedidoCyrivikDatosExtra.DistribucionFacturacion.Add(distribucionFacturacionDx);
                    }

                    PEDEncabezado.datosextra = JsonConvert.SerializeObject(new List<DatosExtra> { pedidoCyrivikDatosExtra });

                    #endregion

                    #region Items
                    PEDEncabezado.DetallesPedido = new List<ItartPedidoVenta>();
                    var PEDItems = new List<ItartPedidoVenta>();
                    // Lines are built in Item order. Item becomes the line's orden and also the
                    // Item in its extra data, which is the key ImportSalesOrders uses to find
                    // lines already on a document.
                    foreach (var PEDItem in pedRedencionX.lstPedidosPremiosLogistica.OrderBy(t => t.Item).ToList())
                    {
                        Convert.ToInt32(PEDItem.Numero);
                        var itpedido = PEDItem;

                        var itemPellarelDatosExtra = new ItartPedidoVentaCyrivikDatosExtra();
                        itemPellarelDatosExtra.Caracteristica = PEDItem.Caracteristica;
                        itemPellarelDatosExtra.IDCaracteristica = PEDItem.IDCaracteristica;

                        // Rebuilds the article code as during loading: the five-digit IDPremio,
                        // plus "-IDCaracteristica" unless that value is null or 0.
                        var xarticuloid = itpedido.IDPremio.ToString().PadLeft(5, '0') + (itemPellarelDatosExtra.IDCaracteristica == null || itemPellarelDatosExtra.IDCaracteristica == 0 ? "" : "-" + itemPellarelDatosExtra.IDCaracteristica?.ToString().Trim());
                        var xArticuloExiste = articulosExistentes.Where(r => r.codigo == xarticuloid).SingleOrDefault();
                        // Throwing here aborts the whole conversion, not only this order.
                        // ConvertPellarelSalesOrderAndImportToPritelor logs and rethrows the
                        // exception, and no order is imported.
                        if (xArticuloExiste == null)
                        {
                            var xarticuloExistente = $"No se encontró el articulo '{xarticuloid}' en la base de datos de PRITELOR";
                            this.RecordConnectorEventLog(xarticuloExistente, true);
                            throw new Exception(xarticuloExistente);
                        }
                        var PEDItemNew = new ItartPedidoVenta();



                        // Kit articles get tipoit 1, which makes ImportSalesOrders pass the line's
                        // extra data and state on to the kit's child lines.
                        if (xArticuloExiste.tipo == Constants.TiposArticulo.Kit.Codigo)
                        {
                            PEDItemNew.tipoit = 1;
                        }


                        PEDItemNew.orden = itpedido.Item;
                        PEDItemNew.cantidadpres = itpedido.Cantidad;
                        PEDItemNew.articuloID = xarticuloid;
                        PEDItemNew.bodegaID = PEDEncabezado.bodegaID;
                        PEDItemNew.areadatosID = PEDEncabezado.areadatosID;

                        var xlistprecioID = this.ConvertIdCatalogoToString(itpedido.IdCatalogo);
                        PEDItemNew.listprecioID = xlistprecioID;
                        PEDItemNew.detalle = itpedido.Nombre;
                        // Line values are ValorPunto × PuntosXUnidad, e.g. 50 × 120 = 6000, set as
                        // subtotal, total and discount alike.
                        PEDItemNew.vrsubtotal = Convert.ToDecimal(pedRedencionX.ValorPunto * itpedido.PuntosXUnidad);
                        PEDItemNew.vrtotal = Convert.ToDecimal(pedRedencionX.ValorPunto * itpedido.PuntosXUnidad);
                        PEDItemNew.vrdescuento = Convert.ToDecimal(pedRedencionX.ValorPunto * itpedido.PuntosXUnidad);
                        PEDItemNew.catalogoID = itpedido.IdCatalogo;

                        PEDItemNew.cantidadpres = itpedido.Cantidad;

                        // detalle is overwritten here, so the final line text is the item's
                        // Detalle rather than its Nombre.
                        PEDItemNew.detalle = itpedido.Detalle;
                        var articuloCodigoficacion = xArticuloExiste;
                        if (articuloCodigoficacion != null)
                        {
                            // The line is marked as not creating an article and takes the
                            // article's tax rate.
                            PEDItemNew.Crear = false;
                            PEDItemNew.tarivaID = articuloCodigoficacion?.tarivaID;
                        }
                        else
                        {
                            PEDItemNew.articulo = new ERP.Entities.Integration.Articulo();
                            PEDItemNew.articulo.codigo = xarticuloid;
                            PEDItemNew.articulo.detalle = itpedido.Nombre;
                            PEDItemNew.articulo.tipo = Constants.TiposArticulo.Articulo.Codigo;
                            PEDItemNew.articulo.nombrepres = "UNIDAD";
                            PEDItemNew.articulo.tarivaID = "002";
                            PEDItemNew.articulo.grupoctasID = "201";

                            PEDItemNew.tarivaID = "002";
                            PEDItemNew.Crear = true;
                        }


                        // Tax is set to zero on every imported line.
                        PEDItemNew.vrimpuesto = 0;

                        itemPellarelDatosExtra.Item = itpedido.Item;
                        itemPellarelDatosExtra.Campana = itpedido.Campana;
                        itemPellarelDatosExtra.Ciudad = itpedido.Ciudad;
                        itemPellarelDatosExtra.CodCiudad = itpedido.CodCiudad;
                        // When present, the barrio is appended after " /", e.g. "Calle 1 /Centro".
                        itemPellarelDatosExtra.Direccion = itpedido.Direccion + (itpedido.Barrio != null ? " /" + itpedido.Barrio : "");

                        // Dates before 2000-01-01 are treated as unset, and a set dispatch date
                        // also marks the line as dispatched.
                        if (itpedido.FechaDespacho >= new DateTime(2000, 1, 1))
                        {
                            itemPellarelDatosExtra.FechaDespacho = itpedido.FechaDespacho;
                            itemPellarelDatosExtra.Despachado = true;
                        }

                        if (itpedido.FechaEntrega >= new DateTime(2000, 1, 1))
                            itemPellarelDatosExtra.FechaEntrega = itpedido.FechaEntrega;


                        itemPellarelDatosExtra.IDCampana = itpedido.IdCampana;
                        itemPellarelDatosExtra.IDDireccion = itpedido.IdDireccion;
                        itemPellarelDatosExtra.NumeroGuia = itpedido.NroGuia;
                        itemPellarelDatosExtra.TipoDirEntrega = itpedido.TipoDirEntrega;

                        itemPellarelDatosExtra.IDEstado = itpedido.IDEstado;
                        itemPellarelDatosExtra.IdCausalEstado = itpedido.IDCausalEstado;
                        itemPellarelDatosExtra.CausalEstado = itpedido.CausalEstado;
                        itemPellarelDatosExtra.PuntosXUnidad = (decimal)itpedido.PuntosXUnidad;
                        itemPellarelDatosExtra.PuntosRedimidos = (decimal)itpedido.PuntosRedimidos;
                        itemPellarelDatosExtra.Telefono1 = itpedido.Telefono1;
                        itemPellarelDatosExtra.Telefono2 = itpedido.Telefono2;

                        itemPellarelDatosExtra.NombreAgencia = itpedido.NombreAgencia;
                        itemPellarelDatosExtra.CodigoAgencia = itpedido.CodigoAgencia;
                        itemPellarelDatosExtra.InformacionContactoEspecial = itpedido.InformacionContactoEspecial;
                        itemPellarelDatosExtra.DatosAdicAsociados = itpedido.DatosAdicAsociados;
                        itemPellarelDatosExtra.DatosAdicCelular = itpedido.DatosAdicCelular;
                        itemPellarelDatosExtra.DatosAdicCorreo = itpedido.DatosAdicCorreo;

                        itemPellarelDatosExtra.PorcPagoPuntos = (decimal)itpedido.PorcPagoPuntos;
                        itemPellarelDatosExtra.ValorVentaEnDinero = (decimal)itpedido.ValorVentaEnDinero;
                        itemPellarelDatosExtra.ValorImpuesto_VentaEnDinero = (decimal)itpedido.ValorImpuesto_VentaEnDinero;
                        itemPellarelDatosExtra.CostoUnitarioVenta = (decimal)itpedido.CostoUnitarioVenta;
                        itemPellarelDatosExtra.VrIngresoPuntosMoneda = (decimal)itpedido.VrIngresoPuntosMoneda;
                        itemPellarelDatosExtra.Nit_TerceroPasivoPtos = itpedido.Nit_TerceroPasivoPtos;

                        // The point income and liability party are copied onto the line, and
                        // ImportSalesOrders copies vringresoredepunto onto the ERP line.
                        PEDItemNew.vringresoredepunto = itemPellarelDatosExtra.VrIngresoPuntosMoneda;
                        PEDItemNew.Nit_TerceroPasivoPtos = itemPellarelDatosExtra.Nit_TerceroPasivoPtos;
                        // Line extra data is a one-element DatosExtra list; the import reads it
                        // back with DatosExtraHelper.FindObject to compare Item numbers.
                        PEDItemNew.datosextra = JsonConvert.SerializeObject(new List<DatosExtra> { itemPellarelDatosExtra });
                        PEDItems.Add(PEDItemNew);
                    }
                    PEDEncabezado.DetallesPedido.AddRange(PEDItems);
                    #endregion

                    #region Forma de pago

                    // One payment line per order, numbered "0001" with form "001", for the same
                    // amount as the header total. The import uses fpagoID to pick the payment
                    // form.
                    PEDEncabezado.DetallesPago = new List<ItfpagoPedidoVenta>();
                    var PEDFPago = new ItfpagoPedidoVenta();
                    PEDFPago.num = "0001";
                    PEDFPago.vrpago = Convert.ToDecimal(pedRedencionX.ValorPunto * pedRedencionX.PuntosRedimidos);
                    PEDFPago.fpagoID = "001";
                    PEDEncabezado.DetallesPago.Add(PEDFPago);



                    #endregion


                    pedidos.Add(PEDEncabezado);
                }

            }
            if (anyOrderWithoutProblems)
                this.RecordConnectorEventLog("Conversión intermedia finalizada");

            // Writes every order, converted or not, back to the store with its problems and any
            // cost-center rewrites. ImportSalesOrders later removes the orders it saves.
            await UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource(pedidosLogisticaEntities);
            #endregion

            return pedidos;
        }



        #region Utils
        /// <summary>
        /// Maps the external id-type code to an ERP party class code. Both "2" and "10" map to Nit,
        /// and null or any other value falls to CedulaCiudadania.
        /// </summary>
        public string homologarClaseDocumento(String claseid)
        {
            string clase = null;
            switch (claseid)
            {

                case "1":
                    clase = TiposIdTercero.CedulaCiudadania.Codigo;
                    break;
                case "2":
                    clase = TiposIdTercero.Nit.Codigo;
                    break;
                case "3":
                    clase = TiposIdTercero.CedulaExtranjeria.Codigo;
                    break;
                case "4":
                    clase = TiposIdTercero.TarjetaIdentidad.Codigo;
                    break;
                case "5":
                    clase = TiposIdTercero.Nuip.Codigo;
                    break;
                case "6":
                    clase = TiposIdTercero.Pasaporte.Codigo;
                    break;
                case "7":
                    clase = TiposIdTercero.RUT.Codigo;
                    break;
                case "8":
                    clase = TiposIdTercero.RUC.Codigo;
                    break;
                case "9":
                    clase = TiposIdTercero.CodigoInterno.Codigo;
                    break;
                case "10":
                    clase = TiposIdTercero.Nit.Codigo;
                    break;
                case "11":
                    clase = TiposIdTercero.DNI.Codigo;
                    break;
                case "12":
                    clase = TiposIdTercero.ErrorIdentificacion.Codigo;
                    break;

                default:
                    clase = TiposIdTercero.CedulaCiudadania.Codigo;
                    break;
            }
            return clase;
        }

        /// <summary>
        /// Returns the string form of a catalog id, e.g. 7 becomes "7", which is used as the ERP
        /// price-list code.
        /// </summary>
        private string ConvertIdCatalogoToString(int idCatalogo)
        {
            return idCatalogo.ToString();
        }


        /// <summary>
        /// Da formato HTML al texto que se registra en el log del conector
        /// </summary>
        string FormatTextInHtml(string text, bool isErrorOrValidationError = false)
        {
            // Errors are wrapped in a span with class txtvalidationerror, and every message ends
            // with <br>, e.g. "Listo" becomes "Listo<br>".
            string strText = string.Empty;
            if (isErrorOrValidationError == true)
                strText = $"<span class=\"txtvalidationerror\">{text}</span>" + "<br>";
            else
                strText = text + "<br>";
            return strText;
        }
        #endregion



        #endregion


    }
}
