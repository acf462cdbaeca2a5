/*
 * Exposes one HTTP PUT endpoint that replaces a complete item authorization. The body entity, the
 * arrays of additional items and components from the query string, and the previous authorization
 * id all go straight to the authorization service. The base controller helper then turns the
 * service result into the HTTP response, using the caller's rule for what counts as failure.
 */
using ERP.EB.Resources.Abstractions;
using Microsoft.AspNetCore.Mvc;
using CatalogoService.DataModel.Autorizaciones;
using ERP.Entities.EntitiesModel.v20;
using K = ERP.Constants.DataModel.Constants;
using Fennetix.EDocuments.Entities.Responses;
using Fennetix.EDocuments.DataModel.Autoentregas;
using ERP.ServiceHelper.Interfaces.Services;
using ERP.ServiceCode.Reports.Interfaces;
using ERP.ServiceHelper.Tools;
using ERP.Core.LogFactory;

namespace ERP.EB.Controllers
{
    /// <summary>
    /// Controlador que expone servicios relacionados a las autorizaciones de items, dependiensode parámetros de generales.
    /// </summary>
    [ApiExplorerSettings(GroupName = Constants.v20.Groups.AUTORIZACIONES)]
    public class AutorizacionesItemsController : BaseCatalogoController
    {
        private readonly IAutorizacionesItemsService _serviceAutorizacionesItems;
        protected readonly IAutoentregasService autoentregaService;
        protected readonly IPacSecretService pacSecretService;

        /// <summary>
        /// The log service goes to the base controller, which builds the HTTP result for the action
        /// below.
        /// </summary>
        public AutorizacionesItemsController(
            IAutorizacionesItemsService serviceAutorizacionesItems, 
            IAutoentregasService autoentregaService, 
            IPacSecretService pacSecretService, 
            ILogService logService
        ) : base(logService)
        {
            _serviceAutorizacionesItems = serviceAutorizacionesItems;
            this.autoentregaService = autoentregaService;
            this.pacSecretService = pacSecretService; 
        }
        /// <summary>
        /// En desarrollo.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="ItemAdicionales"></param>
        /// <param name="Componentes"></param>
        /// <param name="IdAutorizacionItemAnt"></param>
        /// <returns></returns>
        [HttpPut("ModificarAutorizacionCompleta")]
        public ActionResult<AutorizacionesItemsDTO> AutorizacionesItemsModificarAutorizacionCompleta([FromBody] AutorizacionesItemsSetDTO entity, [FromQuery] ItemAdicionalesSetDTO[] ItemAdicionales, [FromQuery] ComponentesSetDTO[] Componentes, int IdAutorizacionItemAnt)
        {

            // Any response whose Error is non-null counts as failed, whatever else it holds. If
            // the request omits IdAutorizacionItemAnt, the int binds to 0, and that 0 is what the
            // service receives.
            return HttpCodeFromOperation(op: () => _serviceAutorizacionesItems.ModificarAutorizacionCompleta(entity, ItemAdicionales, Componentes, IdAutorizacionItemAnt),
                         failConditionToCheck: resp => resp.Error != null);
        }

    }
}
