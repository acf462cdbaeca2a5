/*
 * Reads service tasks from Dynamics AX and links each to a local company, and hands every local
 * service order not yet flagged as integrated to UpdateServiceOrderInAX. GetServiceTaskAsync
 * builds query arguments from the sync flag and last sync date, runs the "SMAServiceTaskSyncQuery"
 * dynamic query and maps the "SMAServiceTask" table into tracking entities.
 * UpdateServiceOrderIsIntegrated loads the pending order ids first, then processes them one by
 * one.
 */
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.Configurataion;
using ERP.Entities.GridModels;
using ERP.Entities.Query;
using ERP.Entities.RespuestaAPI;
using ERP.Integration.Core;
using System.Linq;
using WooComerce.Intefaces;
using DynamicsAX.Wcf.OData;
using Microsoft.Dynamics.AX.Services.Contracts.OData.DataEntities;
using OQServiceReference;
using System.Threading.Tasks;
using System.Linq.Expressions;
using AXConector;
using ERP.Sales.ModelsComunAxerp;
using ERP.Integration.DynamicsAXQueryServiceReference;
using Entities.AXModels;
using ERP.Integration.EntitiesTrack;
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Data;
using DynamicsAX.Wcf.OData.Entities;
using System.Dynamic;
using Microsoft.VisualBasic;
using ERP.Integration.AXIntegrationServiceReference;
namespace ERP.Integration.DynamicsAX
{
    public partial class AXIntegrationModel : IntegrationModelBase
    {
        public async Task<List<gstareaservicioTrack>> GetServiceTaskAsync(bool initial_synchronization, DateTime? LastDateSync)
        {
            var queryargs = GetQueryArgs(initial_synchronization,LastDateSync);
            ERP.Integration.DynamicsAXQueryServiceReference.Paging paging = null;
            var execreq = new ExecuteDynamicQueryRequest("SMAServiceTaskSyncQuery", queryargs, paging);
            var executePostback = await QueryClient.ExecuteDynamicQueryAsync(execreq);
            DataSet dataset = executePostback.ExecuteDynamicQueryResult;
            // Only the id and company code are loaded into memory, so the join below runs over the
            // DataSet rows locally rather than in the database.
            var companias = UOW.EmpresaRepo.GetQuery()
                                           .Select(emp => new { id = emp.id, cod_td_nsd = emp.cod_td_nsd })
                                           .ToList();
            // Inner join on DATAAREAID equal to cod_td_nsd: a row whose area matches no company is
            // dropped, and a code shared by two companies yields two entries for one row.
            // Field<Int64> throws if RECID is DBNull.
            var result = dataset.Tables["SMAServiceTask"]
                                  .AsEnumerable()
                                  .Join(companias,
                                              r => r.Field<string>("DATAAREAID"),
                                              emp => emp.cod_td_nsd,
                                              (r, emp) => new gstareaservicioTrack
                                              {
                                                  id = r.Field<Int64>("RECID"),
                                                  codigo = r.Field<string>("servicetaskid"),
                                                  descripcion = r.Field<string>("DESCRIPTION"),
                                                  empresaID = emp.id
                                              })
                                  .ToList();
            return result;

            }

        public async Task UpdateServiceOrderIsIntegrated()
        {

            // Only orders whose integrado flag is false are selected; an empty result leaves the
            // loop below with nothing to do.
            var services = await UOW.DC.gspedidoservicio
                                     .Where(d => !d.integrado)
                                     .Select(d => new { id = d.id, numero = d.numero })
                                     .ToListAsync();

            foreach (var s in services)
            {
                // Orders are handled sequentially, in the order the query returned them.
                UpdateServiceOrderInAX(s.id);
            }
        }

    }
}
