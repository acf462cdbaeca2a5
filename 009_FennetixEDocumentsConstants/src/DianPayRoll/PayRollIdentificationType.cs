/*
 * Payroll identification kinds have explicit codes, so NIT is 31 here but 0 in IdentificationType.
 * Casting between the two enums therefore changes the meaning.
 */
namespace Fennetix.EDocuments.Constants.DianPayRoll
{
    public enum PayRollIdentificationType
    {
        CivilRegistration  =11,
        IdentityCard =12,
        CitizenshipCard =13,
        ImmigrationCard =21,
        ForeignerID =22,
        NIT =31,
        Passport =41,
        ForeignIdentificationDocument =42,
        PEP =47,
        NITFromAnotherCountry =50,
        NUIP = 91
    }   
}
