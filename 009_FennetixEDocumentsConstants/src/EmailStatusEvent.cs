/*
 * Lists email status events with the same members, order and resource keys as
 * EDocumentEmailStatus. Since both use implicit numbering, each name has the same value in both
 * enums, 0 to 12. An integer cast between them therefore maps Delivered (2) to Delivered.
 */
namespace Fennetix.EDocuments.Constants
{
        public enum EmailStatusEvent
        {
        /// <summary>
        /// Unknow is 0 here as in the other enum. Changing the member order in only one enum would
        /// break the matching casts.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Unknow", ResourceType = typeof(ConsLocalization))]
        Unknow,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Processed", ResourceType = typeof(ConsLocalization))]
        Processed,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Delivered", ResourceType = typeof(ConsLocalization))]
        Delivered,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Opens", ResourceType = typeof(ConsLocalization))]
        Opens,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Drops", ResourceType = typeof(ConsLocalization))]
        Drops,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Blocks", ResourceType = typeof(ConsLocalization))]
        Blocks,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_SpamReports", ResourceType = typeof(ConsLocalization))]
        SpamReports,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Unsubscribes", ResourceType = typeof(ConsLocalization))]
        Unsubscribes,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Clicks", ResourceType = typeof(ConsLocalization))]
        Clicks,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_GroupUnsubscribes", ResourceType = typeof(ConsLocalization))]
        GroupUnsubscribes,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_GroupResubscribes", ResourceType = typeof(ConsLocalization))]
        GroupResubscribes,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Deferred", ResourceType = typeof(ConsLocalization))]
        Deferred,
        /// <summary>
        /// Bounces is 12 here as well. Any new member must be added at the same position in both
        /// enums to keep their values aligned.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentEmailStatus_Bounces", ResourceType = typeof(ConsLocalization))]
        Bounces
        }
}
