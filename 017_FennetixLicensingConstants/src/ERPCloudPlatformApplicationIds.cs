/*
 * ERP Cloud application ids, all in the 1500s, whose 15 prefix matches ErpCloudPlatform in
 * PlatformId.
 */
namespace Fennetix.Licensing.Constants
{
    public enum ERPCloudPlatformApplicationIds
    {

        ERPCloud = 1510,

        POS = 1520,
               
        Accounting = 1530,

        PickingWeb = 1540,

        PickingMobile = 1541,
        
        SalesForceManagement =  1550,
        SalesForceV2B        =  1551,
        SalesForceA2BWeb     =  1556,     
        
        PayrollLite = 1580
    }
}
