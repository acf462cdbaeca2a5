/*
 * Turns the selected lines of a supplier order into purchase or warehouse-transfer documents and
 * persists the line data. Both preliminary builders reset _ordenesCompraPreliminar and fill it
 * with one PediprovOrdenCompraPreliminarResult per group of lines; GenerarPedidoABodega then reads
 * OrdenesCompraPreliminar and creates and saves one DocNotinv per entry. The generic builder
 * splits each line by its per-warehouse quantities, while the sales-order builder uses lines that
 * CrearPedidoAProveedorDesdePedidosDeVenta adds from pending customer-order quantities.
 * ComandoGuardar copies each line's per-warehouse quantities into its purchase extra data and
 * saves the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Purchase;
using ERP.Constants;
using Fennetix.Common.Core;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Serialization;
using ERP.Core.DatosExtra;
using ERP.Core.Exceptions;
using ERP.Core;

namespace Pritetra.WelneDor.ViewModels
{
    public partial class PedidoProveedorViewModel:BindableUI
    {

        /// <summary>
        /// Builds preliminary orders by splitting each selected line with a positive quantity into
        /// one copy per entry of its per-warehouse quantities, then grouping the copies by
        /// supplier, supplier name, destination warehouse and origin warehouse. A line with no
        /// per-warehouse entries yields no copy and so appears in no order.
        /// </summary>
        public List<PediprovOrdenCompraPreliminarResult> GenerarOrdenesCompraGenericoPreliminar()
        {

            // Stays null unless the order type is PedidoAProveedor, so orders of other types carry
            // no document type.
            string tipodoc = null;

            if (Tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
            {
                if (string.IsNullOrEmpty(ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value))
                {
                    throw new ValidationException("No ha especificado el tipo de documento para orden de compra. Para configurarlo, ingrese a parametros de empresa, opción Compras", null);
                }
                tipodoc = ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value;
                
            }
            

            // Replaced on every call, so earlier preliminary orders are discarded rather than
            // merged.
            _ordenesCompraPreliminar = new List<PediprovOrdenCompraPreliminarResult>();

            

            // Only the sel flag decides which lines are used; the quantity filter is applied in
            // the loop below.
            var detsOrdenados = PediProvDetResults.Where(t => t.sel).Select(det => det).OrderBy(t => t.proveedorID).ToList();
            List<PediprovdetResult> batchPedidosProveedor = new List<PediprovdetResult>();
            try
            {
                foreach (var PediprovDets in detsOrdenados.Where(t => t.cantidadpres > 0).ToList())
                {
                    foreach (var itemCantBodegaOrdenDeComprar in PediprovDets.PediprovdetCantidadesBodegasOrdenCompraResult)
                    {
                        // The entity is cloned so that changing the warehouse, factor and quantity here
                        // leaves the original request line untouched.
                        var PedProvDetC = CloneHelper.Clone(PediprovDets.pediprovdet, null, null, true);
                        PedProvDetC.bodegaID = itemCantBodegaOrdenDeComprar.BodegaID;
                        PedProvDetC.factorpres = itemCantBodegaOrdenDeComprar.FactorPres;
                        PedProvDetC.cantidadpres = itemCantBodegaOrdenDeComprar.CantidadPres;

                        // The result wrapper is cloned too and pointed at the cloned entity, so
                        // each copy reports its own warehouse, origin and quantity. Example: a
                        // line with entries for two warehouses, 6 and 4 units, gives two copies
                        // with cantidadpres 6 and 4.
                        PediprovdetResult PedProvDetResultC = CloneHelper.Clone(PediprovDets, null, null, true);
                        PedProvDetResultC.pediprovdet = PedProvDetC;
                        PedProvDetResultC.bodegaID = PedProvDetC.bodegaID;
                        PedProvDetResultC.BodegaOrigenID = itemCantBodegaOrdenDeComprar.BodegaOrigenID;
                        PedProvDetResultC.cantidadpres = itemCantBodegaOrdenDeComprar.CantidadPres;
                        PedProvDetResultC.FactorPres = PedProvDetC.factorpres;

                        batchPedidosProveedor.Add(PedProvDetResultC);
                    }

                }
            }catch(Exception ex)
            { throw ex; }
            

            // Grouping by all four keys means one supplier sending to two warehouses, or from two
            // origins, produces separate orders. The chained Selects only lift the key parts into
            // a flat object next to the group.
            var detsPorProveedor = batchPedidosProveedor.OrderBy(det => det.proveedorID).ThenBy(det => det.bodegaID)
            .GroupBy(det => new { 
                det.proveedorID,
                det.nomproveedor,
                det.bodegaID,
                det.BodegaOrigenID
            }).
            Select(gPediprovDets => new{ gPediprovDets,  gPediprovDets.Key.proveedorID})
            .Select(conProveedor => new { conProveedor, conProveedor.gPediprovDets.Key.nomproveedor })
            .Select(conNombre => new { conNombre, conNombre.conProveedor.gPediprovDets.Key.bodegaID })
            .Select(conBodega => new { conBodega, conBodega.conNombre.conProveedor.gPediprovDets.Key.BodegaOrigenID })
            .Select(conOrigen => new                    
            {                        
                proveedorID = conOrigen.conBodega.conNombre.conProveedor.proveedorID,
                nomproveedor = conOrigen.conBodega.conNombre.nomproveedor,
                bodegaID = conOrigen.conBodega.bodegaID,
                BodegaOrigenID = conOrigen.BodegaOrigenID, 
                gPediprovDets = conOrigen.conBodega.conNombre.conProveedor.gPediprovDets
            }).ToList();

            foreach (var det in detsPorProveedor)
            {
                // Each group becomes one order whose lines are the cloned copies, not the lines
                // shown in the grid.
                var ordenCompraPreliminar = new PediprovOrdenCompraPreliminarResult
                {
                    tipodocID = tipodoc,
                    nomproveedor = det.nomproveedor,
                    proveedorID = det.proveedorID,
                    BodegaID = det.bodegaID,
                    BodegaOrigenID = det.BodegaOrigenID,
                    pediprovdetResults = det.gPediprovDets.ToList()

                };
                _ordenesCompraPreliminar.Add(ordenCompraPreliminar);
            }

            return _ordenesCompraPreliminar;
        }

        /// <summary>
        /// Preliminary purchase orders for the customer-order method: a supplier-order detail and
        /// purchase extra data (ItartCompraDatosExtra, no sales lines tied) are made for each selected line with a pending quantity (those lines come from the sales
        /// orders and carry none), and the lines are grouped into one order per warehouse of the
        /// sales orders, addressed to the supplier of this supplier order.
        /// </summary>
        public List<PediprovOrdenCompraPreliminarResult> GenerarOrdenesCompraMetodoPedidosVentasPreliminar()
        {
            if (string.IsNullOrEmpty(ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value))
            {
                throw new ValidationException("No ha especificado el tipo de documento para orden de compra. Para configurarlo, ingrese a parametros de empresa, opción Compras", null);
            }
            string tipodoc = ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value;
            _ordenesCompraPreliminar = new List<PediprovOrdenCompraPreliminarResult>();
            // Lines without a positive cantidadpedida are left out even when selected.
            var lineas = PediProvDetResults.Where(t => t.sel && t.cantidadpedida > 0).ToList();
            foreach (var det in lineas)
            {
                // The ??= assignments only fill what is missing, so a supplier or warehouse
                // already set on the line is kept; an empty warehouse falls back to the one taken
                // from the sales order.
                det.proveedorID ??= pediProv.proveedorID;
                det.nomproveedor ??= ProveedorArticulo?.nombrecompleto;
                det.bodegaID ??= det.pediprovBodegaCodigo;
                // Overwritten on every call, so the quantity to purchase always follows the
                // pending sales quantity.
                det.cantidadpres = det.cantidadpedida;
                det.datosextra ??= DatosExtraHelper.AddObjectToCollection(new ItartCompraDatosExtra(), null);
                // Created only once; if the line already has a detail entity it is kept as is, and
                // its quantity is not refreshed from cantidadpedida here.
                det.pediprovdet ??= new pediprovdet
                {
                    datosextra = det.datosextra,
                    pediprovID = pediProv.id,
                    articuloID = det.produ.invref,
                    factorpres = 1,
                    presentacion = null,
                    proveedorID = det.proveedorID,
                    bodegaID = det.bodegaID,
                    vrcostounit = det.costocompra,
                    cantidadpressugerida = det.cantidadpedida,
                    cantidadpres = det.cantidadpedida,
                    despachodirecto = false
                };
            }
            // Origin and destination are both set to the line's warehouse, so each order stays
            // within one warehouse.
            foreach (var g in lineas.GroupBy(det => new { det.proveedorID, det.nomproveedor, det.bodegaID }))
            {
                _ordenesCompraPreliminar.Add(new PediprovOrdenCompraPreliminarResult
                {
                    tipodocID = tipodoc,
                    nomproveedor = g.Key.nomproveedor,
                    proveedorID = g.Key.proveedorID,
                    BodegaID = g.Key.bodegaID,
                    BodegaOrigenID = g.Key.bodegaID,
                    pediprovdetResults = g.ToList()
                });
            }
            return _ordenesCompraPreliminar;
        }

        /// <summary>
        /// Suggested order from the sales rotation: CargarDocumentoPedidoProveedor builds it.
        /// </summary>
        public Task CrearPedidoAProveedorDesdeRotacionVentas() => CargarDocumentoPedidoProveedor();

        /// <summary>
        /// Adds to the suggested order the quantities still pending on the selected customer orders
        /// (PedidosClientes unless a list is passed): ordered minus invoiced, less what supplier
        /// orders already cover. Lines are merged by product reference; a new line takes the
        /// warehouse and date of the first order that brings it. Then filters and totals.
        /// </summary>
        public async Task CrearPedidoAProveedorDesdePedidosDeVenta(List<PedidoVentaAprobaResult> pedidoVentaAprobaResults = null)
        {
            // With neither a passed list nor PedidosClientes there is nothing to add, and Filtrar
            // and Calcular are not run.
            pedidoVentaAprobaResults ??= PedidosClientes;
            if (pedidoVentaAprobaResults == null)
                return;
            foreach (var pedidoVentaApResult in pedidoVentaAprobaResults.Where(x => x.sel))
            {
                // Three separate queries per selected order read its lines, its warehouse and its
                // date.
                var pedidodet = await UoW.PedidoVentaDetRepo.DbSet.Where(x => x.doctoid == pedidoVentaApResult.docped.doctoid).ToListAsync();
                var bodega = await UoW.PedidoVentaRepo.DbSet.Where(x => x.doctoid == pedidoVentaApResult.docped.doctoid).Select(x => x.bodega).FirstOrDefaultAsync();
                var fechaPedido = await UoW.PedidoVentaRepo.DbSet.Where(x => x.doctoid == pedidoVentaApResult.docped.doctoid).Select(x => x.fecha).FirstOrDefaultAsync();
                foreach (var pedidodetInfo in pedidodet)
                {
                    // Pending quantity is ordered minus invoiced, less the open part of each
                    // supplier-order link. Example: ordered 10, invoiced 3, one link with cantidad
                    // 5 and cantidadfacturada 1 gives 7 − 4 = 3.
                    var cantidadpedida = pedidodetInfo.cantidadpedida - pedidodetInfo.cantidadfacturada;
                    cantidadpedida -= UoW.PedidoVentaPedProvRepo.DbSet.Where(x => x.pedidoventadetid == pedidodetInfo.pedidoventadetid)
                        .Select(x => x.cantidad - x.cantidadfacturada).ToList().Sum();
                    // Fully covered or over-covered lines add nothing.
                    if (cantidadpedida <= 0)
                        continue;
                    // Merging by product reference adds to any existing line for that product,
                    // including lines from the rotation suggestion or from an earlier customer
                    // order.
                    var detRelacion = PediProvDetResults.FirstOrDefault(x => x.produ != null && x.produ.invref == pedidodetInfo.invrefcodigo);
                    if (detRelacion != null)
                    {
                        detRelacion.cantidadpedida += cantidadpedida;
                        continue;
                    }
                    var invRefCodigo = pedidodetInfo.invref.codigo;
                    var pedidodetResult = new PediprovdetResult
                    {
                        sel = true,
                        produ = UoW.ProduRepo.DbSet.Where(x => x.invref == invRefCodigo).FirstOrDefault(),
                        nombreProducto = pedidodetInfo.invref.nombre
                    };
                    // The loaded product's invref is set to the sales line's reference code.
                    pedidodetResult.produ.invref = invRefCodigo;
                    pedidodetResult.cantidadpedida = cantidadpedida;
                    pedidodetResult.bodegasugerida = bodega.codigo + " - " + bodega.nombre;
                    pedidodetResult.pediprovBodegaCodigo = bodega.codigo;
                    pedidodetResult.fechaPedido = fechaPedido;
                    PediProvDetResults.Add(pedidodetResult);
                }
            }
            // Filtering and totals run once after all orders are merged, not per order.
            Filtrar();
            Calcular();
        }

        /// <summary>
        /// Creates and saves one document per preliminary order, from the origin warehouse to the
        /// destination warehouse. Returns the number of item lines added across all documents, not
        /// the number of documents.
        /// </summary>
        public async Task<int> GenerarPedidoABodega()
        {
            int nCreadas = 0;
            foreach (var ocprelimi in OrdenesCompraPreliminar)
            {
                // This local hides the view model's property of the same name; inside the loop it
                // means the lines of this order only.
                var PediProvDetResults = ocprelimi.pediprovdetResults;
                if (!PediProvDetResults.Any())
                {
                    // Documents of earlier orders in the loop are already saved when this or the
                    // zero-quantity check throws.
                    throw new ValidationException("No hay items para generar el pedido a bodega para '" + ocprelimi.nomproveedor + "'", null);
                }

                tipodoc tipoDocPedProv = await OC.tipodoc.SingleOrDefaultAsync(t => t.codigo == ocprelimi.tipodocID);
                var BodegaSyvafenCompras = UoW.BodegaRepo.GetById(ocprelimi.BodegaID);
                var BodegaOrigen = UoW.BodegaRepo.GetById(ocprelimi.BodegaOrigenID);

                // The document type comes from the preliminary order's tipodocID, so it must match
                // an existing tipodoc code for tipoDocPedProv to be usable.
                DocNotinv DocNotinvCompra = DocNotinvFactory.Create(
                    UoW,
                    tipoDocPedProv.codigo,
                    OSUtil.GetComputerName(),
                    DelegateCreateUoW);

                DocNotinvCompra.Documento.fecha = DateTime.Now.Date;
                DocNotinvCompra.Documento.terceroID1 = pediProv.proveedorID;
                DocNotinvCompra.Documento.areadatosID = BodegaOrigen.areadatosID;

                // This second assignment replaces the supplier set above, so the saved document's
                // third party is the destination warehouse's responsible.
                DocNotinvCompra.Documento.terceroID1 = BodegaSyvafenCompras.responsa;
                DocNotinvCompra.SetBodegaDocumento(BodegaOrigen.codigo);
                DocNotinvCompra.SetBodega2Documento(BodegaSyvafenCompras.codigo);
                

                DocNotinvCompra.Documento.ccostoID = tipoDocPedProv.ccostoID;


                // Checked on the result's cantidadpres, while the item loop below skips on the
                // entity's cantidadpres; the generic builder sets both to the same value.
                if (PediProvDetResults.Sum(t => t.cantidadpres) == 0)
                {
                    throw new ValidationException("No hay cantidades para pedir en el listado de articulos. Escriba una cantidad al menos.", null);
                }


                int idx = 1;
                foreach (PediprovdetResult itemResult in PediProvDetResults.ToList())
                {
                    pediprovdet pdet = itemResult.pediprovdet;
                    if (pdet.cantidadpres == 0)
                    {
                        continue;
                    }

                    // Single throws if the article code is missing or duplicated.
                    articulo art = OC.articulo.Single(t => t.codigo == pdet.articuloID);
                    itart dr = DocNotinvCompra.AdicionarItemConArt(art, 1, true);
                    dr.orden = idx;
                    dr.areadatosID = BodegaOrigen.areadatosID;
                    DocNotinvCompra.SetPresentacion(pdet.presentacion, pdet.factorpres, dr, false);
                    // Unit value is the unit cost times the presentation factor, rounded to two
                    // decimals. Example: cost 1.234 with factor 12 gives 14.808, stored as 14.81.
                    DocNotinvCompra.SetVrunit(Decimal.Round((pdet.vrcostounit * pdet.factorpres), 2), dr, false);
                    DocNotinvCompra.SetBodegaItem(dr, BodegaSyvafenCompras.codigo);
                    DocNotinvCompra.SetCantidadPres(pdet.cantidadpres, dr, false);
                    dr.cantidadsugerida = pdet.cantidadpres;
                    idx++;
                    nCreadas++;
                }
                // Totals are computed after all items are added, before saving.
                DocNotinvCompra.CalculoVertical();
                try
                {
                    var save = new DocSaveManager(UoW, DocNotinvCompra.Documento);
                    await save.SaveDocumentAsync(true, TipoConsecNuevoDoc.Documento);
                }
                catch (Exception ex)
                {
                    // Wraps any save failure, keeping the original as inner exception.
                    throw new ApplicationException("Error grabando documento", ex);
                }
            }

            // Runs once after every document has been saved, to let scheduled processes pick them
            // up.
            DocProcesado?.Invoke("Esperando procesos..");
            var taskMan = new ProcessTaskManager(DelegateCreateUoW);
            await taskMan.LoadTasksSchedulers();

            return nCreadas;
        }

        public async Task ComandoGuardar()
        {



            // Stores each line's per-warehouse quantities in its ItartCompraDatosExtra object so
            // they persist with the detail, then saves once for all lines.
            foreach (PediprovdetResult PPDetRes in PediProvDetResults)
            {
                // The extra data is read from the result's datosextra but written back into the
                // entity's datosextra below.
                ItartCompraDatosExtra extra = DatosExtraHelper.FindObject<ItartCompraDatosExtra>(PPDetRes.datosextra);
                List<PediprovdetCantidadBodegaOrdenCompraResult> listaCantidadesBodegOrdenCompra = new List<PediprovdetCantidadBodegaOrdenCompraResult>();
                // A new list is built so the extra data holds its own list, not the collection
                // bound to the line.
                foreach (var cantidadBodegaOCompra in PPDetRes.PediprovdetCantidadesBodegasOrdenCompraResult)
                { listaCantidadesBodegOrdenCompra.Add(cantidadBodegaOCompra);}
                extra.PediprovdetCantidadesBodegasOrdenCompraResult = listaCantidadesBodegOrdenCompra;
                PPDetRes.pediprovdet.datosextra = DatosExtraHelper.AddObjectToCollection(extra, PPDetRes.pediprovdet.datosextra);
            }            
            // A single save covers every line; nothing is saved before the loop ends.
            await OC.SaveChangesAsync();

        }



    }
}
