/*
 * Pulls service-order data from Dynamics AX through the dynamic query service and turns each
 * returned DataSet row into a tracking record. Every getter runs the same steps: GetQueryArgs
 * turns the sync flag and date into query arguments, a named query is sent through the shared
 * QueryClient, and one table is read by name from the result and projected with LINQ to DataSet.
 * Orders and order lines hold the RECIDs of service objects, tasks, symptoms, resolutions and
 * relations, so those lists let linked records be matched by id. Nothing here forces the getters
 * to run in any order.
 */
using System;
using System.Linq;
using Z.EntityFramework.Plus;
using ERP.Entities;
using System.Collections.Generic;
using ERP.DAL;
using WooCommerceNET.WooCommerce.v3;
using woocommerceRestApi = WooCommerceNET.WooCommerce.v3.Rest;
using ERP.Integration.DynamicsAXQueryServiceReference;
using ERP.Integration.Core;
using ERP.Entities.Constants;
using System.Threading.Tasks;
using ERP.Integration.EntitiesTrack;
using System.Data;
using Fennetix.Common.Extensions;
using ERP.Sales.Services;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Fetches service objects through the dynamic query service and maps each row to a
        /// tracking record. GetQueryArgs decides between a full pull and changes since LastDateSync
        /// from initial_synchronization. last_sync_version is not read here; the row version comes
        /// back per record instead.
        /// </summary>
        public async Task<List<gsobjetoservicioTrack>> GetGsObjetoServicio(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
	        
            // Every getter below follows this shape: null paging asks for one unpaged call, and
            // the table name read afterwards must match the name the query returns, or the indexer
            // gives null and AsEnumerable throws.
            DataSet queryResult = null;
            Paging paging = null;
            // GetQueryArgs is called again on every fetch, so each getter builds its own arguments
            // from the same two inputs. With the same flag and date, every query gets the same
            // filter.
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            // The query name is a plain string, so nothing checks it at compile time.
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsObjetoServicioQuery", q, paging);
            // If the service call faults, the exception comes out of the awaited task before any
            // row is mapped, so the caller gets no partial list.
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // ToList runs the projection inside this method, so a bad cast from Field, such as
            // DBNull read as a non-nullable type, throws here and not later in the caller.
            return (from r in queryResult.Tables["GsObjetoServicio"].AsEnumerable()
                                         select new gsobjetoservicioTrack
                                         {
                                             // RECID is read as a non-nullable long, so a row with
                                             // DBNull here throws and the whole list is lost.
                                             // MAINACCOUNT and NOMBRE map "" to null so that blank
                                             // and absent compare alike. SYSROWVERSION stays null
                                             // when missing.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             nombre = r.Field<string>("NOMBRE") == "" ? null as string : r.Field<string>("NOMBRE"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                         }).ToList();
        }
        /// <summary>
        /// Resolutions carry an optional link to their service object, null when the column is
        /// empty.
        /// </summary>
        public async Task<List<gsresolucionTrack>> GetGsResolucion(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
	        
            // Runs the same steps as GetGsObjetoServicio, with its own query name and table name.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsResolucionQuery", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            return (from r in queryResult.Tables["GsResolucion"].AsEnumerable()
                                         select new gsresolucionTrack
                                         {
                                             // GSOBJETOSERVICIOID is read as long?, so a row with
                                             // DBNull there gives objetoservicio null and does not
                                             // throw, unlike RECID. For example, a resolution with
                                             // no service object still comes back with its id and
                                             // name.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             nombre = r.Field<string>("NOMBRE") == "" ? null as string : r.Field<string>("NOMBRE"),
                                             objetoservicio = r.Field<long?>("GSOBJETOSERVICIOID"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                         }).ToList();
        }
        /// <summary>
        /// Symptoms may link to both a service object and a resolution; either may be null.
        /// </summary>
        public async Task<List<gssintomaTrack>> GetGsSintoma(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
	        
            // Runs the same steps as the getters above; only the query name, the table name and
            // the two link columns differ.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsSintomaQuery", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            return (from r in queryResult.Tables["GsSintoma"].AsEnumerable()
                                         select new gssintomaTrack
                                         {
                                             // Each link is read on its own, so a symptom with
                                             // only GSRESOLUCIONID set maps to objetoservicio null
                                             // and resolucion holding that value. Neither link is
                                             // checked against the other lists here.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             nombre = r.Field<string>("NOMBRE") == "" ? null as string : r.Field<string>("NOMBRE"),
                                             objetoservicio = r.Field<long?>("GSOBJETOSERVICIOID"),
                                             resolucion = r.Field<long?>("GSRESOLUCIONID"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                         }).ToList();
        }
        /// <summary>
        /// Service tasks carry only the service object link besides the common fields.
        /// </summary>
        public async Task<List<gstareaservicioTrack>> GetGsTareaServicio(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {

            // Same shape again, with one nullable link.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            // The query name ends in Query, while the table read below drops that suffix. Both
            // strings must change together if the AX query is renamed.
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsTareaServicioQuery", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            return (from r in queryResult.Tables["GsTareaServicio"].AsEnumerable()
                                         select new gstareaservicioTrack
                                         {
                                             // Apart from the missing symptom and resolution
                                             // links, the mapping matches GetGsResolucion field
                                             // for field.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             nombre = r.Field<string>("NOMBRE") == "" ? null as string : r.Field<string>("NOMBRE"),
                                             objetoservicio = r.Field<long?>("GSOBJETOSERVICIOID"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                         }).ToList();
        }
        /// <summary>
        /// Relations carry only the common fields; order lines refer to them by RECID.
        /// </summary>
        public async Task<List<gsrelacionobjetoservicioTrack>> GetGsRelacionObjetoServicio(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
	        
            // Same shape as the getters above, with no link columns at all.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsRelacionObjetoServicioQuery", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // Only RECID, MAINACCOUNT, NOMBRE and SYSROWVERSION are read, so extra columns from
            // the query are ignored.
            return (from r in queryResult.Tables["GsRelacionObjetoServicio"].AsEnumerable()
                    select new gsrelacionobjetoservicioTrack
                                         {
                                             // A relation whose NOMBRE is blank maps to null, so
                                             // code comparing names should test for null, not for
                                             // an empty string.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             nombre = r.Field<string>("NOMBRE") == "" ? null as string : r.Field<string>("NOMBRE"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                         }).ToList();
        }
        /// <summary>
        /// Reads orders through the full query, which supplies customer, address, dates and state
        /// columns. Every text column mapped below after lastsyncversion turns null into an empty
        /// string, while MAINACCOUNT and NOMBRE turn an empty string into null, so the two groups
        /// use opposite conventions.
        /// </summary>
        public async Task<List<gspedidoservicioTrack>> GetGsPedidoServicioFull(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
	        
            // Same shape as the other getters, but the query returns many more columns, and each
            // one named below must be present in the table.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            // The query name here differs from GetGsPedidoServicio, but both queries are read
            // through the same table name, GsPedidoServicio.
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsGsPedidoServicioSQFull", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // If the full query returns its table under another name, the indexer gives null and
            // AsEnumerable throws before any row is mapped.
            return (from r in queryResult.Tables["GsPedidoServicio"].AsEnumerable()
                                         select new gspedidoservicioTrack
                                         {
                                             // Worked example: a row with CURRENCYCODE DBNull and
                                             // NOMBRE "" gives moneda "" and nombre null.
                                             // numcasoID is copied as it stands, so it can be null
                                             // or "". The SYSROWVERSION check gives the same value
                                             // as a plain int? read. Both date fields and
                                             // servicioextinventory stay null when the column is
                                             // DBNull.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             nombre = r.Field<string>("NOMBRE") == "" ? null as string : r.Field<string>("NOMBRE"),
                                             objetoservicioID = r.Field<long?>("GSOBJETOSERVICIOID"),
                                             tareaservicio = r.Field<long?>("GSTAREASERVICIOID"),
                                             sintomaID = r.Field<long?>("GSSINTOMAID"),
                                             resolucionID = r.Field<long?>("GSRESOLUCIONID"),
                                             pedidoserviciosinproducto = r.Field<bool?>("GSPEDIDOSERVICIOSINPRODUCTO").TryParse<bool?>(),
                                             numcasoID = r.Field<string>("GS_OTICKETTABLEID"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                             codigo = r.Field<string>("GSPEDIDOSERVICIOITEMID") == null ? "" : r.Field<string>("GSPEDIDOSERVICIOITEMID"),
                                             descripcion = r.Field<string>("GSNOMBRE") == null ? "" : r.Field<string>("GSNOMBRE"),
                                             centropedido = r.Field<string>("GSCENTROPEDIDOSERVICIO") == null ? "" : r.Field<string>("GSCENTROPEDIDOSERVICIO"),
                                             moneda = r.Field<string>("CURRENCYCODE") == null ? "" : r.Field<string>("CURRENCYCODE"),
                                             cliente = r.Field<string>("GSCUSTOMERACCOUNT") == null ? "" : r.Field<string>("GSCUSTOMERACCOUNT"),
                                             clienteNombre = r.Field<string>("CNOMBRE") == null ? "" : r.Field<string>("CNOMBRE"),
                                             telefono = r.Field<string>("GSTELEFONO") == null ? "" : r.Field<string>("GSTELEFONO"),
                                             contacto = r.Field<string>("GSNOMBRECONTACTO") == null ? "" : r.Field<string>("GSNOMBRECONTACTO"),
                                             observacionescli = r.Field<string>("GSOBSERVACIONESCLI") == null ? "" : r.Field<string>("GSOBSERVACIONESCLI"),
                                             observacionesint = r.Field<string>("GSOBSERVACIONESINT") == null ? "" : r.Field<string>("GSOBSERVACIONESINT"),
                                             direccion = r.Field<string>("GSDIRECCIONENVIO") == null ? "" : r.Field<string>("GSDIRECCIONENVIO"),
                                             direccionfacturacion = r.Field<string>("GSDIRECCIONFACTURACION") == null ? "" : r.Field<string>("GSDIRECCIONFACTURACION"),
                                             cp = r.Field<string>("GSCIUDADENVIO") == null ? "" : r.Field<string>("GSCIUDADENVIO"),
                                             cpfacturacion = r.Field<string>("GSCIUDADFACTURACION") == null ? "" : r.Field<string>("GSCIUDADFACTURACION"),
                                             pais = r.Field<string>("GSPAISENVIO") == null ? "" : r.Field<string>("GSPAISENVIO"),
                                             paisfacturacion = r.Field<string>("GSPAISFACTURACION") == null ? "" : r.Field<string>("GSPAISFACTURACION"),
                                             poblacion = r.Field<string>("GSMUNICIPIOENVIO") == null ? "" : r.Field<string>("GSMUNICIPIOENVIO"),
                                             poblacionfacturacion = r.Field<string>("GSMUNICIPIOFACTURACION") == null ? "" : r.Field<string>("GSMUNICIPIOFACTURACION"),
                                             provincia = r.Field<string>("GSPROVINCIAENVIO") == null ? "" : r.Field<string>("GSPROVINCIAENVIO"),
                                             provinciafacturacion = r.Field<string>("GSPROVINCIAFACTURACION") == null ? "" : r.Field<string>("GSPROVINCIAFACTURACION"),
                                             zonaenvio = r.Field<string>("GSZONAENVIO") == null ? "" : r.Field<string>("GSZONAENVIO"),
                                             fechaentrega = r.Field<DateTime?>("REQUESTEDRECEIPTDATE"),
                                             fechaservicio = r.Field<DateTime?>("GSFECHATIEMPOESTIMADOSERV"),
                                             servicioextinventory = r.Field<bool?>("GSSERVICIOEXTINVENTORY"),
                                             estado = r.Field<string>("GSESTADOPEDIDOSERVICIO") == null ? "" : r.Field<string>("GSESTADOPEDIDOSERVICIO"),
                                         }).ToList();
        }
        /// <summary>
        /// Same query family as GetGsPedidoServicioFull but against the shorter query, so only the
        /// header and customer fields are filled. Address, contact, dates and state are left at the
        /// type defaults, and TIPOPEDIDO is set only here.
        /// </summary>
        public async Task<List<gspedidoservicioTrack>> GetGsPedidoServicio(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
	        
            // Same steps as GetGsPedidoServicioFull; the two getters differ only in the query used
            // and the fields they fill.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            // This shorter query is expected to return GSTIPOPEDIDOID, which the full query
            // mapping never reads.
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsGsPedidoServicioSQ", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // The table name matches the one in the full getter, so records from either getter
            // have the same type and id space.
            return (from r in queryResult.Tables["GsPedidoServicio"].AsEnumerable()
                                         select new gspedidoservicioTrack
                                         {
                                             // Records from this getter carry TIPOPEDIDO but leave
                                             // address, contact and state fields at their
                                             // defaults. Records from the full getter are the
                                             // other way round, so merging the two lists needs
                                             // care over which fields to keep.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             nombre = r.Field<string>("NOMBRE") == "" ? null as string : r.Field<string>("NOMBRE"),
                                             objetoservicioID = r.Field<long?>("GSOBJETOSERVICIOID"),
                                             tareaservicio = r.Field<long?>("GSTAREASERVICIOID"),
                                             sintomaID = r.Field<long?>("GSSINTOMAID"),
                                             resolucionID = r.Field<long?>("GSRESOLUCIONID"),
                                             pedidoserviciosinproducto = r.Field<bool?>("GSPEDIDOSERVICIOSINPRODUCTO").TryParse<bool?>(),
                                             numcasoID = r.Field<string>("GS_OTICKETTABLEID"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                             codigo = r.Field<string>("GSPEDIDOSERVICIOITEMID") == null ? "" : r.Field<string>("GSPEDIDOSERVICIOITEMID"),
                                             descripcion = r.Field<string>("GSNOMBRE") == null ? "" : r.Field<string>("GSNOMBRE"),
                                             centropedido = r.Field<string>("GSCENTROPEDIDOSERVICIO") == null ? "" : r.Field<string>("GSCENTROPEDIDOSERVICIO"),
                                             moneda = r.Field<string>("CURRENCYCODE") == null ? "" : r.Field<string>("CURRENCYCODE"),
                                             cliente = r.Field<string>("GSCUSTOMERACCOUNT") == null ? "" : r.Field<string>("GSCUSTOMERACCOUNT"),
                                             TIPOPEDIDO = r.Field<string>("GSTIPOPEDIDOID") == null ? "" : r.Field<string>("GSTIPOPEDIDOID"),
                                         }).ToList();
        }
        /// <summary>
        /// Maps order lines. Each line points to its order through GSPEDIDOSERVICIOID and to a
        /// relation through GSRELACIONOBJETOSERVICIOID.
        /// </summary>
        public async Task<List<gsitpedidoservicioTrack>> GetGsItPedidoServicio(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
	        
            // Same fetch steps as the getters above, against the order line query.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            // As elsewhere, the table read below must carry the name GsItPedidoServicio in the
            // result.
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("GsItPedidoServicioSQ", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;

            // Line records are not grouped by order here; each keeps its order id, and a caller
            // can group on that.
            return (from r in queryResult.Tables["GsItPedidoServicio"].AsEnumerable()
                                         select new gsitpedidoservicioTrack
                                         {
                                             // GSRELACIONOBJETOSERVICIOID is read as a
                                             // non-nullable long, so a line without a relation
                                             // throws just as a missing RECID does.
                                             // GSPEDIDOSERVICIOID and RELATEDPRODUCTVARIANT are
                                             // nullable and give null. NOMBRE is not read for
                                             // lines, and a blank SERIEID becomes null, like
                                             // MAINACCOUNT.
                                             id = r.Field<long>("RECID"),
                                             mainaccount = r.Field<string>("MAINACCOUNT") == "" ? null as string : r.Field<string>("MAINACCOUNT"),
                                             gspedidoservicio = r.Field<long?>("GSPEDIDOSERVICIOID"),
                                             relacionobjetoservicioID = r.Field<long>("GSRELACIONOBJETOSERVICIOID"),
                                             IDARTICULO = r.Field<long?>("RELATEDPRODUCTVARIANT"),
                                             serieid = r.Field<string>("SERIEID") == "" ? null as string : r.Field<string>("SERIEID"),
                                             lastsyncversion = r.Field<int?>("SYSROWVERSION") == null ? null as int? : r.Field<int?>("SYSROWVERSION"),
                                         }).ToList();
        }

        /// <summary>
        /// Builds variant combination records by joining three tables from one query result. The
        /// two tables besides InventDimCombination must come back in the same DataSet, or the
        /// indexer returns null and enumeration throws.
        /// </summary>
        public async Task<List<inventdimcombinacionTrack>> GetInventDimCombinacion(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {

            // Same fetch steps, but three tables are read from one result set.
            DataSet queryResult = null;
            Paging paging = null;
            var q = GetQueryArgs(initial_synchronization, LastDateSync);
            // All three tables come from this single query, so one round trip serves the whole
            // join.
            ExecuteDynamicQueryRequest request = new ExecuteDynamicQueryRequest("InventDimCombinaSQ", q, paging);
            queryResult = (await QueryClient.ExecuteDynamicQueryAsync(request)).ExecuteDynamicQueryResult;
            

            // Inner joins across three tables of one result set: a combination row is dropped when
            // no InventDim row matches its INVENTDIMID or no InventTable row matches its ITEMID,
            // so the list can be shorter than the InventDimCombination table. The InventDim row is
            // taken from the combination's own data area.
            return (from r in queryResult.Tables["InventDimCombination"].AsEnumerable()
                    join rinvendim in queryResult.Tables["InventDim"].AsEnumerable()
                    on new { did = r.Field<long>("INVENTDIMID"), dataArea = r.Field<string>("DATAAREAID") }
                    equals new { did = rinvendim.Field<long>("INVENTDIMID"), dataArea = rinvendim.Field<string>("DATAAREAID") }
                    select new
                            {
                                // The anonymous pair carries the combination row and its matched
                                // InventDim row into the second join.
                                r,
                                rinvendim,
                            }  into a
                    join rInventTable in queryResult.Tables["InventTable"].AsEnumerable()
                    on a.r.Field<long>("ITEMID") equals rInventTable.Field<long>("ITEMID")
                    select new inventdimcombinacionTrack
                                         {
                                             // The key pairs in the first join compare DATAAREAID
                                             // as strings with ordinal, case-sensitive equality,
                                             // so data area codes that differ only in case do not
                                             // match. The second join matches on ITEMID alone, so
                                             // each combination gives one record per InventTable
                                             // row with that ITEMID. articuloID is that row's
                                             // RECID turned into text, for example 42 becomes
                                             // "42". inventdimID is the InventDim RECID, not the
                                             // INVENTDIMID used as the join key.
                                             id = a.r.Field<long>("RECID"),
                                             articuloID = rInventTable.Field<long>("RECID").ToString(),
                                             articulobasevarianteID = a.r.Field<long>("DISTINCTPRODUCTVARIANT"),
                                             inventdimID = a.rinvendim.Field<long>("RECID"),
                                         }).ToList();
        }
    }
 
}
