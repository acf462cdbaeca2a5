/*
 * Sends sales documents and payroll documents to the electronic invoicing service through the
 * model, then writes the returned identifier and status back to the database. Each send maps
 * source data with a transform class, calls a Model method with the shared connection, and then
 * records the result through UpdateStatusFE or UpdateStatusPayroll. These run a raw SQL update on
 * the source row and append rows to the itestadofe history. Status checks reuse the same two
 * writers, and all database work goes through the one unit of work given to the constructor.
 */
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.EDocuments.Entities.Client.Dian;
using Fennetix.EDocuments.Entities.Client.DianPayRoll;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.DAL.UtilityEF;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.EB.Documents;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace ERP.EB.EDocuments
{
    /// <summary>
    /// Boolean flag values, false for IMPUESTO and true for RETENCION.
    /// </summary>
    public sealed class TaxEvidenceIndicator
    {
        public const bool IMPUESTO = false;
        public const bool RETENCION = true;
    }
    /// <summary>
    /// Numeric codes that tell sales invoices, credit notes and debit notes apart.
    /// </summary>
    public sealed class TipoDocumento
    {
        public const Int32 FACTURA_DE_VENTA = 1;
        public const Int32 NOTA_CREDITO = 2;
        public const Int32 NOTA_DEBITO = 3;
    }

    public class InvoiceWsClient
    {
        protected DocumentRepositoryEF docRep;

        protected UnitOfWorkEF UoW;
        protected EDocumentsModel Model;
        protected ElectronicInvoicingConnection ElectroniConnection;
        protected const string MSG_NO_TIENE_EQUIVALENTE = "no tiene un equivalente en la integración con 'FACTURACIÓN ELECTRÓNICA DE OBVIFEN'.";

        public InvoiceWsClient(UnitOfWorkEF uow, EDocumentsModel model, ElectronicInvoicingConnection electroniConnection) : base()
        {
            this.UoW = uow;
            this.Model = model;
            this.ElectroniConnection = electroniConnection;
        }
        public async Task<SingleEDocumentResponse> SendDocumentTmp(int documentID)
        {
            var TranformController = new InvoiceTransform(UoW);
            var document = await TranformController.GetDocument(documentID);
            return await SendDocumentTmp(document, documentID);
        }

        /// <summary>
        /// Any failure, in the send or in the status write, is rethrown as a plain Exception. Its
        /// text is the innermost exception's full string, so callers lose the original exception
        /// type.
        /// </summary>
        public async Task<SingleEDocumentResponse> SendDocumentTmp(BaseDocument invoic, int documentID, string actionCommand = null)
        {
            SingleEDocumentResponse result = null;

            try
            {
                result = await Model.SendIndividualFactus(invoic, ElectroniConnection, actionCommand);
                await UpdateStatusFE(result, documentID);
            }
            catch (Exception ex)
            {

                throw new Exception($"Error al generar la factura electrónica: {ex.GetBaseException()}");
            }


            return result;
        }

        private async Task UpdateStatusFE(SingleEDocumentResponse response, int documentID)
        {
            // EF numbers the positional arguments @p0, @p1 and so on in order, so @p0 is
            // documentID and @p1 to @p3 are the CUFE, status and validation date. Reordering the
            // arguments would write values into the wrong columns.
            await UoW.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET cufe=@p1, estadofe=@p2, fechavalidacionfe=@p3 WHERE id=@p0", documentID, response.Cufe, response.EDocumentStatus, response.FiscalAuthorityIssueDate);
            // The time is read once so the summary row and every error row share the same
            // fechahora.
            DateTime fecha = UoW.DC.GetDateTime();
            itestadofe Tabla = new itestadofe { documentID = documentID, fechahora = fecha, estadofe = (short)response.EDocumentStatus, observac = response.StatusMessage ?? "" };
            UoW.ItEstadoFE.Add(Tabla);
            // The summary row is saved before any error rows are added. For example, two error
            // messages give three history rows in total, and a null ErrorMessages gives only the
            // summary row.
            await UoW.SaveAsync();
            if (response.ErrorMessages != null)
                foreach (var errorMessage in response.ErrorMessages)
                {
                    Tabla = new itestadofe { documentID = documentID, fechahora = fecha, estadofe = (short)response.EDocumentStatus, observac = errorMessage ?? "" };
                    UoW.ItEstadoFE.Add(Tabla);
                }
            // This runs even when no error rows were added.
            await UoW.BulkSaveChangesAsync(false);

        }

        public async Task<SingleEDocumentResponse> SendPayrollDocument(int docNomiContratoID, string subTipodoc)
        {
            var TranformController = new PayRollTransform(UoW);
            var t = await TranformController.MapToPayRollDocument(docNomiContratoID, subTipodoc);
            PayRollDocument payRollDocument;
            try
            {
                // First throws on an empty sequence, and that case is replaced with a message
                // naming the contract. When the mapping returns several documents, only the first
                // is sent.
                payRollDocument = t.First();
            }
            catch (Exception)
            {
                throw new Exception($"la nómina respectiva, con el contrato: {docNomiContratoID} no tiene ninguna liquidación válida en la tabla th.itnomi");
            }

            SingleEDocumentResponse response = await Model.SendIndividualPayRoll(payRollDocument, ElectroniConnection, null);
            await UpdateStatusPayroll(response, docNomiContratoID, payRollDocument);
            return response;
        }

        private async Task UpdateStatusPayroll(SingleEDocumentResponse response, int docNomiContratoID, PayRollDocument payRollDocument)
        {
            // The response's Cufe value is stored in the cune column. Unlike sales documents, no
            // validation date is written.
            await UoW.DC.Database.ExecuteSqlRawAsync("UPDATE th.docnomicontrato SET cune=@p1, estadone=@p2 WHERE id=@p0", docNomiContratoID, response.Cufe, response.EDocumentStatus);
            DateTime fecha = UoW.DC.GetDateTime();
            // A null StatusMessage renders as empty in the interpolation. For example, prefix NE
            // and consecutive 15 give "NE-15, " followed by the message.
            itestadofe Tabla = new itestadofe
            {
                documentID = payRollDocument.DocumentID,
                docnomicontratoID = payRollDocument.PayrollWorker.DocNomiContratoID,
                fechahora = fecha,
                estadofe = (short)response.EDocumentStatus,
                observac = $"{payRollDocument.PayRollSequenceNumber.Prefix}-{payRollDocument.PayRollSequenceNumber.Consecutive}, {response.StatusMessage}"
            };
            UoW.ItEstadoFE.Add(Tabla);
            await UoW.SaveAsync();
            if (response.ErrorMessages != null)
                foreach (var errorMessage in response.ErrorMessages)
                {
                    Tabla = new itestadofe
                    {
                        documentID = payRollDocument.DocumentID,
                        docnomicontratoID = payRollDocument.PayrollWorker.DocNomiContratoID,
                        fechahora = fecha,
                        estadofe = (short)response.EDocumentStatus,
                        observac = $"{payRollDocument.PayRollSequenceNumber.Prefix}-{payRollDocument.PayRollSequenceNumber.Consecutive}, {errorMessage}"
                    };
                    UoW.ItEstadoFE.Add(Tabla);
                }
            await UoW.BulkSaveChangesAsync(false);

        }

        public async Task<List<DianNumberingRangeResponse>> GetNumberingRange()
        {
            return await Model.GetNumberingRange(ElectroniConnection);
        }
        public async Task<BaseDocument> GetInvoiceTransform(int documentoId)
        {
            var t = new InvoiceTransform(UoW);
            var Response = await t.GetDocument(documentoId);
            return Response;
        }

        public string GetSetTestData()
        {
            string content = null;

            // The path is the roaming application data folder joined with a backslash-separated
            // relative path. StreamReader throws if the folder or file is missing.
            using (var reader = new System.IO.StreamReader(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\TestSetInvoices\TestSetInvoices.json"))
            {
                content = reader.ReadToEnd();
            }

            return content;
        }

        /// <summary>
        /// Each invoice is changed in place before sending: its issue date becomes local now and
        /// its customer email is overwritten. Invoices are sent one after another with documentID 0
        /// and the EnviarSetTestData action.
        /// </summary>
        public async Task ModifyAndSendInvoices(List<Invoice> invoices)
        {
            string actionCommand = "EnviarSetTestData";
            foreach (Invoice invoice in invoices)
            {
                invoice.IssueDate = DateTime.Now;
                invoice.CustomerInformation.Email = "pruebas@correo.example";
                await this.SendDocumentTmp(invoice, 0, actionCommand);

            }
        }

        public async Task<List<SingleEDocumentResponse>> CheckAndUpdateStatus(List<DocumentElectronicBillingResult> documentElectronicBillingResults, bool isPayroll, string subTipodoc = null)
        {
            List<SingleEDocumentResponse> singleEDocumentResponses = await Model.CheckAndUpdateStatus(documentElectronicBillingResults, ElectroniConnection);
            foreach (var response in singleEDocumentResponses)
            {
                // Responses are matched back to inputs by Cufe. SingleOrDefault throws if two
                // inputs share a Cufe. Responses with no matching input are still returned but
                // nothing is written for them.
                var documentElectronicBillingResult = documentElectronicBillingResults.SingleOrDefault(t => t.Cufe == response.Cufe);
                if (documentElectronicBillingResult != null && !isPayroll)
                {
                    await UpdateStatusFE(response, documentElectronicBillingResult.Id);
                }
                else if (documentElectronicBillingResult != null && isPayroll)
                {
                    var TranformController = new PayRollTransform(UoW);
                    // A null DocNomiContratoId becomes 0 here. Unlike SendPayrollDocument, an
                    // empty mapping result makes First throw without a friendlier message.
                    var t = await TranformController.MapToPayRollDocument(documentElectronicBillingResult.DocNomiContratoId.GetValueOrDefault(), subTipodoc);
                    var payRollDocument = t.First();
                    await UpdateStatusPayroll(response, documentElectronicBillingResult.DocNomiContratoId.GetValueOrDefault(), payRollDocument);
                }
            }
            return singleEDocumentResponses;
        }

        public async Task<Tuple<bool, EDocumentStatus, string>> UpdateDocumentStatus(int documentId, string prefix, long number)
        {
            SingleEDocumentResponse response = await Model.UpdateDocumentStatus(prefix, number, ElectroniConnection);
            // A null or empty Cufe is treated as not found: nothing is written, and the caller
            // gets false, NotSent and the service's message.
            if (!string.IsNullOrEmpty(response.Cufe))
            {
                await UpdateStatusFE(response, documentId);
                return new Tuple<bool, EDocumentStatus, string>(true, response.EDocumentStatus, response.StatusMessage);
            }
            return new Tuple<bool, EDocumentStatus, string>(false, EDocumentStatus.NotSent, response.StatusMessage);
        }
    }
}
