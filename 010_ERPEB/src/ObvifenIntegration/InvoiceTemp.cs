/*
 * Builds an Invoice request from one document's data, read through the document repository, and
 * sends it to the service through ObviFenModel. Afterwards it stores the returned service document
 * id and an in-process state locally. SendDocument(int) first builds the invoice with GetDocument
 * and then hands it to SendDocument(Invoice, int). That method logs in only when the model holds
 * no token, posts the invoice, and on a non-null response updates the documento row and adds an
 * itestadofe log row. The unit of work, repository, model and connection settings are all set in
 * the constructor on fields inherited from ObvifenBaseDocument.
 */
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.EB.EBCommon;
using ERP.Entities;
using Fennetix.EDocuments.Entities.Client;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.EB.ObvifenIntegration
{
    /// <summary>
    /// Clase temporal para primer proyecto facturación electrónica protecdada.
    /// </summary>
    [Obsolete]
    public class InvoiceTemp : ObvifenBaseDocument
    {
        /// <summary>
        /// The base class declares these four fields but never sets them, so every method below
        /// depends on this constructor having filled them.
        /// </summary>
        public InvoiceTemp(UnitOfWorkEF uow, ObviFenModel model, ElectronicInvoicingConnection electroniConnection)
        {
            UoW = uow;
            docRep = uow.DocumentoRepo;
            Model = model;
            ElectroniConnection = electroniConnection;
        }

        /// <summary>
        /// Se realiza el mapeo de la información del documentoID para generar el objeto para Protecdada.
        /// </summary>
        /// <param name="documentID">Id del documento</param>
        /// <returns></returns>
        public async Task<Invoice> GetDocument(int documentID)
        {
            // Every field of the request below is copied or derived from this single result, r.
            DocumentElectronicBillingResult r = await docRep.GetEletronicDocumentByIdResult(documentID);
            Invoice Inv = new Invoice();
            Inv.CustomerInformation = new CustomerInformation();
            Inv.CustomerInformation.IdentificationType = r.TerceroClaseID.ClaseidToTipoidentificacion();
            Inv.CustomerInformation.Identification = Convert.ToInt32(r.TerceroID1).ToString();
            // Dv is only filled for the NIT identification type; for other types it keeps its
            // default.
            if (Inv.CustomerInformation.IdentificationType == Fennetix.EDocuments.Constants.IdentificationType.NIT)
                Inv.CustomerInformation.Dv = Convert.ToInt32(r.TerceroID1DigVer);
            if (r.TerceroPerjuridic.EsperjuridicToTipoPersona() == "2")
            {
                // String concatenation turns null parts into empty text, and Trim only strips the
                // ends, so surnames "A" and null with first name "B" give "A  B", with two inner
                // spaces.
                Inv.CustomerInformation.RegistrationName = Convert.ToString(r.TerceroApellido1 + " " + r.TerceroApellido2 + " " + r.TerceroNombre1).Trim(' ');
            }
            else
            {
                Inv.CustomerInformation.RegistrationName = Convert.ToString(r.TerceroNomComercial).Trim(' ');
            }
            Inv.CustomerInformation.CountryCode = "107";
            Inv.CustomerInformation.CountryName = "Colombia";
            Inv.CustomerInformation.SubdivisionCode = r.TerceroCodDpto;
            Inv.CustomerInformation.SubdivisionName = r.TerceroNomDpto;
            Inv.CustomerInformation.CityCode = r.TerceroCodCiudad;
            Inv.CustomerInformation.CityName = r.TerceroNomCiudad;
            Inv.CustomerInformation.AddressLine = Convert.ToString(r.TerceroDireccion)?.Trim(' ');
            // The mobile number is used only when TerceroTelefono is null, and the chosen value is
            // parsed as Int64, so a value with non-digit characters throws; when both are null,
            // Convert.ToInt64 yields 0 and the telephone becomes "0".
            Inv.CustomerInformation.Telephone = Convert.ToInt64(r.TerceroTelefono == null ? r.TerceroMovil : r.TerceroTelefono).ToString();
            Inv.CustomerInformation.Email = Convert.ToString(r.TerceroEmail)?.Trim(' ');
            Inv.CustomerInformation.TaxLevelCodeListName = "";
            // Reuses the same person-type code as the name choice above, parsed to an int and cast
            // to the enum, so "2" becomes member value 2.
            Inv.CustomerInformation.AdditionalAccountID = (Fennetix.EDocuments.Constants.DianUbl.LegalOrganizationType)Convert.ToInt32(r.TerceroPerjuridic.EsperjuridicToTipoPersona());
            Inv.CustomerInformation.CustomerCode = Convert.ToInt32(r.TerceroID1);

            var paymentSummary = new PaymentMean();
            // The PaymentMean is added to the list before it is filled; the branches below set its
            // fields through this same reference.
            Inv.PaymentMeans.Add(paymentSummary);

            // Picks the type-1 payment row with the longest Plazo, for example 60 out of rows with
            // 30 and 60; only whether such a row exists matters below.
            ItFpagoForElectronicBillingResult creditPayment = r.ItFpagoForElectronicBillingResults.Where(itFP => itFP.tipopago == 1)
                    .OrderByDescending(itFP => itFP.Plazo).FirstOrDefault();

            if (creditPayment == null)
            {
                // With no such row the payment type is parsed from "1", otherwise from "2"; both
                // branches set the same means code and note.
                paymentSummary.PaymentType = (Fennetix.EDocuments.Constants.PaymentType)Convert.ToInt32("1");
                paymentSummary.PaymentMeansCode = TipoFormaPago.Efectivo.MetodosPago().ToString();
                paymentSummary.PaymentNote = r.Observac;
            }
            else
            {
                paymentSummary.PaymentType = (Fennetix.EDocuments.Constants.PaymentType)Convert.ToInt32("2");
                paymentSummary.PaymentMeansCode = TipoFormaPago.Efectivo.MetodosPago().ToString();
                paymentSummary.PaymentNote = r.Observac;
            }

            Inv.InvoiceGeneralInformation = new Invoicegeneralinformation();
            Inv.InvoiceGeneralInformation.InvoiceAuthorizationNumber = r.TipodocResol;
            // TrimStart removes only leading zeros, so "000450" becomes "450".
            Inv.InvoiceGeneralInformation.PreinvoiceNumber = r.Numero.TrimStart('0');

            List<ItemInformation> Itlist = new List<ItemInformation>();
            ItemInformation Itm = new ItemInformation();
            foreach (ItartForElectronicBillingResult Itt in r.ItartForElectronicBillingResult)
            {
                throw new NotImplementedException("Se debe descomentarear y analizar. el siguiente bloque de código. hay algunos campos incompatibles como ArticuloID (string) e ItemReference (double)");
            }
            Inv.DocumentItems = Itlist;

            // Each of the three withheld amounts below adds an entry only when it is greater than
            // zero, in the order ReteRenta, ICA and IVA.
            List<TaxesInformation> LsT = new List<TaxesInformation>();
            if (r.ImptoForElectronicBillingResult.VrRetef > 0)
            {
                TaxesInformation Te = new TaxesInformation();
                Te.Id = Fennetix.EDocuments.Constants.DianUbl.TaxTributeCode.ReteRenta; // "06"

                Te.Percent = (decimal)r.ImptoForElectronicBillingResult.TaretePorcent;

                // True matches TaxEvidenceIndicator.RETENCION declared below, since all three
                // entries are withholdings.
                Te.TaxEvidenceIndicator = true;
                // ReteRenta and ICA both use the document subtotal as their taxable base.
                Te.TaxableAmount = (decimal)r.VrSubtotal;
                Te.TaxAmount = (decimal)r.ImptoForElectronicBillingResult.VrRetef;

                LsT.Add(Te);
            }

            if (r.ImptoForElectronicBillingResult.VrReteIc > 0)
            {
                TaxesInformation Te = new TaxesInformation();
                Te.Id = Fennetix.EDocuments.Constants.DianUbl.TaxTributeCode.ICA; // "03"
                Te.Percent = (decimal)r.ImptoForElectronicBillingResult.TaricaPorcent;
                Te.TaxEvidenceIndicator = true;
                Te.TaxableAmount = (decimal)r.VrSubtotal;
                Te.TaxAmount = (decimal)r.ImptoForElectronicBillingResult.VrReteIc;

                LsT.Add(Te);
            }

            if (r.ImptoForElectronicBillingResult.VrReteI > 0)
            {
                TaxesInformation Te = new TaxesInformation();
                Te.Id = Fennetix.EDocuments.Constants.DianUbl.TaxTributeCode.IVA; // "01"

                Te.Percent = (decimal)r.ImptoForElectronicBillingResult.TareteIVAporcen;

                Te.TaxEvidenceIndicator = true;
                // Unlike the two entries above, the IVA withholding uses the IVA value as its
                // base, so VrIva 190 and VrReteI 28.5 give an entry with base 190 and amount 28.5.
                Te.TaxableAmount = (decimal)r.ImptoForElectronicBillingResult.VrIva;
                Te.TaxAmount = (decimal)r.ImptoForElectronicBillingResult.VrReteI;

                LsT.Add(Te);
            }

            Itm.TaxesInformation = LsT;

            // Totals are copied in pairs: with subtotal 1000 and total 1190, the line and
            // tax-exclusive amounts are both 1000, and the tax-inclusive and payable amounts are
            // both 1190.
            Inv.InvoiceTotal = new Invoicetotal();

            //lo que va antes de impuestos
            Inv.InvoiceTotal.LineExtensionAmount = (decimal)r.VrSubtotal;

            //la base antes de impuestos
            Inv.InvoiceTotal.TaxExclusiveAmount = (decimal)r.VrSubtotal;

            //total de la factura
            Inv.InvoiceTotal.TaxInclusiveAmount = (decimal)r.VrTotal;

            //valor del descuento
            Inv.InvoiceTotal.AllowanceTotalAmount = (decimal)r.VrDescuento;

            // total a cobrar
            Inv.InvoiceTotal.PayableAmount = (decimal)r.VrTotal;
            return Inv;
        }

        public async Task SendDocument(int documentID)
        {
            Invoice invoice = await GetDocument(documentID);
            await SendDocument(invoice, documentID);
        }

        public async Task SendDocument(Invoice invoic, int documentID)
        {
            int SchemaID = 31; // Para ambiente de pruebas es 12 y producción 31 y 13

            // The issuer identification sent with each request comes from the connection settings,
            // not from the document.
            string IDNumber = ElectroniConnection.NumberIdThird;



            // Login happens only when no token is held, so a token given to the model's
            // constructor or from an earlier login skips it; login failures surface as
            // ApplicationException.
            if (String.IsNullOrEmpty(Model.AuthorizationToken))
            {
                await Model.LoginAndSetAutorization(ElectroniConnection.UserName, ElectroniConnection.Password);
            }

            // TemplateID is not passed, so InvoiceInsertion uses its null default.
            InvoiceInsertionResponse invoiceResponse = await Model.InvoiceInsertion(invoic, SchemaID, IDNumber);
            // On a null response nothing is written locally and the document keeps its previous
            // state.
            if (invoiceResponse != null)
            {
                // Placeholders map by position, {0} to the id, {1} to the returned Guid and {2} to
                // the state; this UPDATE runs at once, apart from the log row that is saved later
                // by BulkSaveChangesAsync.
                await this.UoW.DC.Database.ExecuteSqlRawAsync(
                    "UPDATE dbo.documento SET ebdocumentid={1}, estadofe={2} WHERE id={0}",
                    documentID, invoiceResponse.DocumentId, EstadoDocumentoFE.EnProceso);

                // The log timestamp comes from UoW.DC.GetDateTime rather than from the local
                // clock.
                itestadofe log_DocEB = new itestadofe()
                {
                    documentID = documentID,
                    fechahora = UoW.DC.GetDateTime(),
                    estadofe = (short)EstadoDocumentoFE.EnProceso
                };

                UoW.ItEstadoFE.Add(log_DocEB);

                await UoW.BulkSaveChangesAsync(false);
            }
        }
    }

    /// <summary>
    /// False marks a tax and true marks a withholding; GetDocument only sets true.
    /// </summary>
    public sealed class TaxEvidenceIndicator
    {
        public const bool IMPUESTO = false;
        public const bool RETENCION = true;
    }

    //tipo de documento. asume el mismo id que los integrados a caegorias de documentos por parte del DANE
    public sealed class TipoDocumento
    {
        /// <summary>
        /// 1	Factura de Venta Nacional 
        /// </summary>
        public const int FACTURA_DE_VENTA = 1;
        /// <summary>
        /// 2	Nota Crédito
        /// </summary>
        public const int NOTA_CREDITO = 2;
        /// <summary>
        /// 3	Nota Débito
        /// </summary>
        public const int NOTA_DEBITO = 3;
    }
}
