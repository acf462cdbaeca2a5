/*
 * Runs data synchronization between the ERP database and several external systems:
 * UltimateAffiliatePro, Dynamics AX, Vision, WooCommerce, Cafe, Pellarel and Siesa. Most public
 * methods build an integration model for one system, wrap it in that system's synchronizer manager
 * over a shared unit of work, and await synchronizer batches one after another so each batch
 * finishes before the next starts. The context passed to the constructor backs the shared unit of
 * work and the ThirdCRUDHelper instances, and the delegate is handed on to every model it builds.
 * The Siesa methods first read an XML configuration from special company settings and decrypt the
 * SQL password into private properties before building a connection. The Pellarel method leaves
 * error flags in public properties for the caller to read afterwards.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using Fennetix.Common.Serialization;
using Fennetix.Common.Synchronization;
using ERP.Constants;
using ERP.Core;
using ERP.Entities;
using ERP.EB;
using ERP.Integration;
using ERP.Integration.Core;
using ERP.Integration.DynamicsAX;
using ERP.Integration.Siesa;
using ERP.Integration.UltimateAffiliatePro;
using ERP.Integration.Vision;
using ERP.Integration.WoocommerceIntegration;
using ERP.Integration.Cafe;
using ERP.Integration.Pellarel;

namespace ERP.Services.Base
{
    public class IntegrationServices
    {
        /// <summary>
        /// The constructor's context: it backs UoW, the AX methods wrap it in a fresh UnitOfWorkEF,
        /// and the tercero synchronizers get it through ThirdCRUDHelper.
        /// </summary>
        private ERPContext OC;
        /// <summary>
        /// Created once in the constructor and shared by every method except the two AX ones, so
        /// their reads and writes go through one unit of work.
        /// </summary>
        UnitOfWorkEF UoW;
        /// <summary>
        /// Passed on to each integration model that takes one; no method here invokes it.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoWEFDC;
        private IntegrationModelBase _IntegrationModel;

        /// <summary>
        /// Written only by IntegratePellarelPedidos. Other methods leave it alone, so a value from
        /// an earlier Pellarel run stays until the next one.
        /// </summary>
        public bool AnyErrorOrValidationFailed { get; set; }
        /// <summary>
        /// Also written only by IntegratePellarelPedidos, and only from the manager's failed record
        /// messages, so model-level validation failures do not set it.
        /// </summary>
        public bool AnyError { get; set; }

        /// <summary>
        /// Only the WooCommerce and Pellarel methods read this property. They cast it to their own
        /// model type, so a model of another type fails at the cast. The other methods build their
        /// own model and ignore this one.
        /// </summary>
        public IntegrationModelBase IntegrationModel
        {
            get
            {
                if (_IntegrationModel == null)
                {
                    throw new Exception("Debe asignar un IntegrationModel antes de intentar cualquier operación de integración");
                }

                return _IntegrationModel;
            }
            set
            {
                this._IntegrationModel = value;
            }
        }

        /// <summary>
        /// OC is assigned before UoW is built from it. The model goes through the setter, which
        /// accepts null; a null model fails only when a WooCommerce or Pellarel method reads
        /// IntegrationModel.
        /// </summary>
        public IntegrationServices(IntegrationModelBase integrationModel, ERPContext OC, Func<UnitOfWorkEF> delegateCreateUoWEFDC)
        {
            this.OC = OC;
            this.UoW = new UnitOfWorkEF(this.OC);
            this.DelegateCreateUoWEFDC = delegateCreateUoWEFDC;
            this.IntegrationModel = integrationModel;
        }

        /// <summary>
        /// Runs a single batch holding only the tercero synchronizer, whose ThirdCRUDHelper uses
        /// the same context as UoW. DataBase goes only to the model.
        /// </summary>
        public async Task IntegrateUltimateAffiliateProTercero(string DataBase)
        {
            var integrationModel = new UltimateAffiliateProIntegrationModel(UoW, DelegateCreateUoWEFDC, DataBase);
            var syncManager = new UltimateAffiliateProSynchronizeManager(UoW, integrationModel);

            var todo = new SynchronizerBase[]
            {
                        new tercero_synchronizer(new ThirdCRUDHelper(this.OC)),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo);
        }

        /// <summary>
        /// The company selects the model through the factory. This is the only method here that
        /// sets ChangesOnly to true. With no list passed, the manager picks the synchronizers
        /// itself.
        /// </summary>
        public async Task IntegrateMasterDataDynamicsAX2012R3(string company)
        {
            UnitOfWorkEF uow = new UnitOfWorkEF(this.OC);
            var integrationModel = AXIntegrationModelFactory.GetIntegrationModel(uow, DelegateCreateUoWEFDC, company);

            var syncManager = new AXSynchronizerManager(uow, integrationModel);
            syncManager.ChangesOnly = true;
            await syncManager.SyncronizeAllSecuencialyAsync();
        }

        /// <summary>
        /// Uses no sync manager. It calls two model operations in sequence and awaits each, so item
        /// requirements are created only after the service order updates finish. An exception in
        /// the first leaves the second undone.
        /// </summary>
        public async Task IntegrateDocumentsDynamicsAX2012R3(string company)
        {
            var uow = new UnitOfWorkEF(this.OC);
            AXIntegrationModel ServiIModel = AXIntegrationModelFactory.GetIntegrationModel(uow, DelegateCreateUoWEFDC, company);
            await ServiIModel.UpdateAllServiceOrderServicesPendingInAX();
            await ServiIModel.CreateAllItemsRequirementsPendingInAX();
        }

        /// <summary>
        /// The model gets a fixed database name and the source folder. Six one-element batches are
        /// awaited in turn: zona, tmpInventario, precio, tmpArtSustituto, tmpTercero and
        /// tmpCartera. If a batch throws, the later ones do not run.
        /// </summary>
        public async Task IntegrateMasterDataVision(string pathsource = @"C:\Northfield\VENTAPP\RECIBIDO\")
        {
            var integrationModel = new VisionIntegrationModel(UoW, DelegateCreateUoWEFDC, "northfield", pathsource);
            var syncManager = new VisionSynchronizerManager(UoW, integrationModel);

            syncManager.ChangesOnly = false; // parametro para la ejecucion de solo actualizaciones - inserciones

            var todo = new SynchronizerBase[]
            { 
                        new zona_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo); // Se hace una espera para evitar problemas en la secuencia de insert
            
            // Tabla tmpInventario estaba en segundo nivel por lo que es necesario realiza este llamado despues del inserto de la tabla padre
            var todo1 = new SynchronizerBase[] {
                new ERP.Integration.VisionIntegration.tmpInventario_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo1);

            await syncManager.SyncronizeAllSecuencialyAsync(new SynchronizerBase[] { new precio_synchronizer() });
            await syncManager.SyncronizeAllSecuencialyAsync(new SynchronizerBase[] { new tmpArtSustituto_synchronizer() });
            await syncManager.SyncronizeAllSecuencialyAsync(new SynchronizerBase[] { new ERP.Integration.VisionIntegration.tmpTercero_synchronizer() });
            await syncManager.SyncronizeAllSecuencialyAsync(new SynchronizerBase[] { new tmpCartera_synchronizer() });
        }

        /// <summary>
        /// Sends orders first, then cash receipts, each through the model one document at a time.
        /// </summary>
        public async Task IntegrateDocumentsVision(string pathtarget = @"C:\wamp\www\android\VENTAPP\ENTREGA\")
        {
            var integrationModel = new VisionIntegrationDocumentModel(UoW, DelegateCreateUoWEFDC, pathtarget);

            // Matches documents that are not reviewed (null or false), are in the
            // received-on-server flow state and whose type belongs to the order class. ToList
            // materializes the ids before the loop, so the query does not run again while
            // EnviarPedido works on the same unit of work. An empty list just skips the loop.
            var pedidos = UoW.DocumentoRepo.GetQuery().Where(d => (d.revisado == null || d.revisado == false) && d.estadofludoc == EstadosFludoc.RecibidoEnServidor.Codigo && d.tipodoc.clasedoc == ClasesComprobante.Pedido.Codigo).Select(d => new { id = d.id, tipo = d.tipo, numero = d.numero }).ToList();

            // All promotions are loaded once and the same list goes to every EnviarPedido call,
            // not a query per order.
            var todas_promos = await UoW.PromocionRepo.GetQuery().ToListAsync();

            foreach (var pedido in pedidos)
            {
                await integrationModel.EnviarPedido(pedido.id, todas_promos);
            }

            // Same filter as the orders, but for the cash receipt class. It runs after every order
            // is sent.
            var recaudos = UoW.DocumentoRepo.GetQuery().Where(d => (d.revisado == null || d.revisado == false) && d.estadofludoc == EstadosFludoc.RecibidoEnServidor.Codigo && d.tipodoc.clasedoc == ClasesComprobante.ReciboDeCaja.Codigo).Select(d => new { id = d.id, tipo = d.tipo, numero = d.numero }).ToList();

            foreach (var recaudo in recaudos)
            {
                await integrationModel.EnviarRecaudo(recaudo.id);
            }
        }

        /// <summary>
        /// Order of batches: tax rates and groups when their settings allow, then articles,
        /// attributes, prices and relations. Every setting is read through .Value, so an unset
        /// nullable setting throws InvalidOperationException before or between batches.
        /// </summary>
        public async Task IntegrateWoocommerceInventario()
        {
            // This cast throws InvalidCastException when the assigned model is not a
            // WooCommerceIntegrationModel.
            var integrationModel = (WooCommerceIntegrationModel)IntegrationModel;
            var syncManager = new WoocommerceSynchronizerManager(UoW, integrationModel);
            // SoloCambios decides whether this run is changes-only. It is the only value here that
            // comes from settings instead of being fixed in code.
            syncManager.ChangesOnly = integrationModel.WoocommerceSettings.SoloCambios.Value;

            // Sincronizar ivas en el sistema, si esta habilitado
            if (integrationModel.WoocommerceSettings.SincronizarIva.Value)
            {
                var todo = new SynchronizerBase[]
               {
                        new ERP.Integration.WoocommerceSync.tariva_synchronizer (),
               };

                await syncManager.SyncronizeAllSecuencialyAsync(todo);
            }

            // Sincronizar grupos en el sistema, si esta habilitado
            if (integrationModel.WoocommerceSettings.SincronizarGrupos.Value)
            {
                var todo = new SynchronizerBase[]
                {
                        new ERP.Integration.WoocommerceSync.grupo_synchronizer(),
                };
                await syncManager.SyncronizeAllSecuencialyAsync(todo);
            }

            // Articles always sync, after the optional tax and group batches and before
            // attributes, prices and relations.
            var todoArticulo = new SynchronizerBase[]
           {
                        new ERP.Integration.WoocommerceSync.articulo_synchronizer(),
           };
            await syncManager.SyncronizeAllSecuencialyAsync(todoArticulo);

            var todoAtributos = new SynchronizerBase[]
           {
                        new ERP.Integration.WoocommerceSync.artatributo_synchornizer(),
           };
            await syncManager.SyncronizeAllSecuencialyAsync(todoAtributos);

            // Sincronizar precio
            var todo1 = new SynchronizerBase[]
            {
                        new ERP.Integration.WoocommerceSync.precio_synchronizer(),
            };
            await syncManager.SyncronizeAllSecuencialyAsync(todo1);

            //Sincronizar las relaciones como complemetarios, relacionados o rellenar lista de actualizacion  
            var todoRelacion = new SynchronizerBase[]
           {
                        new ERP.Integration.WoocommerceSync.articulorelacion_synchornizer(),
           };
            await syncManager.SyncronizeAllSecuencialyAsync(todoRelacion);
        }

        /// <summary>
        /// A full run with a single document synchronizer. The model comes from the
        /// IntegrationModel property through the same cast as the inventory method.
        /// </summary>
        public async Task IntegrateWoocommercePedidos()
        {
            var syncManager = new WoocommerceSynchronizerManager(UoW, (WooCommerceIntegrationModel)IntegrationModel);
            syncManager.ChangesOnly = false; // parametro para la ejecucion de solo actualizaciones - inserciones

            var todo = new SynchronizerBase[]
            {
                        new ERP.Integration.WoocommerceSync.documento_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo);
        }

        /// <summary>
        /// pathsource can stay null and is passed to the model as given. The manager runs its own
        /// default set of synchronizers, with ChangesOnly false.
        /// </summary>
        public async Task IntegrateMasterDataCafe(string DataBase, string pathsource = null)
        {
            var integrationModel = new CafeIntegrationModel(UoW, DelegateCreateUoWEFDC, DataBase, pathsource);
            var syncManager = new CafeSynchronizerManager(UoW, integrationModel);

            syncManager.ChangesOnly = false;

            await syncManager.SyncronizeAllSecuencialyAsync();
        }

        /// <summary>
        /// Both calls are made without await, so orders go out through EnviarPedidosFormato1 before
        /// receipts are sent, and the returned task is already complete when they return.
        /// </summary>
        public async Task IntegrateDocumentsCafe(string DataBase, string pathtarget = @"C:\Cafe\ENTREGA\")
        {
            var integrationModel = new CafeIntegrationDocumentModel(UoW, DelegateCreateUoWEFDC, pathtarget);
            integrationModel.EnviarPedidosFormato1();
            integrationModel.EnviarRecaudos();
        }

        public async Task IntegratePellarelPedidos()
        {
            var integrationModel = (PellarelIntegrationModel)this.IntegrationModel;
            var syncManager = new PellarelSynchronizerManager(UoW, integrationModel);
            syncManager.ChangesOnly = false; // parametro para la ejecucion de solo actualizaciones - inserciones

            // leerServicioPellarel is true, so the document synchronizer gets the flag to read
            // from the Pellarel service.
            await syncManager.SyncronizeAllSecuencialyAsync(new SynchronizerBase[] { new ERP.Integration.PellarelSync.documento_synchronizer(leerServicioPellarel: true) });

            // Combines both failure sources. Example: the model reports no failure and the manager
            // holds 2 failed messages, so both flags become true. The model reports a failure and
            // the manager holds 0 messages, so only AnyErrorOrValidationFailed is true.
            this.AnyErrorOrValidationFailed = integrationModel.AnyErrorOrValidationFailed || syncManager.SyncRecordFailedMessages.Count() > 0;
            this.AnyError = syncManager.SyncRecordFailedMessages.Count > 0;
        }

        /// <summary>
        /// Runs six batches in fixed order, each awaited: cost centers, third parties, tervend,
        /// document types, documents and pdasaldoscxc.
        /// </summary>
        public async Task IntegrateSiesaCartera()
        {
            var specialCompanySettings = new SpecialCompanySettings(this.UoW);

            // An empty or missing setting stops the run here, before any connection is built.
            if (string.IsNullOrEmpty(specialCompanySettings.ConfiguracionIntegracionSiesaUnoEnterprise.Value))
            {
                throw new ApplicationException("No se ha definido una configuración de integración siesa definida en parametros especiales");
            }

            // The XML holds the data source, database, user and encrypted password read below.
            var configuracion = XmlSerialization.Deserialize<ConfiguracionIntegracionSiesa>(specialCompanySettings.ConfiguracionIntegracionSiesaUnoEnterprise.Value);

            sourceSQL = configuracion.OrigenDatosSQL;
            bdSQL = configuracion.BaseDatosSQL;
            userSQL = configuracion.UsuarioSQL;
            claveEncript = "<encryption-key>";

            // Deencriptar Clave
            claveSQL = EncriptadorTripleDES.DesencriptarTexto(claveEncript, configuracion.ClaveSQL);

            // The connection is built from the properties just set and stored in the field,
            // replacing any earlier one. This method does not open it; it hands it to the model.
            SQLConnectionSiesa = new Microsoft.Data.SqlClient.SqlConnection(BuildSiesaConnectionString());

            var integrationModel = new SiesaIntegrationModel(this.UoW, this.DelegateCreateUoWEFDC, SQLConnectionSiesa, configuracion);

            var syncManager = new SiesaSynchronizerManager(UoW, integrationModel);
            syncManager.ChangesOnly = false; // parametro para la ejecucion de solo actualizaciones - inserciones

            var todo = new SynchronizerBase[]
            { 
                new ccosto_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo);
            
            var todo1 = new SynchronizerBase[] 
            {
                new tercero_synchronizer(new ThirdCRUDHelper(this.OC))
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo1);

            var todo2 = new SynchronizerBase[]
            {
                new tervend_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo2); // Se hace una espera para evitar problemas en la secuencia de insert

            var todo3 = new SynchronizerBase[]
            {
                new tipodoc_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo3); // Se hace una espera para evitar problemas en la secuencia de insert

            var todo4 = new SynchronizerBase[]
            { 
                new ERP.Integration.documento_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo4); // Se hace una espera para evitar problemas en la secuencia de insert

            var todo5 = new SynchronizerBase[] 
            {
                new pdasaldoscxc_synchronizer(),
            };

            await syncManager.SyncronizeAllSecuencialyAsync(todo5);
        }

        /// <summary>
        /// Setup matches IntegrateSiesaCartera up to the manager. After that it runs the manager's
        /// default synchronizer set instead of the six explicit batches.
        /// </summary>
        public async Task IntegrateSiesaDatabase()
        {
            var specialCompanySettings = new SpecialCompanySettings(this.UoW);

            if (string.IsNullOrEmpty(specialCompanySettings.ConfiguracionIntegracionSiesaUnoEnterprise.Value))
            {
                throw new ApplicationException("No se ha definido una configuración de integración siesa definida en parametros especiales");
            }

            var configuracion = XmlSerialization.Deserialize<ConfiguracionIntegracionSiesa>(specialCompanySettings.ConfiguracionIntegracionSiesaUnoEnterprise.Value);

            sourceSQL = configuracion.OrigenDatosSQL;
            bdSQL = configuracion.BaseDatosSQL;
            userSQL = configuracion.UsuarioSQL;
            claveEncript = "<encryption-key>";

            // Deencriptar Clave
            claveSQL = EncriptadorTripleDES.DesencriptarTexto(claveEncript, configuracion.ClaveSQL);

            SQLConnectionSiesa = new Microsoft.Data.SqlClient.SqlConnection(BuildSiesaConnectionString());

            var integrationModel = new SiesaIntegrationModel(this.UoW, this.DelegateCreateUoWEFDC, SQLConnectionSiesa, configuracion);

            var syncManager = new SiesaSynchronizerManager(UoW, integrationModel);
            syncManager.ChangesOnly = false; // parametro para la ejecucion de solo actualizaciones - inserciones

            await syncManager.SyncronizeAllSecuencialyAsync();
        }

        /// <summary>
        /// Reads the private connection properties, so it must run after a Siesa method sets them.
        /// Null parts become empty strings, because the builder's setters reject null.
        /// MultipleActiveResultSets lets several readers stay open on one connection.
        /// </summary>
        private string BuildSiesaConnectionString()
        {
            var builder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = sourceSQL ?? string.Empty,
                InitialCatalog = bdSQL ?? string.Empty,
                PersistSecurityInfo = true,
                UserID = userSQL ?? string.Empty,
                Password = claveSQL ?? string.Empty,
                MultipleActiveResultSets = true,
                ApplicationName = "EntityFramework"
            };

            return builder.ConnectionString;
        }

        /// <summary>
        /// Written by both Siesa methods and read only by BuildSiesaConnectionString. As instance
        /// state, the values from the last Siesa run stay on the object.
        /// </summary>
        private string sourceSQL { get; set; }
        private string bdSQL { get; set; }
        private string userSQL { get; set; }
        private string claveSQL { get; set; }
        private string claveEncript { get; set; }

        /// <summary>
        /// Holds the last connection a Siesa method built; each Siesa run assigns a new one.
        /// </summary>
        private Microsoft.Data.SqlClient.SqlConnection SQLConnectionSiesa;
    }
}
