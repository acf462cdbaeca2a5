/*
 * Maps IdentificationType values to two-digit string codes through a single switch. The codes are
 * not in enum or numeric order: NIT is "31", PEP "47", PPT "48" and NUIP "91". Case order in the
 * switch does not matter, since every case ends in break.
 */
namespace Fennetix.EDocuments.Constants;

public static class IdentificationTypeConverter
{

    /// <summary>
    /// Returns null for any value without a case, including undefined numeric casts, so callers
    /// must handle a missing code.
    /// </summary>
    public static string GetEquivalent(IdentificationType identificationType)
    {
        string code = null;
        switch (identificationType)
        {
            case IdentificationType.NIT:
                code = "31";
                break;
            case IdentificationType.RegistroCivil:
                code = "11";
                break;
            case IdentificationType.TarjetaDeIdentidad:
                code = "12";
                break;
            case IdentificationType.CedulaDeCiudadania:
                code = "13";
                break;
            case IdentificationType.TarjetaDeExtranjeria:
                code = "21";
                break;
            case IdentificationType.CedulaDeExtranjeria:
                code = "22";
                break;

            case IdentificationType.Pasaporte:
                code = "41";
                break;
            case IdentificationType.DocumentoDeIdentificacionExtranjero:
                code = "42";
                break;
            case IdentificationType.NITDeOtroPais:
                code = "50";
                break;
            case IdentificationType.NUIP:
                code = "91";
                break;
            case IdentificationType.PEP:
                code = "47";
                break;
            case IdentificationType.PPT:
                code = "48";
                break;
        }
        return code;
    }
}
