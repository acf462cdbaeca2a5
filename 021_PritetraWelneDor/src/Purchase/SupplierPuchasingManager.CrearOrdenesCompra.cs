/*
 * Turns each preliminary supplier order in OrdenesCompraPreliminar into a saved purchase-order
 * document. For each supplier it first checks that at least one item still has a requested
 * quantity and is not marked PediProvDetCruzado. It then builds the document through
 * DocCompraFactory, adding one line per item plus an optional freight line. Each line is linked to
 * the sales-order item IDs stored in that item's datosextra JSON. The document is saved with a
 * process that sets the PorAutorizar status, and used items are flagged so a later run skips them.
 * Any failure is rethrown as ApplicationException and stops the remaining suppliers; after the
 * loop, DocProcesado is raised and task schedulers are loaded.
 */
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Entities;
using ERP.Entities.Results.Purchase;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor.Purchase
{
    public partial class SupplierPuchasingManager : BindableBase
    {
        /// <summary>
        /// Signature of the DocProcesado callback, which receives a progress message such as the
        /// one sent before the schedulers load.
        /// </summary>
        public delegate void DocProcesadoEventHandler(string mensaje);

        /// <summary>
        /// Returns one "tipo-numero" string per saved purchase order. Suppliers skipped because no
        /// item qualifies add nothing, so the list can be shorter than OrdenesCompraPreliminar.
        /// </summary>
        public async Task<List<string>> CreateOrdenesCompraAsync()
        {
            int numOC = 0;

            List<string> documentos = new List<string>();
            foreach (var ocprelimi in OrdenesCompraPreliminar)
            {
                var pediprovdetResults = ocprelimi.pediprovdetResults;
                // An empty supplier entry is an error, not a skip, so one empty entry aborts the
                // whole run.
                if (!pediprovdetResults.Any())
                {
                    throw new ApplicationException($"No hay items para generar la orden de compra con '{ocprelimi.nomproveedor}'");
                }

                // Pre-scan: this becomes true once an item has a nonzero cantidadpres and either
                // has no datosextra or has one not flagged PediProvDetCruzado; otherwise the
                // supplier is skipped without creating a document.
                bool algunItemTieneCantidadSolicitada = false;
                foreach (PediprovdetResult item in pediprovdetResults.ToList())
                {
                    if (item.pediprovdet.cantidadpres == 0) { continue; }

                    DatosExtraHelper.GetObjectsFromJSON(item.datosextra);

                    if (string.IsNullOrEmpty(item.datosextra)) 
                    {
                        algunItemTieneCantidadSolicitada = true;
                        continue;
                    }

                    var d = DatosExtraHelper.FindObject<ItartCompraDatosExtra>(item.datosextra);
                    if (d.PediProvDetCruzado) { continue; }
                    algunItemTieneCantidadSolicitada = true;
                }

                if (!algunItemTieneCantidadSolicitada) { continue; }

                // The document type row is read for its ccostoID, which becomes the order's cost
                // center below.
                var t = await this.OC.tipodoc.SingleOrDefaultAsync(t => t.codigo == ocprelimi.tipodocID);

                var doc = DocCompraFactory.Create(UoW, ocprelimi.tipodocID, OSUtil.GetComputerName(), DelegateCreateUoW);
                doc.OmitirPonerInfoStockEnItem = true;

                doc.Documento.fecha = DateTime.Now.Date;
                doc.Documento.observac = ocprelimi.observacion;

                tercero pro = this.OC.tercero.SingleOrDefault(t => t.id == ocprelimi.proveedorID);
                doc.SetProveedor(pro);

                doc.Documento.ccostoID = t.ccostoID;

                // Direct dispatch is taken from the first item only and applies to the whole
                // document; lines copy it below only when it is true.
                doc.Documento.despachodirecto = pediprovdetResults.First().despachodirecto;

                // This sums the result-level cantidadpres over all items, including items the
                // pre-scan would skip.
                if (pediprovdetResults.Sum(t => t.cantidadpres) == 0)
                {
                    throw new ApplicationException($"No hay cantidades para pedir en el listado de articulos. Escriba una cantidad al menos.");
                }

                try
                {
                    doc.SetBodegaDocumento(ocprelimi.BodegaID);
                    // consecOrden numbers lines in insertion order. A freight line takes the
                    // number right after its product line, so both additions advance it.
                    int consecOrden = 1;
                    foreach (var item in pediprovdetResults.ToList())
                    {
                        var pdet = item.pediprovdet;
                        if (pdet.cantidadpres == 0) continue;

                        DatosExtraHelper.GetObjectsFromJSON(item.datosextra);
                        ItartCompraDatosExtra? itdatosextra = null;
                        if (!string.IsNullOrEmpty(item.datosextra))
                        {
                            itdatosextra = DatosExtraHelper.FindObject<ItartCompraDatosExtra>(item.datosextra);
                            // Same skip rule as the pre-scan, so only items counted there produce
                            // lines.
                            if (itdatosextra.PediProvDetCruzado) { continue; }
                        }

                        articulo art = this.OC.articulo.Single(t => t.codigo == pdet.articuloID);
                        // The line is added with quantity 1; the real quantity is set later by
                        // SetCantidadPres, once the presentation factor is applied.
                        var itOrd = doc.AdicionarItart(art, 1, makeIva: true);
                        itOrd.orden = consecOrden;            
                        itOrd.areadatosID = doc.Documento.areadatosID;

                        doc.SetPresentacion(pdet.presentacion, (int)pdet.factorpres, itOrd);
                      
                        // Cost is per presentation: unit cost × factor, e.g. 0.75 × 12 = 9.00.
                        // factorpres is truncated to int here and in the freight formulas.
                        doc.setVrCosto(Math.Round(pdet.vrcostounit * (int)pdet.factorpres, 2), itOrd);
                        doc.SetBodegaItem(itOrd, pdet.bodegaID);
                     
                        if (doc.Documento.despachodirecto)
                        {
                            itOrd.despachodirecto = doc.Documento.despachodirecto;
                        }

                        // Requested units are converted to presentations and rounded to a whole
                        // number, e.g. 30 / 12 = 2.5, which Math.Round's default to-even rounding
                        // gives as 2.
                        var cantidadOC = Math.Round(pdet.cantidadpres / (decimal)pdet.factorpres, 0);
                        
                        doc.SetCantidadPres(cantidadOC, itOrd);

                        var itdatosextraOC = DatosExtraHelper.FindObject<ItartCompraDatosExtra>(item.datosextra);
                        var itOrdCompraPedidoVentaItartsIds = itdatosextraOC.ItartsIDPedidoVenta.ToList();
                        // Each linked sales-order item gets a relation row on this line, and its
                        // ItPedRelaDocCedi record is pointed at the line.
                        foreach (int itpedID in itOrdCompraPedidoVentaItartsIds)
                        {
                            var rela = new itordcomprarelaitpedido { itpedID = itpedID };
                            itOrd.itordcomprarelaitpedidos_itordcompraID.Add(rela);

                            var r = await this.UoW.ItPedRelaDocCediRepo.GetOrCreateItPedRelaDocCediAsync(itpedID);
                            r.itordcompra = itOrd;
                        }

                        // The IDs are cleared before datosextra is written back, so the purchase
                        // line's JSON keeps its other data but not the IDs already stored as
                        // relations.
                        itdatosextraOC.ItartsIDPedidoVenta.Clear();
                        itOrd.datosextra = item.datosextra;
                        itOrd.datosextra = DatosExtraHelper.AddObjectToCollection(itdatosextraOC, itOrd.datosextra);

                        consecOrden++;
                        // Nonzero freight adds a separate zero-quantity line for the same article,
                        // tied to its product line by ordenpadre and flagged otroscostos.
                        if (pdet.vrcostoflete != 0)
                        {
                            // Single throws if the freight tax code is missing or duplicated.
                            var itOcosto = this.OC.tariva.Where(t => t.codigo == pdet.tarivafleteID).Select(t => new { t.codigo, t.piva }).Single();

                            var itOCosto = doc.AdicionarItart(art, 0, makeIva: true);
                            itOCosto.orden = consecOrden;
                            itOCosto.ordenpadre = itOrd.orden;
                            itOCosto.otroscostos = true;
                            itOCosto.despachodirecto = itOrd.despachodirecto;
                            itOCosto.areadatosID = doc.Documento.areadatosID;

                            doc.SetFactorpres(pdet.factorpres, itOCosto);
                            doc.SetIva(pdet.tarivafleteID, itOcosto.piva, itOCosto);

                            // Unit cost stays zero; the freight amount is applied only through
                            // setVrCostoTotal.
                            doc.setVrCosto(0, itOCosto);
                            // Without direct dispatch the freight total is unit freight × factor ×
                            // presentations ordered; e.g. 2.50 × 12 × 2 = 60.00.
                            var total = Math.Round(pdet.vrcostoflete * (int)pdet.factorpres * cantidadOC, 2);

                            if (itOCosto.despachodirecto == true)
                            {
                                // With direct dispatch and linked sales items, freight is charged
                                // once per distinct sales document, e.g. 2.50 × 12 × 3 documents =
                                // 90.00. Without links, the presentation-based total stays.
                                if (itOrdCompraPedidoVentaItartsIds.Count > 0)
                                {
                                    var consIdDoc = this.OC.itart.Where(itped => itOrdCompraPedidoVentaItartsIds.Contains(itped.id))
                                   .Select(itped => itped.documentID).Distinct().ToList();
                                    total = Math.Round(pdet.vrcostoflete * (int)pdet.factorpres * (decimal)consIdDoc.Count, 2);
                                }

                                // Under direct dispatch a zero freight total is rejected.
                                if (total == 0)
                                {
                                    throw new ApplicationException($"No se generó un costo de flete para el articulo '{itOCosto.articuloID}'");
                                }
                            }

                            doc.setVrCostoTotal(total, itOCosto);
                            doc.SetBodegaItem(itOCosto, pdet.bodegaID);

                            // The freight line carries no datosextra, so it holds no sales-order
                            // links.
                            itOCosto.datosextra = null;
                            itOCosto.detalle = "Flete para " + art.detalle;
                            consecOrden++;
                        }

                        // Flagging the preliminary item as crossed and copying its JSON to pdet
                        // makes both loops skip it if the method runs again on the same data.
                        if (itdatosextra != null)
                        {
                            itdatosextra.PediProvDetCruzado = true;
                            item.datosextra = DatosExtraHelper.AddObjectToCollection(itdatosextra,
                                item.datosextra);
                            pdet.datosextra = item.datosextra;
                        }
                    }
                    // Totals are computed once, after all lines have been added.
                    doc.CalculoVertical();
                }
                catch (Exception ex)
                {
                    // Wraps any build error raised before the save step below.
                    throw new ApplicationException("Error creando compra", ex);
                }

                try
                {
                    List<proceso> lstProcesos = new List<proceso>();
                    var configProc = new ConfiguracionProcesoOrdenCompra();
                    // The order is saved with a process that moves it to PorAutorizar. The same
                    // status, with the order's observation, is also added to
                    // NewStatusForItartsPedidoVentas.
                    configProc.NuevoEstadoc = (int)EstadoDocumento.PorAutorizar;
                    ConfigurationOperationChangeStatusDocument configCambiarEstado1 = new ConfigurationOperationChangeStatusDocument();
                    configCambiarEstado1.NewStatusForItartsPedidoVentas.Add(new NewStatusForItart() { NewStatus = EstadoDocumento.PorAutorizar, Observation = doc.Documento.observac });
                    configProc.ConfigOperationChangeStatusDocument = configCambiarEstado1;
                    proceso procOrden = ProcessTaskManager.CreateProcessBussines(configProc, this.OC.CurrentUser);
                    lstProcesos.Add(procOrden);

                    var docSaveManager = new DocSaveManager(this.UoW, doc.Documento);
                    await docSaveManager.SaveDocumentAsync(true, TipoConsec: TipoConsecNuevoDoc.GuardarConsecDocNuevoRequeridoProximoDisponible, procesos: lstProcesos);
                    // The reference is built from tipo and numero after SaveDocumentAsync returns.
                    documentos.Add($"{doc.Documento.tipo}-{doc.Documento.numero}");
                    numOC++;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error grabando orden de compra", ex);
                }
            }

            if (DocProcesado != null)
            {
                DocProcesado("Esperando procesos..");
            }
            // Runs once after the loop, not once per order.
            var scheduler = new ProcessTaskManager(this.DelegateCreateUoW);
            await scheduler.LoadTasksSchedulers();
            return documentos;
        }
    }
}
