namespace ERP.Integration.Pellarel
{
    /// <summary>
    /// States of a Pellarel order kept in the staging store (PedidosLogisticaEntity.EntityState, a number): an order
    /// marked Delete (1, as the connector screen of 021 marks rows) is removed from the store instead of stored
    /// (UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource). The callers named it
    /// Fennetix.Common.Synchronization.EntityState, a name that would clash with EF Core's EntityState wherever both
    /// namespaces are imported. None (0) is the state of an order as read from the service.
    /// </summary>
    public enum EntityState
    {
        None = 0,
        Delete = 1,
    }
}
