/*
 * Pulls item master data and the product and storage dimension reference tables from Dynamics AX
 * through the dynamic query service, and maps them into EntitiesTrack objects for synchronization.
 * Every method follows the same path. It builds query arguments with GetQueryArgs from the sync
 * flag and the optional last sync date, and sends an ExecuteDynamicQueryRequest naming a
 * server-side query with a null Paging. It then reads the named DataTable out of the returned
 * DataSet and projects each row into a tracking entity. The methods keep no shared state beyond
 * QueryClient and GetQueryArgs, so their results depend only on their arguments and the service,
 * not on call order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ERP.Integration.Core;
using ERP.Integration.DynamicsAXQueryServiceReference;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Builds the item list from the three tables that InventTableSQ returns. Each InventTable
        /// row is joined to its EcoResProduct row on PRODUCT = RECID, and that row is joined to its
        /// product translations whose LANGUAGEID is exactly "es". Both joins are inner, so an item
        /// with no product row or no "es" translation is dropped. An item with two "es"
        /// translations comes out twice.
        /// </summary>
        public async Task<List<EntitiesTrack.articuloTrack>> GetArticulo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            // Every method in this class opens with this same call, so a change to GetQueryArgs
            // affects the filtering of all of them at once.
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("InventTableSQ", queryBuilderArgs, paging);

            // DataSet.Tables returns null for an unknown name, and AsEnumerable then throws
            // ArgumentNullException. The table names read below must therefore match the data
            // sources of the server query.
            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // These two IDs are fixed here and copied onto every item; they are not read from AX.
            string grupoctaspredetID = "000";
            string tarivapredetID = "016";

            // Field<Int64> throws InvalidCastException on a DBNull, so a row with an empty PRODUCT
            // stops the whole list rather than being skipped. This is so even though
            // articulobaseID reads the same column as Int64?. For codigo, the InventTable RECID
            // becomes a string, for example 5637144576 becomes "5637144576". For tipo, a
            // PRODUCTTYPE of 1 gives "A", and any other value, such as 2, gives "S".
            var lista_agrupada = (from rInventTable in datos.Tables["InventTable"].AsEnumerable() //Obtenemos todos los registros de la tabla InventTable
                                  join rEcoresProd in datos.Tables["EcoResProduct.EcoResProduct"].AsEnumerable() //tabla "padre" que contiene la referencia al Product (RECID)
                                      on rInventTable.Field<Int64>("PRODUCT") equals rEcoresProd.Field<Int64>("RECID")
                                  select new { rInventTable, rEcoresProd })
                                  .Join(datos.Tables["ECORESPRODUCTTRANSLATION"].AsEnumerable().Where(t => t.Field<string>("LANGUAGEID") == "es"),
                                      a => a.rEcoresProd.Field<Int64>("RECID"),
                                      rTranslate => rTranslate.Field<Int64>("PRODUCT"),
                                      (a, rTranslate) => new
                                      {
                                          codigo = a.rInventTable.Field<Int64>("RECID").ToString(),
                                          tipo = a.rEcoresProd.Field<int>("PRODUCTTYPE") == 1 ? "A" : "S",
                                          codigo2 = a.rInventTable.Field<string>("ITEMID"),
                                          detalle = rTranslate.Field<string>("NAME"),
                                          grupoctasID = grupoctaspredetID,
                                          tarivaID = tarivapredetID,
                                          articulobaseID = a.rInventTable.Field<Int64?>("PRODUCT")
                                      });

            // The second projection only copies the anonymous fields onto articuloTrack. Both
            // queries are deferred, so nothing has been read from the DataSet yet.
            var lista_transform = lista_agrupada.Select(r => new EntitiesTrack.articuloTrack
            {
                codigo = r.codigo,
                tipo = r.tipo,
                codigo2 = r.codigo2,
                detalle = r.detalle,
                grupoctasID = r.grupoctasID,
                tarivaID = r.tarivaID,
                articulobaseID = r.articulobaseID,
            });

            // ToList runs the joins and projections. Any cast error from a Field call surfaces
            // here, inside the awaited task.
            return lista_transform.ToList();
        }

        /// <summary>
        /// Maps each EcoResColor row to an id (RECID) and a name. There is no join or filter, so
        /// the result has one entry per row returned by EcoResColorSQ.
        /// </summary>
        public async Task<List<EntitiesTrack.artcolorTrack>> GetArtColor(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResColorSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["EcoResColor"].AsEnumerable().Select(r => new EntitiesTrack.artcolorTrack
            {
                id = r.Field<Int64>("RECID"),
                nombre = r.Field<string>("NAME"),
            });

            // An empty table yields an empty list, not null.
            return lista_transform.ToList();
        }

        /// <summary>
        /// Same shape as GetArtColor, for sizes. The upper-case table name still matches, because
        /// the DataTableCollection indexer falls back to a case-insensitive match when only one
        /// table fits.
        /// </summary>
        public async Task<List<EntitiesTrack.arttamanoTrack>> GetArtTamano(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResSizeSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["ECORESSIZE"].AsEnumerable().Select(r => new EntitiesTrack.arttamanoTrack
            {
                id = r.Field<Int64>("RECID"),
                nombre = r.Field<string>("NAME"),
            });

            return lista_transform.ToList();
        }

        /// <summary>
        /// Same shape as GetArtColor, for styles: RECID becomes id and NAME becomes nombre.
        /// </summary>
        public async Task<List<EntitiesTrack.artestiloTrack>> GetArtEstilo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResStyleSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["EcoResStyle"].AsEnumerable().Select(r => new EntitiesTrack.artestiloTrack
            {
                id = r.Field<Int64>("RECID"),
                nombre = r.Field<string>("NAME"),
            });

            return lista_transform.ToList();
        }

        /// <summary>
        /// Same shape as GetArtColor, for configurations: one entry per EcoResConfiguration row.
        /// </summary>
        public async Task<List<EntitiesTrack.artconfiguracionTrack>> GetArtConfiguracion(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResConfigurationSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["EcoResConfiguration"].AsEnumerable().Select(r => new EntitiesTrack.artconfiguracionTrack
            {
                id = r.Field<Int64>("RECID"),
                nombre = r.Field<string>("NAME"),
            });

            return lista_transform.ToList();
        }

        /// <summary>
        /// Maps product dimension groups, adding DESCRIPTION to the id and name. A null NAME or
        /// DESCRIPTION passes through as null, because Field&lt;string&gt; accepts DBNull.
        /// </summary>
        public async Task<List<EntitiesTrack.artgrupodimarticuloTrack>> GetArtGrupoDimArticulo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResProductDimGroupSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["ECORESPRODUCTDIMENSIONGROUP"].AsEnumerable().Select(r => new EntitiesTrack.artgrupodimarticuloTrack
            {
                id = r.Field<Int64>("RECID"),
                nombre = r.Field<string>("NAME"),
                descripcion = r.Field<string>("DESCRIPTION")
            });

            return lista_transform.ToList();
        }

        /// <summary>
        /// Maps the per-dimension field setup of product dimension groups. Each row carries its
        /// group reference in grupodimarticuloID and its position in numerolinea.
        /// </summary>
        public async Task<List<EntitiesTrack.artgrupodimarticuloconfigTrack>> GetArtGrupoDimArticuloConfig(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoresProductDimGroupFldSetupSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["ECORESPRODUCTDIMENSIONGROUPFLDSETUP"].AsEnumerable().Select(r => new EntitiesTrack.artgrupodimarticuloconfigTrack
            {
                id = r.Field<Int64>("RECID"),
                activo = r.Field<int>("ISACTIVE") == 1,
                dimensionid = r.Field<int>("DIMENSIONFIELDID"),
                grupodimarticuloID = r.Field<Int64>("PRODUCTDIMENSIONGROUP"),
                numerolinea = r.Field<int>("LINENUMBER"),
                preciocompra = r.Field<int>("ISPURCHPRICESEARCHENABLED") == 1,
                precioventa = r.Field<int>("ISSALESPRICESEARCHENABLED") == 1
            });

            return lista_transform.ToList();
        }

        /// <summary>
        /// Maps the assignment of products to product dimension groups. articulobaseID is read from
        /// PRODUCT, the same column GetArticulo stores in its articulobaseID. The two lists can
        /// therefore be matched on that field.
        /// </summary>
        public async Task<List<EntitiesTrack.artgrupodimarticuloarticuloTrack>> GetArtGrupoDimArticuloArticulo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoresProductDimGroupProductSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["ECORESPRODUCTDIMENSIONGROUPPRODUCT"].AsEnumerable().Select(r => new EntitiesTrack.artgrupodimarticuloarticuloTrack
            {
                id = r.Field<Int64>("RECID"),
                articulobaseID = r.Field<Int64>("PRODUCT"),
                grupodimarticuloID = r.Field<Int64>("PRODUCTDIMENSIONGROUP")
            });

            // ToList runs the projection, so a DBNull in PRODUCT or PRODUCTDIMENSIONGROUP throws
            // here.
            return lista_transform.ToList();
        }

        /// <summary>
        /// Maps storage dimension groups to id, description and name. The shape is the same as
        /// GetArtGrupoDimArticulo, but the query and table differ.
        /// </summary>
        public async Task<List<EntitiesTrack.artgrupodimalmacenamientoTrack>> GetArtGrupoDimAlmacenamiento(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResStorageDimGroupSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["ECORESSTORAGEDIMENSIONGROUP"].AsEnumerable().Select(r => new EntitiesTrack.artgrupodimalmacenamientoTrack
            {
                id = r.Field<Int64>("RECID"),
                descripcion = r.Field<string>("DESCRIPTION"),
                nombre = r.Field<string>("NAME"),
            });

            return lista_transform.ToList();
        }

        /// <summary>
        /// Maps the per-dimension field setup of storage dimension groups. The flag columns are
        /// read with two different types, and each must match how the service types that column.
        /// </summary>
        public async Task<List<EntitiesTrack.artgrupodimalmacenamientoconfigTrack>> GetArtGrupoDimAlmacenamientoConfig(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResStorageDimGroupFldSetupSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["ECORESSTORAGEDIMENSIONGROUPFLDSETUP"].AsEnumerable().Select(r => new EntitiesTrack.artgrupodimalmacenamientoconfigTrack
            {
                id = r.Field<Int64>("RECID"),
                activo = r.Field<int>("ISACTIVE") == 1,
                dimensionid = r.Field<int>("DIMENSIONFIELDID"),
                grupodimalmacenamientoID = r.Field<Int64>("STORAGEDIMENSIONGROUP"),
                numerolinea = r.Field<int>("LINENUMBER"),
                inventariofinanciero = r.Field<bool>("ISFINANCIALINVENTORYENABLED") ? true : false,
                inventariofisico = r.Field<bool>("ISPHYSICALINVENTORYENABLED") ? true : false,
                plancoberturadimension = r.Field<bool>("ISCOVERAGEPLANBYDIMENSIONENABLED") ? true : false,
                preciocompra = r.Field<int>("ISPURCHPRICESEARCHENABLED") == 1,
                precioventa = r.Field<int>("ISSALESPRICESEARCHENABLED") == 1,
                recepcionblanco = r.Field<bool>("ISALLOWBLANKRECEIPTENABLED") ? true : false,
                salidablanco = r.Field<bool>("ISALLOWBLANKISSUEENABLED") ? true : false
            });

            // The whole table is materialized before returning, so the caller gets a list that no
            // longer depends on the DataSet.
            return lista_transform.ToList();
        }

        /// <summary>
        /// Maps the assignment of products to storage dimension groups. articulobaseID again comes
        /// from PRODUCT, so it lines up with GetArticulo and GetArtGrupoDimArticuloArticulo.
        /// </summary>
        public async Task<List<EntitiesTrack.artgrupodimalmacenamientoarticuloTrack>> GetArtGrupoDimAlmacenamientoArticulo(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            DataSet datos = null;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("EcoResStorageDimGroupProductSQ", queryBuilderArgs, paging);

            datos = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            //---------Processing data-------------------------
            var lista_transform = datos.Tables["ECORESSTORAGEDIMENSIONGROUPPRODUCT"].AsEnumerable().Select(r => new EntitiesTrack.artgrupodimalmacenamientoarticuloTrack
            {
                id = r.Field<Int64>("RECID"),
                articulobaseID = r.Field<Int64>("PRODUCT"),
                grupodimalmacenamientoID = r.Field<Int64>("STORAGEDIMENSIONGROUP")
            });

            // The result has one entry per ECORESSTORAGEDIMENSIONGROUPPRODUCT row, with no
            // deduplication.
            return lista_transform.ToList();
        }
    }
}
