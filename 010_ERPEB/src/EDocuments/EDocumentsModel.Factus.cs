using ERP.Core;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.EDocuments.Entities.Client.Dian;

namespace ERP.EB.EDocuments;

/// <summary>
/// The sending InvoiceWsClient calls for any electronic document
/// (InvoiceWsClient.SendDocumentTmp, ModifyAndSendInvoices).
/// </summary>
public partial class EDocumentsModel
{
    /// <summary>
    /// Sends one invoice or note (any BaseDocument) to the e-documents service and returns its
    /// answer: a Note goes to the note route of CreditNoteInsertionTmp, any other document to the invoice
    /// route of InvoiceInsertionTmp;
    /// actionCommand (e.g. "EnviarSetTestData" for the DIAN test set) goes along in the query
    /// string when given. The access token is asked for the connection's environment first, as
    /// the other sending methods do.
    /// </summary>
    public async Task<SingleEDocumentResponse> SendIndividualFactus(BaseDocument document, ElectronicInvoicingConnection billingElectronicConnection, string actionCommand = null)
    {
        if (document == null)
            throw new ArgumentNullException(nameof(document));

        string uri = document is Note ? "/api/Invoice/Dian/CreditNote" : "/api/Invoice/Dian/ReleaseInvoice";
        if (!string.IsNullOrEmpty(actionCommand))
            uri += "?actionCommand=" + Uri.EscapeDataString(actionCommand);

        await GetAuthorizationToken(billingElectronicConnection);
        // Posted as its runtime type, so the invoice's or the note's own fields are all sent.
        return await PostAsync<SingleEDocumentResponse>(uri, document);
    }
}
