/*
 * Maps LegalOrganizationType to "1" or "2", and returns null for any other value.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class LegalOrganizationTypeConverter
{
    public static string GetEquivalent(LegalOrganizationType documentTypes)
    {
        string codeValue = null;

        switch (documentTypes)
        {
            case LegalOrganizationType.PersonaJuridica:
                codeValue = "1";
                break;
            case LegalOrganizationType.PersonaNatural:
                codeValue = "2";
                break;
        }

        return codeValue;
    }
}
