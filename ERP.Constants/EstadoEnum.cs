/*
 * Only member Procesado_Correcto equals zero, which makes it default(EstadoEnum).
 */
namespace ERP.Constants;

public enum EstadoEnum
{
    Procesado_Correcto = 0,
}
