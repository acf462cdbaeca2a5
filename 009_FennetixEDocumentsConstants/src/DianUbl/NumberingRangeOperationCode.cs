/*
 * Holds numbering-range query result codes as strings, so they are compared as text. "100" is
 * named as a completed action, and the other values name a refusal or a missing match.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class NumberingRangeOperationCode
{
    public const string AccionCompletada = "100";
    public const string NoAutorizado = "401";
    public const string NoFueEncontradoNingunRangoDeNumeracionParaElNit = "301";
    public const string NoRegistraPrefijosAsociadosAlCodigoDeSoftware = "302";
    public const string ElCodigoDelSoftwareNoCorrespondeAlNit = "303";
    public const string NitNoAutorizadoParaConsultarRangosDeNumeracion = "303";

}
