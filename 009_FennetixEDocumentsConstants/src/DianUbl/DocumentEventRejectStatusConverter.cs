/*
 * Maps a DocumentEventRejectStatus value to a two-digit string code from "01" to "04". The codes
 * are kept as strings so the leading zero survives.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class DocumentEventRejectStatusConverter
{
    public static string GetEquivalent(DocumentEventRejectStatus rejectStatus)
    {
        string codeValue = null;
        switch (rejectStatus)
        {
            case DocumentEventRejectStatus.DocumentWithInconsistencies:
                codeValue = "01";
                break;
            case DocumentEventRejectStatus.MerchandiseNotFullyDelivered:
                codeValue = "02";
                break;
            case DocumentEventRejectStatus.MerchandiseNotPartiallyDelivered:
                codeValue = "03";
                break;
            case DocumentEventRejectStatus.ServiceNotProvided:
                codeValue = "04";
                break;
        }
        // Any other value returns null.
        return codeValue;
    }
}
