/*
 * Exposes sales orders to an API layer: one path reads a stored sales document into a PedidoVenta,
 * the other builds and saves a new sales document from one. Post checks the incoming order, fills
 * a SalesDocument with header data, payment lines and item lines, totals it, saves it, and can
 * then hand the saved order to a supplier purchasing manager to create purchase orders. Every
 * outcome, success or error, is collected with AddRequestResponse, and the accumulated
 * RequestResponses list is what Post returns. The three Get overloads share one query method that
 * filters documents by ID, type and number, or external number.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Integration;
using documento = ERP.Entities.documento;
using Pritetra.WelneDor.Purchase;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.Services.Base
{
    public class SalesOrderService : DocumentBaseService
    {
        /// <summary>
        /// Holds the purchasing manager created by the latest GenPurchaseOrderAuto call; each call
        /// replaces it, so it is not shared between orders.
        /// </summary>
        private SupplierPuchasingManager SupplierPuchasingManager;

        /// <summary>
        /// The three constructors only pass their arguments to DocumentBaseService, which supplies
        /// OC, UOW and CreateUoW used below.
        /// </summary>
        public SalesOrderService(ERPContext OC, int userLicenseID) : base(OC, userLicenseID) { }
        public SalesOrderService(int userLicenseID) : base(userLicenseID) { }
        public SalesOrderService(HttpRequestMessage request) : base(request) { }

        /// <summary>
        /// The number is compared as given, while Post stores it left-padded to 10 characters, so
        /// callers must pass the padded form to find orders created here.
        /// </summary>
        public async Task<PedidoVenta> Get(string tipo, string numero)
        {
            return await GetOrder(tipo: tipo, numero: numero);
        }
        public async Task<PedidoVenta> Get(int iD)
        {
            return await GetOrder(iD: iD);
        }

        public async Task<PedidoVenta> Get(string numexterno)
        {
            return await GetOrder(numexterno: numexterno);
        }

        /// <summary>
        /// Returns the accumulated response list instead of throwing: each failed check below
        /// throws after recording its own error, and the catch adds a second "Error - " entry, so a
        /// rejected order yields two error responses.
        /// </summary>
        public async Task<List<RequestResponse>> Post(PedidoVenta SalesOrder)
        {
            try
            {
                var Validations = Validate(SalesOrder);
                if (Validations.Count > 0)
                {
                    // Returns early with objrespList, before any document is created, whenever
                    // Validate reports at least one entry.
                    return objrespList;
                }


                // Promotions, the zero-total check and stock info on items are turned off for
                // documents built through this path.
                ERP.Sales.SalesDocument salesDocumentW = new(UOW, SalesOrder.tipo, Environment.MachineName, CreateUoW)
                {
                    PromocionesActivadas = false,
                    ValidarVrTotalCero = false,
                    OmitirPonerInfoStockEnItem = true
                };

                // Seller and collector IDs are optional; each is checked against the tercero table
                // only when supplied.
                if (SalesOrder.vendedorID != null && !OC.tercero.Where(t => t.id == SalesOrder.vendedorID).Any())
                {
                    var mensajeErr = "El tercero vendedor : " + SalesOrder.vendedorID + " no existe en el sistema";
                    AddRequestResponse(new RequestResponse(SalesOrder.tipo + "-" + SalesOrder.numero, Constants.Others.ResponseTypeMessage.Error, mensajeErr));
                    throw new InvalidOperationException(mensajeErr);
                }

                if (SalesOrder.cobradorID != null && !OC.tercero.Where(t => t.id == SalesOrder.cobradorID).Any())
                {
                    var mensajeErr = "El tercero cobrador : " + SalesOrder.cobradorID + " no existe en el sistema";
                    AddRequestResponse(new RequestResponse(SalesOrder.tipo + "-" + SalesOrder.numero, Constants.Others.ResponseTypeMessage.Error, mensajeErr));
                    throw new InvalidOperationException(mensajeErr);
                }

                if (SalesOrder.FideProgramaID.HasValue && !OC.fideprograma.Where(t => t.id == SalesOrder.FideProgramaID).Any())
                {
                    var mensajeErr = $"El programa de fidelización : {SalesOrder.FideProgramaID} no existe en el sistema";
                    AddRequestResponse(new RequestResponse(SalesOrder.tipo + "-" + SalesOrder.numero, Constants.Others.ResponseTypeMessage.Error, mensajeErr));
                    throw new InvalidOperationException(mensajeErr);
                }

                // An order needs at least one product line and at least one payment line; a null
                // or empty list is rejected the same way.
                if (SalesOrder.DetallesPedido == null || SalesOrder.DetallesPedido.Count == 0)
                {
                    var mensajeErr = "La órden no contiene el detalle de los productos";
                    AddRequestResponse(new RequestResponse(SalesOrder.tipo + "-" + SalesOrder.numero, Constants.Others.ResponseTypeMessage.Error, mensajeErr));
                    throw new InvalidOperationException(mensajeErr);
                }

                if (SalesOrder.DetallesPago == null || SalesOrder.DetallesPago.Count == 0)
                {
                    var mensajeErr = "La órden no contiene el detalle del pago";
                    AddRequestResponse(new RequestResponse(SalesOrder.tipo + "-" + SalesOrder.numero, Constants.Others.ResponseTypeMessage.Error, mensajeErr));
                    throw new InvalidOperationException(mensajeErr);
                }

                #region Actualizar datos en documento

                // newDocument is the entity held by the wrapper, so the header fields set below
                // and the lines added through the wrapper end up on the same document.
                var newDocument = salesDocumentW.Documento;

                var fechahoraactual = UOW.DC.GetDateTime();

                salesDocumentW.SetNumexterno(SalesOrder.numexterno);
                newDocument.tipo = SalesOrder.tipo;
                // Shorter numbers are zero-filled, e.g. "123" becomes "0000000123"; a number of 10
                // or more characters is left as it is.
                newDocument.numero = SalesOrder.numero.PadLeft(10, '0');
                newDocument.anulado = false;
                newDocument.revisado = null;
                // The incoming fecha is a string and is parsed with the current culture; both
                // fecha1 and fecha2 take only the date part of fechacreacion.
                newDocument.fecha = Convert.ToDateTime(SalesOrder.fecha);

                newDocument.fecha1 = SalesOrder.fechacreacion.Date;
                newDocument.fecha2 = SalesOrder.fechacreacion.Date;

                newDocument.anulado = false;
                newDocument.estadoproceso = (short)Constants.EstadoProceso.Pendiente;

                newDocument.terceroID1 = SalesOrder.terceroID1;
                newDocument.vendedorID = SalesOrder.vendedorID;
                newDocument.cobradorID = SalesOrder.cobradorID;
                newDocument.logfecreo = DateTime.Now;
                newDocument.areadatosID = SalesOrder.areadatosID;
                newDocument.datosextra = SalesOrder.datosextra;
                newDocument.fideprogramaID = SalesOrder.FideProgramaID;

                newDocument.sincronizado = false;

                // Approves the header before any lines exist; the item loop repeats this approval
                // after each added line.
                ERP.Core.WorkFlowHelper.ChangeStatusDocument(UOW.DC, newDocument, Constants.EstadoDocumento.Aprobado, UOW.DC.CurrentUser, null, fechahoraactual);

                #endregion

                #region FPagos
                foreach (ItfpagoPedidoVenta itfpagoPedidoVenta in SalesOrder.DetallesPago)
                {
                    var fpagoDb = UOW.FPagoRepo.GetById(itfpagoPedidoVenta.fpagoID);

                    if (fpagoDb == null)
                    {
                        var mensajeErr = "La forma de pago del pedido con código: " + itfpagoPedidoVenta.fpagoID + " no existe en la base de datos";
                        AddRequestResponse(new RequestResponse(SalesOrder.tipo + "-" + SalesOrder.numero, Constants.Others.ResponseTypeMessage.Error, mensajeErr));
                        throw new InvalidOperationException(mensajeErr);
                    }

                    // Each payment line is added with a zero value and then overwritten with the
                    // amount sent in the order; an unknown fpagoID aborts the whole order.
                    var itFPEnDocumento = salesDocumentW.AddItfpago(fpagoDb, 0m);
                    itFPEnDocumento.areadatosID = SalesOrder.areadatosID;
                    itFPEnDocumento.vrfpago = itfpagoPedidoVenta.vrpago;
                    itFPEnDocumento.num = itfpagoPedidoVenta.num;
                }
                #endregion

                #region Items

                foreach (ItartPedidoVenta itartPedidoVenta in SalesOrder.DetallesPedido)
                {
                    // Lines without an articuloID are skipped silently instead of rejected.
                    if (!string.IsNullOrEmpty(itartPedidoVenta.articuloID))
                    {
                        ERP.Core.ProductCRUDHelper crud = new(UOW.DC);

                        var itartArticulo = UOW.ArticuloRepo.GetById(itartPedidoVenta.articuloID);
                        // The document's price list is switched to this line's listprecioID before
                        // the article is added, so each line can use its own list.
                        salesDocumentW.SetListPrecioDoc(itartPedidoVenta.listprecioID);
                        // The item is added with quantity 1; SetCantidadPres below then applies
                        // the requested quantity to that item.
                        var itArtnew = salesDocumentW.AddItart(
                            art: itartArticulo,
                            cant: 1,
                            editando: true);

                        itArtnew.detalle = itartPedidoVenta.detalle;

                        salesDocumentW.SetCantidadPres(itartPedidoVenta.cantidadpres, itArtnew);

                        itArtnew.datosextra = itartPedidoVenta.datosextra;
                        itArtnew.catalogoID = itartPedidoVenta.catalogoID;

                        itArtnew.vringresoredepunto = itartPedidoVenta.vringresoredepunto;

                        newDocument.sincronizado = false;

                        ERP.Core.WorkFlowHelper.ChangeStatusDocument(UOW.DC, newDocument, Constants.EstadoDocumento.Aprobado, UOW.DC.CurrentUser, null, fechahoraactual);

                        await ERP.Core.WorkFlowHelper.ChangeStatusItart(UOW.DC, newDocument, itArtnew, Constants.EstadoDocumento.Aprobado, UOW.DC.CurrentUser, null, fechahoraactual);

                        // For a kit, its component lines are those whose ordenpadre equals the
                        // kit's orden; lines with no parent read as -1 and never match.
                        if (itArtnew.tipoit == (short)Constants.itart_tipoit.KIT)
                        {
                            // Este debería ser el último item del Kit que es procesado
                            IEnumerable<Entities.itart> itarts = newDocument.itarts.Where(t => t.ordenpadre.GetValueOrDefault(-1) == itArtnew.orden);
                            foreach (Entities.itart itart in itarts)
                            {
                                // Components inherit the kit's datosextra and are approved with
                                // the same user and timestamp as the kit.
                                itart.datosextra = itArtnew.datosextra;
                                await ERP.Core.WorkFlowHelper.ChangeStatusItart(UOW.DC, newDocument, itart, Constants.EstadoDocumento.Aprobado, UOW.DC.CurrentUser, null, fechahoraactual);
                            }
                        }
                    }
                }

                #endregion

                #region addition
                // Runs once after all lines are in place, so the totals cover every item and
                // payment added above.
                salesDocumentW.CalculoVerticalItart();
                #endregion

                // The incoming note is stored with a fixed prefix; a null observacion leaves only
                // the prefix.
                newDocument.observac = "API WEB pritelor. " + SalesOrder.observacion;
                newDocument.imputado = true;
                newDocument.monedaext = SalesOrder.monedaext;

                #region Save information

                // The save happens before the success response and before any purchase orders, so
                // the purchasing step reads an already stored order.
                await salesDocumentW.SaveAsync(false);

                AddRequestResponse(new RequestResponse(newDocument.tipo + " " + newDocument.numero, Constants.Others.ResponseTypeMessage.Ok, "Pedido generado exitosamente"));

                // Purchase order generation runs only on request; its failure lands in the catch
                // after the sales order has been saved and reported as generated.
                if (SalesOrder.GenerarOrdenDeCompraAutomatica)
                {
                    var ordenesDeCompra = await GenPurchaseOrderAuto(newDocument);

                    if (ordenesDeCompra != null)
                    {
                        foreach (var ordenDeCompra in ordenesDeCompra)
                        {
                            // Each returned purchase order identifier becomes its own success
                            // entry; a null identifier is reported as an empty string.
                            AddRequestResponse(new RequestResponse(ordenDeCompra ?? "", Constants.Others.ResponseTypeMessage.Ok, "Órden de compra automática generada exitosamente"));
                        }
                    }
                }



                #endregion

            }
            catch (Exception ex)
            {
                AddRequestResponse(new RequestResponse("", Constants.Others.ResponseTypeMessage.Error, "Error - " + ex.Message));
            }

            return RequestResponses;

        }

        /// <summary>
        /// Creates a supplier-order header, then drives the purchasing manager through a fixed
        /// order of calls: load the matching sales orders, build the preliminary orders, and
        /// generate the purchase orders, returning their identifiers.
        /// </summary>
        private async Task<List<string>> GenPurchaseOrderAuto(documento newDocument)
        {
            pediprov pediprov = new()
            {
                tipo = Constants.TipoPedidoProveedor.PedidoAProveedor.Codigo,
                nombre = $"Pedido a proveedor API {DateTime.Now}",
                fecha = DateTime.Now
            };

            // The header is saved at once through OC, before the purchasing manager is built
            // around it.
            UOW.PediProvRepo.Add(pediprov);
            OC.SaveChanges();

            SupplierPuchasingManager = new(UOW, CreateUoW, pediprov, SupplierPuchasingManager.MetodoPedidoProv.PedidoVentaWeb);
            var estadosfiltro = new Constants.EstadoDocumento[] { Constants.EstadoDocumento.Aprobado };
            // Restricted to the new document's ID and date, pedido type, unconsolidated and
            // approved, so only the order just saved is selected.
            var pedidos = await UOW.DocumentoRepo.GetSalesOrderByStateResults(newDocument.fecha, newDocument.fecha, tipo: Constants.ClasesComprobante.Pedido.Codigo,
                estadosfiltro: estadosfiltro, consolidado: false, docID: newDocument.id);
            await SupplierPuchasingManager.CrearPedidoAProveedorDesdePedidosDeVenta(pedidos);
            SupplierPuchasingManager.GenerarOrdenesCompraMetodoPedidosVentasPreliminar();
            return await SupplierPuchasingManager.GenerarOrdenCompra();
        }


        /// <summary>
        /// Filters are combined with AND; with no argument given the query spans all documents, and
        /// SingleOrDefaultAsync throws when more than one row matches.
        /// </summary>
        private async Task<PedidoVenta> GetOrder(int? iD = null, string tipo = null, string numero = null, string numexterno = null)
        {
            IQueryable<documento> documentos = OC.documento.Select(doc => doc);
            if (iD != null)
            {
                documentos = documentos.Where(d => d.id == iD);
            }
            // Giving either tipo or numero compares both, so a call with only tipo also requires
            // numero to equal null.
            if (tipo != null || numero != null)
            {
                documentos = documentos.Where(d => d.tipo == tipo && d.numero == numero);
            }

            if (numexterno != null)
            {
                documentos = documentos.Where(d => d.numexterno == numexterno);
            }

            // The projection is translated into one query; fecha is returned as "dd-MMM-yyyy"
            // text, codigoexterno repeats numero, shipping tax is fixed at 0 and a null
            // vringresoredepunto reads as 0.
            var docum = await documentos.Select(doc => new PedidoVenta
            {
                id = doc.id,
                tipo = doc.tipo,
                numero = doc.numero,
                empresaID = doc.empresaID,
                estado = doc.estado,
                numexterno = doc.numexterno,
                fecha = doc.fecha.ToString("dd-MMM-yyyy"),
                anulado = doc.anulado,
                observacion = doc.observac,
                docrelaID = doc.docrela1ID,
                bodegaID = doc.bodegaID,
                areadatosID = doc.areadatosID,
                terceroID1 = doc.terceroID1,
                terceroID2 = doc.tercero2ID,

                CrearTer = false,
                CrearTerEstablecimiento = false,
                vendedorID = doc.vendedorID,
                cobradorID = doc.cobradorID,
                estadoproceso = (short)doc.estadoproceso,
                codigoexterno = doc.numero,
                observacion2 = doc.observac2,
                fechacreacion = doc.fecha,
                monedaext = doc.monedaext,
                vrsubtotal = doc.vrsubtotal,
                vrdescuento = doc.vrdto,
                vrtotal = doc.vrtotal,
                vrimpuesto = doc.vriva,
                vrenvio = doc.vrfletes,
                vrimpuestoenvio = 0,

                datosextra = doc.datosextra,
                idexterno = doc.idexterno,
                geocoordenadas = doc.geocoordenadas,

                FideProgramaID = doc.fideprogramaID,
                DetallesPedido = doc.itarts.Select(t => new ItartPedidoVenta
                {
                    id = t.id,
                    documentID = t.documentID,
                    tipoit = t.tipoit,
                    articuloID = t.articuloID,
                    bodegaID = t.bodegaID,
                    areadatosID = t.areadatosID,
                    tarivaID = t.tarivaID,
                    listprecioID = t.listprecioID,
                    detalle = t.detalle,
                    cantidadpres = t.cantidadpres,
                    vrprecio = t.vrprecio,
                    vringresoredepunto = t.vringresoredepunto == null ? 0m : (decimal)t.vringresoredepunto,
                    vrsubtotal = t.vrcosto,
                    vrtotal = t.vrcostototal,
                    vrimpuesto = t.vriva,
                    vrdescuento = t.vrdto,
                    orden = t.orden,
                    catalogoID = t.catalogoID,
                    NombreCatalogo = t.artcatalogo.nombre,
                    datosextra = t.datosextra,
                }).ToList(),
                DetallesPago = doc.itfpagos.Select(f => new ItfpagoPedidoVenta { id = f.id, documentID = f.documentID, num = f.num, fpagoID = f.fpagoID, vrpago = f.vrfpago }).ToList(),
                DetallesImpuesto = doc.itarts.Select(i => new ImpuestoPedidoVenta { id = i.id, documentID = i.documentID, impuestoID = i.tarivaID, vrimpuesto = i.vriva }).ToList(),

            }).SingleOrDefaultAsync();

            // The state name is resolved after the query; Enum.GetName gives null when estado
            // matches no EstadoDocumento member.
            if (docum != null)
                docum.nombreestado = Enum.GetName(typeof(Constants.EstadoDocumento), docum.estado);

            return docum;
        }
    }
}
