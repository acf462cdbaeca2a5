/*
 * Activo is the sole member and has value zero, the default.
 */
namespace ERP.Constants;

public enum EstadoRenglon
{
    Activo = 0,
}
