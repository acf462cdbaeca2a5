/*
 * Holds the state and helpers shared by the invoice and note classes. These are the repository,
 * unit of work, service model and connection settings, which the subclass constructors assign,
 * plus a message suffix for codes that have no mapping. GetDocumentType turns a local document
 * class code into a numeric type. UpdateStateDocument logs in when no token is held, then derives
 * that type and the stored service id before asking for the document's status.
 */
using ERP.Constants;
using ERP.DAL;
using Fennetix.EDocuments.Entities.Client;
using System;
using System.Threading.Tasks;

namespace ERP.EB.ObvifenIntegration
{
    [Obsolete("No usar")]
    public class ObvifenBaseDocument
    {
        /// <summary>
        /// These fields are assigned only by subclass constructors, and every method here reads
        /// them.
        /// </summary>
        protected DocumentRepositoryEF docRep;
        protected DAL.Repositories.UnitOfWorkEF UoW;
        protected ObviFenModel Model;
        protected Core.ElectronicInvoicingConnection ElectroniConnection;

        protected const string MSG_NO_TIENE_EQUIVALENTE = "no tiene un equivalente en la integración con 'FACTURACIÓN ELECTRÓNICA DE OBVIFEN'.";

        /// <summary>
        /// Uses ordinal string equality against each class's Codigo, so the sales invoice code
        /// gives 1; null or any unmatched code throws ArgumentException.
        /// </summary>
        public int GetDocumentType(string claseDoc)
        {
            if (claseDoc == ClasesComprobante.FacturaDeVenta.Codigo)
            {
                return TipoDocumento.FACTURA_DE_VENTA; //Factura de Venta Nacional 
            }
            else if (claseDoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                return TipoDocumento.NOTA_CREDITO; //Nota Crédito
            }
            else if (claseDoc == ClasesComprobante.NotaDebitoVenta.Codigo)
            {
                return TipoDocumento.NOTA_DEBITO; //Nota Débito
            }
            else
            {
                throw new ArgumentException($"La clase de documento '{claseDoc}' {MSG_NO_TIENE_EQUIVALENTE} ", nameof(claseDoc));
            }
        }

        public async Task UpdateStateDocument(Entities.Results.Document.DocumentElectronicBillingResult docEBResult)
        {
            string IDNumber = ElectroniConnection.NumberIdThird;

            if (String.IsNullOrEmpty(Model.AuthorizationToken))
            {
                await Model.LoginAndSetAutorization(ElectroniConnection.UserName, ElectroniConnection.Password);
            }

            // This runs after the login, so an unmapped class code throws only once a token has
            // been obtained.
            int documentType = GetDocumentType(docEBResult.ClaseDoc);

            // new Guid parses the stored id text, throwing on null or on text that is not a valid
            // Guid.
            InvoiceDocumentStatusResponse invoicedocResponse = await Model.GetDocumentStatus(new InvoiceDocumentStatus { DocumentId = new Guid(docEBResult.EbDocumentid), DocumentType = documentType });

            if (invoicedocResponse != null)
            {
                throw new NotImplementedException("Se debe revisar el siguiente bloque if comentareado siguiente línea porque las enumeraciones que se comparan son diferentes.");
            }
        }
    }
}
