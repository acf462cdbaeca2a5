/*
 * Reads and saves general configuration parameters scoped by process and level, and on save also
 * by company, branch and user. The read action converts the process and level strings to enums and
 * returns the service's rows as a list. The save actions share one shape: reject a missing or
 * empty body with 400, map each DTO to the entity type that the matching service method expects,
 * drop entries the mapper returns as null, call the config service, and wrap its result and out
 * message in a result DTO. Every failure is logged and returned as a 500 whose text names the
 * action.
 */
using System.Collections.Generic;
using System.Net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ERP.ServiceEntities.Models.v20.GeneralConfigParams;
using ERP.EB.Resources.Abstractions;
using ERP.DAL.Interfaces;
using ERP.ServiceHelper.Tools;
using ERP.ServiceHelper.Interfaces.Services;
using ERP.ServiceCode.Security.Services;
using ERP.ExportTool;
using Fennetix.EDocuments.Tools;
using System;
using ERP.Entities.Enums;
using ERP.Entities.Tools.Extensions;
using ERP.Entities.TableServices.SP05;
using ERP.Core.LogFactory;
using K = ERP.Constants.DataModel.Constants;
using ERP.EB.Models.v2;

namespace ERP.EB.Controllers
{
    /// <summary>
    /// Servicios relacionados a los parámetros de configuración general.
    /// </summary>
    [ApiExplorerSettings(GroupName = Constants.v20.Groups.CONFIGS)]
    public class GeneralConfigParamsController : BaseCatalogoController
    {
        /// <summary>
        /// Config service injected once and used by every action; reads and all kinds of save go
        /// through it.
        /// </summary>
        protected IConfigService configService;

        public GeneralConfigParamsController(
            IConfigService configService,
            ILogService logService) : base(logService)
        {
            this.configService = configService;
        }

        /// <summary>
        /// Búsqueda de configuracion de parametros generales según la clclave de procesoe, nivel
        /// </summary>
        /// <param name="cve_proceso">Clave de Proceso del Software. IE: ITEMS</param>
        /// <param name="nivel">IE: EMPRESA, SUCURSAL, USUARIO, PARAMETROS</param>
        /// <returns></returns>
        [HttpGet("GetProcessCode")]
        public IActionResult GetProcessCode([FromQuery] string cve_proceso, [FromQuery] string nivel)
        {
            try
            {
                // Any exception raised while parsing either string ends in the catch block below
                // as a 500, not a 400.
                var procesoUsuario = cve_proceso.ParseEnum<WSGeneralParametersIn.Proceso>();
                var nivelUsuario = nivel.ParseEnum<WSGeneralParametersIn.Nivel>();
                var parametros = this.configService.GetParams(procesoUsuario, nivelUsuario);
                var result = new List<ExGeneral_Config_Params>();
                // A null from the service becomes an empty list, so on success the caller always
                // gets a JSON array with 200.
                if (parametros != null)
                {
                    result.AddRange(parametros);
                }
                return StatusCode((int)HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {

                traceServices.TraceError(ex.Message, ex);
                // The message puts the API name, version text and action name before the exception
                // message, so the failing action can be identified from the response alone.
                return StatusCode((int)HttpStatusCode.InternalServerError, $"Api GeneralConfigParams v2.0 {nameof(GetProcessCode)} {ex.Message}");
            }
        }

        /// <summary>
        /// Guarda los parámetros de configuración general enviados.
        /// </summary>
        /// <param name="cve_proceso"></param>
        /// <param name="nivel"></param>
        /// <param name="cveCompany"></param>
        /// <param name="numSucursal"></param>
        /// <param name="cveUser"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [HttpPost("SaveParameters")]
        public IActionResult SaveParameters([FromQuery] string cve_proceso, [FromQuery] string nivel, [FromQuery] string cveCompany, [FromQuery] int numSucursal, [FromQuery] string cveUser, [FromBody] ExGeneralConfigParamsSetDTO[] content)
        {
            try
            {
                // A null or zero-length body is the only input rejected with 400; the entries
                // themselves are not checked here.
                if (content == null || content.Length == 0)
                {
                    return StatusCode((int)HttpStatusCode.BadRequest, "Datos inválidos.");
                }

                var entities = new List<ExGeneral_Config_Params_SetEC>();
                foreach (var item in content)
                {
                    // Each DTO is mapped to the entity type used for parameter values, and the
                    // mapper may return null for an entry.
                    var entity = Models.v2.ExGeneralConfigParamsSetDTO.ExGeneral_Config_Params_SetMapToEC(item);

                    if (entity == null)
                    {
                        // Null mappings are skipped instead of failing the request. If every entry
                        // maps to null, the service is called with an empty list: three entries
                        // that all map to null give zero entities.
                        continue;
                    }

                    entities.Add(entity);
                }
                // Process and level are passed as raw strings here, unlike GetProcessCode, which
                // parses them into enums. The service also returns a message through the out
                // value.
                var result = configService.SaveParameters(cve_proceso, nivel, cveCompany, numSucursal, cveUser, entities, out var mensajeOutGen);
                // The status is 200 whenever the service returns normally; a save that the service
                // reports as unsuccessful shows only in the mapped result and message.
                return StatusCode((int)HttpStatusCode.OK, Models.v2.AppSaveProcessResultDTO.AppSaveProcessResultMapTo(result, mensajeOutGen));

            }
            catch (System.Exception ex)
            {

                traceServices.TraceError(ex.Message, ex);
                return StatusCode((int)HttpStatusCode.InternalServerError, $"Api GeneralConfigParams v2.0 {nameof(SaveParameters)} {ex.Message}");
            }
        }

        /// <summary>
        /// Guarda los nombres de los campos dependiendo de la configuración enviada.
        /// </summary>
        /// <param name="cve_proceso"></param>
        /// <param name="nivel"></param>
        /// <param name="cveCompany"></param>
        /// <param name="numSucursal"></param>
        /// <param name="cveUser"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [HttpPost("SaveLabelName")]
        public IActionResult SaveLabelName([FromQuery] string cve_proceso, [FromQuery] string nivel, [FromQuery] string cveCompany, [FromQuery] int numSucursal, [FromQuery] string cveUser, [FromBody] ExGeneralConfigParamsSetLabelNameDTO[] content)
        {
            try
            {
                if (content == null || content.Length == 0)
                {
                    return StatusCode((int)HttpStatusCode.BadRequest, "Datos inválidos.");
                }

                var entities = new List<ExGeneral_Config_Params_SetLabelNameDCT>();
                foreach (var item in content)
                {
                    // Label names use their own DTO and map to a separate entity type, through a
                    // mapper that may also return null.
                    var entity = Models.v2.ExGeneralConfigParamsSetLabelNameDTO.ExGeneral_Config_ParamsSetLabelNameMapToDC(item);

                    if (entity == null)
                    {
                        continue;
                    }

                    entities.Add(entity);
                }
                // Same call shape as SaveParameters, but aimed at the label-name save, with its
                // result and message wrapped the same way.
                var result = configService.SaveLabelName(cve_proceso, nivel, cveCompany, numSucursal, cveUser, entities, out var mensajeOutGen);
                return StatusCode((int)HttpStatusCode.OK, Models.v2.AppSaveProcessResultDTO.AppSaveProcessResultMapTo(result, mensajeOutGen));

            }
            catch (System.Exception ex)
            {

                traceServices.TraceError(ex.Message, ex);
                return StatusCode((int)HttpStatusCode.InternalServerError, $"Api GeneralConfigParams v2.0 {nameof(SaveLabelName)} {ex.Message}");
            }

        }

        /// <summary>
        /// Guarda los campos visibles dependiendo de la configuración enviada.
        /// </summary>
        /// <param name="cve_proceso"></param>
        /// <param name="nivel"></param>
        /// <param name="cveCompany"></param>
        /// <param name="numSucursal"></param>
        /// <param name="cveUser"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [HttpPost("SaveVisibleField")]
        public IActionResult SaveVisibleField([FromQuery] string cve_proceso, [FromQuery] string nivel, [FromQuery] string cveCompany, [FromQuery] int numSucursal, [FromQuery] string cveUser, [FromBody] ExGeneralConfigParamsSetDTO[] content)
        {
            try
            {
                if (content == null || content.Length == 0)
                {
                    return StatusCode((int)HttpStatusCode.BadRequest, "Datos inválidos.");
                }

                var entities = new List<ExGeneral_Config_Params_SetVF>();
                foreach (var item in content)
                {
                    // Same input DTO as SaveParameters, but mapped to the visible-field entity
                    // type, so the same payload shape is saved as a different kind of setting.
                    var entity = Models.v2.ExGeneralConfigParamsSetDTO.ExGeneral_Config_Params_SetMapToVF(item);

                    if (entity == null)
                    {
                        continue;
                    }

                    entities.Add(entity);
                }
                var result = configService.SaveVisibleField(cve_proceso, nivel, cveCompany, numSucursal, cveUser, entities, out var mensajeOutGen);
                return StatusCode((int)HttpStatusCode.OK, Models.v2.AppSaveProcessResultDTO.AppSaveProcessResultMapTo(result, mensajeOutGen));

            }
            catch (System.Exception ex)
            {

                traceServices.TraceError(ex.Message, ex);
                return StatusCode((int)HttpStatusCode.InternalServerError, $"Api GeneralConfigParams v2.0 {nameof(SaveVisibleField)} {ex.Message}");
            }

        }

        /// <summary>
        /// Guarda los campos con disponibilidad de uso dependiendo de la configuración enviada.
        /// </summary>
        /// <param name="cve_proceso"></param>
        /// <param name="nivel"></param>
        /// <param name="cveCompany"></param>
        /// <param name="numSucursal"></param>
        /// <param name="cveUser"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [HttpPost("SaveFieldDisable")]
        public IActionResult SaveFieldDisable([FromQuery] string cve_proceso, [FromQuery] string nivel, [FromQuery] string cveCompany, [FromQuery] int numSucursal, [FromQuery] string cveUser, [FromBody] ExGeneralConfigParamsSetDTO[] content)
        {
            try
            {
                if (content == null || content.Length == 0)
                {
                    return StatusCode((int)HttpStatusCode.BadRequest, "Datos inválidos.");
                }

                var entities = new List<ExGeneral_Config_Params_SetDC>();
                foreach (var item in content)
                {
                    // Mapped to the entity type that the disabled-field save expects; null
                    // mappings are dropped as in the other actions.
                    var entity = Models.v2.ExGeneralConfigParamsSetDTO.ExGeneral_Config_Params_SetMapToDC(item);

                    if (entity == null)
                    {
                        continue;
                    }

                    entities.Add(entity);
                }
                var result = configService.SaveFieldDisable(cve_proceso, nivel, cveCompany, numSucursal, cveUser, entities, out var mensajeOutGen);
                return StatusCode((int)HttpStatusCode.OK, Models.v2.AppSaveProcessResultDTO.AppSaveProcessResultMapTo(result, mensajeOutGen));

            }
            catch (System.Exception ex)
            {

                traceServices.TraceError(ex.Message, ex);
                return StatusCode((int)HttpStatusCode.InternalServerError, $"Api GeneralConfigParams v2.0 {nameof(SaveFieldDisable)} {ex.Message}");
            }

        }

        /// <summary>
        /// Guarda los campos requeridos dependiendo de la configuración enviada.
        /// </summary>
        /// <param name="cve_proceso"></param>
        /// <param name="nivel"></param>
        /// <param name="cveCompany"></param>
        /// <param name="numSucursal"></param>
        /// <param name="cveUser"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        [HttpPost("SaveRequiredField")]
        public IActionResult SaveRequiredField([FromQuery] string cve_proceso, [FromQuery] string nivel, [FromQuery] string cveCompany, [FromQuery] int numSucursal, [FromQuery] string cveUser, [FromBody] ExGeneralConfigParamsSetDTO[] content)
        {
            try
            {
                if (content == null || content.Length == 0)
                {
                    return StatusCode((int)HttpStatusCode.BadRequest, "Datos inválidos.");
                }

                var entities = new List<ExGeneral_Config_Params_SetRF>();
                foreach (var item in content)
                {
                    // Mapped to the required-field entity type; the rest of the flow matches the
                    // other save actions, including 200 regardless of the service result.
                    var entity = Models.v2.ExGeneralConfigParamsSetDTO.ExGeneral_Config_Params_SetMapToRF(item);

                    if (entity == null)
                    {
                        continue;
                    }

                    entities.Add(entity);
                }

                var result = configService.SaveRequiredField(cve_proceso, nivel, cveCompany, numSucursal, cveUser, entities, out var mensajeOutGen);
                return StatusCode((int)HttpStatusCode.OK, Models.v2.AppSaveProcessResultDTO.AppSaveProcessResultMapTo(result, mensajeOutGen));

            }
            catch (System.Exception ex)
            {

                traceServices.TraceError(ex.Message, ex);
                // The action name in the message comes from nameof, so it follows any rename of
                // this method.
                return StatusCode((int)HttpStatusCode.InternalServerError, $"Api GeneralConfigParams v2.0 {nameof(SaveRequiredField)} {ex.Message}");
            }

        }
    }
}
