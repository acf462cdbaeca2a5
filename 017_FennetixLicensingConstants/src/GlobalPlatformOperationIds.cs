/*
 * Global platform operation ids are the module id times 1000 plus a sequence number.
 */
namespace Fennetix.Licensing.Constants
{
    public enum GlobalPlatformOperationIds 
    {

        UserAccountManagement = 1001001,
        /// <summary>
        /// These three append one more digit to 1001001 instead of using the module-times-1000
        /// pattern.
        /// </summary>
        UserAccountCreation = 10010011,
        UserAccountDeletion = 10010012,
        UserAccountUpdating = 10010013,

        DisableUserResource = 1001002,
        ServerManagement = 1002001,

        DisableDatabase = 1002002,

        CreateResource = 1020001,
        UpdateResource = 1020002,

        
    }
}
