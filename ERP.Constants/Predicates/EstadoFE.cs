/*
 * Enumerates EstadoFE states; PreparadoParaEnviar, value zero, is the only member.
 */
namespace ERP.Constants.Predicates;

public enum EstadoFE
{
    PreparadoParaEnviar = 0,
}
