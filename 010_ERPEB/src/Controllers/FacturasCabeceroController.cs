/*
 * Serves read-only lookups of sale document headers linked to POS advance collection, filtered by
 * series, folio range and date range, with an optional user filter. Both actions call
 * facturasCabeceroService, which comes from the base class because the constructor only passes the
 * log service on. HttpCodeFromOperation turns each outcome into the HTTP response.
 */
using Microsoft.AspNetCore.Mvc;
using ERP.EB.Resources.Abstractions;
using Fennetix.EDocuments.Entities.Responses;
using System;
using ERP.Core.LogFactory;

namespace ERP.EB.Controllers
{
    /// <summary>
    /// Controlador de servicios de encabezados de documento de venta con fines Sat.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    [Produces("application/json")]
    [Consumes("application/json")]
    public class FacturasCabeceroController : BaseCatalogoController
    {

        public FacturasCabeceroController(ILogService logService) : base(logService)
        {

        }
        /// <summary>
        /// Recupera las cotizaciones que son ligados a Cobranza POS-ANTICIPO
        /// </summary>
        /// <param name="cSerie">Serie del Documento</param>
        /// <param name="folioInicial">Folio inicial</param>
        /// <param name="folioFinal">Folio final</param>
        /// <param name="fechaInicial">Fecha inicial</param>
        /// <param name="fechaFinal">Fecha final</param>
        /// <returns>FacturasCabeceroDTO</returns>
        [HttpGet("RecuperarFacturasPosAnticipo")]
        public ActionResult<FacturasCabeceroDTO> RecuperarFacturasPosAnticipo(string cSerie,
            int folioInicial,
            int folioFinal,
            DateTime fechaInicial,
            DateTime fechaFinal)
        {
            // No failure condition is supplied here, so the outcome is judged only by the default
            // behaviour of HttpCodeFromOperation.
            return HttpCodeFromOperation(op: () => facturasCabeceroService.RecuperarFacturasPosAnticipo(cSerie,
            folioInicial,
            folioFinal,
            fechaInicial,
            fechaFinal)
            );
        }

        /// <summary>
        /// Recupera las cotizaciones que son ligados a Cobranza POS-ANTICIPO
        /// </summary>
        /// <param name="cSerie">Serie del Documento</param>
        /// <param name="folioInicial">Folio inicial</param>
        /// <param name="folioFinal">Folio final</param>
        /// <param name="fechaInicial">Fecha inicial</param>
        /// <param name="fechaFinal">Fecha final</param>
        /// <param name="iUsuarioID">ID Usuario</param>
        /// <returns>FacturasCabeceroDTO</returns>

        [HttpGet("RecuperarFacturasPosAnticipoUsuarioID")]
        public ActionResult<FacturasCabeceroDTO> RecuperarFacturasPosAnticipoUsuarioID(string cSerie,
            int folioInicial,
            int folioFinal,
            DateTime fechaInicial,
            DateTime fechaFinal,
            int iUsuarioID)
        {
            // Same lookup, with the user id passed as an extra argument. Only this route narrows
            // results by user; the other filters are passed in the same order.
            return HttpCodeFromOperation(op: () => facturasCabeceroService.RecuperarFacturasPosAnticipo(cSerie,
            folioInicial,
            folioFinal,
            fechaInicial,
            fechaFinal, iUsuarioID)
            );
        }
    }
}
