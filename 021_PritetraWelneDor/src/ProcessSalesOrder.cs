/*
 * Runs the queued processing of a sales order. It first checks stock and saves, then prepares the
 * document for posting. When stock control is on, it releases reserved quantities, re-adjusts
 * them, or validates and reserves them, depending on the document's state. Finally it releases
 * related reservations, saves, registers inventory, posts, costs the document and completes the
 * operation. Reservation work goes through a picking object built over a sales-document wrapper of
 * the queued document, and both are disposed when the stock-control block ends. Status changes on
 * items and on the order go through WorkFlowHelper on the shared context OC.
 */
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Documents.Clone;
using ERP.Core.WMS;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Sales;
using ERP.Sales.WMS;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Only overrides Process; the constructor passes every argument unchanged to BaseProcessSales.
    /// </summary>
    public class ProcessSalesOrder : BaseProcessSales
    {
        public ProcessSalesOrder(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, ERP.Entities.Results.Document.QueueDocument docQueue, proceso procesoDocumento,
            ConfiguracionProcesoDocumentoBase configuracionProceso) : base(UoW, delegateCreateUoW, docQueue, procesoDocumento, configuracionProceso)
        {
        }

        /// <summary>
        /// The order of steps matters: stock is validated and saved before any reservation changes,
        /// and saving, inventory registration, posting and costing run only after the reservation
        /// branch has adjusted quantities.
        /// </summary>
        public override async Task Process()
        {
            var TipDoc = this.DocQueue.TipoDoc;

            // Se valida que haya existencias Y se guardan los cambios
            await this.ValidarExistenciasYGuardarCambios();

            // Se termina de preparar el documento para contabilizar/inventariar (se contabilizan líneas de offline y se repara inventario)
            this.PrepararDocumentoParaContabilizarYInventariar();

            // When stock control is off, the whole reservation block is skipped and the method
            // goes straight to releasing related reservations and saving.
            if (this.controlExistenciasActivado)
            {
                using var docVenx = SalesDocumentFactory.Create(this.DocQueue.documento, this.UOW, this.DelegateCreateUoW, false);
                using var wmsPick = SalesOrderPickingFactory.Create(this.UOW, docVenx, this.OC.GetDateTimeWithElapsedTime(-1).FechaUltimoDia(), this.ProcesoDocumento.usuario);
                // A voided document, or a configuration that asks for release, takes the release
                // path; every other document takes the re-adjust or reserve path in the else
                // branch.
                if (this.DocQueue.documento.anulado || this.ConfiguracionProceso.LiberarSeparado)
                {
                    List<itart> itartsALiberar = null;
                    // With no id list, itartsALiberar stays null, RevertirConItartSeparados
                    // receives null, and the status restore below is skipped.
                    if (ConfiguracionProceso.ItartsIdsALiberar != null)
                    {
                        itartsALiberar = this.OC.itart.Include(t => t.articulo).Include(t => t.documento)
                            .Where(it => ConfiguracionProceso.ItartsIdsALiberar.Contains(it.id)).ToList();
                    }

                    //Se liberan los separados de items
                    ((CommonPicking)wmsPick).RevertirConItartSeparados(itartsALiberar);

                    //Se devuelven a los estados anteriores si aplica
                    if (itartsALiberar != null && ConfiguracionProceso.NuevoEstadoItartsIdsDocrelaALiberar != null)
                    {
                        // The order is taken from the first loaded item, so all listed ids are
                        // expected to belong to one order; First() throws if none of the ids
                        // matched an item.
                        var pedido = itartsALiberar.First().documento;
                        foreach (var it in itartsALiberar)
                        {
                            await WorkFlowHelper.ChangeStatusItart(this.OC, pedido, it, ConfiguracionProceso.NuevoEstadoItartsIdsDocrelaALiberar.Value, this.ProcesoDocumento.usuario, null, GetNewServerDateWithElapsedTime(-1), true);
                        }

                        // After the per-item status changes and the kit sync, the order's items
                        // are reloaded from the context, so the minimum is computed over all of
                        // the order's items and not only the released ones.
                        await WorkFlowHelper.SincronizarEstadoItartsKit(this.OC, pedido, GetNewServerDateWithElapsedTime(500), this.ProcesoDocumento.usuario);
                        //Se busca el estado mas bajo entre los detalles del pedido (el primero corresponde al estado mas bajo)
                        itartsALiberar = this.OC.itart.Include(t => t.articulo).Include(t => t.documento)
                            .Where(it => it.documento == pedido).ToList();
                        // The document takes the lowest status among all the order's items.
                        var estadoMinPedido = WorkFlowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(pedido, itartsALiberar);
                        WorkFlowHelper.ChangeStatusDocument(this.OC, pedido, estadoMinPedido, this.ProcesoDocumento.usuario, null, GetNewServerDateWithElapsedTime(500));
                    }

                    // Only voiding also gives back the promotion limit consumption; a plain
                    // release keeps it.
                    if (this.DocQueue.documento.anulado)
                    {
                        wmsPick.RevertirCantidadConsumoLimitePromocionConItartSeparados();
                    }
                }
                else
                {
                    // States in which the document still counts as being in prior validation;
                    // together with a null state, SinEstado or estado 1, they allow a fresh
                    // reservation.
                    string[] estadosValidacionesPrevias = new string[]{
                        EstadosFludoc.EjecutaAprobacion.Codigo,
                        EstadosFludoc.AprobaComercial.Codigo,
                        EstadosFludoc.AprobaCartera.Codigo,
                        EstadosFludoc.AprobadoCompleto.Codigo,
                        EstadosFludoc.DocBodegaDual.Codigo,
                        EstadosFludoc.RecibidoEnServidor.Codigo,
                        EstadosFludoc.DevueltoInconformidad.Codigo,
                    };
                    // Once separation has started or been confirmed, quantities are only
                    // re-adjusted instead of being validated and reserved again.
                    if (
                        new string[] { EstadosFludoc.SeparacionIniciada.Codigo, EstadosFludoc.SeparacionConfirmada.Codigo }.Contains(this.DocQueue.documento.estadofludoc) ||
                        this.DocQueue.documento.separacionconfirmada)
                    {
                        wmsPick.ReajustarSeparadosYLimitesDeVenta();
                    }
                    else if (this.DocQueue.documento.estadofactuprog != 37 && this.DocQueue.documento.estadofactuprog != 38)
                    {
                        // Documents whose estadofactuprog is 37 or 38 never reach this check;
                        // among the rest, only those whose state is listed above, null, SinEstado,
                        // or whose estado is 1 are reserved.
                        if (
                            estadosValidacionesPrevias.Contains(this.DocQueue.documento.estadofludoc) ||
                            this.DocQueue.documento.estadofludoc == null ||
                            EstadosFludoc.SinEstado.Codigo == this.DocQueue.documento.estadofludoc ||
                            this.DocQueue.documento.estado == 1
                        )
                        {
                            // Example: a document of the Pedido class with estadoproceso 0 while
                            // SeparaInvenPediven is false is skipped; the same order with
                            // estadoproceso 1, or with the parameter true, or a document of any
                            // other class, is validated and reserved. SeparaInvenPediven is read
                            // with .Value, so a null parameter throws.
                            if (!(TipDoc.clasedoc == ClasesComprobante.Pedido.Codigo && this.DocQueue.estadoproceso == 0 && !this.ParametrosInventario.SeparaInvenPediven.Value))
                            {
                                await wmsPick.ValidarExistenciaSepararActualizarCantidadV2();
                                // With detail-level status tracking the document status follows
                                // its items, so after reserving it is set to the lowest item
                                // status.
                                if ((bool)wmsPick.SpecialSett.SeguimientoEstadosDocumentosNivelDetalle)
                                {
                                    var estadoMinPedido = WorkFlowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(this.DocQueue.documento, this.DocQueue.documento.itarts.ToList());
                                    WorkFlowHelper.ChangeStatusDocument(this.OC, this.DocQueue.documento, estadoMinPedido, this.ProcesoDocumento.usuario, null, GetNewServerDateWithElapsedTime(-1));
                                }
                            }
                        }
                    }
                }
            }

            // Runs on every path, including when stock control is off.
            this.LiberarSeparadoDocRelaConfiguracionProceso();

            await this.SaveChangesRegistrarInventarioYContabilizar();

            await this.CostearDocumento();

            await this.CompleteOperation();
        }
    }
}
