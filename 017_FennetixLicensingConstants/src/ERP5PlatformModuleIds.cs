/*
 * Numeric ids for ERP5 platform modules. Each value is 10 followed by a three-digit module number,
 * and that 10 matches ERP5Platform in GlobalPlatformResourceIds and Erp5Platform in PlatformId.
 */
namespace Fennetix.Licensing.Constants
{
    public enum ERP5PlatformModuleIds
    {

        Accounting = 10001,

        Inventory = 10002,

        Purchase = 10003,

        BillingAndSales = 10004,

        PointOfSale = 10005,

        AccountsReceivable = 10006,

        AccountsPayable = 10007,

        CashManagement = 10008,

        Finance = 10009,

        Payroll = 10010,

        CRM = 10011,

        HorizontalProperty = 10012,

        FixedAssets = 10013,

        Production = 10014,

        DistributionCenter = 10015,


        /// <summary>
        /// Mobile distribution-center modules start at 10060, which leaves 10016 to 10059
        /// unassigned.
        /// </summary>
        DistributionCenterMobileApproval = 10060,

        DistributionCenterMobilePicking = 10061,

        DistributionCenterMobileChecking = 10062,


        /// <summary>
        /// Sales-force modules take the 10070s, their web variants take the 10080s and the A2B
        /// variants take the 10090s.
        /// </summary>
        SalesForceManagement = 10070,

        SalesForceV2BPresale = 10071,

        SalesForceV2BCollection = 10072,

        SalesForceV2BAutosales = 10073,

        SalesForceV2BSupervisor = 10074,

        SalesForceV2BPresaleWeb = 10080,

        SalesForceV2BCollectionWeb = 10081,

        SalesForceA2BPresale = 10090,

        SalesForceA2BCollection = 10091,

    }
}
