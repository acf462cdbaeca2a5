/*
 * ERP Cloud operation ids are the module id times 1000 plus a sequence number, so 15002001 falls
 * under Inventory.
 */
namespace Fennetix.Licensing.Constants
{
    public enum ERPCloudPlatformOperationIds
    {
        AccountsManagement = 15001001,
        ThirdPartyManagement = 15001002,

        GestionDeArtículos = 15002001,
        ModificaciónDePrecios = 15002002,
        
    }
}
