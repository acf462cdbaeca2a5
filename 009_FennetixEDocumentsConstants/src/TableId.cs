/*
 * Table identifiers named by schema and table. Their implicit values 0 to 2 follow declaration
 * order.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum TableId
    {
        dbo_EDocument,
        dbo_FileReference,
        dbo_FileReferenceAttachment

    }


}
