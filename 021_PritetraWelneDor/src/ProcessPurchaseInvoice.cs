/*
 * Posts a purchase-side document (purchase invoice, receipt remission, purchase order or purchase
 * return) to inventory and accounting, and pushes status changes to the sales-order lines linked
 * to it. Process validates stock, prepares the document, and marks purchased lines for cost
 * readjustment when later costable movements exist. Under a purchase-order process configuration,
 * it then walks each configured target status over the linked sales-order lines. It also collects
 * the lines that end up ready to dispatch and the live lines of their orders. After inventory,
 * accounting, costs and purchase history are written, SepararItartsPedidoVenta reserves stock for
 * the collected lines and CompleteOperation closes the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Core;
using ERP.Entities.Results.Document;
using ERP.Core.DatosExtra;
using ERP.Core.WorkFlows;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    public class ProcessPurchaseInvoice : ProcessDocument
    {
        /// <summary>
        /// Passes null as the last base-constructor argument; all other dependencies go straight to
        /// ProcessDocument.
        /// </summary>
        public ProcessPurchaseInvoice(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, QueueDocument docQueue, proceso procesoDocumento,
            ConfiguracionProcesoDocumentoBase configuracionProceso) :
            base(UoW, delegateCreateUoW, docQueue, procesoDocumento, configuracionProceso, null)
        {
        }

        public override async Task Process()
        {
            // Captured once and used later to choose which purchase link and which status reason
            // apply to each sales-order line.
            var tipoDoc = DocQueue.TipoDoc;

            await ValidarExistenciasYGuardarCambios();

            PrepararDocumentoParaContabilizarYInventariar();

            // Declared outside the class check so both lists reach SepararItartsPedidoVenta; for
            // any other document class they stay empty and the reservation step returns at once.
            var itartsToChange = new List<itart>();
            var itartsResto = new List<itart>();

            // Comprobamos si es un documento recosteable
            if (new[] {
                    ClasesComprobante.Compras.Codigo,
                    ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo,
                    ClasesComprobante.OrdenDeCompra.Codigo,
                    ClasesComprobante.DevolucionEnCompra.Codigo
                }.Contains(DocQueue.TipoDoc.clasedoc))
            {
                // A cancelled purchase invoice that is in the physically-received state, for a
                // fixed set of company codes only, has its crossed quantities reverted together
                // with its lines before anything else runs.
                if (DocQueue.TipoDoc.clasedoc == ClasesComprobante.Compras.Codigo
                    && DocQueue.documento.anulado
                    && DocQueue.documento.estadofludoc == EstadosFludoc.EntradaRecibidaFisica.Codigo
                    && new[] { "brirotix", "pruebabrirotix", "pruebabrirotixdev" }.Contains(ERPApplication.Current.DatosEmpresaActual.Empresa))
                {
                    DocCompraFactory.Create(DocQueue.documento, UOW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext)
                        .RevertirCantCruzaConItarts();
                }

                var artCompraIds = DocQueue.documento.itarts.Select(t => t.articuloID).ToList();
                // The document classes whose inventory movements are costed automatically;
                // movements of these classes are the ones that make this purchase trigger a
                // readjustment.
                var claseDocsRecosteables = ClasesComprobante.Coleccion.Where(t => t.InventCosteableAutomatico).Select(t => t.Codigo).ToList();

                if (DocQueue.TipoDoc.clasedoc == ClasesComprobante.Compras.Codigo
                    || DocQueue.TipoDoc.clasedoc == ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo)
                {
                    // Article ids bought in this document that have movements of a costable class
                    // dated on or after this document, from other documents; grouping by article
                    // leaves each id once.
                    var esRecosteable = OC.itinvent.Where(it => it.fecha >= DocQueue.documento.fecha
                        && claseDocsRecosteables.Contains(it.clasedoc) && it.documentID != DocQueue.documentoID
                        && artCompraIds.Contains(it.articuloID)).GroupBy(it => it.articuloID).Select(g => g.Key).ToList();

                    // Actualizamos el registro para que se pare en el revisarprecios()
                    if (esRecosteable.Any())
                    {
                        // Only lines whose article appears in that list are flagged; other lines
                        // keep their current flag value.
                        foreach (var itart in DocQueue.documento.itarts)
                        {
                            if (esRecosteable.Contains(itart.articuloID))
                            {
                                itart.origenreajustecosto = true;
                            }
                        }

                        // Saved at once, before the status work, so the flags are already stored
                        // when the sales-order part starts.
                        await OC.SaveChangesAsync();
                    }
                }

                // The cast below relies on this TipoId check; with any other configuration type no
                // sales-order line is touched.
                if (ConfiguracionProceso.TipoId == TipoDatosExtra.ConfiguracionProcesoOrdenCompra)
                {
                    var configProceso = (ConfiguracionProcesoOrdenCompra)ConfiguracionProceso;
                    var itartsIDPedidoVenta = new List<int>();
                    var itordCompraIds = DocQueue.documento.itarts.Select(t => t.id).ToList();
                    // Starts from the sales-order lines that the relation table links to this
                    // document's lines; a configured entry with its own ids replaces this list
                    // further down.
                    itartsIDPedidoVenta = UOW.DC.itordcomprarelaitpedido.Where(t => itordCompraIds.Contains(t.itordcompraID)).Select(t=>t.itpedID).ToList();

                    var despachoDirecto = false;
                    // Direct dispatch counts only for a purchase invoice or a receipt remission
                    // whose document has the flag set; such lines are then reserved even when no
                    // status is configured.
                    if (new[] { ClasesComprobante.Compras.Codigo, ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo }.Contains(DocQueue.TipoDoc.clasedoc) && DocQueue.documento.despachodirecto)
                    {
                        despachoDirecto = true;
                    }

                    var workflowHelper = new WorkFlowHelperV2(UOW);

                    if (configProceso.ConfigOperationChangeStatusDocument != null)
                    {
                        foreach (var newEstadoStatus in configProceso.ConfigOperationChangeStatusDocument.NewStatusForItartsPedidoVentas)
                        {
                            // Despite its name this holds the entry's target status, not ids: it
                            // is compared with EstadoDocumento values, and null means no status
                            // change for this entry.
                            var idsItartsPedidosVenta = newEstadoStatus.NewStatus;
                            if (newEstadoStatus.ItartsIDToApplyNewStatus.Any())
                            {
                                // An entry with its own ids replaces the working list, and the
                                // replacement carries over to later entries that give none.
                                itartsIDPedidoVenta.Clear();
                                itartsIDPedidoVenta.AddRange(newEstadoStatus.ItartsIDToApplyNewStatus);
                            }

                            // Left as a query, so it runs as a subquery inside the document load
                            // below and yields each order id once; cancelled lines do not bring in
                            // their order.
                            var documentospedidos =
                                OC.itart.Where(i => itartsIDPedidoVenta.Contains(i.id) && i.estado != (short)EstadoDocumento.Anulado)
                                    .GroupBy(i => i.documentID).Select(g => g.Key);

                            // getting all itpedids
                            var documentospedidosCompleto = OC.documento
                                .Include(t => t.itarts)
                                .ThenInclude(t2 => t2.articulo)
                                .AsSplitQuery()
                                .Where(d => documentospedidos.Contains(d.id)).ToList();
                            // Keeps every non-cancelled line of the affected orders, not just the
                            // linked ones; this list is what the line lookup below and the
                            // per-order status pass work on.
                            itartsResto = documentospedidosCompleto.SelectMany(d => d.itarts, (d, it) => new { d, it }).Where(a => a.it.estado != (short)EstadoDocumento.Anulado)
                                .Select(a => a.it).ToList();

                            // set new status for all
                            var recsit = UOW.ItPedRelaDocCediRepo.GetQuery().Where(t => itartsIDPedidoVenta.Contains(t.itpedID)).ToList();
                            foreach (var itpedDocID in itartsIDPedidoVenta)
                            {
                                // Linked ids whose line is cancelled, or whose order was not
                                // loaded, find nothing here and are skipped.
                                var itpedDoc = itartsResto.SingleOrDefault(itd => itd.id == itpedDocID);
                                if (itpedDoc == null) continue;

                                var motivo = string.Empty;
                                var itRelated = await UOW.ItPedRelaDocCediRepo.GetItPedRelaDocCediAsync(itpedDoc.id);
                                // A child line (one with ordenpadre) copies its relation to the
                                // parent line in the same order. The field copied depends on the
                                // document class; a return clears the purchase links instead.
                                // The copy from itRelated is skipped when the line has no
                                // relation record.
                                if (itpedDoc.ordenpadre != null)
                                {
                                    // The parent is the line in the same order whose orden equals
                                    // this line's ordenpadre; with no such line the copy is
                                    // skipped.
                                    var itpadre = UOW.DC.itart.SingleOrDefault(t => t.documentID == itpedDoc.documentID && t.orden == itpedDoc.ordenpadre);
                                    if (itpadre != null)
                                    {
                                        var itparent = await UOW.ItPedRelaDocCediRepo.GetOrCreateItPedRelaDocCediAsync(itpadre.id);

                                        // Example: when a purchase order is processed, the parent
                                        // gets the child's itordcompraID, so parent and child
                                        // point to the same purchase-order line.
                                        if (tipoDoc.clasedoc == ClasesComprobante.OrdenDeCompra.Codigo && itRelated != null)
                                        {
                                            itparent.itordcompraID = itRelated.itordcompraID;
                                        }
                                        else if (tipoDoc.clasedoc == ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo && itRelated != null)
                                        {
                                            itparent.itremicompraID = itRelated.itremicompraID;
                                        }
                                        else if (tipoDoc.clasedoc == ClasesComprobante.Compras.Codigo && itRelated != null)
                                        {
                                            itparent.itcompraID = itRelated.itcompraID;
                                        }
                                        else if (tipoDoc.clasedoc == ClasesComprobante.DevolucionEnCompra.Codigo)
                                        {
                                            // A return clears the parent's invoice and
                                            // purchase-order links whether or not the child has a
                                            // relation record.
                                            itparent.itcompraID = null;
                                            itparent.itordcompraID = null;
                                        }
                                    }
                                }

                                if (itRelated != null)
                                {
                                    if (tipoDoc.clasedoc == ClasesComprobante.OrdenDeCompra.Codigo)
                                    {
                                        // The reason text uses the document number parsed as an
                                        // integer, so a number such as "0042" with tipo "OC" gives
                                        // "Número de OCA OC-42"; a non-numeric number makes
                                        // int.Parse throw.
                                        if (idsItartsPedidosVenta == EstadoDocumento.OrdenPreparadaEspera)
                                        {
                                            motivo = "Número de OCA " + DocQueue.documento.tipo + "-" + int.Parse(DocQueue.documento.numero).ToString();
                                        }
                                        else if (idsItartsPedidosVenta == EstadoDocumento.OrdenPreparadaPatio)
                                        {
                                            motivo = $"Número de OCA {DocQueue.documento.tipo}-{int.Parse(DocQueue.documento.numero).ToString()}, Fecha de OCA {DocQueue.documento.fecha.ToString("dd MMM yyyy")}";
                                        }

                                        if (idsItartsPedidosVenta == EstadoDocumento.Pendiente)
                                        {
                                            // Sending the line back to pending on a purchase order
                                            // unlinks it from the purchase-order line in its
                                            // relation record.
                                            itRelated.itordcompra = null;
                                            itRelated.itordcompraID = null;
                                        }
                                    }
                                    else if (tipoDoc.clasedoc == ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo)
                                    {
                                        if (idsItartsPedidosVenta == EstadoDocumento.OrdenPreparadaEspera)
                                        {
                                            motivo = "Remisión recepción compra " + DocQueue.documento.tipo + "-" + int.Parse(DocQueue.documento.numero).ToString();
                                        }
                                    }
                                    else if (tipoDoc.clasedoc == ClasesComprobante.Compras.Codigo)
                                    {
                                        if (idsItartsPedidosVenta == EstadoDocumento.OrdenPreparadaNavePosteriorCanal)
                                        {
                                            motivo = "Factura de compra " + DocQueue.documento.tipo + "-" + int.Parse(DocQueue.documento.numero).ToString();
                                        }
                                    }
                                    else if (tipoDoc.clasedoc == ClasesComprobante.DevolucionEnCompra.Codigo)
                                    {
                                        if (idsItartsPedidosVenta == EstadoDocumento.RevisarStatus)
                                        {
                                            // A return that sends the line to review unlinks it
                                            // from the purchase order, the purchase invoice and
                                            // the dispatch remission.
                                            itRelated.itordcompra = null;
                                            itRelated.itordcompraID = null;

                                            itRelated.itcompra = null;
                                            itRelated.itcompraID = null;

                                            itRelated.itremidesp = null;
                                            itRelated.itremidespID = null;

                                            // The external remission or invoice number is cleared
                                            // in the line's extra data and the object is written
                                            // back into the line's collection.
                                            var modelDatosExtra = itpedDoc.datosextra.FindObject<ItartPedidoVentaValemasDatosExtra>();
                                            modelDatosExtra.NumExternoRemisionFactura = null;
                                            DatosExtraHelper.AddObjectToCollection(modelDatosExtra, itpedDoc.datosextra);


                                            motivo = $"Cambio de estado generado por devolucion en compra {DocQueue.documento.tipo}-{int.Parse(DocQueue.documento.numero)}";
                                        }
                                    }
                                }

                                if (idsItartsPedidosVenta == EstadoDocumento.Pendiente)
                                {
                                    // Lines that were waiting, in the yard or prepared-and-waiting
                                    // are marked unsynchronized and get estadoproceso reset to 0
                                    // when they go back to pending.
                                    if (itpedDoc.estado == (int)EstadoDocumento.OrdenPreparadaEspera || itpedDoc.estado == (int)EstadoDocumento.OrdenPreparadaPatio || itpedDoc.estado == (int)EstadoDocumento.PedidoPreparadoEnEspera)
                                    {
                                        itpedDoc.documento.sincronizado = false;
                                        itpedDoc.estadoproceso = 0;
                                    }
                                }

                                if (idsItartsPedidosVenta != null || despachoDirecto)
                                {
                                    if (idsItartsPedidosVenta != null)
                                    {
                                        // A line already in the target status is first set to 0,
                                        // so the call below moves it from 0 into the target status
                                        // rather than from that same status.
                                        if (itpedDoc.estado == (short)idsItartsPedidosVenta)
                                        {
                                            itpedDoc.estado = 0;
                                        }

                                        await workflowHelper.ChangeStatusItart(itpedDoc.documento, itpedDoc, (EstadoDocumento)idsItartsPedidosVenta,
                                            ProcesoDocumento.usuario, motivo, GetNewServerDateWithElapsedTime(-1), true);
                                    }

                                    // Checked after the status call: lines now in the post-canal
                                    // state, or every line on direct dispatch, are queued for
                                    // stock reservation.
                                    if (itpedDoc.estado ==
                                        (int)EstadoDocumento.OrdenPreparadaNavePosteriorCanal
                                        || despachoDirecto)
                                    {
                                        itartsToChange.Add(itpedDoc);
                                    }
                                }
                            }

                            if (idsItartsPedidosVenta != null)
                            {
                                // Groups the live lines by their order entity, so each affected
                                // order is recomputed once for this status entry.
                                var documentosToCheck = itartsResto
                                    .GroupBy(t => t.documento)
                                    .Select(a => new { documento = a.Key, its = a });

                                foreach (var e in documentosToCheck)
                                {
                                    var doc = e.documento;
                                    var its = e.its;

                                    var itsCL = its.Select(i => i).ToList();
                                    
                                    // Kit line states are synchronized first, so the minimum
                                    // computed next is taken over the already synchronized lines.
                                    await WorkFlowHelper.SincronizarEstadoItartsKit(OC, doc, GetNewServerDateWithElapsedTime(-1), ProcesoDocumento.usuario);
                                    
                                    var newStatus = workflowHelper.GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(doc, itsCL);
                                    // The order's own status is set to the minimum status found
                                    // over its live lines in the sales-order approval flow.
                                    workflowHelper.ChangeStatusDocument(doc, newStatus, ProcesoDocumento.usuario, null, GetNewServerDateWithElapsedTime(-1));
                                }
                            }
                        }
                    }
                }
            }

            // Runs after all status changes so they are saved together with the inventory and
            // accounting postings; cost, purchase history and stock reservation then follow in
            // this order.
            await SaveChangesRegistrarInventarioYContabilizar();
            await GenerarArtCostoArticulo();
            await GenerarArtHistoCompra();
            await SepararItartsPedidoVenta(itartsToChange, itartsResto);
            await CompleteOperation();
        }

        /// <summary>
        /// Reserves stock (separado) for the sales-order lines that this purchase leaves ready to
        /// dispatch (post-canal state, or every linked line on direct dispatch), one sales order at
        /// a time, once the purchase is in stock. Only lines still alive in their order are taken
        /// (itartsResto holds the non-cancelled lines of the affected orders). Nothing is reserved
        /// when the company does not reserve stock for sales orders or stock control is off.
        /// </summary>
        private async Task SepararItartsPedidoVenta(List<itart> itartsToChange, List<itart> itartsResto)
        {
            // Nothing is reserved when none of the collected lines is ready to dispatch.
            if (!SeparaInvenPediven || !controlExistenciasActivado || !itartsToChange.Any())
                return;
            var fecha = GetNewServerDateWithElapsedTime(-1);
            // Last day of the server date's month, used as the balance cut-off date: a date in a
            // 30-day month gives day 30, February of a leap year gives day 29.
            var fechaHastaSaldo = new DateTime(fecha.Year, fecha.Month, DateTime.DaysInMonth(fecha.Year, fecha.Month));
            // Only queued lines that are also in itartsResto are taken; grouping by order entity
            // hands each sales order's lines to the picker in one call.
            foreach (var pedido in itartsToChange.Where(it => itartsResto.Contains(it)).GroupBy(it => it.documento))
            {
                // Both the sales document and the picker are disposed at the end of each order's
                // iteration, before the next order starts.
                using var docVenta = ERP.Sales.SalesDocumentFactory.Create(pedido.Key, UOW, DelegateCreateUoW, false);
                using var wmsPick = ERP.Sales.WMS.SalesOrderPickingFactory.Create(UOW, docVenta, fechaHastaSaldo, ProcesoDocumento.usuario);
                // Starts with empty lists for existing reservations and for per-line results, so
                // only the lines passed in are validated and reserved.
                await wmsPick.ValidarExistenciaYSepararPedidoVenta(pedido.ToList(), new List<separado>(), new List<Tuple<itart, string, separado>>());
            }
            // One save after all orders, so the reservations of every order are stored together.
            await OC.SaveChangesAsync();
        }
    }
}
