/*
 * Pairs a list of PedidosLogisticaEntity rows, starting empty, with a Completed flag starting
 * false.
 */
using GalnoLio;

namespace ERP.Integration.Model.ExternalERPs.Pellarel
{
    public class PellarelPriteLorSalesOrderDataSource
    {
        public bool Completed { get; set; } = false;
        public List<PedidosLogisticaEntity> Data { get; set; } = new List<PedidosLogisticaEntity>();
    }
}
