/*
 * Turns a stored accounting document into the electronic-billing object for its class, and maps
 * class codes to electronic document types. The constructor reads the company parameter rows once
 * into a dictionary shared by the fiscal and special settings. It also builds the sales and POS
 * settings from the unit of work, and the instance reuses all four settings objects for every
 * document it builds. GetDocument loads the document data and runs PreviousValidations, which
 * throws one exception listing every missing third-party field. It then picks the builder by
 * class, assigns its fiscal settings and fills it from the loaded data.
 */
using Fennetix.Common.Serialization;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Constants.DianUbl;
using Fennetix.EDocuments.Entities.Client;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Tools.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace ERP.EB.EDocuments
{
    using ERP.EB.EDocuments.ErpDocuments;
    /// <summary>
    /// Each instance is tied to the unit of work passed in; its repository and DbContext are used
    /// both to load documents and to construct the builders.
    /// </summary>
    public class InvoiceTransform
    {
        protected ERP.DAL.DocumentRepositoryEF docRep;
        protected UnitOfWorkEF UoW;

        /// <summary>
        /// Fiscal and special settings are built from the same parameter dictionary, while the
        /// sales and POS settings take only the unit of work.
        /// </summary>
        protected FiscalSettings ParametrosFiscales { get; set; }
        protected SpecialCompanySettings SpecialSettings { get; set; }
        protected SalesCompanySettings SalesCompanySettings { get; set; }
        protected POSCompanySettings POSCompanySettings { get; set; }

        /// <summary>
        /// Identification numbers listed here skip the check-digit requirement in
        /// PreviousValidations even when their identification type is NIT.
        /// </summary>
        protected string[] ClientesVarios = new string[] { "222222222", "222222222222" };
        protected string NitFacturacionPOS = "222222222222";

        public InvoiceTransform(UnitOfWorkEF uow)
        {
            UoW = uow;
            docRep = uow.DocumentoRepo;

            ///Inicialización de las propiedades que hacen referencia a los nuevos modulos de los parámetros
            var IdsParamConfigToExclude = new[] { "DatosPedidosRedencionAIntegrar" };
            // Every parameter row except the excluded id is read in a single query and
            // materialized with ToList before the dictionary is built.
            var AllParametersConfig = uow.paramconfigRepo.GetQuery(t => !IdsParamConfigToExclude.Contains(t.id)).ToList();

            var dataParameters = new Dictionary<string, string>();
            foreach (var parametro in AllParametersConfig)
            {
                // Dictionary.Add throws ArgumentException when two rows share an id, so a
                // duplicated parameter id makes the constructor fail instead of keeping one value.
                dataParameters.Add(parametro.id, parametro.valor);
            }

            // Both settings objects share dataParameters instead of querying again, and are
            // created with initInmediately set to false.
            ParametrosFiscales = new FiscalSettings(uow, dataParameters, initInmediately: false);
            SpecialSettings = new SpecialCompanySettings(uow, dataParameters, initInmediately: false);
            SalesCompanySettings = new SalesCompanySettings(UoW);
            POSCompanySettings = new POSCompanySettings(UoW);
        }

        /// <summary>
        /// Appended after the class code in the ArgumentException messages of GetDocument and
        /// ClaseDocumentoToTipodocumento.
        /// </summary>
        protected const string MSG_NO_TIENE_EQUIVALENTE = "no tiene un equivalente en la integración con 'FACTURACIÓN ELECTRÓNICA DE OBVIFEN'.";

        /// <summary>
        /// Dado un 'id' de un 'doc' dentro de la empresa del 'modeloEF' intenta 
        /// optener el doc desde la BD para convertir sus datos en un Invoice,
        /// Solo si el doc tiene datos coherentes para Crear un Invoice.
        /// </summary>
        /// <exception cref="ApplicationException">Arrojada cuando el documento no cumple las validaciones previas.</exception>
        public async Task<BaseDocument> GetDocument(int documentID)
        {
            // The document is loaded before any validation, and its Clase drives the switch below.
            var documentDto = await UoW.DocumentoRepo.GetDocumentForElectronicBilling(documentID);

            // Runs first, so a document whose third party is incomplete throws
            // ApplicationException before any builder is created.
            PreviousValidations(documentDto);

            BaseDocument bd;
            // Sales invoices, sales returns, debit notes and both purchase classes get fiscal info
            // through AsignFiscalInfoForSalesInvoice, with the fiscal and special settings plus
            // the module name. POS invoices and POS returns use AsignFiscalInfoForPOS with the POS
            // and fiscal settings instead. In every branch the fiscal info is assigned before
            // LlenarInvoice fills the object from the loaded data.
            switch (documentDto.Clase)
            {
                case TiposClasesDocInvoice.FACTURA_VENTA:
                    {
                        Invoice facInvoiceVenta = new Invoice(UoW.DbContext);
                        facInvoiceVenta.AsignFiscalInfoForSalesInvoice(this.ParametrosFiscales, this.SpecialSettings, IdentificadorSoftware.ModuleName);
                        facInvoiceVenta.LlenarInvoice(documentDto);
                        bd = facInvoiceVenta;
                        break;
                    }
                case TiposClasesDocInvoice.DEVOLUCION_VENTA:
                    {
                        CreditNote creditNoteInvoice = new CreditNote(UoW.DbContext);
                        creditNoteInvoice.AsignFiscalInfoForSalesInvoice(this.ParametrosFiscales, this.SpecialSettings, IdentificadorSoftware.ModuleName);
                        creditNoteInvoice.LlenarInvoice(documentDto);
                        bd = creditNoteInvoice;
                        break;
                    }
                case TiposClasesDocInvoice.NOTA_DEBITO_VENTA:
                    {
                        DebitNote debitNoteInvoice = new DebitNote(UoW.DbContext);
                        debitNoteInvoice.AsignFiscalInfoForSalesInvoice(this.ParametrosFiscales, this.SpecialSettings, IdentificadorSoftware.ModuleName);
                        debitNoteInvoice.LlenarInvoice(documentDto);
                        bd = debitNoteInvoice;
                        break;
                    }
                case TiposClasesDocInvoice.FACTURA_POS:
                    {
                        Invoice facInvoicePos = new Invoice(UoW.DbContext);
                        // Uses the same Invoice type as the FACTURA_VENTA branch; only the
                        // fiscal-info call differs.
                        facInvoicePos.AsignFiscalInfoForPOS(this.POSCompanySettings, this.ParametrosFiscales);
                        facInvoicePos.LlenarInvoice(documentDto);
                        bd = facInvoicePos;
                        break;
                    }
                case TiposClasesDocInvoice.DEVOLUCION_POS:
                    {
                        CreditNote creditNoteInvoicePos = new CreditNote(UoW.DbContext);
                        creditNoteInvoicePos.AsignFiscalInfoForPOS(this.POSCompanySettings, this.ParametrosFiscales);
                        creditNoteInvoicePos.LlenarInvoice(documentDto);
                        bd = creditNoteInvoicePos;
                        break;
                    }
                case TiposClasesDocInvoice.COMPRAS:
                    {
                        // Purchases become a PurchaseInvoice but take the same sales fiscal-info
                        // path as the sales branches.
                        PurchaseInvoice purchasesInvoice = new PurchaseInvoice(UoW.DbContext);
                        purchasesInvoice.AsignFiscalInfoForSalesInvoice(this.ParametrosFiscales, this.SpecialSettings, IdentificadorSoftware.ModuleName);
                        purchasesInvoice.LlenarInvoice(documentDto);
                        bd = purchasesInvoice;
                        break;
                    }
                case TiposClasesDocInvoice.DEVOLUCION_COMPRAS:
                    {
                        PurchasesCreditNote purchasesCreditNoteInvoice = new PurchasesCreditNote(UoW.DbContext);
                        purchasesCreditNoteInvoice.AsignFiscalInfoForSalesInvoice(this.ParametrosFiscales, this.SpecialSettings, IdentificadorSoftware.ModuleName);
                        purchasesCreditNoteInvoice.LlenarInvoice(documentDto);
                        bd = purchasesCreditNoteInvoice;
                        break;
                    }
                default:
                    // Any class without a case above ends here, so a new document class needs its
                    // own case or it fails with this message naming the class.
                    throw new ArgumentException(
                        $"La clase de documento '{documentDto.Clase}' " +
                        $"{MSG_NO_TIENE_EQUIVALENTE} ",
                        nameof(documentDto.Clase));
            }

            // The caller gets the base type. The concrete type is Invoice, CreditNote, DebitNote,
            // PurchaseInvoice or PurchasesCreditNote, depending on the class.
            return bd;
        }

        /// <summary>
        /// Intenta recordar dada la clase de un documento y si es electrónico
        /// a qué <see cref="DocumentType"/> corresponde
        /// </summary>
        /// <param name="clase">Clase de documento que se desea convertir</param>
        /// <param name="contingencia">Documento en contingencia o no </param>
        /// <param name="emitirPosComoElectronico">Los POS emitirlos como electrónicos(Si es true) o como POS Normales(false)</param>
        public DocumentType ClaseDocumentoToTipodocumento(string clase, bool contingencia, bool emitirPosComoElectronico)
        {
            // Class codes are compared against ClasesComprobante codes, and the contingency flag
            // matters only in this branch. A sales invoice or monthly services invoice maps to
            // FacturaDeContingencia when contingencia is true, and to FacturaDeVenta otherwise.
            if (clase == ClasesComprobante.FacturaDeVenta.Codigo || clase == ClasesComprobante.FacturaServiciosMensuales.Codigo)
            {
                if (!contingencia)
                {
                    return DocumentType.FacturaDeVenta;
                }
                return DocumentType.FacturaDeContingencia;
            }
            else if (clase == "???")
            {
                return DocumentType.FacturaDeExportacion;
            }
            else if (clase == "???")
            {
                return DocumentType.FacturaDeVenta;
            }
            else if (clase == ClasesComprobante.DevolucionesEnVenta.Codigo)
            {
                // Sales returns and sales debit notes ignore both flags.
                return DocumentType.NotaCredito;
            }
            else if (clase == ClasesComprobante.NotaDebitoVenta.Codigo)
            {
                return DocumentType.NotaDebito;
            }
            else if (clase == ClasesComprobante.Compras.Codigo)
            {
                // Purchases map to the support document type, and purchase returns map to its
                // adjustment note; neither depends on the flags.
                return DocumentType.DocumentoSoporte;
            }
            else if (clase == ClasesComprobante.DevolucionEnCompra.Codigo)
            {
                return DocumentType.NotaDeAjusteDocumentoSoporte;
            }
            else if (clase == ClasesComprobante.FacturaPOS.Codigo)
            {
                // emitirPosComoElectronico switches POS classes between the ordinary electronic
                // types and the POS equivalent types. For example, a POS invoice maps to
                // FacturaDeVenta when the flag is true and to EquivalentDocumentPOS when it is
                // false. A POS return likewise maps to NotaCredito or to
                // AdjustmentCreditNoteEquivalentDocumentPOS.
                if (emitirPosComoElectronico)
                    return DocumentType.FacturaDeVenta;
                else
                    return DocumentType.EquivalentDocumentPOS;

            }
            else if (clase == ClasesComprobante.DevolucionEnVentaPOS.Codigo)
            {
                if (emitirPosComoElectronico)
                    return DocumentType.NotaCredito;
                else
                    return DocumentType.AdjustmentCreditNoteEquivalentDocumentPOS;
            }
            else
            {
                // Unmatched codes throw instead of returning a default type, with nameof(clase) as
                // the parameter name.
                throw new ArgumentException(
                        $"La clase de documento '{clase}' " +
                        $"{MSG_NO_TIENE_EQUIVALENTE} ",
                        nameof(clase));
            }
        }

        /// <summary>
        /// Dado un tercero válido, le aplica ciertas validaciones y
        /// arroja una excepción si el numero de validaciones falla
        /// </summary>
        public void PreviousValidations(DocumentElectronicBillingResult docDTO)
        {
            // Each check appends its own line instead of returning early, so one exception reports
            // every problem at once. For example, a third party with no city and no email yields a
            // message of two lines.
            StringBuilder errorMessage = new StringBuilder();
            // IsNullOrEmpty treats null and empty alike, but a value made only of spaces passes
            // these checks.
            if (string.IsNullOrEmpty(docDTO.TerceroCodCiudad))
                errorMessage.AppendLine($"El tercero: {docDTO.NomTercero} no tiene una ciudad asignada");
            if (string.IsNullOrEmpty(docDTO.TerceroRegimen))
                errorMessage.AppendLine($"El tercero: {docDTO.NomTercero} no tiene un regimen fiscal asociado");
            if (string.IsNullOrEmpty(docDTO.TerceroDireccion))
                errorMessage.AppendLine($"El tercero: {docDTO.NomTercero} no tiene una dirección válida");
            if (string.IsNullOrEmpty(docDTO.TerceroTelefono))
                errorMessage.AppendLine($"El tercero: {docDTO.NomTercero} no tiene un teléfono válido");
            if (string.IsNullOrEmpty(docDTO.TerceroEmail))
                errorMessage.AppendLine($"El tercero: {docDTO.NomTercero} no tiene un email válido");
            // A juridical person must be identified by NIT; any other identification type for one
            // is reported.
            if (docDTO.TerceroPerjuridic && docDTO.TerceroClaseID != TiposIdTercero.Nit.Codigo)
                errorMessage.AppendLine($"El tercero: {docDTO.NomTercero} está asignado como Persona Jurídica y su tipo de identificación es diferente de Nit");
            // A NIT needs a check digit unless the first identification number is in
            // ClientesVarios; other identification types are not checked for a check digit here.
            if (docDTO.TerceroClaseID == TiposIdTercero.Nit.Codigo && string.IsNullOrEmpty(docDTO.TerceroID1DigVer) && !ClientesVarios.Contains(docDTO.TerceroID1))
                errorMessage.AppendLine($"El tercero: {docDTO.NomTercero} no cuenta con un DV válido");

            var errString = errorMessage.ToString();

            // The message is empty only when no check failed, and in that case the method returns
            // without effect.
            if (!string.IsNullOrEmpty(errString))
                throw new ApplicationException(errString);
        }
    }
}
