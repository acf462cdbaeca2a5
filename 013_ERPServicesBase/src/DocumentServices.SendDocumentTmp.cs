using ERP.Constants;
using ERP.Core;
using ERP.Core.Authorization;
using ERP.Core.Exceptions;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.EB.EDocuments;
using ERP.Entities;

namespace ERP.Services.Base
{
    /// <summary>
    /// Clase para el manejo del servicio del documento
    /// </summary>
    public partial class DocumentServices : UserBasedService
    {
        /// <summary>
        /// Envia un documento de tipo factura o nota de venta de forma electronica
        /// </summary>
        /// <param name="documentoID">Identificador unico del documento</param>
        /// <param name="tipo">Tipo del documento a emitir</param>
        /// <param name="numero">Numero del documento a emitir</param>
        /// <returns>Objeto documento enviado a emitir</returns>
        /// <exception cref="DocumentNotElectronicallyIssuedException">Excepcion lanzada cuando el documento no fue emitido de forma electronica</exception>
        public async Task<documento> SendDocumentTmp(int documentoID, string tipo, string numero)
        {
            // Every failure inside this block, including the provider-error exception thrown below
            // and a missing connection, is rewrapped as DocumentNotElectronicallyIssuedException
            // with only the inner message kept.
            try
            {
                // This unit of work is disposed before the document is read back; a second one is
                // opened for the final read.
                using (UnitOfWorkEF uow = UoWCreator())
                {
                    // 1. Verifica el estado de proceso del documento
                    if (!uow.DocumentoRepo.GetQuery().Any(t => t.id == documentoID && t.estadoproceso == 1))
                    {
                        // 1.1 Obtenemos la empresa actual del esquema
                        ElectronicInvoicingConnection electronicInvoicingConnection = null;
                        // The connection value comes from the company of the current schema; null
                        // or empty stops the send.
                        var connexion = uow.EmpresaRepo.GetEmpresa().conexfactuelectro;

                        // 1.2 Validamos que si tenga conexion elctronica
                        if (!string.IsNullOrEmpty(connexion))
                        {
                            electronicInvoicingConnection = ElectronicInvoicingConnection.GetElectronicInvoicingConnectionForInvoice(uow, connexion, ElectronicModule.Invoice);
                        }
                        else
                        {
                            throw new InvalidOperationException("La empresa actual no tiene configurado un proveedor tecnologico para emision de facturas electronicas");
                        }

                        // The environment integer stored on the connection is cast directly to
                        // ApplicationEnvironment, so stored values must match that enum.
                        EDocumentsModel eDocumentsModel = new EDocumentsModel(electronicInvoicingConnection.UrlWebService, (ApplicationEnvironment)electronicInvoicingConnection.Ambiente, electronicInvoicingConnection.TenantId, null);

                        var respuesta = await new InvoiceWsClient(uow, eDocumentsModel, electronicInvoicingConnection).SendDocumentTmp(documentoID);

                        // Provider errors do not throw by themselves; any message in the list
                        // turns the send into a failure.
                        if (respuesta.ErrorMessages.Any())
                        {
                            // Messages are joined with ";" into one text, for example "E1;E2",
                            // appended to the exception.
                            var errores = string.Join(";", respuesta.ErrorMessages.ToArray());
                            throw new DocumentNotElectronicallyIssuedException($"El documento {tipo}-{numero} no fue emitido electronicamente porque contiene errores. {errores}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new DocumentNotElectronicallyIssuedException($"El documento {tipo}-{numero} no fue emitido electronicamente. {e.Message}");
            }

            // Reached both after a send and when the document was already processed (estadoproceso
            // 1), so the caller always gets the stored document.
            using (UnitOfWorkEF uow = UoWCreator())
            {
                return uow.DocumentoRepo.GetById<int>(documentoID);
            }
        }
    }
}
