/*
 * Pulls four kinds of Dynamics AX reference data (service object relations, resolutions, symptom
 * codes and service tasks) and turns the rows into local tracking entities. Each method runs a
 * named dynamic query on the AX query service, passing arguments from GetQueryArgs that depend on
 * the initial-sync flag and the last sync date. It then inner-joins each row's DATAAREAID to the
 * local company list's cod_td_nsd, so rows from data areas with no matching company are dropped.
 * Relations and symptom codes also join to parent tables in the same DataSet, matching on both key
 * and DATAAREAID.
 */
using ERP.Integration.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.DynamicsAXQueryServiceReference;
using ERP.Constants;
using ERP.Integration.EntitiesTrack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// A relation row is kept only if its company, its service object and that object's
        /// inventory dimension are all in the response; if any one is missing, the row is silently
        /// dropped.
        /// </summary>
        public async Task<List<gsrelacionobjetoservicioTrack>> GetServiceObjectRelation(bool initial_synchronization, DateTime? LastDateSync)
        {
            DataSet ds = null;
            // Paging stays null, so the request is sent without a Paging object.
            DynamicsAXQueryServiceReference.Paging paging = null;
            TableSyncQueryBuilderArgs args = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest drs = new ExecuteDynamicQueryRequest("SMAServiceObjectRelationSyncQuery", args, paging);
            var resp = await QueryClient.ExecuteDynamicQueryAsync(drs);
            ds = resp.ExecuteDynamicQueryResult;

            // The company list is loaded into memory first, so the joins below run as LINQ to
            // Objects over DataTable rows and companies.
            var empresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { id = emp.id, cod_td_nsd = emp.cod_td_nsd }).ToList();

            // Joins match on key plus DATAAREAID. For example, relation SERVICEOBJECTID 5 in area
            // A pairs with object 5 in area A and never with object 5 in area B; that object's
            // INVENTDIMID then picks its dimension row in area A. Field<long> throws if a key
            // column holds DBNull, which fails the whole call.
            var query = from r in ds.Tables["SMAServiceObjectRelation"].AsEnumerable()
                        join emp in empresas on r.Field<string>("DATAAREAID") equals emp.cod_td_nsd
                        join rservobject in ds.Tables["SMAServiceObjectTable"].AsEnumerable()
                            on new { sid = r.Field<long>("SERVICEOBJECTID"), dataArea = r.Field<string>("DATAAREAID") }
                            equals new { sid = rservobject.Field<long>("SERVICEOBJECTID"), dataArea = rservobject.Field<string>("DATAAREAID") }
                        join rinventdim in ds.Tables["INVENTDIM"].AsEnumerable()
                            on new { did = rservobject.Field<long>("INVENTDIMID"), dataArea = rservobject.Field<string>("DATAAREAID") }
                            equals new { did = rinventdim.Field<long>("INVENTDIMID"), dataArea = rinventdim.Field<string>("DATAAREAID") }
                        select new gsrelacionobjetoservicioTrack()
                        {
                            // The stored ids are AX RECIDs. objetoservicioID and inventdimID take
                            // the joined rows' RECIDs, not the SERVICEOBJECTID and INVENTDIMID
                            // values used as join keys.
                            id = r.Field<long>("RECID"),
                            empresaID = emp.id,
                            serie = r.Field<string>("SERVICEOBJECTRELATIONID"),
                            tablarela = r.Field<int>("RELTABLEID"),
                            llaverela = r.Field<string>("RELKEYID"),
                            objetoservicioID = rservobject.Field<long>("RECID"),
                            inventdimID = rinventdim.Field<long>("RECID")
                        };

            // The joins run here. If two companies share the same cod_td_nsd, each matching row is
            // emitted once per company.
            return query.ToList();
        }

        /// <summary>
        /// Resolutions need only the company join, so each SMARESOLUTIONTABLE row in a known data
        /// area gives one entity.
        /// </summary>
        public async Task<List<gsresolucionTrack>> GetResolutions(bool initial_synchronization, DateTime? LastDateSync)
        {
            DataSet ds = null;
            DynamicsAXQueryServiceReference.Paging paging = null;
            TableSyncQueryBuilderArgs args = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest drs = new ExecuteDynamicQueryRequest("SMAResolutionTableSyncQuery", args, paging);
            var resp = await QueryClient.ExecuteDynamicQueryAsync(drs);
            ds = resp.ExecuteDynamicQueryResult;

            var empresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { id = emp.id, cod_td_nsd = emp.cod_td_nsd }).ToList();

            // The table name used here must match the table returned by the
            // SMAResolutionTableSyncQuery query.
            var query = from r in ds.Tables["SMARESOLUTIONTABLE"].AsEnumerable()
                        join emp in empresas on r.Field<string>("DATAAREAID") equals emp.cod_td_nsd
                        select new gsresolucionTrack()
                        {
                            id = r.Field<long>("RECID"),
                            codigo = r.Field<string>("RESOLUTIONID"),
                            nombre = r.Field<string>("NAME"),
                            empresaID = emp.id
                        };
            return query.ToList();
        }

        public async Task<List<gssintomaTrack>> GetSymptomCode(bool initial_synchronization, DateTime? LastDateSync)
        {
            DataSet ds = null;
            DynamicsAXQueryServiceReference.Paging paging = null;
            TableSyncQueryBuilderArgs args = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest drs = new ExecuteDynamicQueryRequest("SMASymptomCodeSyncQuery", args, paging);
            var resp = await QueryClient.ExecuteDynamicQueryAsync(drs);
            ds = resp.ExecuteDynamicQueryResult;

            var empresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { id = emp.id, cod_td_nsd = emp.cod_td_nsd }).ToList();

            // Symptom codes join their area through SMASYMPTOMAREAID = SYMPTOMAREAID within the
            // same data area, and codes without an area row in the response are dropped.
            var query = from rsintom in ds.Tables["SMASymptomCode"].AsEnumerable()
                        join emp in empresas on rsintom.Field<string>("DATAAREAID") equals emp.cod_td_nsd
                        join rsintomArea in ds.Tables["SMASymptomArea"].AsEnumerable()
                            on new { id = rsintom.Field<long>("SMASYMPTOMAREAID"), dataArea = rsintom.Field<string>("DATAAREAID") }
                            equals new { id = rsintomArea.Field<long>("SYMPTOMAREAID"), dataArea = rsintomArea.Field<string>("DATAAREAID") }
                        select new gssintomaTrack()
                        {
                            id = rsintom.Field<long>("RECID"),
                            codigo = rsintom.Field<string>("SMASYMPTOMCODEID"),
                            nombre = rsintom.Field<string>("NAME"),
                            areasintomaID = rsintomArea.Field<long>("RECID"),
                            empresaID = emp.id,
                        };
            return query.ToList();
        }

        /// <summary>
        /// Service tasks follow the same one-join pattern as resolutions.
        /// </summary>
        public async Task<List<gstareaservicioTrack>> GetNtServiceTask(bool initial_synchronization, DateTime? LastDateSync)
        {
            DataSet ds = null;
            DynamicsAXQueryServiceReference.Paging paging = null;
            TableSyncQueryBuilderArgs args = GetQueryArgs(initial_synchronization, LastDateSync);

            ExecuteDynamicQueryRequest drs = new ExecuteDynamicQueryRequest("SMAServiceTaskIdSyncQuery", args, paging);
            var resp = await QueryClient.ExecuteDynamicQueryAsync(drs);
            ds = resp.ExecuteDynamicQueryResult;

            var empresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { id = emp.id, cod_td_nsd = emp.cod_td_nsd }).ToList();

            var query = from r in ds.Tables["SMASERVICETASKIDTABLE"].AsEnumerable()
                        join emp in empresas on r.Field<string>("DATAAREAID") equals emp.cod_td_nsd
                        select new gstareaservicioTrack()
                        {
                            id = r.Field<long>("RECID"),
                            codigo = r.Field<string>("SERVICETASKID"),
                            nombre = r.Field<string>("NAME"),
                            empresaID = emp.id
                        };
            // This returns an empty list when the query returns no rows or no row's DATAAREAID
            // matches a company.
            return query.ToList();
        }
    }
}
