/*
 * Enumerates product types; ArticuloInventarioProducto, value zero, is the only member.
 */
namespace ERP.Constants;

public enum TipoProducto
{
    ArticuloInventarioProducto = 0,
}
