/*
 * Lists the answers a recipient can give about a received document: rejection is 0, reception of
 * goods or services is 1, and acceptance is 2.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum DocumentAnswer
    {
        /// <summary>
        /// Because rejection is 0, an unset field reads as DocumentRejection.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentAnswer_DocumentRejection", ResourceType = typeof(ConsLocalization))]
        DocumentRejection = 0,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentAnswer_ReceptionMerchandiseServices", ResourceType = typeof(ConsLocalization))]
        ReceptionMerchandiseServices = 1,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentAnswer_DocumentAcceptance", ResourceType = typeof(ConsLocalization))]
        DocumentAcceptance = 2,
    }
}
