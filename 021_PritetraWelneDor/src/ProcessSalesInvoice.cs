/*
 * Posts a queued sales document. It validates stock, adjusts the linked sales-order lines
 * according to the document class, and then records inventory, accounting and cost. When an
 * annulled dispatch remission is processed, each linked order line's relation record is repointed
 * to the newest surviving remission and purchase line, and lines still in dispatch step back to
 * purchase-order-sent. For sales returns and remission returns run as a document adjustment, the
 * new line statuses come from the process configuration, and each affected order then has its kits
 * and header status recomputed.
 */
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Invoice-processing step built on BaseProcessSales that overrides only Process; the
    /// constructor hands every dependency to the base unchanged.
    /// </summary>
    public class ProcessSalesInvoice : BaseProcessSales
    {
        public ProcessSalesInvoice(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, QueueDocument docQueue, proceso procesoDocumento, ConfiguracionProcesoDocumentoBase configuracionProceso)
        : base(UoW, delegateCreateUoW, docQueue, procesoDocumento, configuracionProceso) { }

        public async override Task Process()
        {
            // Stock is validated first; the status work below runs only once this returns.
            await ValidarExistenciasYGuardarCambios();
            PrepararDocumentoParaContabilizarYInventariar();

            // itartsAnulados collects every order line whose status is changed in either branch
            // below.
            List<itart> itartsAnulados = new List<itart>(), itartQuePasaronARepaDesdeRemision = new List<itart>();
            var tipodoc = DocQueue.TipoDoc;

            #region Cambio estado itpedreladoccedi cuando legaliza una remision
            if (tipodoc.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
            {
                // Remission lines point back to their sales-order lines through itartrID, and
                // lines without it are skipped.
                List<int> itartsIDPedidoVenta = new List<int>();
                foreach (var itremi in DocQueue.documento.itarts)
                    if (itremi.itartrID != null)
                        itartsIDPedidoVenta.Add(itremi.itartrID.Value);

                // Annulled order lines are excluded, so their relation records are never touched.
                itartQuePasaronARepaDesdeRemision = OC.itart.Where(it => itartsIDPedidoVenta.Contains(it.id) && it.estado != (int)EstadoDocumento.Anulado).ToList();
                var itPedRelaDocCedis = UOW.ItPedRelaDocCediRepo.GetQuery().Where(t => itartsIDPedidoVenta.Contains(t.itpedID)).ToList();

                foreach (var itpedDoc in itartQuePasaronARepaDesdeRemision)
                {
                    // Fetches the relation record for this order line, creating it when absent; a
                    // null result skips the line.
                    var itx = await UOW.ItPedRelaDocCediRepo.GetOrCreateItPedRelaDocCediAsync(itpedDoc.id);

                    // Relation records are rewritten only when the remission itself is annulled;
                    // otherwise they stay as fetched.
                    if (itx != null && tipodoc.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo && DocQueue.documento.anulado)
                    {
                        // The annulled remission no longer counts as this line's dispatch, so the
                        // link is cleared before a replacement is sought.
                        itx.itremidespID = null;

                        if (itpedDoc.despachodirecto == true)
                        {
                            // Picks the newest other non-annulled remission line for this order
                            // line by creation time. For example, with remissions created at 09:00
                            // and 11:00 besides the annulled one, the 11:00 line wins. If none is
                            // found, the link stays null.
                            var ultimaRemision = (from itremi in OC.itart
                                                  join remision in OC.documento on itremi.documentID equals remision.id
                                                  where itremi.itartrID == itpedDoc.id && remision.id != DocQueue.documentoID &&
                                                  remision.anulado == false && remision.tipodoc.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo
                                                  orderby remision.logfecreo descending
                                                  select new { itremi.documentID, itremi.id }).FirstOrDefault();

                            if (ultimaRemision != null)
                                itx.itremidespID = ultimaRemision.id;

                            // An existing purchase link is kept; only a missing one is filled.
                            if (itx.itcompraID == null)
                            {
                                // Raw SQL returns the newest non-annulled 'FC'-class line tied to
                                // this order line through itordcomprarelaitpedido, or null when
                                // there is none.
                                int? itOrdenCompraID = OC.ExecuteDbCommandScalar<int?>(@"SELECT TOP 1 it.id
                                                                                        FROM dbo.itart it INNER JOIN dbo.documento d ON it.documentID=d.id
	                                                                                        INNER JOIN dbo.tipodoc td ON d.tipo=td.codigo
	                                                                                        INNER JOIN dbo.articulo art ON it.articuloID=art.codigo
	                                                                                        INNER JOIN dbo.itordcomprarelaitpedido ON it.id = itordcomprarelaitpedido.itordcompraID
	                                                                                        INNER JOIN dbo.itart itped ON itordcomprarelaitpedido.itpedID = itped.id
                                                                                        WHERE d.anulado=0 AND td.clasedoc='FC' AND itped.id=@p0
                                                                                        ORDER BY d.logfecreo DESC", itpedDoc.id);
                                itx.itcompraID = itOrdenCompraID;
                            }
                        }

                        //Verificando si debo retornar el estado del producto en la orden de compra el estado anterior (Orden Compra Enviada) por la anulación de la remisión
                        if (itpedDoc.estado == (int)EstadoDocumento.EnDespacho && itpedDoc.despachodirecto != true)
                        {
                            // Lines with despachodirecto set to true fail the condition above, so
                            // only lines without direct dispatch are stepped back.
                            var newStatus = EstadoDocumento.OrdenCompraEnviada;
                            string newStatusDisplayName = Enum.GetName(typeof(EstadoDocumento), newStatus);
                            // DocQueue.numero must parse as an integer or this call throws; the
                            // history comment records the remission's type and number.
                            await WorkFlowHelper.ChangeStatusItart(OC, itpedDoc.documento, itpedDoc, newStatus, ProcesoDocumento.usuario, $"Retorna el item nuevamente a {newStatusDisplayName} por anulación de la remisión {DocQueue.tipo}-{int.Parse(DocQueue.numero)}", GetNewServerDateWithElapsedTime(-1), true);
                            itartsAnulados.Add(itpedDoc);
                        }
                    }
                }

                // Saves this branch's relation and status changes before the shared posting steps
                // at the end.
                await OC.SaveChangesAsync();
            }
            #endregion

            #region Cambio estado itpedreladoccedi cuando legaliza una factura devolución o una devolución remisión  orden de compra
            else if ((tipodoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo ||
            tipodoc.clasedoc == ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo)
            && ((DatosExtra)ConfiguracionProceso).TipoId == TipoDatosExtra.Ajuste_Documento)
            {
                // If ConfigOperationChangeStatusDocument is null, no order line changes in this
                // branch.
                var configOperation = (ConfiguracionProceso as ConfiguracionProcesoFacturaVenta);
                if (configOperation.ConfigOperationChangeStatusDocument != null)
                {
                    // Each entry pairs one target status with the order line IDs it applies to.
                    foreach (var at in configOperation.ConfigOperationChangeStatusDocument.NewStatusForItartsPedidoVentas)
                    {
                        EstadoDocumento newStatus = (EstadoDocumento)at.NewStatus;
                        List<int> itartsIDPedidoVenta = new List<int>();
                        if (at.ItartsIDToApplyNewStatus.Any())
                            itartsIDPedidoVenta.AddRange(at.ItartsIDToApplyNewStatus);

                        // Finds the sales orders that own the requested lines, so whole orders can
                        // be loaded with their lines and articles.
                        var documentospedidosID = OC.itart.Where(i => itartsIDPedidoVenta.Contains(i.id)).GroupBy(i => i.documentID).Select(g => g.Key);
                        var docs = OC.documento.Include(t => t.itarts).ThenInclude(t2 => t2.articulo).Where(d => documentospedidosID.Contains(d.id)).ToList();
                        var allItartPedidos = docs.SelectMany(d => d.itarts, (d, it) => new { d, it }).Where(a => a.it.estado != (int)EstadoDocumento.Anulado);
                        // Holds every non-annulled line of those orders, not only the requested
                        // ones, so the grouping below sees complete orders.
                        var itArtQueCambiaronStatus = allItartPedidos.Select(a => a.it).ToList();

                        foreach (var i in itartsIDPedidoVenta)
                        {
                            // Requested IDs that are annulled or not found in the loaded orders
                            // are skipped.
                            itart itartPedido = itArtQueCambiaronStatus.Where(itd => itd.id == i).SingleOrDefault();
                            if (itartPedido == null)
                                continue;

                            string comments = null;
                            // Only partial-return annulment gets a comment, which carries the
                            // return document's date; other statuses pass null.
                            if (newStatus == EstadoDocumento.AnuladoPorDevolucionParcial)
                                comments = $"Fecha devolución: {DocQueue.documento.fecha:dd MMM yyyy}";

                            await WorkFlowHelper.ChangeStatusItart(OC, itartPedido.documento, itartPedido, newStatus, ProcesoDocumento.usuario, comments, GetNewServerDateWithElapsedTime(-1), true);
                            itartsAnulados.Add(itartPedido);
                        }
                        // Each order is handled once: its kit lines are synced, then its header
                        // status is set from the minimum computed over all of its non-annulled
                        // lines.
                        foreach (var a in from t in itArtQueCambiaronStatus
                                          group t by t.documento into its
                                          let documento = its.Key
                                          select new { documento, its })
                        {
                            var documento = a.documento;
                            await WorkFlowHelper.SincronizarEstadoItartsKit(OC, documento, GetNewServerDateWithElapsedTime(-1), OC.CurrentUser);
                            var itsSaved = a.its.Select(i => i).ToList();
                            var newDocStatus = WorkFlowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(documento, itsSaved);
                            WorkFlowHelper.ChangeStatusDocument(OC, documento, newDocStatus, ProcesoDocumento.usuario, null, GetNewServerDateWithElapsedTime(-1));
                        }
                    }
                }
            }
            #endregion

            // Runs after either branch, so status changes are in place before configured
            // reservations are released and the document is posted, costed and completed, in that
            // order.
            LiberarSeparadoDocRelaConfiguracionProceso();
            await SaveChangesRegistrarInventarioYContabilizar();
            await CostearDocumento();
            await CompleteOperation();
        }
    }
}
