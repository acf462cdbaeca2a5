/*
 * Turns a DocumentType into its string code and sorts it into invoice or payroll. The two methods
 * are independent: the payroll types have no case in GetEquivalent, so it returns null for them,
 * while GetGeneralDocumentType handles them.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class DocumentTypesConverter
{
    public static string GetEquivalent(DocumentType documentTypes)
    {
        string codeValue = null;

        switch (documentTypes)
        {
            // Invoice-like types use "01" to "05". Notes and point-of-sale documents use "20" and
            // the nineties.
            case DocumentType.FacturaDeVenta:
                codeValue = "01";
                break;
            case DocumentType.FacturaDeExportacion:
                codeValue = "02";
                break;
            case DocumentType.FacturaDeContingencia:
                codeValue = "03";
                break;
            case DocumentType.FacturaDeImportacion:
                codeValue = "04";
                break;
            case DocumentType.DocumentoSoporte:
                codeValue = "05";
                break;
            case DocumentType.NotaCredito:
                codeValue = "91" ;
                break;
            case DocumentType.NotaDebito:
                codeValue = "92";
                break;
            case DocumentType.NotaDeAjusteDocumentoSoporte:
                codeValue = "95";
                break;
            case DocumentType.EquivalentDocumentPOS:
                codeValue = "20"; 
                break;
            case DocumentType.AdjustmentCreditNoteEquivalentDocumentPOS:
                codeValue = "94";
                break;
            case DocumentType.AdjustmentDebitNoteEquivalentDocumentPOS:
                codeValue = "93";
                break;
        }

        // Stays null for unmatched values, for example NominaIndividual.
        return codeValue;
    }

    public static GeneralDocumentType GetGeneralDocumentType(DocumentType documentType)
    {
        // Both lists are rebuilt on every call and searched with a linear Contains.
        List<DocumentType> eInvoices =
        [
            DocumentType.FacturaDeVenta,
            DocumentType.FacturaDeExportacion,
            DocumentType.FacturaDeImportacion,
            DocumentType.NotaDebito,
            DocumentType.NotaCredito,
            DocumentType.FacturaDeContingencia,
            DocumentType.DocumentoSoporte,
            DocumentType.NotaDeAjusteDocumentoSoporte,
            DocumentType.EquivalentDocumentPOS,
            DocumentType.AdjustmentCreditNoteEquivalentDocumentPOS,
            DocumentType.AdjustmentDebitNoteEquivalentDocumentPOS
        ];

        List<DocumentType> ePayRolls =
        [
            DocumentType.NominaIndividual,
            DocumentType.NominaDeAjusteIndividual
        ];

        if (eInvoices.Contains(documentType))
        {
            return GeneralDocumentType.EInvoice;
        }

        if (ePayRolls.Contains(documentType))
        {
            return GeneralDocumentType.EPayRoll;
        }

        // Any type in neither list ends here. The message prints the enum name and its number, so
        // an undefined value 999 appears as "999, Id: 999".
        throw new InvalidOperationException($"No se encontró un tipo de documento general para el Dian DocumentType: {documentType}, Id: {(int) documentType}");
    }
}
