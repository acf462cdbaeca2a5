/*
 * Top-level platform ids, where 10 and 15 also prefix the ERP5 and ERP Cloud ids.
 */
namespace Fennetix.Licensing.Constants
{
    public enum PlatformId
    {
        GlobalPlatform = 1,
        Erp5Platform = 10,
        ErpCloudPlatform = 15,
        EDocumentsPlatform = 20

    }
}
