/*
 * Pulls service order lines from Dynamics AX through a named dynamic query and turns them into
 * tracking records for local service order lines. One request returns a DataSet with several
 * tables. Local companies and service orders are loaded into memory, and everything is joined in
 * LINQ so that each line carries local foreign keys. A line is dropped when its company or parent
 * order has no local match, so parent orders must be synchronized before their lines.
 */
using ERP.DAL;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.DynamicsAXQueryServiceReference;
using ERP.Integration.EntitiesTrack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;

namespace ERP.Integration.DynamicsAX
{
    
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Both arguments go unchanged to GetQueryArgs, which builds the arguments for the query.
        /// </summary>
        public async Task<List<gsitpedidoservicioTrack>> GetInfoServiceOrderLine(bool initial_synchronization, DateTime? LastDateSync)
        {
            DataSet DtSetResults = null;
            Paging paging = null;
            var QueryArgs = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("SMAServiceOrderLineSyncQuery", QueryArgs, paging);

            // The whole result arrives as one DataSet, and the query below reads its tables by
            // name.
            var response = await QueryClient.ExecuteDynamicQueryAsync(request);
            DtSetResults = response.ExecuteDynamicQueryResult;

            // Loaded once as id/code pairs, so the query can match cod_td_nsd against each line's
            // DATAAREAID.
            var distEmpresa = (from emp in UOW.EmpresaRepo.GetQuery() select new { emp.id, emp.cod_td_nsd }).ToList();
            // idexterno holds the AX RECID of the parent order, which is how a line's order is
            // mapped to the local pedidoservicio id.
            var gsPedidoServicio = (from t in UOW.gspedidoservicioRepo.GetQuery() select new { t.id, t.idexterno }).ToList();

            // The join clauses act as inner joins, on company, order table, local order and
            // ProjCategory, and drop a line that has no match. Each from/Where/DefaultIfEmpty acts
            // as a left join: it yields null when nothing matches and one row per match when
            // several match. The relation lookup always yields null when no service object was
            // found, and the InventDim lookup does the same when no item was found. For example, a
            // line whose ITEMID is missing from InventTable still appears, with articuloID and
            // inventdimID null.
            var info = (from rServiceLine in DtSetResults.Tables["SMAServiceOrderLine"].AsEnumerable()
                        join emp in distEmpresa on rServiceLine.Field<string>("DATAAREAID") equals emp.cod_td_nsd
                        join rServiceTable in DtSetResults.Tables["SMAServiceOrderTable"].AsEnumerable() on
                        rServiceLine.Field<Int64>("ServiceOrderId") equals rServiceTable.Field<Int64>("ServiceOrderId")
                        join gspedidoserv in gsPedidoServicio on rServiceTable.Field<Int64>("RECID") equals gspedidoserv.idexterno
                        from rServiceObject in DtSetResults.Tables["SMAServiceObjectTable"].AsEnumerable()
                            .Where(rObj => rObj.Field<string>("SERVICEOBJECT") == rServiceTable.Field<string>("ServiceObject"))
                            .DefaultIfEmpty()
                        from rServiceTask in DtSetResults.Tables["SRFServiceTaskTable"].AsEnumerable()
                            .Where(rTask => rTask.Field<string>("SERVICETASK") == rServiceLine.Field<string>("ServiceTask"))
                            .DefaultIfEmpty()
                        join rProjcat in DtSetResults.Tables["ProjCategory"].AsEnumerable() on
                        rServiceLine.Field<Int64>("ProjcategoryId") equals rProjcat.Field<Int64>("categoryId")
                        from rServiObjRelation in DtSetResults.Tables["SMAServiceObjectRelation"].AsEnumerable()
                            .Where(rRel => rServiceObject != null &&
                                           rRel.Field<string>("DATAAREAID") == emp.cod_td_nsd &&
                                           rRel.Field<string>("ServiceObject") == rServiceObject.Field<string>("SERVICEOBJECT"))
                            .DefaultIfEmpty()
                        from rInventTable in DtSetResults.Tables["InventTable"].AsEnumerable()
                            .Where(rItem => rItem.Field<string>("ITEMID") == rServiceLine.Field<string>("ITEMID"))
                            .DefaultIfEmpty()
                        from rInventdim in DtSetResults.Tables["InventDim"].AsEnumerable()
                            .Where(rDim => rInventTable != null &&
                                           rDim.Field<Int64>("InventDimId") == rServiceLine.Field<Int64>("InventDimId"))
                            .DefaultIfEmpty()
                        select new gsitpedidoservicioTrack
                        {
                            // Optional ids fall back to null when their left join found nothing.
                            // articuloID stores the item RECID as text, and trabajadorID appends
                            // "E" to the worker value, so W1 becomes W1E.
                            idexterno = rServiceLine.Field<Int64>("RECID"),
                            empresaID = emp.id,
                            pedidoservicioID = gspedidoserv.id,
                            orden = rServiceLine.Field<Int32>("SERVICEORDERLINENUM"),
                            tipotransaccion = rServiceLine.Field<Int32>("TRANSACTIONTYPE"),
                            objetoservicioID = rServiceObject != null ? rServiceObject.Field<Int64>("RECID") : null,
                            tareaservicioID = rServiceTask != null ? rServiceTask.Field<Int64>("RECID") : null,
                            categoriaproyectoID = rProjcat.Field<Int64>("RECID"),
                            descripcion = rServiceLine.Field<string>("description"),
                            cantestimada = rServiceLine.Field<decimal>("SRFESTIMATEDQTY"),
                            cantidad = rServiceLine.Field<decimal>("QTY"),
                            articuloID = rInventTable != null ? rInventTable.Field<long>("RECID").ToString() : null,
                            trabajadorID = rServiceLine.Field<string>("Worker") + "E",
                            inventdimID = rInventdim != null ? rInventdim.Field<Int64?>("RECID") : null,
                            relacionobjetoservicioID = rServiObjRelation != null ? rServiObjRelation.Field<Int64>("RECID") : null,
                            vrtotal = rServiceLine.Field<decimal>("PROJSALESPRICE")
                        });

            // The query is deferred and runs only here, so any exception from reading the DataSet
            // rows is raised at this call.
            return info.ToList();
        }
    }
}
