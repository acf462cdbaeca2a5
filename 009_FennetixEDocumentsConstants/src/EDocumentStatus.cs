/*
 * Lists the processing states of an electronic document, grouped into numeric ranges. Values 0 to
 * 5 cover the acquirer's responses, 30 to 32 cover registration with the fiscal authority, and 40
 * to 51 cover sending and processing outcomes. Each member takes its localized label from
 * ConsLocalization.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum EDocumentStatus
    {
        /// <summary>
        /// NotApply is 0, so an uninitialized status reads as not applicable.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_NotApply", ResourceType = typeof(ConsLocalization))]
        NotApply = 0,
        /// <summary>
        /// Values 1 to 5 trace the acquirer's side: processed, issued, acknowledged, then accepted
        /// or rejected.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_SuccessfullyProcessed", ResourceType = typeof(ConsLocalization))]
        SuccessfullyProcessed = 1,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_ProcessedAndIssuedToAcquirer", ResourceType = typeof(ConsLocalization))]
        ProcessedAndIssuedToAcquirer = 2,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_DocumentAccusedByAcquirer", ResourceType = typeof(ConsLocalization))]
        DocumentAccusedByAcquirer = 3,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_DocumentAcceptedByAcquirer", ResourceType = typeof(ConsLocalization))]
        DocumentAcceptedByAcquirer = 4,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_DocumentRejectedByAcquirer", ResourceType = typeof(ConsLocalization))]
        DocumentRejectedByAcquirer = 5,
         
       // Estados DIAN
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_RegisteredOnFiscalAuthorityPlatform", ResourceType = typeof(ConsLocalization))]
        RegisteredOnFiscalAuthorityPlatform = 30,
        /// <summary>
        /// Registration states sit in the 30 range. A new one would go at 33 to stay inside the
        /// group.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_TestSetRegisteredOnFiscalAuthorityPlatform", ResourceType = typeof(ConsLocalization))]
        TestSetRegisteredOnFiscalAuthorityPlatform = 31,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_BatchRegisteredOnFiscalAuthorityPlatform", ResourceType = typeof(ConsLocalization))]
        BatchRegisteredOnFiscalAuthorityPlatform = 32,

        // Estados de procesamiento de documentos electronicos
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_NotSent", ResourceType = typeof(ConsLocalization))]
        NotSent = 40,
        /// <summary>
        /// Values in the 40s record sending and reception. NotSent is 40.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_EDocumentReceived", ResourceType = typeof(ConsLocalization))]
        EDocumentReceived = 41,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_EDocumentReceived", ResourceType = typeof(ConsLocalization))]
        EDocumentReceivedEventFlowStarted = 42,

        /// <summary>
        /// Failure outcomes are 45 for rejection by the fiscal authority and 46 for a response
        /// error.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_DocumentRejectedByFiscalAuthority", ResourceType = typeof(ConsLocalization))]
        DocumentRejectedByFiscalAuthority = 45,
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_ResponseError", ResourceType = typeof(ConsLocalization))]
        ResponseError = 46,               
        /// <summary>
        /// An invalid email is 51, outside the other ranges.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "EDocumentStatus_EmailNotValid", ResourceType = typeof(ConsLocalization))]
        EmailNotValid =51,
    }
}
