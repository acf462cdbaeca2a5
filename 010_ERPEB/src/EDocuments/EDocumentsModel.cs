/*
 * Sends electronic invoices, credit notes and payroll documents to a remote e-documents web API,
 * and queries numbering ranges and document states there. Each sending method picks a relative URI
 * from the document's contents, requests an authorization token for the connection's environment,
 * then calls the inherited PostAsync or GetAsync helper and returns the deserialized response.
 * Invoices and notes are routed by currency; payroll is routed by payroll type and adjustment note
 * type. When no route matches, an InvalidOperationException is thrown before any token request or
 * HTTP call. The last three methods build query strings and call the helpers without requesting a
 * token first.
 */
using Fennetix.Common.WebApi.Client.Http;
using Fennetix.EDocuments.Constants.DianPayRoll;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.EDocuments.Entities.Client.Dian;
using Fennetix.EDocuments.Entities.Client.DianPayRoll;
using ERP.Constants;
using ERP.Core;
using ERP.Core.Proxies;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.ElectronicBilling;
using IdentityModel.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.EB.EDocuments;

public partial class EDocumentsModel : BaseErpSecuredHttpModel
{
    /// <summary>
    /// All connection settings pass straight to the base HTTP model, and the class adds no state of
    /// its own.
    /// </summary>
    public EDocumentsModel(string serviceUri, ApplicationEnvironment applicationEnvironment, int tenantId, string authToken = null) : base(serviceUri, applicationEnvironment, tenantId, authToken)
    {
    }

    /// <summary>
    /// Wraps the inherited token request with fixed client values and the write scope. The
    /// connection's numeric Ambiente is cast through short and reinterpreted as an
    /// ApplicationEnvironment value.
    /// </summary>
    private async Task<TokenResponse> GetAuthorizationToken(ElectronicInvoicingConnection billingElectronicConnection)
    {
        var token = await GetAuthorizationToken(
            (ApplicationEnvironment)(short)billingElectronicConnection.Ambiente,
            "EDocumentsWebApi",
            "YOUR_CLIENT_SECRET",
            "EDocumentsWebApi.write",
            null,
            null);
        return token;
    }

    public async Task<SingleEDocumentResponse> InvoiceInsertionTmp(Invoice invoiceObj, int schemaID, string idNumber, ElectronicInvoicingConnection billingElectronicConnection, int? templateID = null)
    {
        string uri = null;
        // Currency selects the endpoint: COP and USD both use the Dian release endpoint, and CLP
        // uses the Chile Sii endpoint. The string comparison is ordinal and case-sensitive, so
        // "cop" matches none of them.
        if (invoiceObj.InvoiceGeneralInformation.Currency == "COP")
        {
            uri = "/api/Invoice/Dian/ReleaseInvoice";
        }
        else if (invoiceObj.InvoiceGeneralInformation.Currency == "CLP")
        {
            uri = "/api/Invoice/SiiChile/ReleaseInvoice";
        }else if(invoiceObj.InvoiceGeneralInformation.Currency == "USD")
        {
            uri = "/api/Invoice/Dian/ReleaseInvoice";
        }
        
        // Any other currency, including null, leaves uri null and throws here, before a token is
        // requested.
        if (uri is null)
        {
            throw new InvalidOperationException("No se proporcionó una Uri válida para el consumir el webservice");
        }
        var json = JsonConvert.SerializeObject(invoiceObj);
        await GetAuthorizationToken(billingElectronicConnection);
        // The invoice object itself is the request body, and the reply is read as one
        // SingleEDocumentResponse.
        var invoiceResult = await PostAsync<SingleEDocumentResponse>(uri, invoiceObj);
        return invoiceResult;
    }

    public async Task<SingleEDocumentResponse> CreditNoteInsertionTmp(Note noteObj, int SchemaID, string IDNumber, ElectronicInvoicingConnection billingElectronicConnection, int? TemplateID = null)
    {
        string uri = null;
        // Unlike invoices, notes route only COP and CLP, so a USD note reaches the throw below.
        if (noteObj.NoteGeneralInformation.Currency == "COP")
        {
            uri = "/api/Invoice/Dian/CreditNote";
        }
        else if(noteObj.NoteGeneralInformation.Currency == "CLP")
        {
            uri = "/api/Invoice/SiiChile/CreditNote";
        }
        if (uri is null)
        {
            throw new InvalidOperationException("No se proporcionó una Uri válida para el consumir el webservice");
        }
        var json = JsonConvert.SerializeObject(noteObj);
        await GetAuthorizationToken(billingElectronicConnection);
        var noteResult = await PostAsync<SingleEDocumentResponse>(uri, noteObj);
        return noteResult;
    }

    public async Task<SingleEDocumentResponse> SendIndividualPayRoll(PayRollDocument payRollDocument, ElectronicInvoicingConnection billingElectronicConnection, int? templateID = null)
    {
        string uri = null;
        // A plain individual payroll has one endpoint, while adjustments are split further by
        // NoteType into replace or delete. Any other combination leaves uri null.
        if (payRollDocument.PayRollType == PayRollTypeXML.IndividualPayroll)
        {
            uri = "/api/EPayroll/Dian/SendIndividualPayroll";
        }
        else if (payRollDocument.PayRollType == PayRollTypeXML.IndividualPayrollAdjustment)
        {
            if (payRollDocument.NoteType == PayrollAdjustmentTypeAccountingNote.Replace)
            {
                uri = "/api/EPayroll/Dian/SendIndividualAdjustReplacePayroll";
            }
            else if (payRollDocument.NoteType == PayrollAdjustmentTypeAccountingNote.Delete)
            {
                uri = "/api/EPayroll/Dian/SendIndividualAdjustDeletePayroll";
            }
        }

        if (uri is null)
        {
            throw new InvalidOperationException("No se proporcionó una Uri válida para el consumir el webservice");
        }
        await GetAuthorizationToken(billingElectronicConnection);
        var payrollResult = await PostAsync<SingleEDocumentResponse>(uri, payRollDocument);
        return payrollResult;
    }
    public async Task<List<SingleEDocumentResponse>> SendIndividualPayRolls(List<PayRollDocument> payRollDocuments, ElectronicInvoicingConnection billingElectronicConnection, int? templateID = null)
    {
        string uri = null;
        // Routing reads only the first document, so the whole batch is treated as having its type
        // and note type. An empty list makes First throw InvalidOperationException. For example,
        // [Individual, Adjustment/Delete] posts both documents to SendIndividualPayrolls.
        // Adjustment batches go to the same endpoints as the single-document method but expect a
        // list back.
        if (payRollDocuments.First().PayRollType == PayRollTypeXML.IndividualPayroll)
        {
            uri = "/api/EPayroll/Dian/SendIndividualPayrolls";
        }
        else if (payRollDocuments.First().PayRollType == PayRollTypeXML.IndividualPayrollAdjustment)
        {
            if (payRollDocuments.First().NoteType == PayrollAdjustmentTypeAccountingNote.Replace)
            {
                uri = "/api/EPayroll/Dian/SendIndividualAdjustReplacePayroll";
            }
            else if (payRollDocuments.First().NoteType == PayrollAdjustmentTypeAccountingNote.Delete)
            {
                uri = "/api/EPayroll/Dian/SendIndividualAdjustDeletePayroll";
            }
        }

        if (uri is null)
        {
            throw new InvalidOperationException("No se proporcionó una Uri válida para el consumir el webservice");
        }
        await GetAuthorizationToken(billingElectronicConnection);
        // The whole list is sent in one request and the replies come back as one list.
        var payrollResult = await PostAsync<List<SingleEDocumentResponse>>(uri, payRollDocuments);
        return payrollResult;
    }

    public async Task<List<DianNumberingRangeResponse>> GetNumberingRange(ElectronicInvoicingConnection billingElectronicConnection)
    {
        // No filter is sent, so which ranges are returned is decided by the server.
        var uri = "/api/Invoice/Dian/GetNumberingRangeEDocuments";
        await GetAuthorizationToken(billingElectronicConnection);
        var result = await GetAsync<List<DianNumberingRangeResponse>>(uri);
        return result;
    }

    public async Task<List<SingleEDocumentResponse>> CheckAndUpdateStatus(List<DocumentElectronicBillingResult> documents, ElectronicInvoicingConnection billingElectronicConnection)
    {
        var uri = "/api/Invoice/Dian/FixAllDocumentStates";
        await GetAuthorizationToken(billingElectronicConnection);
        // Only each document's Cufe is posted, serialized as a JSON array of strings; the other
        // fields of the results are not sent.
        var result = await PostAsync<List<SingleEDocumentResponse>>(uri, documents.Select(x=> x.Cufe));
        return result;
    }
    public async Task<SingleEDocumentResponse> UpdateDocumentStatus(string prefix, long number, ElectronicInvoicingConnection billingElectronicConnection)
    {
        // For example, prefix "SETP" and number 990000001 produce ?prefix=SETP&number=990000001.
        var uri = $"/api/Invoice/Dian/SearchDocumentToUpdateStatus?prefix={prefix}&number={number}";
        await GetAuthorizationToken(billingElectronicConnection);
        var result = await GetAsync<SingleEDocumentResponse>(uri);
        return result;
    }
    /// <summary>
    /// Returns the helper's task directly without awaiting it, and requests no token here, so it
    /// uses whatever authorization the base model already holds. The Guid is formatted in its
    /// default hyphenated form.
    /// </summary>
    public Task<InvoiceDocumentStatusResponse> GetDocumentStatus(InvoiceDocumentStatus invoiceStatus, int SchemaID, string IDNumber, int DocumentType, Guid DocumentId)
    {
        var uri = string.Format("/api/GetDocumentStatus?SchemaID={0}&IDNumber={1}&DocumentType={2}&DocumentID={3}", SchemaID, IDNumber, DocumentType, DocumentId);
        return PostAsync<InvoiceDocumentStatusResponse>(uri, invoiceStatus);
    }
    /// <summary>
    /// Fetches a sample Invoice for the given schema and ID number through a GET request, with no
    /// token request.
    /// </summary>
    public Task<Invoice> GetDummyInvoice(int SchemaID, string IDNumber)
    {
        var uri = string.Format("/api/GetDummyInvoice?SchemaID={0}&IDNumber={1}", SchemaID, IDNumber);
        return GetAsync<Invoice>(uri);
    }
    /// <summary>
    /// Same as GetDummyInvoice, but the response is deserialized as a Note.
    /// </summary>
    public Task<Note> GetDummyNote(int SchemaID, string IDNumber)
    {
        var uri = string.Format("/api/GetDummyNote?SchemaID={0}&IDNumber={1}", SchemaID, IDNumber);
        return GetAsync<Note>(uri);
    }
}
