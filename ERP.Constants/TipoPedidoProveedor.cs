/*
 * Defines the two supplier-order kinds, a purchase order and an inventory transfer request, as
 * shared CodNom fields.
 */
namespace ERP.Constants;

/// <summary>Tipo de pedido a proveedor.</summary>
public static class TipoPedidoProveedor
{
    public static readonly CodNom PedidoAProveedor = new CodNom("PedidoAProveedor", "Pedido aproveedor");
    public static readonly CodNom SolicitudTrasladoDeInventario = new CodNom("SolicitudTrasladoDeInventario", "Solicitud traslado de inventario");
}
