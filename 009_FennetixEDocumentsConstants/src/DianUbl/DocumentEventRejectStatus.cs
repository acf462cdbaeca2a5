/*
 * Lists reasons for rejecting a document, with explicit codes 1 to 4. Each member's display label
 * is localized through a resource key.
 */
namespace Fennetix.EDocuments.Constants.DianUbl
{
    /// <summary>
    /// Table 15. Estado de rechazo del documento
    /// </summary>
    public enum DocumentEventRejectStatus
    { 
        /// <summary>
        /// DisplayAttribute.GetName() treats Name as a static property of ConsLocalization, so this
        /// key must exist there or GetName() throws. No member is 0, so a default value has no
        /// label.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentRejectStatus_DocumentWithInconsistencies", ResourceType = typeof(ConsLocalization))]
        DocumentWithInconsistencies =1, 
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentRejectStatus_MerchandiseNotFullyDelivered", ResourceType = typeof(ConsLocalization))]
        MerchandiseNotFullyDelivered =2, 
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentRejectStatus_MerchandiseNotPartiallyDelivered", ResourceType = typeof(ConsLocalization))]
        MerchandiseNotPartiallyDelivered =3, 
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentRejectStatus_ServiceNotProvided", ResourceType = typeof(ConsLocalization))]
        ServiceNotProvided =4,
         
    }
}
