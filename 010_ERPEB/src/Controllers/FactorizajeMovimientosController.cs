/*
 * Exposes invoice query, trip rescheduling, quote validation and grid export endpoints, each
 * working over a per-environment database connection. Each invoice action opens a connection keyed
 * by environment and issuer RFC. It then uses the injected service when one is present, and
 * otherwise builds one from that connection with CreateInstanceType; the connection is opened in
 * both cases. The export path looks up the process's image format, builds an exporter from the
 * report factory, and turns the generated grid document into a downloadable result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using ERP.Core.LogFactory;
using ERP.DAL.SP01Context;
using ERP.Entities.DataModel.DashboardDataModel;
using ERP.Entities.DataModel.Factorizaje;
using ERP.Entities.Tools;
using ERP.ExportTool;
using ERP.EB.Resources.Abstractions;
using ERP.ServiceCode.Routes.Services;
using ERP.ServiceCode.Routes.Interfaces;
using System.Net;
using Fennetix.EDocuments.Tools;
using ERP.DAL.SP01Context.Tables;
using Microsoft.AspNetCore.Authorization;
using ERP.Constants.DataModel;
using System.IO;
using System.Net.Http;
using ERP.Entities.EntitiesModel.v20;
using ERP.ServiceHelper.Interfaces.Services;
using K = ERP.Entities.Tools.Constants;
using Fennetix.EDocuments.Tools.Models;
using ERP.ServiceCode.Migration.Services;
using ERP.ResourcesURL;
using ERP.Entities.EntitiesModel.v20.Tools;
using ModelConstants = ERP.Constants.DataModel.Constants;
using ERP.Entities.TableServices.SP01;
using ERP.ServiceHelper.Tools;
using ERP.DAL.Core;

namespace ERP.EB.Controllers
{
    /// <summary>
    /// Grupo de servicios externos que interactúan con GPS Microgps y GPS Cartrack.
    /// </summary>
    [ApiExplorerSettings(GroupName = Constants.v20.Groups.ROUTES)]
    [Authorize]
    public class FactorizajeMovimientosController : BaseCatalogoController
    {
        /// <summary>
        /// Injected service used by every invoice action. When it is null, each action builds its
        /// own instance from the connection it opened.
        /// </summary>
        IServiceFactorizajeMovimientos _service;

        IResourcesProvider _resourcesProvider;
       

        public FactorizajeMovimientosController(IServiceFactorizajeMovimientos service, 
            IResourcesProvider resourcesProvider,
            ILogService logService) : base(logService)
        {
            _service = service;
            _resourcesProvider = resourcesProvider;
        }
        /// <summary>
        /// Regresa una lista de objetos que cumplen con los criterios de búsqueda definidos por criteria
        /// <markup>
        /// {  
        ///     "Multiple": true,
        ///	    "Filters":
        ///     [
        ///			{
        ///				"Key": "gpsw_checks.CheckID",
        ///				"Label": "Label de Pruebas",
        ///				"Required": false,
        ///				"OptionList":"estatusFalla"
        ///			}
        ///        ]
        ///     , "Columns":
        ///    {
        ///     "CheckID", "Label", "Required", "RecordStatus", "CreatedAt", "CreatedBy", "ChangedAt", "ChangedBy", "esGeneral"
        ///    }
        /// }
        /// </markup>
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="servicio">Nombre del servicio</param>
        /// <param name="cveCompany">Clave de la empresa a la que pertenece el proceso</param>
        /// <param name="proceso">Clave del proceso a usar en el servicio.</param>
        /// <param name="tabla">Clave de la tabla o fuente de datos a usar</param>
        /// <returns></returns> 
        [Route("{ambiente}/Exportar/{servicio}/{cveCompany}/{proceso}/{tabla}")]
        public async Task<IActionResult> Exportar(string ambiente, string servicio, string cveCompany, string proceso, string tabla)
        {

            TimeOut(180);
            // The connection is chosen by service name and environment, and the instance built
            // from it is handed to the overload below.
            var conn = CreateConnServices(servicio, ambiente);
            var svc = this.CreateInstanceType(conn, this);
            var result = await Exportar(svc, servicio, proceso, tabla);

            return result;

        }

        public async Task<IActionResult> Exportar(DbContext conn, string servicio, string proceso, string tabla)
        {
            // The image format comes from the process row whose CveProceso matches proceso, read
            // without change tracking. When no row matches or its format is null, JPG is used.
            var mImage_Format = conn.ERPbd.cor_procesos.AsNoTracking().FirstOrDefault(x => x.CveProceso == proceso)?.cImage_Format ?? "JPG";
            
            // Both the report factory and the result object take their log service from the
            // context's service provider.
            var exportFactory = new ExportReportWraper(new ExportReportFactory(conn, conn.ERPbd.GetService<ILogService>()), resourcesProvider);
            
            var result = new ExportResult(new ExportTool.Windows(3.0), conn.ERPbd.GetService<ILogService>());
            
            // The exporter is chosen by image format and the K.SIMPLE mode.
            // GenerateDocumentFromGrid then fills documento with the table, mode, transaction type
            // and extension that the next step reads.
            var export = exportFactory.Create(mImage_Format, K.SIMPLE);
            
            export.GenerateDocumentFromGrid(servicio, proceso, tabla, out var documento);
            
            // The result is built as CSV under the export tunnel name with Documento as its base
            // name, then converted into the object returned to the caller.
            var resultData = result.Result(ModelConstants.CSV, documento.TableResult, HttpNames.EXPORT_TUNNEL, "Documento", documento.Modo, documento.TransactionType, documento.Extension);

            return resultData.GetContent<object>();
        }
        [Authorize]
        [HttpPost("{ambiente}/ObtenerFactura")]
        public object GetInvoce(string ambiente,[FromHeader(Name = "iIdUsuario")] int iIdUsuario, [FromHeader(Name = "cRFCEmisor")] string cRFCEmisor, [FromHeader(Name = "cRFCReceptor")] string cRFCReceptor, string cSerie, string nFolio, string nAnioAprob, string cNumero, string cSucursalFactura , string cSucursalReferencia)
        {
            try
            {
                // The connection is chosen by environment and by the issuer RFC taken from the
                // request header.
                var conn = CreateConnDNET(ambiente, cRFCEmisor);


               // The injected service takes priority; the connection opened above is used only
               // when no service was injected, even though it is always created.
               var svc = _service != null ? _service : this.CreateInstanceType(conn, this);
                
                var result = svc.GetInvoce(iIdUsuario, cRFCReceptor, cSerie, nFolio, nAnioAprob, cNumero, cSucursalFactura, cSucursalReferencia);

                return Ok(result);
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks return 500 with the exception message, so an
                // ApplicationException gets no different status from any other exception.
                return StatusCode((int)HttpStatusCode.InternalServerError, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex.Message);
            }
        }
        [Authorize]
        [HttpPost("{ambiente}/ConsultarFacturas")]
        public IActionResult SearchInvoce(string ambiente, string cRFCEmisor, string cRFCCliente, string cSerie, int iFolioInicial, int iFolioFinal, DateTime dFechaFactura, string cEstatusDocumento, string cEmitidoPorReferencia, string cPagadoDocumento, string cUUID, string cMoneda, string cFormaPago, [FromBody] IEnumerable<Search> expresions, string cIdUsuario)
        {

            var conn = CreateConnDNET(ambiente, cRFCEmisor);
           // There is no try block here, so exceptions from the search escape this action instead
           // of becoming the 500-with-message that GetInvoce returns.
           var svc = _service != null ? _service : this.CreateInstanceType(conn, this);

            // The folio range and the body's search expressions go to the service unchanged; the
            // controller does not check them, for instance whether iFolioInicial exceeds
            // iFolioFinal.
            var result = svc.SearchInvoce(cRFCEmisor, cRFCCliente, cSerie, iFolioInicial, iFolioFinal, dFechaFactura, cEstatusDocumento, cEmitidoPorReferencia, cPagadoDocumento, cUUID, cMoneda, cFormaPago, expresions, cIdUsuario);

            return Ok(result);
        }
        [Authorize]
        [Route("{ambiente}/ReprogramarViaje/{cRFCEmisor}/{cSerie}/{nFolio}/{dFechaReferencia}")]
        public IActionResult ReprogramarViaje(string ambiente, [FromHeader(Name = "iIdUsuario")] int iidusuario, string cSerie, int nFolio, string cRFCEmisor, DateTime dFechaReferencia)
        {
            var conn = CreateConnDNET(ambiente, cRFCEmisor);
            var svc = _service != null ? _service : this.CreateInstanceType(conn, this);

            // The service call returns nothing, so the caller gets an empty 200 once it completes
            // without an exception.
            svc.ReprogramarViaje(iidusuario, cSerie, nFolio, dFechaReferencia);

            return Ok();
        }
        [Authorize]
        [HttpPost("{ambiente}/v4/ObtenerAgrupadorFactura")]
        public object GetGroupInvoce(string ambiente, [FromHeader(Name = "cRFCEmisor")] string cRFCEmisor, [FromHeader(Name = "iIdAgrupador")] int iIdAgrupador)
        {
            try
            {
                var conn = CreateConnDNET(ambiente, cRFCEmisor);

                var svc = _service != null ? _service : this.CreateInstanceType(conn, this);

                // Groups are read with the offline variant of the lookup, and the result is
                // returned as 200.
                return Ok(svc.GetGroupInvoceOffline(iIdAgrupador));
            }
            catch (ApplicationException ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex.Message);

            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Realiza la validación de una cotización previo a facturar.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="cRFCEmisor"></param>
        /// <param name="cSerie"></param>
        /// <param name="nFolio"></param>
        /// <returns></returns>
        [HttpGet("{ambiente}/v1/ObtenerValidaCotizacion/{Serie}/{Folio}")]
        public IActionResult ObtenerValidaCotizacion(string ambiente, [FromHeader(Name = "cRFCEmisor")] string cRFCEmisor, [FromHeader(Name = "iIdUsuario")] int iIdUsuario,[FromRoute] string Serie,[FromRoute] int Folio)
        {
            var conn = CreateConnDNET(ambiente, cRFCEmisor);

            var svc = _service != null ? _service : this.CreateInstanceType(conn, this);

            // The validation reports through two out values: whether invoicing is allowed, and a
            // message. Both are returned together as one JSON object with 200, even when lPermite
            // is false.
            svc.obtenerValidaCotizacion(Serie, Folio, iIdUsuario,  out bool lPermite,out string mensaje);

            return Ok(new {lPermite, mensaje });
        }
    }
}
