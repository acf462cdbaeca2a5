/*
 * Lists file kinds. Per-document files are 0 to 8, electronic ticket is 30, and zip content and
 * application response files are 60 to 62.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum EFileType
    {
        SalesInvoiceFile = 0, 
        CreditNoteFile = 1,
        DebitNoteFile = 2,
        IndividualPayRoll = 3,
        UpdatePayRoll = 4,
        DocumentSupport = 5,
        UpdateDocumentSupport = 6,
        EquivalentDocumentPOS = 7,
        AdjustmentNoteEquivalentDocumentPOS =8,
        ElectronicTicketFile = 30,
        ZipContentFile = 60,
        ApplicationResponse = 61,
        PayRollZipContentFile = 62
    }
}
