/*
 * Turns the selected supplier-order lines into preliminary purchase orders, then turns each
 * preliminary order into a saved document. GenerarOrdenesCompraGenericoPreliminar and
 * GenerarOrdenesCompraMetodoPedidosVentasPreliminar both rebuild _ordenesCompraPreliminar and
 * return it. GenerarOrdenCompra and GenerarPedidoABodega walk OrdenesCompraPreliminar, build one
 * document per entry on the shared UoW, and save each in turn; both load the task schedulers only
 * once, after the last save. ComandoGuardar copies each line's per-warehouse quantity breakdown
 * into its detail's extra data and commits all lines with a single SaveChangesAsync.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Exceptions;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Purchase;
using ERP.Transactions;
using Pritetra.WelneDor.Sales;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.Purchase;

public partial class SupplierPuchasingManager : BindableBase
{
    public List<PediprovOrdenCompraPreliminarResult> GenerarOrdenesCompraGenericoPreliminar()
    {
        // The document type is set only for supplier-type orders. For any other type, every
        // preliminary order built below carries a null tipodocID.
        string tipodoc = null;
        if (pediProv.tipo == TipoPedidoProveedor.PedidoAProveedor.Codigo)
        {
            if(string.IsNullOrEmpty(ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value))
                throw new ValidationException("No ha especificado el tipo de documento para orden de compra. Para configurarlo, ingrese a parametros de empresa, opción Compras");
            tipodoc = ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value;
        }
        _ordenesCompraPreliminar = [];
        // OrderBy is stable, so lines from the same supplier keep their on-screen order among
        // themselves.
        List<PediprovdetResult> PediprovDetsSelect = PediProvDetResults.Where(t => t.sel).Select(det => det).OrderBy(t => t.proveedorID).ToList();
        List<PediprovdetResult> PediprovdetsOrdenCompraTemp = [];
        try
        {
            // Only the line-level presented quantity is tested here. The per-warehouse entries
            // expanded below keep their own quantities unchanged.
            var gruposConCantidadPresDiferenteDeCero = PediprovDetsSelect.Where(t => t.cantidadpres > 0).ToList();
            foreach (PediprovdetResult pediprovDetSelect in gruposConCantidadPresDiferenteDeCero)
            {
                // Each warehouse entry becomes a separate line. A line with entries for warehouses
                // A and B yields two lines, each with that entry's warehouse, factor and quantity.
                // A line with no entries contributes nothing.
                foreach (PediprovdetCantidadBodegaOrdenCompraResult item in pediprovDetSelect.PediprovdetCantidadesBodegasOrdenCompraResult)
                {
                    // The detail and the result line are both cloned before the entry's values are
                    // written. The clone's pediprovdet is then replaced by the edited detail, so
                    // both carry the same warehouse, factor and quantity.
                    pediprovdet pediprovdetClone = pediprovDetSelect.pediprovdet.Clone();
                    pediprovdetClone.bodegaID = item.BodegaID;
                    pediprovdetClone.factorpres = item.FactorPres;
                    pediprovdetClone.cantidadpres = item.CantidadPres;

                    PediprovdetResult pDetResultClone = pediprovDetSelect.Clone();
                    pDetResultClone.pediprovdet = pediprovdetClone;
                    pDetResultClone.bodegaID = pediprovdetClone.bodegaID;
                    pDetResultClone.BodegaOrigenID = item.BodegaOrigenID;
                    pDetResultClone.cantidadpres = item.CantidadPres;
                    pDetResultClone.FactorPres = pediprovdetClone.factorpres;

                    PediprovdetsOrdenCompraTemp.Add(pDetResultClone);
                }
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }

        // The key also holds the supplier name and the origin warehouse. Supplier 10 with lines
        // for warehouse 01 from origins 05 and 06 therefore gives two orders. Grouping keeps
        // first-seen order, so the prior orderby leaves the groups sorted by supplier, then
        // warehouse.
        var item2 = (from det in PediprovdetsOrdenCompraTemp
                     orderby det.proveedorID, det.bodegaID
                     group det by new { det.proveedorID, det.nomproveedor, det.bodegaID, det.BodegaOrigenID } into gPediprovDets
                     let proveedorID = gPediprovDets.Key.proveedorID
                     let nomproveedor = gPediprovDets.Key.nomproveedor
                     let bodegaID = gPediprovDets.Key.bodegaID
                     let BodegaOrigenID = gPediprovDets.Key.BodegaOrigenID
                     select new { proveedorID, nomproveedor, bodegaID, BodegaOrigenID, gPediprovDets }).ToList();
        // Each group becomes one preliminary order. All of them share the same document type.
        foreach (var x in item2)
        {
            PediprovOrdenCompraPreliminarResult ocPreliminar = new()
            {
                tipodocID = tipodoc,
                nomproveedor = x.nomproveedor,
                proveedorID = x.proveedorID,
                BodegaID = x.bodegaID,
                BodegaOrigenID = x.BodegaOrigenID,
                pediprovdetResults = x.gPediprovDets.ToList()
            };
            _ordenesCompraPreliminar.Add(ocPreliminar);
        }
        return _ordenesCompraPreliminar;
    }

    /// <summary>
    /// Preliminary purchase orders for the customer-order method: the lines built from the sales
    /// orders (CrearPedidoAProveedorDesdePedidosDeVenta) carry the product, the pending quantity and
    /// the sales order's warehouse but no supplier-order detail nor purchase extra data (ItartCompraDatosExtra,
    /// no sales lines tied) yet, so both are made per selected line with a pending quantity, and the lines are grouped into one order per warehouse of the sales
    /// orders, all addressed to the supplier of this supplier order.
    /// </summary>
    public List<PediprovOrdenCompraPreliminarResult> GenerarOrdenesCompraMetodoPedidosVentasPreliminar()
    {
        // Unlike the generic method, this one always needs the configured document type.
        if (string.IsNullOrEmpty(ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value))
            throw new ValidationException("No ha especificado el tipo de documento para orden de compra. Para configurarlo, ingrese a parametros de empresa, opción Compras");
        string tipodoc = ParametrosCompra.TipodocOrdenCompraAprovisionaPedidoVenta.Value;
        _ordenesCompraPreliminar = [];
        // Lines are picked by the ordered quantity, not the presented one, so a line with nothing
        // ordered is skipped.
        var lineas = PediProvDetResults.Where(t => t.sel && t.cantidadpedida > 0).ToList();
        foreach (var det in lineas)
        {
            // The ??= assignments fill only missing values. A line that already has a supplier,
            // warehouse, extra data or detail keeps it, for example when this runs a second time.
            det.proveedorID ??= pediProv.proveedorID;
            det.nomproveedor ??= ProveedorArticulo?.nombrecompleto;
            // When no warehouse is set, the line falls back to the warehouse code of its sales
            // order.
            det.bodegaID ??= det.pediprovBodegaCodigo;
            // The presented quantity is overwritten on every run. A detail kept from an earlier
            // run keeps its own cantidadpres, which may differ.
            det.cantidadpres = det.cantidadpedida;
            // Starts a new extra-data collection holding an empty ItartCompraDatosExtra, so
            // ComandoGuardar's FindObject has an object to find.
            det.datosextra ??= DatosExtraHelper.AddObjectToCollection(new ItartCompraDatosExtra(), null);
            // A factor of 1 means the presented quantity is counted in units. GenerarOrdenCompra
            // then prices each unit at costocompra × 1, for example 12.5 → 12.50.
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
        foreach (var g in lineas.GroupBy(det => new { det.proveedorID, det.nomproveedor, det.bodegaID }))
        {
            // Origin and destination are the same warehouse, so the document's two warehouses
            // match.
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
    /// Suggested order from the sales rotation (minimum replenishment, budget and production plan
    /// methods): the suggestion routine of SupplierPuchasingManager.SugerirPedido.cs, named BtnSugerirPedido
    /// after the screen button that ran it.
    /// </summary>
    public Task CrearPedidoAProveedorDesdeRotacionVentas() => BtnSugerirPedido();

    /// <summary>
    /// When set, the rotation suggestion uses the categorised variant of the supplier-order query.
    /// </summary>
    public bool PedidoPreferenciasDetalle { get; set; }


    /// <summary>
    /// Builds and saves one purchase-order document per preliminary order and returns their
    /// "tipo-numero" labels. Checks run inside the loop, so a later order that fails leaves the
    /// earlier orders saved.
    /// </summary>
    public async Task<List<string>> GenerarOrdenCompra()
    {
        int nCreadas = 0;
        List<string> purchaseOrdersCreated = new();

        foreach (PediprovOrdenCompraPreliminarResult ocprelimi in OrdenesCompraPreliminar)
        {
            // This local hides the class property of the same name and holds only this preliminary
            // order's lines.
            List<PediprovdetResult> PediProvDetResults = ocprelimi.pediprovdetResults;
            if (!PediProvDetResults.Any())
            {
                throw new ValidationException("No hay items para generar la orden de compra para '" + ocprelimi.nomproveedor + "'");
            }

            // Throws if more than one document type has this code.
            tipodoc otipodoc = await OC.tipodoc.SingleOrDefaultAsync(t => t.codigo == ocprelimi.tipodocID);
            bodega bodega = UoW.BodegaRepo.GetById(ocprelimi.BodegaID);
            bodega bodegaOrigen = UoW.BodegaRepo.GetById(ocprelimi.BodegaOrigenID);
            DocOrden docOrden = DocOrdenFactory.Create(UoW, otipodoc.codigo, OSUtil.GetComputerName(), DelegateCreateUoW);

            docOrden.Documento.fecha = DateTime.Now.Date;
            docOrden.Documento.terceroID1 = pediProv.proveedorID;
            docOrden.Documento.areadatosID = bodegaOrigen.areadatosID;
            docOrden.Documento.terceroID1 = bodega.responsa;

            // The origin warehouse becomes the document warehouse, and the destination becomes its
            // second warehouse.
            docOrden.SetBodegaDocumento(ocprelimi.BodegaOrigenID);
            docOrden.SetBodega2Documento(ocprelimi.BodegaID);
            docOrden.Documento.ccostoID = otipodoc.ccostoID;

            // Quantities 0 and 0 throw here. Quantities 5 and 0 pass, and the zero line is skipped
            // in the loop below.
            if (PediProvDetResults.Sum(t => t.cantidadpres) == 0)
            {
                throw new ValidationException("No hay cantidades para pedir en el listado de articulos. Escriba una cantidad al menos.");
            }
            // Only lines that are added get a number. Quantities 3, 0 and 2 give orden values 1
            // and 2.
            int orden = 1;
            foreach (PediprovdetResult pDetResult in PediProvDetResults.ToList())
            {
                pediprovdet pdet = pDetResult.pediprovdet;
                if (pdet.cantidadpres == 0)
                {
                    continue;
                }
                // Single throws when the article code is missing or appears more than once.
                articulo articulo = OC.articulo.Single(t => t.codigo == pdet.articuloID);
                itart ItemOrdenCompra = docOrden.AdicionarItemConArt(articulo, 1, true);
                ItemOrdenCompra.orden = orden;
                ItemOrdenCompra.areadatosID = bodegaOrigen.areadatosID;

                docOrden.SetPresentacion(pdet.presentacion, pdet.factorpres, ItemOrdenCompra, false);
                // The per-unit cost times the factor gives the price per presentation. For
                // example, 4.125 × 12 = 49.5 → 49.50, and 1.333 × 3 = 3.999 → 4.00. Math.Round
                // defaults to to-even rounding, so 0.125 becomes 0.12.
                docOrden.SetVrunit(Math.Round(pdet.vrcostounit * pdet.factorpres, 2), ItemOrdenCompra, false);
                // Every item gets the document's default warehouse for new items, not a per-line
                // warehouse.
                docOrden.SetBodegaItem(ItemOrdenCompra, docOrden.BodegaPredetNuevoItartID);

                // The suggested quantity is recorded equal to the quantity actually ordered.
                docOrden.SetCantidadPres(pdet.cantidadpres, ItemOrdenCompra);
                ItemOrdenCompra.cantidadsugerida = (decimal?)pdet.cantidadpres;
                orden++;
            }
            nCreadas++;
            // The label is read from the document before it is saved.
            purchaseOrdersCreated.Add(docOrden.Documento.tipo + "-" + docOrden.Documento.numero);
            // Totals are calculated before saving, so the saved document carries them.
            docOrden.CalculoVertical();
            try
            {
                DocSaveManager DocSaveManager = new(UoW, docOrden.Documento);
                // The flag passed is whether the document is new, meaning its id is zero or less.
                await DocSaveManager.SaveDocumentAsync(docOrden.Documento.id <= 0);
            }
            catch (Exception ex)
            {
                // Any save failure is wrapped, with the original kept as the inner exception.
                throw new ApplicationException("Error grabando documento", ex);
            }
        }
        // Runs after every document is saved: reports the wait, then loads the schedulers.
        DocProcesado?.Invoke("Esperando procesos..");
        ProcessTaskManager _prgManager = new(DelegateCreateUoW, null);
        await _prgManager.LoadTasksSchedulers();
        return purchaseOrdersCreated;
    }


    /// <summary>
    /// Follows the same steps as GenerarOrdenCompra, warehouses and pricing included, but builds
    /// DocNotinv documents through DocNotinvFactory.
    /// </summary>
    public async Task<List<string>> GenerarPedidoABodega()
    {
        int nCreadas = 0;
        List<string> salesOrdersCreated = new();

        foreach (PediprovOrdenCompraPreliminarResult ocprelimi in OrdenesCompraPreliminar)
        {
            List<PediprovdetResult> PediProvDetResults = ocprelimi.pediprovdetResults;
            if (!PediProvDetResults.Any())
            {
                throw new ValidationException("No hay items para generar el pedido a bodega para '" + ocprelimi.nomproveedor + "'");
            }

            tipodoc otipodoc = await OC.tipodoc.SingleOrDefaultAsync(t => t.codigo == ocprelimi.tipodocID);
            bodega bodega = UoW.BodegaRepo.GetById(ocprelimi.BodegaID);
            bodega bodegaOrigen = UoW.BodegaRepo.GetById(ocprelimi.BodegaOrigenID);
            DocNotinv docNotInv = DocNotinvFactory.Create(UoW, otipodoc.codigo, OSUtil.GetComputerName(), DelegateCreateUoW);

            docNotInv.Documento.fecha = DateTime.Now.Date;
            docNotInv.Documento.terceroID1 = pediProv.proveedorID;
            docNotInv.Documento.areadatosID = bodegaOrigen.areadatosID;
            docNotInv.Documento.terceroID1 = bodega.responsa;

            docNotInv.SetBodegaDocumento(ocprelimi.BodegaOrigenID);
            docNotInv.SetBodega2Documento(ocprelimi.BodegaID);
            docNotInv.Documento.ccostoID = otipodoc.ccostoID;

            // A whole group with zero quantity throws. A zero line inside an otherwise valid group
            // is skipped.
            if (PediProvDetResults.Sum(t => t.cantidadpres) == 0)
            {
                throw new ValidationException("No hay cantidades para pedir en el listado de articulos. Escriba una cantidad al menos.");
            }
            int orden = 1;
            foreach (PediprovdetResult pDetResult in PediProvDetResults.ToList())
            {
                pediprovdet pdet = pDetResult.pediprovdet;
                if (pdet.cantidadpres == 0)
                {
                    continue;
                }
                articulo articulo = OC.articulo.Single(t => t.codigo == pdet.articuloID);
                // Item numbering, the presentation price (cost × factor, rounded to 2 places) and
                // the default warehouse work as in GenerarOrdenCompra.
                itart ItemOrdenCompra = docNotInv.AdicionarItemConArt(articulo, 1, true);
                ItemOrdenCompra.orden = orden;
                ItemOrdenCompra.areadatosID = bodegaOrigen.areadatosID;

                docNotInv.SetPresentacion(pdet.presentacion, pdet.factorpres, ItemOrdenCompra, false);
                docNotInv.SetVrunit(Math.Round(pdet.vrcostounit * pdet.factorpres, 2), ItemOrdenCompra, false);
                docNotInv.SetBodegaItem(ItemOrdenCompra, docNotInv.BodegaPredetNuevoItartID);

                docNotInv.SetCantidadPres(pdet.cantidadpres, ItemOrdenCompra);
                ItemOrdenCompra.cantidadsugerida = (decimal?)pdet.cantidadpres;
                orden++;
            }
            nCreadas++;
            salesOrdersCreated.Add(docNotInv.Documento.tipo + "-" + docNotInv.Documento.numero);
            docNotInv.CalculoVertical();
            try
            {
                DocSaveManager DocSaveManager = new(UoW, docNotInv.Documento);
                // The new-document flag comes from the id, as in GenerarOrdenCompra.
                await DocSaveManager.SaveDocumentAsync(docNotInv.Documento.id <= 0);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error grabando documento", ex);
            }
        }
        // Schedulers are loaded once, after the last inventory note is saved.
        DocProcesado?.Invoke("Esperando procesos..");
        ProcessTaskManager _prgManager = new(DelegateCreateUoW, null);
        await _prgManager.LoadTasksSchedulers();
        return salesOrdersCreated;
    }

    /// <summary>
    /// Saves the per-warehouse quantities entered on every line, selected or not, with one commit.
    /// </summary>
    public async Task ComandoGuardar()
    {
        foreach (var item in PediProvDetResults)
        {
            // Gets the purchase extra object already held in the line's extra data. The
            // preliminary method for the customer-order method is where one is created.
            var itartCompDatosExtra = DatosExtraHelper.FindObject<ItartCompraDatosExtra>(item.datosextra);
            List<PediprovdetCantidadBodegaOrdenCompraResult> results = [];
            // The entries are copied into a new list, so the stored list is separate from the
            // line's own collection.
            foreach (var result in item.PediprovdetCantidadesBodegasOrdenCompraResult)
            {
                results.Add(result);
            }
            itartCompDatosExtra.PediprovdetCantidadesBodegasOrdenCompraResult = results;
            // The result is written to the detail's extra data, not to the line's datosextra.
            item.pediprovdet.datosextra = DatosExtraHelper.AddObjectToCollection(itartCompDatosExtra, item.pediprovdet.datosextra);
        }
        // A single SaveChangesAsync commits the changes for all lines at once.
        await OC.SaveChangesAsync();
    }
}
