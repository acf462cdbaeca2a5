/*
 * Two async methods of AXIntegrationModel each run the dynamic query SMAServiceOrderTableSyncQuery
 * through QueryClient, using arguments from GetQueryArgs, and reshape the returned DataSet tables
 * in memory with LINQ joins. Both first pair each service order header row with a company from
 * UOW.EmpresaRepo by DATAAREAID and with its customer row, building gspedidoservicioTrack headers.
 * The first method returns those headers. The second joins the order lines to those headers and to
 * relation, object, task and category rows to build gsrelacionobjetoservicioTrack records. Each
 * call sends its own query and reloads the company list, so nothing carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.DynamicsAXEndPoint;
using ERP.Integration.DynamicsAXQueryServiceReference;
using System.ServiceModel;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;
using System.Dynamic;
using System.Threading.Tasks;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Returns one gspedidoservicioTrack for each pairing of an order header row with a
        /// matching company and customer. initial_synchronization and LastDateSync only reach
        /// GetQueryArgs, which builds the query arguments.
        /// </summary>
        public async Task<List<gspedidoservicioTrack>> GetgspedidoservicioTrackSync(bool initial_synchronization, DateTime? LastDateSync)
        {
            DataSet dtSetResults = null;
            // Stays null, so the request carries no paging settings.
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            // The query name picks the server-side query whose DataSet holds every table read
            // below by name. If a name is missing from that DataSet, Tables[...] returns null and
            // AsEnumerable throws.
            ExecuteDynamicQueryRequest request_dinamyc = new ExecuteDynamicQueryRequest("SMAServiceOrderTableSyncQuery", queryBuilderArgs, paging);
            ExecuteDynamicQueryResponse response_dinamyc = await QueryClient.ExecuteDynamicQueryAsync(request_dinamyc);

            dtSetResults = response_dinamyc.ExecuteDynamicQueryResult;
            // ToList loads only id and cod_td_nsd for every company into memory once, so the joins
            // below run over DataRows in process rather than against the repository.
            var empresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();
            // These are inner joins. A header is dropped if its DATAAREAID equals no company's
            // cod_td_nsd, or if its CustAccount equals no AccountNum. A code shared by two
            // companies, or an account held by two customer rows, yields the header twice.
            // Field<long> throws InvalidCastException when CustAccount, AccountNum or a RECID is
            // DBNull.
            List<gspedidoservicioTrack> Tracklist = dtSetResults.Tables["SMAServiceOrderTable"].AsEnumerable().Join(empresas, r => r.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd, (r, emp) => new { r, emp })
                .Join(dtSetResults.Tables["CustTable"].AsEnumerable(), a => a.r.Field<long>("CustAccount"), rCustTable => rCustTable.Field<long>("AccountNum"), (a, rCustTable) =>
                {
                    // clienteID is the customer row's RECID with a C suffix, so RECID 5637 gives
                    // "5637C". idexterno keeps the header's own RECID, and numero is the order id
                    // that order lines are matched against.
                    var rgsPedServ = new gspedidoservicioTrack
                    {
                        idexterno = a.r.Field<long>("RECID"),
                        empresaID = a.emp.id,
                        numero = a.r.Field<string>("SERVICEORDERID"),
                        clienteID = rCustTable.Field<long>("RECID") + "C",
                        direccionpostalservID = a.r.Field<long>("ServicePostalAddress"),
                        observacion = a.r.Field<string>("Description")

                    };
                    return rgsPedServ;

                }).ToList();

            var gspedidoservicioTrackList = dtSetResults.Tables["SMAServiceOrderLine"].AsEnumerable().Join(empresas, rServiceLine => rServiceLine.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd, (rServiceLine, emp) => new { rServiceLine, emp })
                .Join(Tracklist, a => a.rServiceLine.Field<string>("ServiceOrderId"), rgsPedServ => rgsPedServ.numero, (a, rgsPedServ) => new { a, rgsPedServ })
                .SelectMany(aaa => dtSetResults.Tables["SMAServiceObject"].AsEnumerable(), (aaa, rServiceObject) => new { aaa, rServiceObject })
                .SelectMany(aaa => dtSetResults.Tables["ServiceTask"].AsEnumerable(), (aaa, rServiceTask) => new { aaa, rServiceTask })
                .Join(dtSetResults.Tables["ProjCategory"].AsEnumerable(), aaa => aaa.aaa.aaa.a.rServiceLine.Field<long>("ProjcategoryId"), rProjcat => rProjcat.Field<long>("categoryId"), (aaa, rProjcat) => new { aaa, rProjcat })
                .SelectMany(aaa => dtSetResults.Tables["ServiObjRelation"].AsEnumerable(), (aaa, rServiObjRelation) => new { aaa, rServiObjRelation })
                .SelectMany(aaa => dtSetResults.Tables["InventTable"].AsEnumerable(), (aaa, rInventTable) => new { aaa, rInventTable })
                .SelectMany(aaa => dtSetResults.Tables["Inventdim"].AsEnumerable(), (aaa, rInventdim) =>
                {
                    var gsitpedidoservicioTrack = new gsitpedidoservicioTrack
                    {
                        idexterno = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<Int64>("RECID"),
                        empresaID = aaa.aaa.aaa.aaa.aaa.aaa.a.emp.id,
                        gspedidoservicioTrack = aaa.aaa.aaa.aaa.aaa.aaa.rgsPedServ,
                        orden = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<Int32>("SERVICEORDERLINENUM"),
                        tipotransaccion = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<int>("TRANSACTIONTYPE"),
                        objetoservicioID = aaa.aaa.aaa.aaa.aaa.rServiceObject == null ? (Int64?)null : aaa.aaa.aaa.aaa.aaa.rServiceObject.Field<Int64>("RECID"),
                        tareaservicioID = aaa.aaa.aaa.aaa.rServiceTask == null ? (Int64?)null : aaa.aaa.aaa.aaa.rServiceTask.Field<Int64>("RECID"),
                        categoriaproyectoID = aaa.aaa.aaa.rProjcat.Field<Int64>("RECID"),
                        descripcion = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("description"),
                        cantestimada = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<Decimal>("SRFESTIMATEDQTY"),
                        cantidad = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<Decimal>("QTY"),
                        articuloID = aaa.rInventTable != null ? aaa.rInventTable.Field<long>("RECID").ToString() : null,
                        trabajadorID = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("Worker") + "E",
                        inventdimID = rInventdim?.Field<Int64>("RECID"),
                        relacionobjetoservicioID = aaa.aaa.rServiObjRelation == null ? (Int64?)null : aaa.aaa.rServiObjRelation.Field<Int64>("RECID"),
                        vrtotal = aaa.aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<Decimal>("PROJSALESPRICE")
                    };
                    return gsitpedidoservicioTrack;
                }).ToList();
            // The headers built by the first join chain are the method's result.
            return Tracklist;
        }
        /// <summary>
        /// Builds one gsrelacionobjetoservicioTrack for each combination of an order line with its
        /// company, its header and the related rows matched below.
        /// </summary>
        public async Task<List<gsrelacionobjetoservicioTrack>> GetgsrelacionobjetoservicioTrackSync(bool initial_synchronization, DateTime? LastDateSync)
        {
            DataSet dtSetResults;
            Paging paging = null;
            TableSyncQueryBuilderArgs queryBuilderArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            // Uses the same query name and GetQueryArgs inputs as GetgspedidoservicioTrackSync,
            // sent again on this call.
            ExecuteDynamicQueryRequest request_dinamyc = new ExecuteDynamicQueryRequest("SMAServiceOrderTableSyncQuery", queryBuilderArgs, paging);
            ExecuteDynamicQueryResponse response_dinamyc = await QueryClient.ExecuteDynamicQueryAsync(request_dinamyc);

            dtSetResults = response_dinamyc.ExecuteDynamicQueryResult;
            var empresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();
            // Uses the same inner joins as the first method, so headers are dropped or duplicated
            // by company code and customer account in the same way.
            List<gspedidoservicioTrack> Tracklist = dtSetResults.Tables["SMAServiceOrderTable"].AsEnumerable().Join(empresas, r => r.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd, (r, emp) => new { r, emp })
                .Join(dtSetResults.Tables["CustTable"].AsEnumerable(), a => a.r.Field<long>("CustAccount"), rCustTable => rCustTable.Field<long>("AccountNum"), (a, rCustTable) =>
                {
                    // Here RECID and ServicePostalAddress are read as long?, so DBNull gives null
                    // instead of throwing. CustAccount, AccountNum and the customer RECID still
                    // throw on DBNull.
                    var rgsPedServ = new gspedidoservicioTrack
                    {
                        idexterno = a.r.Field<long?>("RECID"),
                        empresaID = a.emp.id,
                        numero = a.r.Field<string>("SERVICEORDERID"),
                        clienteID = rCustTable.Field<long>("RECID") + "C",
                        direccionpostalservID = a.r.Field<long?>("ServicePostalAddress"),
                        observacion = a.r.Field<string>("Description")

                    };
                    return rgsPedServ;

                }).ToList();

            // Each line is paired with the relation, object, task and category rows of its own
            // keys, as the row-mapping helpers and the category join above match them. A line
            // with no relation or task row still gives its record; one with no object or category
            // row gives none.
            var gsrelacionobjetoservicioTrackList =
                dtSetResults.Tables["SMAServiceOrderLine"].AsEnumerable().Join(empresas, rServiceLine => rServiceLine.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd, (rServiceLine, emp) => new { rServiceLine, emp })
                .Join(Tracklist, a => a.rServiceLine.Field<string>("ServiceOrderId"), rgsPedServ => rgsPedServ.numero, (a, rgsPedServ) => new { a, rgsPedServ })
                .SelectMany(aaa => dtSetResults.Tables["ServiObjRelation"].AsEnumerable().Where(rRel => rRel.Field<long>("serviceobjectrelationId") == aaa.a.rServiceLine.Field<long>("serviceobjectrelationId")).DefaultIfEmpty(), (aaa, rServiObjRelation) => new { aaa, rServiObjRelation })
                .Join(dtSetResults.Tables["SMAServiceObject"].AsEnumerable(), aaa => aaa.aaa.a.rServiceLine.Field<long>("ServiceObjectId"), rObj => rObj.Field<long>("ServiceObjectId"), (aaa, rServiceObject) => new { aaa, rServiceObject })
                .SelectMany(aaa => dtSetResults.Tables["ServiceTask"].AsEnumerable().Where(rTask => rTask.Field<long>("ServiceTaskId") == aaa.aaa.aaa.a.rServiceLine.Field<long>("ServiceTaskId")).DefaultIfEmpty(), (aaa, rServiceTask) => new { aaa, rServiceTask })
                .Join(dtSetResults.Tables["ProjCategory"].AsEnumerable(), aaa => aaa.aaa.aaa.aaa.a.rServiceLine.Field<long>("ProjcategoryId"), rProjcat => rProjcat.Field<long>("categoryId"), (aaa, rProjcat) => new { aaa, rProjcat })
                .Select(aaa =>
                {
                    // Records multiply with matches: two relation rows, one object, one task and
                    // three categories give 2 × 1 × 1 × 3 = 6 records sharing the line's RECID as
                    // idexterno. Only the line, company, header and object row feed fields.
                    // Relation, task and category rows set copy counts. cliente, clienteID and
                    // direccionpostalservID take the first header whose numero equals the line's
                    // SERVICEORDERID, via an Any then First scan of Tracklist per field. Only
                    // without a match do they fall back to ServicePostalAddress.
                    var gsrelacionobjetoservicioTrack = new gsrelacionobjetoservicioTrack
                    {
                        idexterno = aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<Int64?>("RECID"),
                        empresaID = aaa.aaa.aaa.aaa.aaa.a.emp.id,
                        gspedidoservicioTrack = aaa.aaa.aaa.aaa.aaa.rgsPedServ,
                        activoID = aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("ItemId"),
                        claveactivo = aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("SERVICEORDERID"),
                        cliente = Tracklist.Any(r => r.numero == aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("SERVICEORDERID")) ? Tracklist.First(r => r.numero == aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("SERVICEORDERID")).clienteID : aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("ServicePostalAddress"),
                        clienteID = Tracklist.Any(r => r.numero == aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("SERVICEORDERID")) ? Tracklist.First(r => r.numero == aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("SERVICEORDERID")).clienteID : aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<long>("ServicePostalAddress") + "C",
                        direccionpostalservID = Tracklist.Any(r => r.numero == aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("SERVICEORDERID")) ? Tracklist.First(r => r.numero == aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<string>("SERVICEORDERID")).direccionpostalservID : aaa.aaa.aaa.aaa.aaa.a.rServiceLine.Field<Int64?>("ServicePostalAddress"),
                        status = aaa.aaa.aaa.rServiceObject.Field<int>("Status")

                    };
                    // Status comes from the object row, which the inner join guarantees is
                    // present; Field<int> throws if its Status is DBNull.
                    return gsrelacionobjetoservicioTrack;
                })
                .ToList();
            // The list is empty when no line finds a company, a header, an object row and a
            // category row.
            return gsrelacionobjetoservicioTrackList;
        }
    }
}
