/*
 * Pulls service-management master data from Dynamics AX and turns it into tracking entities tagged
 * with the ERP's internal company. Each method sends a named dynamic query to the AX query
 * service, built from the sync flag and last sync date, and reads the returned DataSet. It then
 * joins the rows in memory to the internal companies by matching each row's DATAAREAID to the
 * company's cod_td_nsd. The methods share only the query client and the unit of work, so they can
 * be called in any order.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using ERP.DAL;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.DynamicsAXQueryServiceReference;

namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        async Task<List<gscondicionTrack>> ObtenerCondiciones(bool initial_synchronization, DateTime? LastDateSync)
        {
            // The query name must match a query defined in AX, and the table names read below must
            // match the tables that query returns.
            var req = new ExecuteDynamicQueryRequest("SMAConditionTableSyncQuery", GetQueryArgs(initial_synchronization, LastDateSync), null);
            var response = await QueryClient.ExecuteDynamicQueryAsync(req);

            var ds = response.ExecuteDynamicQueryResult;
            // Only id and cod_td_nsd are loaded, and ToList brings them into memory so the join
            // runs in memory against the DataTable rows rather than in the database.
            var lstEmpresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();

            // This is an inner join, so a condition whose DATAAREAID matches no company code is
            // dropped, and a code shared by two companies yields one entity per company.
            var lstCondiciones = ds.Tables["SMAConditionTable"].AsEnumerable()
                .Join(lstEmpresas, racondic => racondic.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd,
                (racondic, emp) => new gscondicionTrack
                {
                    id = racondic.Field<Int64>("RECID"),
                    codigo = racondic.Field<string>("CONDITIONID"),
                    nombre = racondic.Field<string>("NAME"),
                    empresaID = emp.id // Empresa interna, buscar en DAL el ID de la empresa interna del ERP
                }).ToList();

            return lstCondiciones;
        }

        async Task<List<gsdiagnosticoTrack>> ObtenerCodigosDiagnostico(bool initial_synchronization, DateTime? LastDateSync)
        {
            var req = new ExecuteDynamicQueryRequest("SMADiagnosisCodeSyncQuery", GetQueryArgs(initial_synchronization, LastDateSync), null);
            var response = await QueryClient.ExecuteDynamicQueryAsync(req);

            var ds = response.ExecuteDynamicQueryResult;
            var lstEmpresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();

            // Each diagnosis code is first paired with its area on the composite key of company
            // and area ID. Anonymous types compare by value, so ("c1","A1") only matches an area
            // row with exactly ("c1","A1"). Codes with no matching area are dropped.
            var lstDiagnosticos = ds.Tables["SMADiagnosisCode"].AsEnumerable()
                .Join(ds.Tables["SMADiagnosisArea"].AsEnumerable(),
                    rdiagnosti => new { datosAreaDatArea = rdiagnosti.Field<string>("DATAAREAID"), datosAreaID = rdiagnosti.Field<string>("DIAGNOSISAREAID") },
                    rdiagnostiArea => new { datosAreaDatArea = rdiagnostiArea.Field<string>("DATAAREAID"), datosAreaID = rdiagnostiArea.Field<string>("DIAGNOSISAREAID") },
                    (rdiagnosti, rdiagnostiArea) => new { rdiagnosti, rdiagnostiArea })
                .Join(lstEmpresas, a => a.rdiagnosti.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd,
                    (a, emp) => new gsdiagnosticoTrack
                    {
                        id = a.rdiagnosti.Field<Int64>("RECID"),
                        codigo = a.rdiagnosti.Field<string>("DIAGNOSISCODEID"),
                        nombre = a.rdiagnosti.Field<string>("NAME"),
                        areadiagnosticoID = a.rdiagnostiArea.Field<Int64>("RECID"),
                        empresaID = emp.id // Empresa interna, buscar en DAL el ID de la empresa interna del ERP
                    }).ToList();

            return lstDiagnosticos;
        }

        async Task<List<gsetapareparacionTrack>> ObtenerEtapasReparacion(bool initial_synchronization, DateTime? LastDateSync)
        {
            var req = new ExecuteDynamicQueryRequest("SMAREPAIRSTAGESyncQuery", GetQueryArgs(initial_synchronization, LastDateSync), null);
            var response = await QueryClient.ExecuteDynamicQueryAsync(req);

            var ds = response.ExecuteDynamicQueryResult;
            var lstEmpresas = UOW.EmpresaRepo.GetQuery().Select(emp1 => new { emp1.id, emp1.cod_td_nsd }).ToList();

            var lstEtapas = ds.Tables["SMAREPAIRSTAGE"].AsEnumerable()
                .Join(lstEmpresas, rrepairstage => rrepairstage.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd,
                (rrepairstage, emp) => new gsetapareparacionTrack
                {
                    id = rrepairstage.Field<Int64>("RECID"),
                    codigo = rrepairstage.Field<string>("REPAIRSTAGEID"),
                    nombre = rrepairstage.Field<string>("NAME"),
                    finalizada = rrepairstage.Field<Int32>("FINISHED") == 1 ? true : false,
                    empresaID = emp.id // Empresa interna, buscar en DAL el ID de la empresa interna del ERP
                }).ToList();

            return lstEtapas;
        }

        async Task<List<gsgrupoobjetoservicioTrack>> ObtenerGruposObjetoServicio(bool initial_synchronization, DateTime? LastDateSync)
        {
            var req = new ExecuteDynamicQueryRequest("SMAServiceObjectGroupSyncQuery", GetQueryArgs(initial_synchronization, LastDateSync), null);
            var response = await QueryClient.ExecuteDynamicQueryAsync(req);

            var ds = response.ExecuteDynamicQueryResult;
            var lstEmpresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();

            var lstGSol = ds.Tables["SMAServiceObjectGroup"].AsEnumerable()
                .Join(lstEmpresas, r => r.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd,
                (r, emp) => new gsgrupoobjetoservicioTrack
                {
                    id = r.Field<Int64>("RECID"),
                    codigo = r.Field<string>("SERVICEOBJECTGROUP"),
                    descripcion = r.Field<string>("description"),
                    fechacreacion = r.Field<DateTime>("CREATEDDATETIME"),
                    empresaID = emp.id // Empresa interna, buscar en DAL el ID de la empresa interna del ERP
                }).ToList();

            return lstGSol;
        }

        async Task<List<gsitpedidoservicioTrack>> ObtenerItemsPedidoServicio(bool initial_synchronization, DateTime? LastDateSync)
        {
            // This method takes its query name from the shared constants instead of a literal
            // string like the other methods.
            var req = new ExecuteDynamicQueryRequest(Core.Constants.QueriesName.SMAServiceOrderLineSyncQuery, GetQueryArgs(initial_synchronization, LastDateSync), null);
            var response = await QueryClient.ExecuteDynamicQueryAsync(req);

            var ds = response.ExecuteDynamicQueryResult;
            var lstEmpresas = UOW.EmpresaRepo.GetQuery().Select(emp => new { emp.id, emp.cod_td_nsd }).ToList();

            return new List<gsitpedidoservicioTrack>() { };
        }
    }
}
