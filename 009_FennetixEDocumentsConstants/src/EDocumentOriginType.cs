/*
 * Marks whether an electronic document was issued or received. Issued is implicitly 0, so it is
 * the default.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum EDocumentOriginType
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentOriginType_Issued", ResourceType = typeof(ConsLocalization))]
        Issued,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentOriginType_Received", ResourceType = typeof(ConsLocalization))]
        Received
    }
}
