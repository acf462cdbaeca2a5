/*
 * Two legal person kinds numbered from 1, so default value 0 matches neither.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public enum LegalOrganizationType
{
    PersonaJuridica = 1,
    PersonaNatural = 2,
}
