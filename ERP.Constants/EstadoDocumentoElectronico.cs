/*
 * One member, PreparadoParaEnviar, set to zero, so it is the enum's default value.
 */
namespace ERP.Constants;

public enum EstadoDocumentoElectronico
{
    PreparadoParaEnviar = 0,
}
