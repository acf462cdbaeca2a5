/*
 * Global platform module ids are 1 followed by a three-digit module number, like the 10xxx and
 * 15xxx ids elsewhere.
 */
namespace Fennetix.Licensing.Constants
{
    public enum GlobalPlatformModuleIds
    {

        GeneralLicensingManagement = 1001,

        InfrastructureManagement = 1002,

        UserGeneralAutoManagement = 1020,

        
    }
}
