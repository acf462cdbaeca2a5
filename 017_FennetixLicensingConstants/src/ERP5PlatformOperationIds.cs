/*
 * ERP5 operation ids, where each is a module id times 1000 plus a sequence number.
 */
namespace Fennetix.Licensing.Constants
{
    public enum ERP5PlatformOperationIds
    {
        AccountsManagement = 10001001,
        ThirdPartyManagement = 10001002,

        GestionDeArtículos = 10002001,
        ModificaciónDePrecios = 10002002,
        
    }
}
