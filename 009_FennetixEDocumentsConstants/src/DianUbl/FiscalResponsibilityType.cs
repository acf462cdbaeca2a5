/*
 * Maps fiscal responsibility names to code strings; four follow the "O-nn" pattern, while
 * NoResponsable holds descriptive text instead.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class FiscalResponsibilityType
{
    public const string GranContribuyente = "O-13";
    public const string Autorretenedor = "O-15";
    public const string AgenteDeRetencionIVA = "O-23";
    public const string RegimenSimpleDeTributacion = "O-47";
    public const string NoResponsable = "No aplica – Otros *";
}
