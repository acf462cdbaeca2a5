/*
 * Lists identification document kinds numbered 0 to 11, with NIT as 0 and the default. These
 * numbers are not the codes used in PayRollIdentificationType.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum IdentificationType
    { 
        NIT = 0,
        RegistroCivil = 1,
        TarjetaDeIdentidad =2,
        CedulaDeCiudadania =3,
        TarjetaDeExtranjeria =4,
        CedulaDeExtranjeria =5,
        Pasaporte =6,
        DocumentoDeIdentificacionExtranjero =7,
        NITDeOtroPais =8,
        NUIP =9,
        PEP = 10,
        PPT = 11
    }
}
