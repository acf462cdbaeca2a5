/*
 * Lists electronic document kinds with explicit values and localized labels. Because every value
 * is explicit, declaration order does not affect numbering. No member uses 6 or 9, so those
 * integers cast to unnamed values. Invoices are 0 to 3, notes are 4 and 5, payroll is 7 and 8, and
 * support documents are 10 and 11.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum EDocumentTypeEnum
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_SalesInvoice", ResourceType = typeof(ConsLocalization))]
        SalesInvoice = 0,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_ContingencyInvoice", ResourceType = typeof(ConsLocalization))]
        ContingencyInvoice = 2,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_ImportInvoice", ResourceType = typeof(ConsLocalization))]
        ImportInvoice =3,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_CreditNote", ResourceType = typeof(ConsLocalization))]
        CreditNote = 4,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_DebitNote", ResourceType = typeof(ConsLocalization))]
        DebitNote = 5,
        /// <summary>
        /// ExportInvoice is declared after the notes but has the value 1, between SalesInvoice and
        /// ContingencyInvoice.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_ExportInvoice", ResourceType = typeof(ConsLocalization))]
        ExportInvoice = 1,
        /// <summary>
        /// The individual payroll document is 7 and its adjustment is 8.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_ElectronicIndividualPayroll", ResourceType = typeof(ConsLocalization))]
        ElectronicIndividualPayroll = 7,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_AdjustmentElectronicIndividualPayroll", ResourceType = typeof(ConsLocalization))]
        AdjustmentElectronicIndividualPayroll = 8,
        /// <summary>
        /// The support document is 10 and its adjustment note is 11.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_DocumentSupport", ResourceType = typeof(ConsLocalization))]
        DocumentSupport = 10,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentType_AdjustmentNoteSupportDocument", ResourceType = typeof(ConsLocalization))]
        AdjustmentNoteSupportDocument = 11        
    }
}
