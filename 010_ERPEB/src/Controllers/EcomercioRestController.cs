/*
 * Serves document endpoints where the ambiente route segment selects the database connection or
 * service instance for each request. Most actions follow one pattern: resolve a document service
 * for the environment, then pass a null check of the body and the service call to WaitFor. The
 * outcome becomes either a success envelope or, when it is an ApplicationException, a 422, 403 or
 * 500 chosen by the exception's exact message text. The export overloads are excluded from routing
 * and only chain to each other, each adding one more value before opening a connection and
 * delegating to the context-based export. Email sending is relayed to another service, and its
 * status is passed back unchanged.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Fennetix.Common.Core;
using Fennetix.Common.Serialization;
using Fennetix.Common.WebApi.Client;
using Fennetix.EDocuments.DataModel.Imports;
using Fennetix.EDocuments.Entities.Responses;
using Fennetix.EDocuments.IServices;
using ExcelDataReader;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualBasic;
using ERP.Constants.DataModel;
using ERP.Core.LogFactory;
using ERP.DAL;
using ERP.DAL.Containers;
using ERP.DAL.SP01Context;
using ERP.DAL.SP01Context.Tables;
using ERP.EB.Models;
using ERP.EB.Resources.Abstractions;
using ERP.Entities.DataModel.ComplementoPago;
using ERP.Entities.DataModel.TunedValues;
using ERP.Entities.DataModel.UIElements;
using ERP.Entities.DataModel.v40;
using ERP.Entities.DataModel.v40.Catalogos;
using ERP.Entities.Enums;
using ERP.Entities.EntitiesModel.v20;
using ERP.Entities.EntitiesModel.v40;
using ERP.Entities.Tools;
using ERP.ExportTool;
using ERP.HttpInterface.Interfaces;
using ERP.ServiceCode.Documents.Services;
using ERP.ServiceCode.Framework.Interfaces.Services;
using ERP.ServiceHelper.Documents;
using ERP.ServiceHelper.Documents.v20.Interfaces;
using ERP.V40.API.Models;
using ERP.Entities.EntitiesModel.v20.Documentos.BasesSAPCobranza;
using ERP.Entities.DataModel.DNETDataModel;
using ERP.EB.Resources.Abstractions.v20;
using Fennetix.EDocuments.Entities.Sat;
using ERP.Entities.TableServices.SP01;
using ERP.DAL.Core;
using ERP.Entities.EntitiesModel.v5;
using System.Security.Cryptography;
using Azure.Core.GeoJson;
using ERP.ServiceEntities.Models.v20.Oblelor;
using ERP.Entities.TableServices.SP05;
using ERP.Model.Constants;

namespace ERP.EB.Controllers
{
    /// <summary>
    /// Grupo de servicios destinados al apoyo de Oblelor Desktop.
    /// </summary>
    [ApiExplorerSettings(GroupName = Constants.v20.Groups.DOCUMENTOS)]
    public partial class EcomercioRestController : ERPBaseController
    {
        /// <summary>
        /// Envía correos eletrónicos usando la interface de correo electrónico/cuenta que exista en la tabla de email_accounts.
        /// </summary>
        /// <param name="ambiente">Ambiente API</param>
        /// <param name="cuenta">Nombre de cuenta o con ID</param>
        /// <param name="content">Propiedades de texto, asunto y destinatario.</param>
        /// <returns></returns>
        [HttpPost("{ambiente}/correo-email/{cuenta}")]
        [Obsolete()]
        public async Task<IActionResult> MandarCorreoElectronico(string ambiente, string cuenta, [FromBody] SendEmailContentDTO content)
        {
            // A new client is built from the configured email service address on every call. The
            // path keeps the {cuenta} placeholder, while cuenta and ambiente travel in a separate
            // anonymous object for the client to use.
            var client = new ServiceClient(resourcesProvider.EcomercioRestServiceEmail);
            var response = await client.PostAsync<SendEmailContentDTO, object>("email-click/{cuenta}", content,
                new { cuenta, ambiente }
                );
            // The remote status code and body are returned exactly as received, so a failure at
            // the email service reaches the caller with that same status rather than as a 500.
            return StatusCode(response.StatusCode, response.Content);
        }

        /// <param name="ambiente"></param>
        [NonAction]
        [Route("{ambiente}/Reportes/{service}/{cveCompany}/{option}/{process}/{table}/{tunnel}")]
        public async Task<IActionResult> Export(string ambiente, string service, string cveCompany, string option, string process, string table)
        {
            // NonAction keeps MVC from exposing these overloads as endpoints despite their Route
            // attributes, so they are reachable only by direct calls. This one fills the remaining
            // values with empty strings and forwards to a longer overload.
            return await this.ExportEvo(ambiente, service, cveCompany, option, process, table, "", "");
        }
        /// <param name="ambiente"></param>
        [NonAction]
        [Route("{ambiente}/Reportes/{service}/{cveCompany}/{option}/{process}/{table}/{tunnel}/{keyTable}")]
        public async Task<IActionResult> Export(string ambiente, string service, string cveCompany, string option, string process, string table, string keyTable)
        {
            // Same as the overload above, but keyTable is passed through while the other extra
            // value stays empty.
            return await this.ExportEvo(ambiente, service, cveCompany, option, process, table, "", keyTable);
        }
        /// <param name="ambiente"></param>
        [NonAction]
        [Route("{ambiente}/Reportes/{service}/{cveCompany}/{option}/{process}/{table}/{tunnel}/{FolderFiles}/{keyTable}")]
        public async Task<IActionResult> Export(string ambiente, string service, string cveCompany, string option, string process, string table, string tunnel, string FolderFiles, string keyTable)
        {
            // Forwards tunnel and FolderFiles and passes null for datosCustom, landing on the
            // ExportEvo overload below that opens the connection.
            return await this.ExportEvo(ambiente, service, cveCompany, option, process, table, tunnel, FolderFiles, null, keyTable);
        }



        /// <param name="ambiente"></param>
        [NonAction]
        [Route("{ambiente}/Reportes/{service}/{cveCompany}/{option}/{process}/{table}/{tunnel}/{FolderFiles}/{datosCustom}/{keyTable}")]
        public async Task<IActionResult> ExportEvo(string ambiente, string service, string cveCompany, string option, string process, string table, string tunnel, string FolderFiles, object datosCustom, string keyTable)
        {
            try
            {
                // The context is chosen by service name and environment. Any exception raised
                // while creating it is caught below like any other export error.
                Microsoft.EntityFrameworkCore.DbContext conn = CreateConnServices(service, ambiente);

                // Delegates to the context-based overload, inserting an empty string between
                // datosCustom and keyTable.
                return await this.ExportEvo(conn, cveCompany, option, process, table, tunnel, FolderFiles, datosCustom, "", keyTable);
            }
            catch (Exception ex)
            {
                // Every exception is logged with its message and returned as a 500 whose body is
                // only the message text.
                traceServices.TraceError("ExportEvo Export {@exMesagge}", ex.Message);
                return StatusCode(StatusCodes.Status500InternalServerError, ex.Message);
            }
        }

        /// <param name="ambiente"></param>
        [NonAction]
        [Route("{ambiente}/Reportes/{service}/{cveCompany}/{option}/{process}/{table}/{tunnel}/{FolderFiles}/{datosCustom}/{keyTable}/{nTipoReporte}")]
        public async Task<IActionResult> ExportEvo(string ambiente, string service, string cveCompany, string option, string process, string table, string tunnel, string FolderFiles, object datosCustom, string keyTable, short nTipoReporte)
        {
            try
            {
                Microsoft.EntityFrameworkCore.DbContext conn = CreateConnServices(service, ambiente);

                // Identical to the overload above, except that nTipoReporte is passed on to the
                // context-based export.
                return await this.ExportEvo(conn, cveCompany, option, process, table, tunnel, FolderFiles, datosCustom, "", keyTable, nTipoReporte);
            }
            catch (Exception ex)
            {

                traceServices.TraceError("ExportEvo Export {@exMesagge}", ex.Message);
                return StatusCode(StatusCodes.Status500InternalServerError, ex.Message);
            }
        }



        [HttpPost("{ambiente}/v2/descargarXMLPDF")]
        public async Task<IActionResult> DescargarXMLPDFv2(string ambiente, string cUUID)
        {
            try
            {
                // The service is resolved for the given environment on every call, so each request
                // works against the instance that ambiente selects.
                var svc = this.Service<IServiceSalesDocument>(ambiente);
                var result = await svc.DescargarXMLPDFv2(cUUID); ;
                // Any result, including null, is returned as 200; only an exception leads to the
                // 500 branch.
                return Ok(result);
            }
            catch (Exception ex)
            {

                traceServices.TraceError("DescargarXMLPDFv2 Export {@exMesagge}", ex.Message);
                return StatusCode(StatusCodes.Status500InternalServerError, ex.Message);
            }
        }



        [HttpPost("{ambiente}/v2/facturaAnticipada")]
        public async Task<IActionResult> InvoiceAdvance(string ambiente, [FromBody] FacturaAnticipadaDTO dataModel)
        {
            // WaitFor receives the body's null check and the service call. It returns a flag and
            // one object: the ApplicationException when the flag is set, and the service result
            // otherwise, as the branches below read them.
            var (severError, error) = await this.WaitFor<ApplicationException>(
                cancan: () => dataModel == null,
                onExito: () =>
                {
                    var svc = this.Service<IServiceSalesDocument>(ambiente);

                    return svc.InvoiceAdvance(dataModel);
                }
                );



            if (severError)
            {

                var applicationException = (ApplicationException)error;
                traceServices.TraceError(applicationException.Message, applicationException);

                var data = applicationException.Data;
                var message = applicationException.Message;

                // The mapping depends on the exact message text, including accents and the final
                // period. A service that words the message differently produces a 500 instead of a
                // 422 or 403.
                switch (applicationException.Message)
                {
                    case "Datos inválidos.":
                        // The exception's Data dictionary becomes the 422 body, so any details the
                        // service stored there reach the caller.
                        return UnprocessableEntity(data);

                    case "No autorizado.":
                        // Forbid goes through the authentication scheme, which decides the final
                        // status; the exception message is not returned.
                        return Forbid();
                }

                return StatusCode((int)HttpStatusCode.InternalServerError, new { Message = message });
            }

            // On success the result is turned into text: used directly if it is already a string,
            // converted with ToString otherwise, and null when there is no result. That text is
            // wrapped with an empty Error, Respuesta true and Proceso Guardar.
            return Ok(new WSRespuestaProceso(error is string ? (string)error : error?.ToString())
            {
                Error = "",
                Respuesta = true,
                Proceso = "Guardar"
            });

        }





        /// <summary>
        /// Pedidos de compra de ingreso a almacen desde el App de Oblelor desktop
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        #region metodo apenas implementado en llamidito
        [HttpPost("{ambiente}/v2/PedidoIngresoAlmacen")]
        public async Task<IActionResult> PedidoIngresoAlmacen(string ambiente, [FromBody] EmisorPedidoDTO dataModel)
        {
            // Same WaitFor flow as InvoiceAdvance, but it calls the warehouse entry order
            // operation instead.
            var (severError, error) = await this.WaitFor<ApplicationException>(
                cancan: () => dataModel == null,
                onExito: () =>
                {
                    var svc = this.Service<IServiceSalesDocument>(ambiente);

                    return svc.PedidoIngresoAlmacen(dataModel);
                }
                );

            if (severError)
            {
                var applicationException = (ApplicationException)error;

                traceServices.TraceError(applicationException.Message, applicationException);


                var data = applicationException.Data;
                var message = applicationException.Message;

                switch (applicationException.Message)
                {
                    case "Datos inválidos.":
                        return UnprocessableEntity(data);

                    case "No autorizado.":
                        return Forbid();
                }

                return StatusCode((int)HttpStatusCode.InternalServerError, new { Message = message });
            }

            // The success envelope is a different response type and sets Proceso to Proceso con
            // exito instead of Guardar.
            return Ok(new WSRespuestaProcesoPedidoGasto(error is string ? (string)error : error?.ToString())
            {
                Error = "",
                Respuesta = true,
                Proceso = "Proceso con exito"
            });

        }
        #endregion



        /// <summary>
        /// ver.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        [HttpPost("{ambiente}/v4/guardarArchivoSeguro")]
        public async Task<IActionResult> GuardarArchivoSeguro2(string ambiente, [FromBody] ArchivoSeguroDTO dataModel)
        {
            // Same WaitFor flow again, but here the success result is returned without a wrapping
            // envelope.
            var (severError, error) = await this.WaitFor<ApplicationException>(
                cancan: () => dataModel == null,
                onExito: () =>
                {
                    var svc = this.Service<IServiceSalesDocument>(ambiente);

                    return svc.GuardarArchivoSeguro2(dataModel);
                }
                );



            if (severError)
            {

                var applicationException = (ApplicationException)error;
                traceServices.TraceError(applicationException.Message, applicationException);


                var data = applicationException.Data;
                var message = applicationException.Message;

                switch (applicationException.Message)
                {
                    case "Datos inválidos.":
                        return UnprocessableEntity(data);

                    case "No autorizado.":
                        return Forbid();
                }

                return StatusCode((int)HttpStatusCode.InternalServerError, new { Message = message });
            }

            // The service result must be a WSArchivoCifrado; any other type makes this cast throw,
            // and that exception is not handled in this method.
            return Ok((WSArchivoCifrado)error);

        }

        #region Ini Importar Caja de Colchones
        /// <summary>
        /// ver.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="cveCompany"></param>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        [HttpPost("{ambiente}/Importar/{cveCompany}/{cCodigoBarras}/{bCodigoBarrasConColchon}/{cSerie}")]
        public async Task<IActionResult> ImportarCA(string ambiente, string cveCompany, string cCodigoBarras, bool bCodigoBarrasConColchon, string cSerie, string cFormato = "", double? dTipoCambio = null, [FromBody] InputImportDto dataModel = null)
        {
            var (severError, error) = await this.WaitFor<ApplicationException>(
                cancan: () => dataModel == null,
                onExito: () =>
                {
                    // TimeOut(180) is applied before the import runs. The service is then built by
                    // Service3 against a fixed base address plus the environment, unlike the
                    // per-environment lookup the other actions use.
                    TimeOut(180);
                    var svc = this.Service3<IServiceDocument>("http://api-host.example/oblelor-api-rest/", ambiente);

                    return svc.Importar(cveCompany, cCodigoBarras, bCodigoBarrasConColchon, cSerie, cFormato, dTipoCambio, dataModel);
                }
                );



            if (severError)
            {

                var applicationException = (ApplicationException)error;

                traceServices.TraceError(applicationException.Message, applicationException);


                var data = applicationException.Data;
                var message = applicationException.Message;

                switch (applicationException.Message)
                {
                    case "Datos inválidos.":
                        return UnprocessableEntity(data);

                    case "No autorizado.":
                        return Forbid();

                    // An ApplicationException whose message is Proceso con exito is treated as
                    // success. Its Data becomes the payload of a 200 envelope with Proceso
                    // Importar, so the service can report completion through this exception.
                    case "Proceso con exito":
                        return Ok(new WSRespuestaProceso(data)
                        {
                            Error = "",
                            Proceso = "Importar",
                            Respuesta = true
                        });
                }

                return StatusCode((int)HttpStatusCode.InternalServerError, new { Message = message });
            }

            // On the normal success path the raw service result is returned, without the envelope
            // built in the case above.
            return Ok(error);
        }
        #endregion Fin Importar Caja de Colchones


        #region Ini de endpoint para crear Excel que se genero en interfaz contable
        /// <summary>
        /// ver.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="dataModel"></param>
        /// <returns></returns>
        [HttpPost("{ambiente}/v1/InterfazContable")]
        public async Task<IActionResult> InterfazContable(string ambiente, [FromBody] InterfazContableDTO dataModel)
        {

            var (severError, error) = await this.WaitFor<ApplicationException>(
                cancan: () => dataModel == null,
                onExito: () =>
                {
                    var svc = this.Service<IServiceSalesDocument>(ambiente);

                    return svc.InterfazContable(dataModel);
                }
                );

            if (severError)
            {

                var applicationException = (ApplicationException)error;
                traceServices.TraceError(applicationException.Message, applicationException);

                // Unlike the other actions, there is no 422 or 403 mapping here: every
                // ApplicationException becomes a 500 with its message as plain text.
                return StatusCode((int)HttpStatusCode.InternalServerError, ((ApplicationException)error).Message);
            }

            // The service result is discarded, and the caller only receives true.
            return Ok(true);

        }
        #endregion
    }
}
