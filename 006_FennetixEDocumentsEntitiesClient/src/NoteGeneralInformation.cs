/*
 * Note-specific general information: prefix and number, the CUFE and an optional issue date,
 * credit and debit operation types, a discrepancy reference, three discrepancy code enums and a
 * description, a return reason, and an invoice customization type. The operation and discrepancy
 * enums are stored side by side, and nothing here ties them to the note kind.
 */
using Fennetix.EDocuments.Constants.DianUbl;

namespace Fennetix.EDocuments.Entities.Client;

public class NoteGeneralInformation : BaseDocumentGeneralInformation
{
    public string NotePrefix { get; set; }
    public string NoteNumber { get; set; }
    public string CUFE { get; set; }
    public DateTime? IssueDate { get; set; }
    public CreditNoteOperationType CreditNoteOperation { get; set; }
    public DebitNoteOperationType DebitNoteOperation { get; set; }
    public string DiscrepancyReferenceID { get; set; }
    public CorrectionConceptCreditNote DiscrepancyCode { get; set; }
    public CorrectionConceptDocumentSupportCreditNote DiscrepancyCodeDocumentSupport { get; set; }
    public CorrectionConceptAdjustmentCreditNoteEquivalentDocumentPOS DiscrepancyCodeEquivalentDocument { get; set; }
    public string DiscrepancyDescription { get; set; }    
    public bool ExternalGR { get; set; }
    public string ReasonForReturn { get; set; }
    public TypeOperation CustomizationIDInvoice { get; set; }

    /// <summary>
    /// Invoice period start and end are each split into separate date and time DateTime values. All
    /// four are non-nullable, so unset ones hold DateTime.MinValue.
    /// </summary>
    public DateTime InvoicePeriodStartDate { get; set; }
    public DateTime InvoicePeriodStartTime { get; set; }
    public DateTime InvoicePeriodEndDate { get; set; }
    public DateTime InvoicePeriodEndTime { get; set; }
}
