/*
 * Enumerates operation states; ACTIVA, with value zero, is the only member.
 */
namespace ERP.Constants;

public enum EstadosOperacion
{
    ACTIVA = 0,
}
