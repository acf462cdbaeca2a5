namespace ERP.Integration.Pellarel
{
    /// <summary>
    /// State of a Pellarel order kept in the staging store (PedidosLogisticaEntity.EntityState): an order marked
    /// Delete is removed from the store instead of stored (UpdateSalesOrderInPellarelPriteLorSalesOrderDataSource).
    /// It stood nowhere (the callers named it Fennetix.Common.Synchronization.EntityState, a name that would clash
    /// with EF Core's EntityState wherever both namespaces are imported). None is the state of an order as read
    /// from the service; the store's JSON keeps it as its number.
    /// </summary>
    public enum EntityState
    {
        None = 0,
        Delete = 1,
    }
}
