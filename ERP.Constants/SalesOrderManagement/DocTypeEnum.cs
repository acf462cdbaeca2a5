/*
 * Enumerates document types; PedidoVenta, value zero, is the only member.
 */
namespace ERP.Constants.SalesOrderManagement;

public enum DocTypeEnum
{
    PedidoVenta = 0,
}
