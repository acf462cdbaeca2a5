/*
 * Reads reference data from the Dynamics AX query service and maps it to local entity objects, and
 * pushes pending inventory transfer requests to AX. Each Get_ reader builds query arguments from
 * the sync mode and last sync date, runs a named dynamic query through QueryClient, reads one
 * named table from the returned DataSet and projects its rows. The diagnosis-area, symptom-area
 * and condition readers join rows to local companies on DATAAREAID, while the postal address
 * reader maps each row directly. Syncnew_ItemRequestInAX finds unsynchronized transfer-request
 * documents and hands each one to CreateItemRequerimentInAX.
 */
using Fennetix.Common.DataIO;
using Fennetix.Common.Logging;
using Fennetix.Common.Synchronization;
using ERP.Constants;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.DynamicsAXQueryServiceReference;
using ERP.Integration.EntitiesTrack;
using ERP.Sales;
using FileHelpers;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.IO.Compression;
using System.ServiceModel;
using ERP.Core;


namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {

        #region SYNCHRO OF TABLE MAIN

        #region Base tables sync


        #region Synchro of gsareadiagnostico

        private async Task<List<gsareadiagnosticoTrack>?> Get_gsareadiagnostico(bool initial_synchronization, DateTime? LastDateSync)
        {
            List<gsareadiagnosticoTrack>? gsareadiagnosticoList = null;
            DataSet ds = null;

            Paging? paging = null;
            // The same argument helper is used by every reader here, so each query is scoped by
            // the same sync mode and last sync date.
            var args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("SMADiagnosisAreaSyncQuery", args, paging);
            // Service faults are not caught here and propagate to the caller.
            var response = await QueryClient.ExecuteDynamicQueryAsync(request);
            ds = response.ExecuteDynamicQueryResult;

            // Companies are loaded into memory so the join runs over DataRows. It is an inner
            // join, so a row whose DATAAREAID matches no company's cod_td_nsd is dropped, and a
            // DATAAREAID matching two companies yields two tracks with the same id.
            var empresaList = UOW.EmpresaRepo.GetQuery()
                .Select(emp => new { emp.id, emp.cod_td_nsd })
                .ToList();

            //PROCESS
            gsareadiagnosticoList = ds.Tables["SMADiagnosisArea"].AsEnumerable().Join(
                   empresaList, rardiagnos => rardiagnos.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd,
                   (rardiagnos, emp) => new gsareadiagnosticoTrack
                   {
                       id = rardiagnos.Field<Int64>("RECID"),
                       codigo = rardiagnos.Field<string>("DIAGNOSISAREAID"),
                       nombre = rardiagnos.Field<string>("NAME"),
                       empresaID = emp.id,
                   }
                   ).ToList();

            // An empty list, not null, comes back when no rows match a company. A missing
            // SMADiagnosisArea table makes the table lookup return null, and AsEnumerable then
            // throws.
            return gsareadiagnosticoList;
        }

        #endregion


        #region Synchro of gsareasintoma

        private async Task<List<gsareasintomaTrack>?> Get_gsareasintoma(bool initial_synchronization, DateTime? LastDateSync)
        {
            List<gsareasintomaTrack>? gsareasintomaList = null;
            DataSet ds = null;

            Paging? paging = null;
            var args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("SMASymptomAreaSyncQuery", args, paging);
            var response = await QueryClient.ExecuteDynamicQueryAsync(request);
            ds = response.ExecuteDynamicQueryResult;

            var empresaList = UOW.EmpresaRepo.GetQuery()
                .Select(emp => new { emp.id, emp.cod_td_nsd })
                .ToList();

            // Any exception from the projection, such as a missing SMASymptomArea table or a RECID
            // that cannot be read as Int64, is rethrown to the caller.
            try
            {
                gsareasintomaList = ds.Tables["SMASymptomArea"].AsEnumerable().Join(
                    empresaList, rareasintom => rareasintom.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd,
                    (rareasintom, emp) => new gsareasintomaTrack
                    {
                        id = rareasintom.Field<Int64>("RECID"),
                        codigo = rareasintom.Field<string>("SymptomAreaId"),
                        nombre = rareasintom.Field<string>("NAME"),
                        empresaID = emp.id,
                    }).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return gsareasintomaList;
        }

        #endregion


        #region Synchro of gscondicion

        private async Task<List<gscondicionTrack>?> Get_gscondicion(bool initial_synchronization, DateTime? LastDateSync)
        {
            List<gscondicionTrack>? gscondicionList = null;
            DataSet ds = null;

            Paging? paging = null;
            var args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("SMAConditionSyncQuery", args, paging);
            var response = await QueryClient.ExecuteDynamicQueryAsync(request);
            ds = response.ExecuteDynamicQueryResult;

            var empresaList = UOW.EmpresaRepo.GetQuery()
                .Select(emp => new { emp.id, emp.cod_td_nsd })
                .ToList();

            // Unlike the other readers, a missing SMACondition table is logged and null is
            // returned instead of throwing, so callers must handle a null list.
            if (ds.Tables["SMACondition"] == null)
            {
                _log.Error("ERROR IN GET CONDITION TABLE IN WEBSERVICE.");
                return null;
            }

            gscondicionList = ds.Tables["SMACondition"].AsEnumerable().Join(
                empresaList, rarcondicion => rarcondicion.Field<string>("DATAAREAID"), emp => emp.cod_td_nsd,
                (rarcondicion, emp) => new gscondicionTrack
                {
                    id = rarcondicion.Field<Int64>("RECID"),
                    codigo = rarcondicion.Field<string>("ConditionId"),
                    nombre = rarcondicion.Field<string>("NAME"),
                    empresaID = emp.id,
                }).ToList();


            return gscondicionList;
        }

        #endregion


        #endregion

        #region 1 level tables sync


        #region Synchro of direccionpostal

        /// <summary>
        /// Every LogisticsPostalAddress row becomes one address with no company join or filtering.
        /// </summary>
        private async Task<List<direccionpostal>?> Get_direccionpostal(bool initial_synchronization, DateTime? LastDateSync)
        {
            List<direccionpostal>? direccionpostalList = null;
            DataSet ds = null;

            Paging? paging = null;
            var args = GetQueryArgs(initial_synchronization, LastDateSync);
            var request = new ExecuteDynamicQueryRequest("CustomerAddressSyncQuery", args, paging);
            var response = await QueryClient.ExecuteDynamicQueryAsync(request);
            ds = response.ExecuteDynamicQueryResult;

            var ciudadesList = UOW.CiudadRepo.GetQuery().Select(ciu => new { ciu.codigo, ciu.id }).ToList();

            //PROCESS

            direccionpostalList = ds.Tables["LogisticsPostalAddress"].AsEnumerable().Select(
                rArg =>
                {
                    // Ciudad is read as long?, so a DBNull city becomes null. RECID is read as a
                    // non-nullable Int64, so a DBNull RECID throws and aborts the whole list.
                    var direccionpostalTrack = new direccionpostal
                    {
                        id = rArg.Field<Int64>("RECID"),
                        cod_tipo = rArg.Field<string>("LocationType"),
                        direccion1 = rArg.Field<string>("Address"),
                        ciudad = rArg.Field<long?>("Ciudad"),
                    };

                        return direccionpostalTrack;

                }).ToList();

            return direccionpostalList;
        }

        #endregion

        #endregion

        #region 2 level tables sync
        #endregion


        #region 3 level tables sync
        #endregion


        #endregion
        #region ASYNC


        #region Syncnews by documents IN AX




        /// <summary>
        /// Pushes transfer requests that are not yet synchronized to AX, one document at a time.
        /// </summary>
        public async Task Syncnew_ItemRequestInAX()
        {
            // Documents are matched to their type by code, and only types whose class is the
            // inventory transfer request and whose sincronizado flag is false are kept. The query
            // runs once up front, so documents marked synchronized during the loop do not change
            // it.
            var lstItemReq =
                await (from d in UOW.DC.documento
                       join td in UOW.DC.tipodoc on d.tipo equals td.codigo
                       where td.clasedoc == ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo & d.sincronizado == false
                       select new { d.id, d.tipo, d.numero }).ToListAsync();
            // Each creation is awaited before the next starts. An exception from one document
            // stops the loop, so the remaining documents wait for the next run.
            foreach (var item in lstItemReq)
            {
                await CreateItemRequerimentInAX(item.id);
            }

        }

        #endregion
        #endregion

    }
}
