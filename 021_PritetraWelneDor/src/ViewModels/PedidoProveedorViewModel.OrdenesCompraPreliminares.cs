/*
 * Turns each preliminary purchase order in OrdenesCompraPreliminar into a saved purchase document.
 * For each group with at least one nonzero quantity, it builds the document through
 * DocCompraFactory with supplier, warehouse and cost center. It adds one item per pending line,
 * plus a freight item when the line has unit freight, and links each item to the sales-order items
 * listed in the line's extra data. Each document is saved with a process that moves those sales
 * items to partially closed, and its type and number are appended to pediProv's extra data. After
 * every group is handled, DocProcesado is raised and scheduled tasks are loaded once.
 */
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Entities;
using ERP.Entities.Results.Purchase;
using ERP.Sales.Constants;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.ViewModels
{
    public partial class PedidoProveedorViewModel : BindableUI
    {
        /// <summary>
        /// Metodo de calculo para la funcion sugerir cantidad a pedir
        /// </summary>
        public enum MetodoPedidoProv
        {
            SaldosMinMaxPorArticulo = 1,
            RotacionDiariaEnVentas = 2,
            SaldosMinMaxPorRotacionDiaria = 3,
            NoSugerirCantidadPedido = 4,
            DesdePedidoDeClientes = 5,
            /// <summary>
            /// Members without an explicit value continue from the previous one, so
            /// PedidoPrimeraVez is 6, DesdeRotacionParaProveedor 7 and
            /// DesdeRotacionParaProveedorArchivoExterno 8.
            /// </summary>
            PedidoPrimeraVez,
            DesdeRotacionParaProveedor,
            DesdeRotacionParaProveedorArchivoExterno
        }
		
        /// <summary>
        /// Handlers receive a progress message as plain text.
        /// </summary>
        public delegate void DocProcesadoEventHandler(string mensaje);

        /// <summary>
        /// Procesa y crea las ordenes de compra con los ret de cliente.
        /// </summary>
        /// <returns>Cantidad de documentos procesados</returns>
        public async Task<int> ProcesarOrdenesDeCompraPreliminares()
        {
            // Counts only documents whose save completed; groups skipped for having no quantity
            // are not counted.
            int ocsProcesadas = 0;
            foreach (PediprovOrdenCompraPreliminarResult ocprelimi in OrdenesCompraPreliminar)
            {
                List<PediprovdetResult> pdets = ocprelimi.pediprovdetResults;
                // An empty line list throws with the supplier's name, which ends the whole run, so
                // later groups are not processed.
                if (!pdets.Any())
                {
                    throw new ApplicationException("No hay items para generar la orden de compra con '" + ocprelimi.nomproveedor + "'");
                }

                // The first pass only decides whether the group has any line with a nonzero
                // pediprovdet.cantidadpres; a group with none is skipped silently.
                bool hayCantidades = false;
                foreach (PediprovdetResult l in pdets.ToList())
                {
                    if (l.pediprovdet.cantidadpres != 0)
                    {
                        if (!string.IsNullOrEmpty(l.datosextra))
                        {
                            DatosExtraHelper.FindObject<ItartCompraDatosExtra>(l.datosextra);
                        }

                        hayCantidades = true;
                    }
                }
                if (!hayCantidades)
                {
                    continue;
                }

                tipodoc tipodoc = await OC.tipodoc.SingleOrDefaultAsync(t => t.codigo == ocprelimi.tipodocID);
                // A new purchase document is created for every group that gets past the check
                // above.
                var ordenCompra = DocCompraFactory.Create(UoW, ocprelimi.tipodocID, OSUtil.GetComputerName(), DelegateCreateUoW);
                ordenCompra.OmitirPonerInfoStockEnItem = true;
                ordenCompra.Documento.fecha = DateTime.Now.Date;
                ordenCompra.Documento.observac = ocprelimi.observacion;
                tercero proveedor = OC.tercero.SingleOrDefault(t => t.id == ocprelimi.proveedorID);
                ordenCompra.SetProveedor(proveedor);
                ordenCompra.Documento.ccostoID = tipodoc.ccostoID;
                // The document's direct-dispatch flag is taken from the first line only and later
                // copied onto each item.
                ordenCompra.Documento.despachodirecto = pdets.First().despachodirecto;
                // This sums the result's own cantidadpres rather than pediprovdet.cantidadpres
                // used in the first pass; a zero total aborts the run.
                if (pdets.Sum(t => t.cantidadpres) == 0)
                {
                    throw new ApplicationException("No hay cantidades para pedir en el listado de articulos. Escriba una cantidad al menos.");
                }

                try
                {
                    ordenCompra.SetBodegaDocumento(ocprelimi.BodegaID);
                    // Items are numbered consecutively from 1. A freight item takes the number
                    // right after its product item and stores the product's number in ordenpadre.
                    int order = 1;

                    foreach (PediprovdetResult l in pdets.ToList())
                    {
                        pediprovdet pdet = l.pediprovdet;
                        if (pdet.cantidadpres == 0)
                        {
                            continue;
                        }

                        ItartCompraDatosExtra datosExtraItPedido = null;
                        if (!string.IsNullOrEmpty(l.datosextra))
                        {
                            datosExtraItPedido = DatosExtraHelper.FindObject<ItartCompraDatosExtra>(l.datosextra);
                            // Lines already flagged PediProvDetCruzado were placed on an earlier
                            // order and are skipped. The flag is set further down, so processing
                            // the same lines again does not duplicate them.
                            if (datosExtraItPedido != null && datosExtraItPedido.PediProvDetCruzado)
                            {
                                continue;
                            }
                        }
                        articulo art = OC.articulo.Single(t => t.codigo == pdet.articuloID);
                        // The item starts with quantity 1; its presentation, cost, warehouse and
                        // real quantity are set in the following calls.
                        itart itartDetail = ordenCompra.AdicionarItart(art, 1);
                        itartDetail.orden = order;
                        itartDetail.areadatosID = ordenCompra.Documento.areadatosID;
                        ordenCompra.SetPresentacion(pdet.presentacion, pdet.factorpres, itartDetail);
                        // Cost per presentation is the unit cost times the factor: vrcostounit
                        // 2.50 and factorpres 12 give 30.00.
                        ordenCompra.setVrCosto(Math.Round(pdet.vrcostounit * (decimal)pdet.factorpres, 2), itartDetail);
                        ordenCompra.SetBodegaItem(itartDetail, pdet.bodegaID);
                        if (ordenCompra.Documento.despachodirecto)
                        {
                            itartDetail.despachodirecto = ordenCompra.Documento.despachodirecto;
                        }

                        // cantidadpres is in base units and is divided into whole presentations.
                        // Math.Round on a decimal rounds half to even, so 30 units with factor 12
                        // (2.5) give 2, while 42 units (3.5) give 4.
                        decimal cantPresConsecutivo = Math.Round(pdet.cantidadpres / (decimal)pdet.factorpres, 0);
                        ordenCompra.SetCantidadPres(cantPresConsecutivo, itartDetail);

                        ItartCompraDatosExtra datosExtraItCompra = DatosExtraHelper.FindObject<ItartCompraDatosExtra>(l.datosextra);
                        // The IDs are copied before ItartsIDPedidoVenta is cleared, so the
                        // relation loop and the freight count below still see them.
                        List<int> itOrdCompraPedidoVentaItartsIds = datosExtraItCompra.ItartsIDPedidoVenta.ToList();

                        // creamos las relaciones itordcomprarelaitpedido con los datos extra de las relaciones del pedido.
                        foreach (int itpedid in itOrdCompraPedidoVentaItartsIds)
                        {
                            // Each sales item gets a relation row under the new purchase item, and
                            // its CEDI relation record, fetched or created, is pointed at this
                            // item.
                            var newRelDetOc = new itordcomprarelaitpedido() { itpedID = itpedid };
                            itartDetail.itordcomprarelaitpedidos_itordcompraID.Add(newRelDetOc);
                            (await UoW.ItPedRelaDocCediRepo.GetOrCreateItPedRelaDocCediAsync(itpedid)).itordcompra = itartDetail;
                        }
                        // The sales item IDs are removed from the extra data stored on the
                        // purchase item; the links now live in the relation rows.
                        datosExtraItCompra.ItartsIDPedidoVenta.Clear();

                        itartDetail.datosextra = l.datosextra;
                        // The line's extra data is copied first, then the modified object is
                        // merged into that collection.
                        itartDetail.datosextra = DatosExtraHelper.AddObjectToCollection(datosExtraItCompra, itartDetail.datosextra);
                        order++;
                        if (pdet.vrcostoflete != 0)
                        {
                            var tariva = OC.tariva.Where(t => t.codigo == pdet.tarivafleteID).Select(t => new { t.codigo, t.piva }).Single();
                            // The freight item is added with quantity 0 and marked as other costs.
                            // Its unit cost is zeroed and its total is set below instead.
                            itart itartDetailFlete = ordenCompra.AdicionarItart(art, 0);
                            itartDetailFlete.orden = order;
                            itartDetailFlete.ordenpadre = itartDetail.orden;
                            itartDetailFlete.otroscostos = true;
                            itartDetailFlete.despachodirecto = itartDetail.despachodirecto;
                            itartDetailFlete.areadatosID = ordenCompra.Documento.areadatosID;
                            ordenCompra.SetFactorpres(pdet.factorpres, itartDetailFlete);
                            ordenCompra.SetIva(pdet.tarivafleteID, tariva.piva, itartDetailFlete);
                            ordenCompra.setVrCosto(0, itartDetailFlete);

                            // Freight total is the unit freight scaled by the presentation factor
                            // and the presentations ordered: vrcostoflete 1.5, factorpres 12 and
                            // 2 presentations give 36.00.
                            decimal vrCosto = Math.Round(pdet.vrcostoflete * (decimal)pdet.factorpres * cantPresConsecutivo, 2);
                            // With direct dispatch, freight is charged per distinct sales document
                            // rather than per presentation. vrcostoflete 1.5, factorpres 12 and
                            // three items from two sales orders give 36.00. A zero result aborts
                            // the run.
                            if (itartDetailFlete.despachodirecto == true)
                            {
                                if (itOrdCompraPedidoVentaItartsIds.Count > 0)
                                {
                                    var srcItsPedidoVenta = OC.itart.Where(itped => itOrdCompraPedidoVentaItartsIds.Contains(itped.id)).Select(itped => itped.documentID).Distinct().ToList();
                                    vrCosto = Math.Round(pdet.vrcostoflete * (decimal)pdet.factorpres * srcItsPedidoVenta.Count, 2);
                                }
                                if (vrCosto == 0)
                                {
                                    throw new ApplicationException("No se generó un costo de flete para el articulo '" + itartDetailFlete.articuloID + "'");
                                }
                            }

                            ordenCompra.setVrCostoTotal(vrCosto, itartDetailFlete);
                            ordenCompra.SetBodegaItem(itartDetailFlete, pdet.bodegaID);
                            itartDetailFlete.datosextra = null;
                            itartDetailFlete.detalle = "Flete para " + art.detalle;
                            order++;

                        }

                        // The line is flagged as crossed and written back to both the result and
                        // its pediprovdet, so the stored line carries the flag.
                        if (datosExtraItPedido != null)
                        {
                            datosExtraItPedido.PediProvDetCruzado = true;
                            l.datosextra = DatosExtraHelper.AddObjectToCollection(datosExtraItPedido, l.datosextra);
                            pdet.datosextra = l.datosextra;
                        }
                    }

                    // Runs once, after every item and freight item of the document has been added.
                    ordenCompra.CalculoVertical();
                }
                catch (Exception e)
                {
                    // Any failure while building the document is wrapped and ends the run; earlier
                    // groups have already been saved by then.
                    throw new ApplicationException("Error creando compra", e);
                }
                try
                {
                    var config = new ConfigurationOperationChangeStatusDocument();
                    // The process created below will set the linked sales-order items to
                    // CerradoParcialmente, using the order's observation.
                    config.NewStatusForItartsPedidoVentas.Add(new NewStatusForItart { NewStatus = EstadoDocumento.CerradoParcialmente, Observation = ordenCompra.Documento.observac });

                    var datosExtrasOC = new ConfiguracionProcesoOrdenCompra();
                    datosExtrasOC.NuevoEstadoc = (int)EstadoDocumento.CerradoParcialmente;
                    datosExtrasOC.ConfigOperationChangeStatusDocument = config;
                    List<proceso> processRecepcionPedComp = new List<proceso>();
                    var processOrdenCompra = ProcessTaskManager.CreateProcessBussines(datosExtrasOC, OC.CurrentUser);
                    processRecepcionPedComp.Add(processOrdenCompra);

                    // Fin creación de datos de procesamiento y recepcion de ped prov
                    // Datos extras para referenciar doc generados
                    var pdedprovDatosExtra = new PediProvDatosExtra();
                    // The existing extra data is parsed if present, otherwise a fresh object is
                    // used. Each saved order appends its type and number, so the list grows across
                    // groups.
                    if (pediProv.datosextra != null)
                    {
                        pdedprovDatosExtra = JsonConvert.DeserializeObject<PediProvDatosExtra>(pediProv.datosextra);
                    }
                    pdedprovDatosExtra.DocsGenerados.Add(new TipoNumeroDoc() { TipoDoc = ordenCompra.Documento.tipo, NumDoc = ordenCompra.Documento.numero });
                    pediProv.datosextra = JsonConvert.SerializeObject(pdedprovDatosExtra);
                    // The process list travels with the save. pediProv.datosextra was already
                    // updated in memory before this call runs.
                    await new DocSaveManager(UoW, ordenCompra.Documento).SaveDocumentAsync(true, TipoConsecNuevoDoc.Siguiente, true, false, processRecepcionPedComp);
                    ocsProcesadas++;
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Error grabando orden de compra", e);
                }

            }

            // Lamar los procesos despues de haber guardado todas las ordenes de compra preliminar,
            // con el fin de llamar solo la desicion de estado de recepcion y no muchas veces
            if (DocProcesado != null)
            {
                // The message is sent only when a handler is subscribed.
                DocProcesado("Esperando procesos..");
            }
            await new ProcessTaskManager(DelegateCreateUoW).LoadTasksSchedulers();

            return ocsProcesadas;

        }
    }
}
