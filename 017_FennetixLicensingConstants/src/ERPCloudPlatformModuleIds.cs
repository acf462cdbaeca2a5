/*
 * ERP Cloud module ids are 15 followed by the same three-digit module numbers ERP5 uses, so
 * SalesForceV2BPresale is 15071 here and 10071 there.
 */
namespace Fennetix.Licensing.Constants
{
    public enum ERPCloudPlatformModuleIds
    {

        Accounting = 15001,

        Inventory = 15002,

        SalesForceManagement = 15070,

        SalesForceV2BPresale = 15071,

        SalesForceV2BCollection = 15072,

        SalesForceV2BAutosales = 15073,

        SalesForceV2BSupervisor = 15074,

        SalesForceA2BPresale = 15090,

        SalesForceA2BCollection = 15091,

        PayrollLite = 15110,


    }
}
