/*
 * Billing software origin: own development is 0 and the default, and technology provider is 1.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum TypeBillingSofware
    {
        OwnDevelopment = 0,
        TechnologyProvider =1  
       
    }
}
