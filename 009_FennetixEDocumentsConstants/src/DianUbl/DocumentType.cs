/*
 * Lists the kinds of electronic document as numbered enum members, each with a Spanish label in a
 * DescriptionAttribute from System.ComponentModel. A separate static class holds type-name strings
 * for some of those kinds. Nothing in code links the enum to the static class, so a caller must
 * pair a member with its name string itself.
 */
using System.ComponentModel;

namespace Fennetix.EDocuments.Constants.DianUbl;

/// <summary>
/// Tipos de documentos para Fase 2 a implementar en el uso de los solicitantes directos o titulares
/// </summary>
public enum DocumentType
{
    /// <summary>
    /// Values are set explicitly from 0 to 14 with no gaps, so a member's number stays the same if
    /// members are reordered; default(DocumentType) is FacturaDeVenta because its value is 0.
    /// </summary>
    [Description("Factura Electrónica de Venta")]
    FacturaDeVenta = 0,
    [Description("Factura Electrónica de Exportación")]
    FacturaDeExportacion = 1,
    [Description("Factura Electrónica de Contingencia")]
    FacturaDeContingencia = 2,
    [Description("Factura Electrónica de Importación")]
    FacturaDeImportacion = 3,
    [Description("Nota Crédito Electrónica")]
    NotaCredito = 4,
    [Description("Nota Débito Electrónica")]
    NotaDebito = 5,

    /// <summary>
    /// ApplicationResponse obligatorios de los documentos de recepción
    /// </summary>
    [Description("AR")]
    ApplicationResponse = 6,

    [Description("Nómina individual electrónica")]
    NominaIndividual = 7,
    [Description("Nómina individual electrónica de ajuste")]
    NominaDeAjusteIndividual = 8,

    [Description("Instrumento electrónico tipo Contenedor electrónico")]
    AttachedDocument = 9,
    [Description("Documento soporte en adquisiciones efectuadas a sujetos no obligados a expedir factura o documento equivalente")]
    DocumentoSoporte = 10,
    [Description("Nota de ajuste al documento soporte en adquisiciones efectuadas a sujetos no obligados a expedir factura o documento equivalente")]
    NotaDeAjusteDocumentoSoporte = 11,
    // https://micrositios.dian.gov.co/estrategia-virtual-para-servicios/index.php/docs/Resolucion_042_de_2020_-_Estandar_xml_que_todo_software_a_implementar.pdf
    // Caracteristicas tecnicas emision electronica de documentos #4 Documentos a adoptar en la emisión electrónica - DIAN UBL 2.1
    [Description("Documento equivalente electrónico del tiquete de máquina registradora con sistema P.O.S.")]
    EquivalentDocumentPOS = 12,
    [Description("Nota de ajuste al documento equivalente electrónico")]
    AdjustmentCreditNoteEquivalentDocumentPOS = 13,
    [Description("Nota de ajuste de tipo debito al documento equivalente electrónico")]
    AdjustmentDebitNoteEquivalentDocumentPOS = 14,
}

/// <summary>
/// Holds ten name strings for the fifteen enum members. NominaIndividual, NominaDeAjusteIndividual,
/// ApplicationResponse, AttachedDocument and AdjustmentDebitNoteEquivalentDocumentPOS have no
/// entry, so code that maps from the enum must handle them separately.
/// </summary>
public static class DocumentTypeCodeName
{
    public const string InvoiceTypeCodeName = "Factura de venta nacional";
    public const string CreditNoteTypeCodeName = "Nota Crédito";
    public const string DebitNoteTypeCodeName = "Nota Débito";
    public const string ContingencyInvoiceTypeCodeName = "Factura de contingencia";
    public const string ExportInvoiceTypeCodeName = "Factura de exportación";
    public const string ImportInvoiceTypeCodeName = "Factura de importación";
    /// <summary>
    /// This string, the next one and EquivalentDocumentPOSTypeCodeName match their enum Description
    /// text exactly; the others differ from it, e.g. "Nota Crédito" versus "Nota Crédito
    /// Electrónica".
    /// </summary>
    public const string DocumentSupportInvoiceTypeCodeName = "Documento soporte en adquisiciones efectuadas a sujetos no obligados a expedir factura o documento equivalente";
    public const string CreditNoteDocumentSupportTypeCodeName = "Nota de ajuste al documento soporte en adquisiciones efectuadas a sujetos no obligados a expedir factura o documento equivalente";
    public const string EquivalentDocumentPOSTypeCodeName = "Documento equivalente electrónico del tiquete de máquina registradora con sistema P.O.S.";
    /// <summary>
    /// Its wording differs from the Description of AdjustmentCreditNoteEquivalentDocumentPOS, so
    /// the two strings cannot be used interchangeably.
    /// </summary>
    public const string AdjustmentCreditNoteEquivalentDocumentPOSTypeCodeName = "Nota de Ajuste de tipo crédito al Documento Equivalente";
}
