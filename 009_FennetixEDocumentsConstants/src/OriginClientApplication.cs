/*
 * Identifies the client application that made a request. Unknown is 0, which is the default.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum OriginClientApplication
    {
        Unknown = 0,
        PritelorErpDesktop =1,
        PritelorErpCloud = 2,
        ICGSoftware = 3
    }
}
