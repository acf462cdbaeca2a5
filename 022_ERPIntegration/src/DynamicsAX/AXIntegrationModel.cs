/*
 * Pushes local service orders to AX and pulls AX reference tables into local sync records. A
 * service-order update reads the AX order by its number, then sends one update that deletes each
 * existing service and repair line and re-creates them from the local order's items. Requirement
 * headers in state 1 each go through CreateItemRequerimentInAX and get a result state and
 * timestamp written back. GetRemoteTable picks a per-entity getter by local type name. The getters
 * build arguments with GetQueryArgs, using the company held in Context, and run a named dynamic
 * query through QueryClient, which must be set first.
 */
namespace ERP.Integration.DynamicsAX
{
    using Fennetix.Common.Core;
    using ERP.DAL.Repositories;
    using ERP.Entities;
    using ERP.Integration.Core;
    using ERP.Integration.DynamicsAXQueryServiceReference;
    using ERP.Integration.EntitiesTrack;
    using ERP.Integration.SMAServiceReference;
    using ERP.Integration.SRFSMAServicesReference;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using CallContext = ERP.Integration.SMAServiceReference.CallContext;
    using EntityKey = ERP.Integration.SMAServiceReference.EntityKey;
    using KeyField = ERP.Integration.SMAServiceReference.KeyField;

    public partial class AXIntegrationModel : IntegrationModelBase
    {
        #region Atributos
        /// <summary>
        /// Backing field for QueryClient; that property's getter throws while this is still null,
        /// so it has to be assigned before any sync query runs.
        /// </summary>
        QueryServiceClient _QueryClient;
        SMAServiceOrderQServiceClient _SMAServiceOrderServiceClient;
        SRFSMAOrderServicesClient _SRFSMAOrderServiceClient;
        /// <summary>
        /// Set once by the constructor; GetQueryArgs reads its Company as the data-area id of every
        /// sync query. The service-order update does not use it and builds its own context from the
        /// other service reference.
        /// </summary>
        SRFSMAServicesReference.CallContext Context;
        #endregion Atributos

        /// <summary>
        /// Sends each order returned by Get24HoursServiceOrders, one at a time, with the base
        /// class's UOW. The calls are synchronous and nothing is caught here, so a fault rethrown
        /// for one order ends the loop and later orders in the batch are not sent.
        /// </summary>
        public async Task UpdateAllServiceOrderServicesPendingInAX()
        {
            var items = Get24HoursServiceOrders();
            foreach (var item in items)
            {
                UpdateServiceOrderWithAifDocumentService(item, UOW);
            }
            return;
        }

        /// <summary>
        /// Rebuilds an AX service order's service lines and repair lines from the local order in a
        /// single update call. The read, then the update, both go through SMAServiceOrderServClient
        /// with the same key and context. It returns null whenever it returns, and faults from AX
        /// propagate to the caller.
        /// </summary>
        public object UpdateServiceOrderWithAifDocumentService(gspedidoservicio gspedidoservicio, UnitOfWorkEF UOW)
        {
            // A single key field matches the AX order whose ServiceOrderId equals the local
            // numero; the same key array is passed to both read and update.
            EntityKey[] keys = new EntityKey[1];
            keys[0] = new EntityKey();
            keys[0].KeyData = new KeyField[1];
            keys[0].KeyData[0] = new KeyField();
            keys[0].KeyData[0].Field = "ServiceOrderId";
            keys[0].KeyData[0].Value = gspedidoservicio.numero;

            // The company is fixed to "mov" here, independently of the company given to the
            // constructor.
            CallContext context = new CallContext();
            context.Company = "mov";
            // Takes the first order entity of the read document; if AX returns no entity, the
            // index throws before anything is sent.
            AxdEntity_SMAServiceOrderTable entitySMASOrderTableToUpdate = SMAServiceOrderServClient.read(context, keys).SMAServiceOrderTable[0];

            // The update document carries a new header entity rather than the one just read, so
            // only the fields set below are sent for the header.
            AxdSMASvOrderQ docSMASOrder = new AxdSMASvOrderQ();

            AxdEntity_SMAServiceOrderTable entitySMASOrderTable = new AxdEntity_SMAServiceOrderTable();
            // RecId, RecVersion and _DocumentHash are copied from the read entity so the update
            // points at the record version that was just read.
            entitySMASOrderTable.RecId = entitySMASOrderTableToUpdate.RecId;
            entitySMASOrderTable.RecIdSpecified = true;
            entitySMASOrderTable.RecVersion = entitySMASOrderTableToUpdate.RecVersion;
            entitySMASOrderTable.RecVersionSpecified = true;
            entitySMASOrderTable.ServiceOrderId = entitySMASOrderTableToUpdate.ServiceOrderId;
            // In these generated proxies a value-type field is serialized only when its matching
            // Specified flag is true, which is why each action, RecId and enum value below is
            // paired with one.
            entitySMASOrderTable.action = AxdEnum_AxdEntityAction.update;
            entitySMASOrderTable.actionSpecified = true;
            entitySMASOrderTable._DocumentHash = entitySMASOrderTableToUpdate._DocumentHash;

            docSMASOrder.SMAServiceOrderTable = new AxdEntity_SMAServiceOrderTable[] { entitySMASOrderTable };

            // Existing AX lines go in first as delete actions keyed only by RecId, and the local
            // items follow as creates. Example: AX holds 3 lines and the local order has 2 items,
            // so the array holds 5 entries, 3 deletes and then 2 creates.
            List<AxdEntity_SMAServiceOrderLine> listaLines = new List<AxdEntity_SMAServiceOrderLine>();
            // An order read back with no service lines gives a null array, in which case no
            // deletes are queued.
            if (entitySMASOrderTableToUpdate.SMAServiceOrderLine != null)
            {
                foreach (var item in entitySMASOrderTableToUpdate.SMAServiceOrderLine)
                {
                    var lineForDelete = new AxdEntity_SMAServiceOrderLine
                    {
                        RecId = item.RecId,
                        RecIdSpecified = true,
                        action = AxdEnum_AxdEntityAction.delete,
                        actionSpecified = true
                    };
                    listaLines.Add(lineForDelete);
                }

            }

            foreach (var itemservicio_ in gspedidoservicio.gsitpedidoservicios)
            {
                AxdEntity_SMAServiceOrderLine itemServicio = new AxdEntity_SMAServiceOrderLine()
                {
                    action = AxdEnum_AxdEntityAction.create,
                    actionSpecified = true,
                    TransactionType = (AxdEnum_SMATransactionType)(itemservicio_.tipotransaccion - 1),
                    TransactionTypeSpecified = true
                };

                // Only Item and Hour set extra fields; Fee, and any value matching no case, leave
                // ItemId, Unit and the time window unset.
                switch (itemServicio.TransactionType)
                {
                    case AxdEnum_SMATransactionType.Item:
                        // The AX item id comes from the article's codigo2, and Unit is set to the
                        // fixed text "Quantity".
                        itemServicio.ItemId = itemservicio_.articulo.codigo2;
                        itemServicio.Unit = "Quantity";
                        break;
                    case AxdEnum_SMATransactionType.Fee:
                        break;
                    case AxdEnum_SMATransactionType.Hour:
                        {
                            // Hour lines carry the local start-after and end-before times as their
                            // service time window.
                            itemServicio.ServiceTimeStartAfter = itemservicio_.horaempezardespues;
                            itemServicio.ServiceTimeEndBefore = itemservicio_.horaterminaantes;
                            itemServicio.Unit = "Quantity";
                            break;
                        }
                }

                // These fields are set for every transaction type. Each navigation read here
                // (service object, object relation, task, project category with its expense
                // category, worker) is dereferenced without a check, so a null one throws before
                // the update is sent.
                itemServicio.Description = itemservicio_.descripcion;
                itemServicio.ServiceObjectId = itemservicio_.gsobjetoservicio.codigo;
                itemServicio.ServiceObjectRelationId = itemservicio_.gsrelacionobjetoservicio.serie;
                itemServicio.ServiceTaskId = itemservicio_.gstareaservicio.codigo;
                // Every created line gets the fixed project line property "FACT".
                itemServicio.ProjLinePropertyId = "FACT";
                itemServicio.ProjCategoryId = itemservicio_.categoriaproyecto.categoriagasto.codigo;
                itemServicio.ServiceOrderId = gspedidoservicio.numero;
                itemServicio.Qty = itemservicio_.cantidad;
                itemServicio.SRFEstimatedQty = itemservicio_.cantestimada;
                itemServicio.ProjSalesPrice = itemservicio_.vrtotal;
                itemServicio.Worker = itemservicio_.trabajador.codigo;

                listaLines.Add(itemServicio);
            }
            // The header entity placed in docSMASOrder earlier is the same instance, so attaching
            // the lines here puts them in the document that is sent.
            entitySMASOrderTable.SMAServiceOrderLine = listaLines.ToArray();

            // Repair lines follow the same delete-then-create pattern as the service lines above.
            List<AxdEntity_SMARepairLine> listaReparaLines = new List<AxdEntity_SMARepairLine>();
            if (entitySMASOrderTableToUpdate.SMARepairLine != null)
            {
                foreach (var item in entitySMASOrderTableToUpdate.SMARepairLine)
                {
                    var lineForDelete = new AxdEntity_SMARepairLine
                    {
                        RecId = item.RecId,
                        RecIdSpecified = true,
                        action = AxdEnum_AxdEntityAction.delete,
                        actionSpecified = true
                    };
                    listaReparaLines.Add(lineForDelete);
                }

            }

            foreach (var itemrepararservicio in gspedidoservicio.gsitreparapedidoservicios)
            {
                var itemReparar = new AxdEntity_SMARepairLine
                {
                    action = AxdEnum_AxdEntityAction.create,
                    actionSpecified = true,
                    ServiceOrderId = gspedidoservicio.numero,
                    ServiceObjectId = itemrepararservicio.gsobjetoservicio.codigo
                };

                // Optional repair fields are set only when their source is present. For diagnosis
                // code, symptom area, condition and resolution the test is on the ID while the
                // value comes from the navigation, so the navigation must be loaded whenever its
                // ID is set.
                if (itemrepararservicio.gsareadiagnostico != null)
                    itemReparar.DiagnosisAreaId = itemrepararservicio.gsareadiagnostico.codigo;

                if (itemrepararservicio.diagnosticoID != null)
                    itemReparar.DiagnosisCodeId = itemrepararservicio.gsdiagnostico.codigo;

                if (itemrepararservicio.areasintomaID != null)
                    itemReparar.SymptomAreaId = itemrepararservicio.gsareasintoma.codigo;

                if (itemrepararservicio.condicionID != null)
                    itemReparar.ConditionId = itemrepararservicio.gscondicion.codigo;

                if (itemrepararservicio.resolucionID != null)
                    itemReparar.ResolutionId = itemrepararservicio.gsresolucion.codigo;

                // Description and relation serial are always set, so gsrelacionobjetoservicio must
                // be non-null for every repair item.
                itemReparar.Description = itemrepararservicio.descripcion;
                itemReparar.ServiceObjectRelationId = itemrepararservicio.gsrelacionobjetoservicio.serie;

                // Any local worker becomes the fixed AX worker code "000001"; without a worker ID
                // the field stays unset.
                if (itemrepararservicio.trabajadorID != null)
                    itemReparar.Worker = "000001";

                if (itemrepararservicio.gsetapareparacion != null)
                    itemReparar.RepairStageId = itemrepararservicio.gsetapareparacion.codigo;

                listaReparaLines.Add(itemReparar);
            }

            entitySMASOrderTable.SMARepairLine = listaReparaLines.ToArray();
            try
            {
                // One call applies all deletes and creates together with the header update.
                SMAServiceOrderServClient.update(context, keys, docSMASOrder);
            }
            catch (FaultException ex)
            {
                // The fault detail is read into a local, then the original FaultException is
                // rethrown with throw;, which keeps its stack trace for the caller.
                var detail = ex.CreateMessageFault().GetReaderAtDetailContents().Value;
                throw;
            }

            return null;
        }

        /// <summary>
        /// Crea las ordenes de requerimiento para artículos.
        /// </summary>
        /// <returns></returns>
        public async Task CreateAllItemsRequirementsPendingInAX()
        {
            // Loads requirement headers whose linked WMS interface header is in state 1, the
            // pending ones, and eager-loads that linked header because its state, date and message
            // are written below.
            var braroDexItemRequirementHeaders = UOW.CSRFWInterfacesItemRequirementHeaderRepository
                .Get(x => x.interfazitemrequirementheaderwms.state == 1)
                .Include(x => x.interfazitemrequirementheaderwms)
                .ToList();
            //Obtener cabezeras pendientes
            foreach (var item in braroDexItemRequirementHeaders)
            {
                // Each header is handled on its own: a failure is recorded on that header and the
                // loop moves on to the next one.
                try
                {
                    await CreateItemRequerimentInAX(item.interfazitemrequirementheaderwms.ID);

                    // State 3 and the update date are written only after CreateItemRequerimentInAX
                    // returns without throwing.
                    item.interfazitemrequirementheaderwms.state = 3;
                    item.interfazitemrequirementheaderwms.updatedate = DateTime.Now;

                    await UOW.InterfazItemRequirementHeaderWMSRepository.UpdateAsync(item.interfazitemrequirementheaderwms);
                }
                catch (Exception ex)
                {
                    // A message containing "ItemRequirementFailed" gives state 4; any other
                    // exception gives state 2. Either way the exception text is stored in message,
                    // so it can be read later.
                    if (ex.Message.Contains("ItemRequirementFailed"))
                    {
                        item.interfazitemrequirementheaderwms.state = 4;
                    }
                    else
                    {
                        item.interfazitemrequirementheaderwms.state = 2;
                    }
                    item.interfazitemrequirementheaderwms.updatedate = DateTime.Now;
                    item.interfazitemrequirementheaderwms.message = ex.Message;
                    await UOW.InterfazItemRequirementHeaderWMSRepository.UpdateAsync(item.interfazitemrequirementheaderwms);
                }
                finally
                {
                    // UOW.CollectAsync runs after every header, whether it succeeded or failed, so
                    // each header's outcome is handled before the next one starts.
                    await UOW.CollectAsync();
                }
            }
        }

        /// <summary>
        /// Crear orden de requerimiento a AX.
        /// </summary>
        /// <param name="documentoID"></param>
        /// <returns></returns>
        public async Task CreateItemRequerimentInAX(long documentoID)
        {
        }

        #region Propiedades

        /// <summary>
        /// Unlike the other two clients, this getter throws ArgumentNullException naming
        /// QueryClient when no client has been assigned. Every sync query in this class goes
        /// through it.
        /// </summary>
        public QueryServiceClient QueryClient
        {
            set { _QueryClient = value; }
            get
            {
                if (_QueryClient == null)
                {
                    throw new ArgumentNullException("QueryClient");
                }
                return _QueryClient;
            }
        }

        /// <summary>
        /// Plain accessor with no null check; UpdateServiceOrderWithAifDocumentService uses it for
        /// both the read and the update.
        /// </summary>
        public SMAServiceOrderQServiceClient SMAServiceOrderServClient
        {
            set
            {
                _SMAServiceOrderServiceClient = value;
            }
            get
            {
                return _SMAServiceOrderServiceClient;
            }
        }

        public SRFSMAOrderServicesClient SRFSMAOrderServiceClient
        {
            set { _SRFSMAOrderServiceClient = value; }
            get { return _SRFSMAOrderServiceClient; }
        }

        #endregion Propiedades

        /// <summary>
        /// Passes the unit of work and the unit-of-work factory to the base class. It keeps company
        /// only inside Context, where GetQueryArgs reads it.
        /// </summary>
        public AXIntegrationModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC,
            string company) :
            base(uow, delegateCreateUoWEFDC)
        {
            Context = new SRFSMAServicesReference.CallContext { Company = company };
        }

        /// <summary>
        /// Builds the shared query arguments. Examples: (true, null) gives the current time and
        /// onlyChanges false; (false, null) throws; (false, a date) gives that date and onlyChanges
        /// true. On an initial sync a supplied date is still passed through.
        /// </summary>
        private TableSyncQueryBuilderArgs GetQueryArgs(bool initial_synchronization, DateTime? lastDateSync)
        {
            if (!initial_synchronization && !lastDateSync.HasValue)
                throw new Exception("La sincronizacion requiere una fecha valida en el parametro lastDateSync. Para obtener solo cambios");

            return new TableSyncQueryBuilderArgs()
            {
                parmDatareaId = this.Context.Company,
                parmDatetimeLastsync = !lastDateSync.HasValue ? DateTime.Now : lastDateSync.Value,
                parmOnlyChanges = !initial_synchronization
            };
        }

        /// <summary>
        /// Runs the "SqlCtVersionQ" query and maps each row of its AifSqlCtVersion table to a RecId
        /// and ctversion pair. Field&lt;long&gt; throws if either column holds DBNull.
        /// </summary>
        public async Task<List<AifSqlCtVersion>> GetChangeTrackingCurrentVersion(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // No paging object is sent, so the query result arrives in one DataSet.
            Paging args = null;

            //Reconsultar objetos de sincronizacion de aifsqlctversionq
            TableSyncQueryBuilderArgs build_args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("SqlCtVersionQ", build_args, args);

            //Ejecutar el query
            var dsSyncQueryTable = await QueryClient.ExecuteDynamicQueryAsync(request);

            return dsSyncQueryTable.ExecuteDynamicQueryResult.Tables["AifSqlCtVersion"]
                .AsEnumerable()
                .Select(r => new AifSqlCtVersion
                {
                    RecId = r.Field<long>("RECID"),
                    ctversion = r.Field<long>("ctversion")
                })
                .ToList();
        }
        #region Dynamics

        /// <summary>
        /// Chooses the getter by comparing only simple type names, so any type whose Name matches
        /// is handled the same way. changesOnly is inverted into the getters'
        /// initial_synchronization flag. Since last_Sync_Date is a non-nullable DateTime, it always
        /// reaches GetQueryArgs with a value, and the missing-date exception cannot fire from here.
        /// </summary>
        public override async Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType,
             List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            object result = null;

            if (localType.Name == typeof(articulobase).Name)
            {
                result = await GetArticuloBase(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(articulo).Name)
            {
                result = await GetArticulo(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artcolor).Name)
            {
                result = await GetArtColor(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(arttamano).Name)
            {
                result = await GetArtTamano(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artestilo).Name)
            {
                result = await GetArtEstilo(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artconfiguracion).Name)
            {
                result = await GetArtConfiguracion(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimarticulo).Name)
            {
                result = await GetArtGrupoDimArticulo(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimalmacenamiento).Name)
            {
                result = await GetArtGrupoDimAlmacenamiento(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimseguimiento).Name)
            {
                result = await GetArtGrupoDimSeguimiento(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimarticuloarticulo).Name)
            {
                result = await GetArtGrupoDimArticuloArticulo(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimalmacenamientoarticulo).Name)
            {
                result = await GetArtGrupoDimAlmacenamientoArticulo(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimseguimientoarticulo).Name)
            {
                result = await GetArtGrupoDimSeguimientoArticulo(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimarticuloconfig).Name)
            {
                result = await GetArtGrupoDimArticuloConfig(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimalmacenamientoconfig).Name)
            {
                result = await GetArtGrupoDimAlmacenamientoConfig(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artgrupodimseguimientoconfig).Name)
            {
                result = await GetArtGrupoDimSeguimientoConfig(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(artdimvariantearticulo).Name)
            {
                result = await GetArtDimVarianteArticulo(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(inventdimcombinacion).Name)
            {
                result = await GetInventDimCombinacion(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(categoriagasto).Name)
            {
                result = await GetCategoriaGasto(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(categoriaproyecto).Name)
            {
                result = await GetCategoriaProyecto(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tercerobase).Name)
            {
                result = await GetTerceroBase(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(tercero).Name)
            {
                result = await GetTercero(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(dircontactbase).Name)
            {
                result = await GetDirContactBase(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(direccionpostal).Name)
            {
                result = await GetDireccionPostal(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(infocontacto).Name)
            {
                result = await GetInfoContacto(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(terdircontactrela).Name)
            {
                result = await GetTerDirContactRela(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(pais).Name)
            {
                result = await GetPais(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(dpto).Name)
            {
                result = await GetDpto(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(ciudad).Name)
            {
                result = await GetCiudad(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsareadiagnostico).Name)
            {
                result = await GetGsAreaDiagnostico(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsareasintoma).Name)
            {
                result = await GetGsAreaSintoma(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gscondicion).Name)
            {
                result = await GetGsCondicion(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsdiagnostico).Name)
            {
                result = await GetGsDiagnostico(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsetapareparacion).Name)
            {
                result = await GetGsEtapaReparacion(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsgrupoobjetoservicio).Name)
            {
                result = await GetGsGrupoObjetoServicio(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsobjetoservicio).Name)
            {
                result = await GetGsObjetoServicio(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsresolucion).Name)
            {
                result = await GetGsResolucion(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gssintoma).Name)
            {
                result = await GetGsSintoma(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gstareaservicio).Name)
            {
                result = await GetGsTareaServicio(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else if (localType.Name == typeof(gsrelacionobjetoservicio).Name)
            {
                result = await GetGsRelacionObjetoServicio(!changesOnly, last_Sync_Version, last_Sync_Date);
            }
            else
            {
                // A local type with no matching branch stops the sync with this exception, naming
                // the entity.
                throw new Exception("La sincronización de la entidad no se ha configurado. Entidad: " + localType.Name + ". Sincronizacion Base.");
            }
            // The getter's list is cast to List<TRemote>. For example, pais yields
            // List<paisTrack>, so TRemote must be exactly paisTrack, or the cast throws
            // InvalidCastException.
            return (List<TRemote>)result;
        }

        /// <summary>
        /// Fetches countries with the "RegionCountrySyncQuery" query. The two arguments after
        /// initial_synchronization only shape the query arguments: the version is not read at all.
        /// </summary>
        public async Task<List<paisTrack>> GetPais(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet ds = null;

            Paging paging = null;
            TableSyncQueryBuilderArgs build_args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("RegionCountrySyncQuery", build_args, paging);
            ds = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // An inner join on COUNTRYREGIONID: a country with no translation row is dropped, and
            // a country with several translations yields one record per translation, all with the
            // same id and codigo.
            var lista = ds.Tables["LOGISTICSADDRESSCOUNTRYREGION"].AsEnumerable().Join(
                ds.Tables["LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION"].AsEnumerable(),
                rcountry => rcountry.Field<string>("COUNTRYREGIONID"),
                rcountrylangua => rcountrylangua.Field<string>("COUNTRYREGIONID"),
                (rcountry, rcountrylangua) =>
                {
                    paisTrack register = new paisTrack();
                    register.id = rcountry.Field<long>("RECID");
                    register.codigo = rcountry.Field<string>("COUNTRYREGIONID");
                    // SHORTNAME goes through StringHelper.Left with 60 before it is stored as
                    // nombre.
                    register.nombre = StringHelper.Left(rcountrylangua.Field<string>("SHORTNAME"), 60);
                    return register;
                })
              .ToList();

            return lista;
        }//lista de Paises

        /// <summary>
        /// Fetches states or departments with the "RegionStateSyncQuery" query and maps each row to
        /// a dptoTrack linked to its country by the country code.
        /// </summary>
        public async Task<List<dptoTrack>> GetDpto(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            Paging paging = null;
            TableSyncQueryBuilderArgs build_args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("RegionStateSyncQuery", build_args, paging);
            var ds = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            var lista = ds.Tables["LOGISTICSADDRESSSTATE"].AsEnumerable()
                .Where(T => T.Field<string>("COUNTRYREGIONID") != "JPN")
               .Select(rstate =>
               {
                   dptoTrack register = new dptoTrack();
                   register.id = rstate.Field<long>("RECID");
                   // codigo is derived from the RECID text through StringHelper.Right with 5,
                   // while id keeps the full RECID.
                   register.codigo = StringHelper.Right(rstate.Field<Int64>("RECID").ToString(), 5);
                   register.nombre = StringHelper.Left(rstate.Field<string>("NAME"), 50);
                   register.paisID = rstate.Field<string>("COUNTRYREGIONID");
                   return register;
               })
              .ToList();

            return lista;
        }//Lista de Departamentos

        /// <summary>
        /// Every call returns a new empty list whatever its arguments, so city sync receives no
        /// remote rows from AX.
        /// </summary>
        public async Task<List<ciudadTrack>> GetCiudad(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Nombre de la tabla LOGISTICSADDRESSCITY no se puede consultar la 
            // totalidad por eso nos creamos un STATIC table.
            return new List<ciudadTrack>();
        }

        /// <summary>
        /// Fetches parties with the "DirPartyTableSyncQuery" query from the table named
        /// "DirPartyTable.DirPartyTable". Only id is filled, from RECID; the record's other fields
        /// are left at their defaults.
        /// </summary>
        public async Task<List<tercerobaseTrack>>
            GetTerceroBase(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            Paging paging = null;
            TableSyncQueryBuilderArgs build_args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("DirPartyTableSyncQuery", build_args, paging);
            var ds = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            var lista = ds.Tables["DirPartyTable.DirPartyTable"].AsEnumerable()
                .Select(rdirparty =>
               {
                   tercerobaseTrack register = new tercerobaseTrack();
                   register.id = rdirparty.Field<long>("RECID");
                   return register;
               })
              .ToList();

            return lista;
        }//lista de Terceros Base
        #endregion
    }
}
