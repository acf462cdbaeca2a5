/*
 * Fixed groups of DocumentType values, exposed as readonly array fields whose elements callers can
 * still overwrite.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class DocumentTypeCategories
{
    public static readonly DocumentType[] FacturaVentaDocumentTypes = new[] { DocumentType.FacturaDeVenta, DocumentType.FacturaDeContingencia, DocumentType.FacturaDeExportacion, DocumentType.FacturaDeImportacion, DocumentType.DocumentoSoporte };
    /// <summary>
    /// NotaDebito appears in none of these three groups.
    /// </summary>
    public static readonly DocumentType[] NotasCreditoDocumentTypes = new[] { DocumentType.NotaCredito };
    public static readonly DocumentType[] EquivalentDocumentTypes = new[] { DocumentType.EquivalentDocumentPOS, DocumentType.AdjustmentDebitNoteEquivalentDocumentPOS, DocumentType.AdjustmentCreditNoteEquivalentDocumentPOS };
}
