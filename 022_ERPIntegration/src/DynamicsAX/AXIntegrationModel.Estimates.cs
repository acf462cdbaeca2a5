/*
 * Pulls service objects and service orders from Dynamics AX through the dynamic query service and
 * maps them into tracking entities. Each method builds arguments with GetQueryArgs, sends a named
 * query through QueryClient and receives a DataSet whose named tables are then joined in memory.
 * Rows are tied to local companies by matching DATAAREAID against each company's cod_td_nsd code,
 * which is loaded through UOW on every call.
 */
using ERP.Integration.Core;
using ERP.DAL;
using FennetixCore = Fennetix.Common.Core;
using IntegrationCore = ERP.Integration.Core;
using ERPCore = ERP.Core;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Enumerations;
using Z.EntityFramework.Plus;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Services.Contracts;
using Fennetix.Common.DataIO;
using System.Xml.Serialization;
using Fennetix.Common.Serialization;
using Newtonsoft.Json;
using Fennetix.Common.Core;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using ERP.DAL.Repositories;
using DispatchWrapper = ERP.Enumerations.DispatchWrapper;
using ADODBHelpers = ERP.Integration.Core.ADODBHelpers;
using ERPConstants = ERP.Constants;
using ERP.Sales;
using ERP.Integration.DataEntities;
using Newtonsoft.Json.Serialization;
using ERP.Core;
using System.Net.Http.Headers;
using ERP.Integration.EntitiesTrack;
using ERP.Enumerations.GenericServices;
using ERP.Integration.DynamicsAXQueryServiceReference;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Returns one gsobjetoservicioTrack for each pairing of a service object row with a local
        /// company and a service object group in the same data area.
        /// </summary>
        private async Task<List<gsobjetoservicioTrack>> GetserviceobjectEstimates(bool initial_synchronization, DateTime? LastDateSync)
        {
            ExecuteDynamicQueryResponse response;

            DataSet dtSetResults = null;

            // Paging stays null, so the request is built without paging arguments.
            Paging paging = null;

            TableSyncQueryBuilderArgs tableArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest parameters = new ExecuteDynamicQueryRequest(
                "SMAServiceObjectTableSyncQuery", tableArgs, paging);

            response = await QueryClient.ExecuteDynamicQueryAsync(parameters);

            dtSetResults = response.ExecuteDynamicQueryResult;

            // Companies are materialized with ToList because the joins below run as LINQ to
            // Objects over DataTable rows, not as a database query.
            var empresas = UOW.EmpresaRepo.GetQuery()
                .Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();

            // Both joins are inner joins. A service object with no matching company, or with no
            // group row sharing both SERVICEOBJECTGROUP and DATAAREAID, is dropped. A row matching
            // two groups yields two results. The anonymous composite keys compare by value.
            var objectgroup = (from rservobject in dtSetResults.Tables["SMAServiceObjectTable"].AsEnumerable()
                               join emp in empresas
                               on rservobject.Field<string>("DATAAREAID") equals emp.cod_td_nsd
                               select new { rservobject = rservobject, emp = emp }).Join(
                                dtSetResults.Tables["SMAServiceObjectGroup"].AsEnumerable(),
                                a => new { a = a.rservobject.Field<long>("SERVICEOBJECTGROUP"), n = a.rservobject.Field<string>("DATAAREAID") },
                                rgroup => new { a = rgroup.Field<long>("SERVICEOBJECTGROUP"), n = rgroup.Field<string>("DATAAREAID") },
                                (a, rgroup) => new { a = a, rgroup = rgroup });

            // SelectMany over DefaultIfEmpty works as a left join on InventTable by DATAAREAID and
            // ITEMID. When no item row matches, rInventTable is null and the ?. chain makes
            // articuloID null. Field<long> and Field<DateTime> throw on DBNull, so RECID, group
            // RECID and CREATEDDATETIME must be present.
            var ret = objectgroup.SelectMany(a => dtSetResults.Tables["InventTable"].AsEnumerable()
                            .Where(rInventTable => rInventTable.Field<string>("DATAAREAID") == a.a.rservobject.Field<string>("DATAAREAID")
                                && rInventTable.Field<string>("ITEMID") == a.a.rservobject.Field<string>("ITEMID"))
                            .DefaultIfEmpty(),
                            (a, rInventTable) => new gsobjetoservicioTrack
                {
                    id = a.a.rservobject.Field<long>("RECID"),
                    codigo = a.a.rservobject.Field<string>("SERVICEOBJECTID"),
                    descripcion = a.a.rservobject.Field<string>("DESCRIPTION"),
                    grupoobjetoservicioID = a.rgroup.Field<long>("RECID"),
                    articuloID = rInventTable?.Field<long>("RECID").ToString(),
                    fechacreacion = a.a.rservobject.Field<DateTime>("CREATEDDATETIME"),
                    empresaID = a.a.emp.id
                }).ToList();

            return ret;
        }
        /// <summary>
        /// Same request and response flow as the service object query, but it runs
        /// SMAServiceOrderTableSyncQuery and maps each order to a gspedidoservicioTrack.
        /// </summary>
        private async Task<List<gspedidoservicioTrack>> GetserviceorderEstimates(bool initial_synchronization, DateTime? LastDateSync)
        {
            ExecuteDynamicQueryResponse response;

            DataSet dtSetResults = null;

            Paging paging = null;

            var tableArgs = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest parameters = new ExecuteDynamicQueryRequest(
                "SMAServiceOrderTableSyncQuery", tableArgs, paging);

            response = await QueryClient.ExecuteDynamicQueryAsync(parameters);

            dtSetResults = response.ExecuteDynamicQueryResult;

            var empresas = UOW.EmpresaRepo.GetQuery()
                .Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();

            // Orders are inner-joined to companies by DATAAREAID and to CustTable by CustAccount
            // equal to AccountNum, read as long. Orders without a matching customer are dropped.
            // clienteID appends "C" to the customer RECID, so RECID 5637144576 becomes
            // "5637144576C".
            var ret = (from r in dtSetResults.Tables["SMAServiceOrderTable"].AsEnumerable()
                       join emp in empresas
                       on r.Field<string>("DATAAREAID") equals emp.cod_td_nsd
                       select new { r, emp }).Join(dtSetResults.Tables["CustTable"].AsEnumerable(), a => a.r.Field<long>("CustAccount"), rCustTable => rCustTable.Field<long>("AccountNum"), (a, rCustTable) => new gspedidoservicioTrack
                       {
                           idexterno = a.r.Field<long>("RECID"),
                           empresaID = a.emp.id,
                           numero = a.r.Field<string>("SERVICEORDERID"),
                           clienteID = $"{rCustTable.Field<long>("RECID")}C",
                           direccionpostalservID = a.r.Field<long>("ServicePostalAddress"),
                           observacion = a.r.Field<string>("Description")
                       }).ToList();

            return ret;
        }
    }
}
