/*
 * Gives inventory document processes a shared step that, when the process configuration asks for
 * it, reverts the reserved quantities of a related document through a picking helper. If item
 * lines of that document are listed together with a target state, those lines move to that state,
 * kit line states are synced, and the document gets a state computed from all its lines.
 * Otherwise, if the related document is voided, its consumed promotion-limit quantities are
 * reverted. All of this runs inside one picking helper scope on the shared unit of work.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.WMS;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Base para procesos Inventario que tienen el documento en pickingactual (que en realidad es el picking relacionado al documento)
    /// Esta base se encarga de actualizar estados de documento e itarts y ademas de liberar el separado en su pickingactual 
    /// </summary>
    public abstract class BaseProcessInventory : ProcessDocument
    {
        public BaseProcessInventory(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, QueueDocument docQueue, proceso procesoDocumento, ConfiguracionProcesoDocumentoBase configuracionProceso, Action<string> notifyProgress = null) : base(UoW, delegateCreateUoW, docQueue, procesoDocumento, configuracionProceso, notifyProgress)
        {
        }

        protected virtual async Task LiberarSeparadoDocRelaConfiguracionProceso()
        {
            // Both the enable flag and a related document ID are needed; without either the method
            // does nothing.
            if (!ConfiguracionProceso.LiberarSeparadoDocRela || !ConfiguracionProceso.LiberarSeparadoDocRelaID.HasValue)
                return;

            // The helper is disposed when this block ends, so both branches below must use it
            // inside the block.
            using (CommonPicking commonPicking = new CommonPickingFactory().Create(UOW, OC.GetDateTimeWithElapsedTime(-1).FechaUltimoDia(), DocQueue.documento, ProcesoDocumento.usuario, NotifyProgress))
            {
                // The reversal runs before either branch, so later status changes see quantities
                // already released.
                commonPicking.RevertirSeparadoConItartsByDocumentId(ConfiguracionProceso.LiberarSeparadoDocRelaID.Value, ConfiguracionProceso.ItartsIdsDocrelaALiberar);
                if (ConfiguracionProceso.ItartsIdsDocrelaALiberar != null && ConfiguracionProceso.NuevoEstadoItartsIdsDocrelaALiberar.HasValue)
                {
                    // Only the document of the first matching listed line is loaded, so listed
                    // lines from any other document are not changed.
                    int pedidoID = OC.itart.Where(it => ConfiguracionProceso.ItartsIdsDocrelaALiberar.Contains(it.id)).Select(it => it.documentID).FirstOrDefault();
                    // Every line of the document is loaded, not only the released ones, because
                    // the document state below is computed from all of them.
                    var itartsPickingRela = OC.itart.Include(t => t.articulo).Include(t => t.documento).Where(it => it.documentID == pedidoID).ToList();
                    var docPickingRela = itartsPickingRela.First().documento;
                    foreach (itart it in itartsPickingRela)
                    {
                        if (ConfiguracionProceso.ItartsIdsDocrelaALiberar.Contains(it.id))
                        {
                            string? motivoCambio = null;
                            var datosExtra = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(it.datosextra);
                            // The guide number and dispatch date go into the change reason only
                            // when the target is Despachado and the line has this extra data;
                            // otherwise the reason stays null.
                            if (datosExtra != null && ConfiguracionProceso.NuevoEstadoItartsIdsDocrelaALiberar == EstadoDocumento.Despachado)
                            {
                                //Despachado
                                motivoCambio = $"N°Guia: {datosExtra.NumeroGuia}, FechaDespacho: {datosExtra.FechaDespacho?.ToString("dd MMM yyyy")} ";
                            }

                            await WorkFlowHelper.ChangeStatusItart(OC,
                                docPickingRela, it, ConfiguracionProceso.NuevoEstadoItartsIdsDocrelaALiberar.Value,
                                ProcesoDocumento.usuario, motivoCambio, GetNewServerDateWithElapsedTime(), true);
                        }
                    }
                    // Kit lines are synced after the individual changes, so the state computed
                    // next already reflects them.
                    await WorkFlowHelper.SincronizarEstadoItartsKit(OC, docPickingRela, GetNewServerDateWithElapsedTime(500), ProcesoDocumento.usuario);
                    var itarts = itartsPickingRela.Select(it => it).ToList();
                    var estadoCorrecto = WorkFlowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(docPickingRela, itarts);
                    WorkFlowHelper.ChangeStatusDocument(OC, docPickingRela, estadoCorrecto,
                        ProcesoDocumento.usuario, null, GetNewServerDateWithElapsedTime(500));
                }
                else
                {
                    //Es un picking sin pedido relacionado
                    var picking = OC.documento.Where(d => d.id == ConfiguracionProceso.LiberarSeparadoDocRelaID).Select(d => new { d.id, d.anulado }).SingleOrDefault();
                    // Only a picking that exists and is voided gets its promotion-limit
                    // consumption reverted; a missing or active one is left as it is.
                    if (picking != null && picking.anulado)
                    {
                        //Fue anulado por el proceso anterior, de alguna forma le tenemos que cambiar la cantidad consumida a su limite promocion
                        commonPicking.RevertirCantidadConsumidaLimitePromocionConItarts(ConfiguracionProceso.LiberarSeparadoDocRelaID.Value);
                    }
                }
            }
        }

    }
}
