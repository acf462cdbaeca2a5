using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ERP.Entities.Integration;
using ERP.Integration.Core;

namespace ERP.Integration.Pellarel
{
    public partial class PellarelIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Remote table of redemption orders for GetRemoteTable, written from that caller and the methods
        /// beside it: the orders the Pellarel service marks as current are read (and merged into the staging
        /// store with those pending from earlier runs) and converted into sales orders of type PEF1. The
        /// service has no change filter, so lastSyncDate does not narrow the read.
        /// </summary>
        public async Task<List<PedidoVenta>> GetPedidosRedencion(DateTime lastSyncDate)
        {
            var pedidosLogisticaEntities = await GetPedidosRedencionPellarelDesdeServicioWeb(paraImportar: true, leerServicioPellarel: true);
            return await ConvertPellarelSalesOrderToPriteLorSalesOrder(pedidosLogisticaEntities, "PEF1");
        }
    }
}
