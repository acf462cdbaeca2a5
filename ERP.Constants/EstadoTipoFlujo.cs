/*
 * Pendiente, the only member, is zero and thus the default value.
 */
namespace ERP.Constants;

public enum EstadoTipoFlujo
{
    Pendiente = 0,
}
