/*
 * Builds an electronic-invoicing client from the company's configured connection when the service
 * is constructed, then issues a stored document through it by type and number. Every constructor
 * calls Init, which reads the company's connection key and creates the client only when the
 * connection's provider type is EDocuments. IssueElectronically looks up the document id, sends it
 * through that client and maps the returned status to a success flag plus a status description, or
 * to false plus an exception message.
 */
using Fennetix.EDocuments.Constants;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.EB.EDocuments;
using Pritetra.WelneDor.Extensions;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.Services.Base.WebApi
{
    public class InvoiceService : UserBasedService
    {
        private global::ERP.Constants.ElectronicModule ElectronicModule { get; set; }

        private ElectronicInvoicingConnection ElectroniConnection { get; set; }
        private InvoiceWsClient EDocumentInvoiceWsClient { get; set; }

        public InvoiceService(ERPContext OC, int userLicenseID)
            : base(OC, userLicenseID)
        {
            Init();
        }

        public InvoiceService(int userLicenseID) : base(userLicenseID)
        {
            Init();
        }

        public InvoiceService(HttpRequestMessage request) : base(request)
        {
            Init();
        }

        public void Init()
        {
            // An empty or null connection key skips all setup, so no client is created.
            string connexfactu = UOW.EmpresaRepo.GetEmpresa().conexfactuelectro;

            if (!String.IsNullOrEmpty(connexfactu))
            {
                ElectroniConnection = ElectronicInvoicingConnection.GetElectronicInvoicingConnectionForInvoice(UOW, connexfactu, ElectronicModule);

                if (ElectroniConnection.TypePT == TipoProveedorPT.EDocuments)
                {
                    // A TenantId of zero makes the constructor itself throw, before any model or
                    // client is built.
                    if (ElectroniConnection.TenantId == 0)
                    {
                        throw new InvalidOperationException("No se ha especificado un tenantId válido para la conexión con el servicio. Vaya a la configuración del conector y elija un TenantId válido.");
                    }
                    // Ambiente is cast to short and then to ApplicationEnvironment, so its numeric
                    // value must match a member of that enum.
                    EDocumentsModel model = new EDocumentsModel(ElectroniConnection.UrlWebService,
                        (ApplicationEnvironment)(short)ElectroniConnection.Ambiente, ElectroniConnection.TenantId);
                    EDocumentInvoiceWsClient = new InvoiceWsClient(UOW, model, ElectroniConnection);
                }
            }
        }

        public async Task<(bool, string)> IssueElectronically(string tipodoc, string numdoc)
        {
            bool result = false;

            try
            {
                // First throws when no document has this type and number; the catch below turns
                // that into (false, message).
                var documentoID = OC.documento.Where(a => a.tipo == tipodoc & a.numero == numdoc).First().id;
           

                ///Method to send the document
                var dr = await EDocumentInvoiceWsClient.SendDocumentTmp(documentoID);

                var MensajeDianTdian = dr.EDocumentStatus.GetDescription();

                // Only AceptadoPD and VENCIDOPD count as success; any other status returns false
                // together with that status's description.
                if ((EstadoDocumentoFE)dr.EDocumentStatus == EstadoDocumentoFE.AceptadoPD ||
                    (EstadoDocumentoFE)dr.EDocumentStatus == EstadoDocumentoFE.VENCIDOPD)
                    result = true;

                return (result, MensajeDianTdian);

            }
            catch (Exception ex)
            {

                // Any exception from the lookup or the send ends here, and result is still false.
                return (result, ex.Message);
            }

        }

    }
}
