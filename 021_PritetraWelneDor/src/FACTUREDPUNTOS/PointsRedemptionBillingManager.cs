/*
 * Bills points-redemption dispatch remittances. The methods list remittances or invoices for a
 * screen, attach their lines, and correct sales-order line prices against the price lists before
 * copying those prices to the remittance lines. They then split each remittance into gift invoices
 * for the points share and one money invoice for the cash share, and mark the remittance imputed.
 * Reads go through the unit of work passed to the constructor, while every write pass opens its
 * own unit of work from the factory delegate and commits one database transaction per document.
 * ErrorValidations is the shared channel for validation messages: the price and billing passes
 * stop before any write when it is not empty, so callers should read it after each call.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.DatosExtra.Pellarel;
using ERP.Core.Documents.Clone;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.FACTUREDPUNTOS
{
    /// <summary>
    /// Holds a reading context and a factory for writing units of work. The date filters and
    /// ErrorValidations are mutable state that persists between calls.
    /// </summary>
    public class PointsRedemptionBillingManager
    {
        /// <summary>
        /// Taken from the constructor's unit of work. It serves the listing and validation queries,
        /// and it supplies the date stamped on new invoices in BillReferrals.
        /// </summary>
        public ERPContext DC;
        /// <summary>
        /// Reading unit of work. It supplies ItartRepo for line loading and the settings objects in
        /// BillReferrals.
        /// </summary>
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Called once per write pass, and the result is disposed with a using block. It is also
        /// handed to SalesDocumentFactory so sales documents can open their own units of work.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;

        /// <summary>
        /// Lower bound of the state-date filter. It applies only when FiltroFechaEstadoHasta is
        /// also set.
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde { get; set; }

        /// <summary>
        /// Upper bound of the state-date filter. It applies only when FiltroFechaEstadoDesde is
        /// also set.
        /// </summary>
        public DateTime? FiltroFechaEstadoHasta { get; set; }

        /// <summary>
        /// Messages from the last validation pass. RecalculateSalesOrderPrices clears this list,
        /// BillReferrals replaces it with a new one, and the validation method only appends to it.
        /// </summary>
        public List<string> ErrorValidations { get; set; }

        /// <summary>
        /// The constructor reads UoW.DC at once, so UoW must not be null.
        /// </summary>
        public PointsRedemptionBillingManager(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
            this.ErrorValidations = new List<string>();
        }

        public async Task<List<PedidoVentaResult>> GetDocumentsResults(PointsRedemptionBillingStatusView redemptionBillingStatusView)
        {
            // The pending view maps to Procesado; every other view value maps to Imputado.
            EstadoDocumento estadocAFiltrar = redemptionBillingStatusView == PointsRedemptionBillingStatusView.Pendiente ? EstadoDocumento.Procesado : EstadoDocumento.Imputado;

            // The inner join keeps only documents whose terceroID1 matches a tercero row, so
            // documents without a customer never appear.
            IQueryable<documento> source = from d in DC.documento
                                           join cli in DC.tercero on d.terceroID1 equals cli.id
                                           where (EstadoDocumento)d.estado == estadocAFiltrar
                                           select d;

            // Pending shows processed dispatch remittances. The imputed view shows sales invoices
            // and sales returns.
            if (estadocAFiltrar == EstadoDocumento.Procesado)
            {
                source = source.Where(a => a.tipodoc.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo);
            }
            else if (estadocAFiltrar == EstadoDocumento.Imputado)
            {
                source = source.Where(a => a.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo || a.tipodoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo);
            }
            else
            {
                source = source.Where(a => a.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo);
            }

            // The filter is applied only when both bounds are present. The properties themselves
            // are overwritten, so a Desde at 14:20 becomes 00:00:00 of that day and a Hasta
            // becomes 23:59:59 of its day. The whole end day is therefore included, and the caller
            // sees the normalised values afterwards.
            if (FiltroFechaEstadoDesde.HasValue && FiltroFechaEstadoHasta.HasValue)
            {
                this.FiltroFechaEstadoDesde = new DateTime(this.FiltroFechaEstadoDesde.Value.Year, this.FiltroFechaEstadoDesde.Value.Month, this.FiltroFechaEstadoDesde.Value.Day, 0, 0, 0);
                this.FiltroFechaEstadoHasta = new DateTime(this.FiltroFechaEstadoHasta.Value.Year, this.FiltroFechaEstadoHasta.Value.Month, this.FiltroFechaEstadoHasta.Value.Day, 23, 59, 59);
                source = source.Where(a => a.fechaestado >= this.FiltroFechaEstadoDesde && a.fechaestado <= this.FiltroFechaEstadoHasta);
            }

            // The projection runs in the database. diasestadodoc counts the days from fechaestado
            // to now, or is 0 when fechaestado is missing. The three docRela pairs walk docrela1
            // one, two and three levels up. numeroint converts numero to an integer. nitems and
            // Selecciona start at 0 and false.
            return await source
                .OrderByDescending(d => d.numero)
                .Select(d => new PedidoVentaResult
                {
                    despachodirecto = d.despachodirecto,
                    diasestadodoc = d.fechaestado.HasValue ? (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, d.fechaestado.Value, DateTime.Now) : 0,
                    documentID = d.id,
                    estadodoc = (int)d.estado,
                    estadoproceso = (EstadoProcesoSistema)d.estadoproceso,
                    fecha = d.fecha,
                    logfecreo = d.logfecreo,
                    docRela1TipoNumero = d.docrela1.tipo + "-" + d.docrela1.numero,
                    docRela1Numero = d.docrela1.numero,
                    docRela2TipoNumero = d.docrela1.docrela1.tipo + "-" + d.docrela1.docrela1.numero,
                    docRela2Numero = d.docrela1.docrela1.numero,
                    docRela3TipoNumero = d.docrela1.docrela1.docrela1.tipo + "-" + d.docrela1.docrela1.docrela1.numero,
                    docRela3Numero = d.docrela1.docrela1.docrela1.numero,
                    nitems = 0,
                    FideProgramaID = d.fideprogramaID,
                    datosextra = d.datosextra,
                    NomFidePrograma = d.fideprograma.nombre,
                    nomcliente = d.tercero.nombrecompleto,
                    nomestadodoc = ConstantsHelper.GetDescription((EstadoDocumento)d.estado),
                    numero = d.numero,
                    numeroint = Convert.ToInt32(d.numero),
                    numexterno = d.numexterno,
                    Selecciona = false,
                    terceroID = d.terceroID1,
                    tipo = d.tipo,
                    clasedoc = d.tipodoc.clasedoc,
                    versionfila = d.versionfila,
                    vriva = d.vriva,
                    vrsubtotal = d.vrsubtotal,
                    vrtotal = d.vrtotal
                })
                .ToListAsync();
        }

        /// <summary>
        /// Returns only items whose price differs from the expected one, with the expected price;
        /// lookup failures go to ErrorValidations instead.
        /// </summary>
        /// <summary>
        /// Loads the lines of the given documents (as the loyalty-programme billing manager does)
        /// and hangs each document's lines on it, each line pointing back to its document, so the
        /// screen can show them under their remittance or order. Returns all the lines.
        /// </summary>
        public async Task<List<ItartPedidoVentaResult>> GetItartPedidoVentaResults(List<PedidoVentaResult> pedidoVentaResults)
        {
            // All lines of every listed document are fetched in one query with their article, then
            // converted in memory by the extension against UoW.DC.
            var documentIds = pedidoVentaResults.Select(t => t.documentID).ToList();
            var itartPedidoVentaResults = (await UoW.ItartRepo.GetAsync(filter: t => documentIds.Contains(t.documentID), includeProperties: "articulo"))
                .GetItartPedidoVentaResultsFromItarts(UoW.DC, true);
            // Each document gets a fresh BindingList holding only its own lines. A document
            // without lines gets an empty list, and any earlier list on it is replaced.
            foreach (var pedidoVentaResult in pedidoVentaResults)
            {
                pedidoVentaResult.ItartPedidoVentaResults = new System.ComponentModel.BindingList<ItartPedidoVentaResult>(
                    itartPedidoVentaResults.Where(t => t.documentID == pedidoVentaResult.documentID).ToList());
                // The back-reference lets a line shown on its own reach its parent document.
                foreach (var itPedResult in pedidoVentaResult.ItartPedidoVentaResults)
                    itPedResult.PedidoVentaResult = pedidoVentaResult;
            }
            return itartPedidoVentaResults;
        }

        /// <summary>
        /// Loads the given order lines in one query and the prices of all their articles in
        /// another, then checks every line in memory. The returned entries carry only id,
        /// documentID and the corrected vrprecio. ErrorValidations is appended to, never cleared,
        /// so older messages from the caller remain.
        /// </summary>
        public async Task<List<ItartPedidoVentaResult>> ValidateAndObtainOrderItemsToBeRecalculateSalesPrices(List<int> itartIds)
        {
            List<ItartPedidoVentaResult> errorValidations = new List<ItartPedidoVentaResult>();

            // vrcostoestimadototal is read from vrvalor1. The document type and number are kept
            // only to build readable messages.
            var itartPedidoVentaResults = await DC.itart
                .Where(it => itartIds.Contains(it.id))
                .Select(it => new
                {
                    id = it.id,
                    documentID = it.documentID,
                    vrcostototal = it.vrcostototal,
                    vrcosto = it.vrcosto,
                    vrcostoestimadototal = it.vrvalor1,
                    articuloID = it.articuloID,
                    articulotipo = it.articulo.tipo,
                    tipoit = it.tipoit,
                    artfacturarconpreciokit = it.articulo.facturarconpreciokit,
                    orden = it.orden,
                    ordenpadre = it.ordenpadre,
                    cantidad = it.cantidad,
                    cantidadpres = it.cantidadpres,
                    vrprecio = it.vrprecio,
                    listprecioID = it.listprecioID,
                    documentotipo = it.documento.tipo,
                    documentonumero = it.documento.numero
                }).ToListAsync();

            // The distinct article ids bound the price query to the articles that actually occur.
            List<string> art2Ids = itartPedidoVentaResults.Select(t => t.articuloID).Distinct().ToList();

            // Every price row of those articles is loaded, across all price lists. Each line picks
            // its own list later in memory.
            var precios = DC.precio
                .Where(pre => art2Ids.Contains(pre.articuloID))
                .Select(pre => new
                {
                    articuloID = pre.articuloID,
                    listprecioID = pre.listprecioID,
                    valor = pre.valor
                })
                .ToList();

            foreach (var itPed in itartPedidoVentaResults)
            {
                // A component line finds its parent as the line of the same document whose orden
                // equals its ordenpadre. The parent must be among the requested ids, or the line
                // is reported and skipped. Two lines with the same document and orden make
                // SingleOrDefault throw.
                if (itPed.ordenpadre.HasValue)
                {
                    var itPedPadre = itartPedidoVentaResults.SingleOrDefault(t => t.documentID == itPed.documentID && t.orden == itPed.ordenpadre.Value);

                    if (itPedPadre == null)
                    {
                        this.ErrorValidations.Add($"No se encontró el item padre para el item de pedido: {itPed.id}, ordenPadre: {itPed.ordenpadre}, pedido: {itPed.documentotipo}-{itPed.documentonumero} ");
                        continue;
                    }

                    // When the parent is billed at kit price, a component must carry price 0. A
                    // nonzero component is returned with vrprecio 0. Either way, the price-list
                    // check is skipped for it.
                    if (itPedPadre.artfacturarconpreciokit)
                    {
                        if (itPed.vrprecio != 0m)
                        {
                            // A lookup by id keeps one correction entry per order line.
                            ItartPedidoVentaResult res = errorValidations.SingleOrDefault(t => t.id == itPed.id);
                            if (res == null)
                            {
                                res = new ItartPedidoVentaResult
                                {
                                    id = itPed.id,
                                    documentID = itPed.documentID
                                };
                                errorValidations.Add(res);
                            }
                            res.vrprecio = 0.0m;
                        }
                        continue;
                    }
                }

                // Exactly one price row may exist for an article and price list. None gives null,
                // and more than one makes SingleOrDefault throw.
                decimal? precioCombinado = precios
                    .Where(p => p.articuloID == itPed.articuloID && p.listprecioID == itPed.listprecioID)
                    .Select(p => (decimal?)p.valor)
                    .SingleOrDefault();

                // Only a mismatch produces an entry. For example, vrprecio 100 against a list
                // price of 120 returns the line with vrprecio 120, while equal prices return
                // nothing.
                if (precioCombinado != null)
                {
                    if (itPed.vrprecio != precioCombinado.Value)
                    {
                        ItartPedidoVentaResult res = errorValidations.SingleOrDefault(t => t.id == itPed.id);
                        if (res == null)
                        {
                            res = new ItartPedidoVentaResult
                            {
                                id = itPed.id,
                                documentID = itPed.documentID
                            };
                            errorValidations.Add(res);
                        }
                        res.vrprecio = precioCombinado.Value;
                    }
                }
                else
                {
                    // A line without a matching price is reported and not corrected. Any message
                    // makes the caller stop before writing.
                    this.ErrorValidations.Add(
                        $"No se encontró un precio válido para el item de pedido: {itPed.documentotipo}-{itPed.documentonumero}, " +
                        $"Orden: {itPed.orden}, Id.articulo: {itPed.articuloID}, listprecioID: {itPed.listprecioID} ");
                }
            }

            // Despite its name, this list holds price corrections; the text messages went to
            // ErrorValidations.
            return errorValidations;
        }

        /// <summary>
        /// Starts from remittances, finds the order lines they were dispatched from, and corrects
        /// those order prices from the price lists. It then copies the recalculated order line
        /// values back onto the remittance lines and recalculates the remittance totals.
        /// </summary>
        public async Task RecalculateSalesOrderPrices(List<PedidoVentaResult> remisionResults)
        {
            // Messages from a previous call are cleared, so the early return below reflects only
            // this call.
            this.ErrorValidations.Clear();
            List<int> remisionIds = remisionResults.Select(t => t.documentID).ToList();

            // A remittance line points to its order line through itartrID. Only remittance lines
            // in the Procesado state count, and the query yields the order line's id and its order
            // document id.
            var itemsRemisionPedido = (from it in DC.itart
                                       join itped in DC.itart on it.itartrID equals (int?)itped.id
                                       where remisionIds.Contains(it.documentID) && (int)it.estado == (int)EstadoDocumento.Procesado
                                       select new
                                       {
                                           documentID = itped.documentID,
                                           id = itped.id
                                       }).ToList();

            List<int> itartPedidoIds = itemsRemisionPedido.Select(t => t.id).ToList();
            // Any lookup failure aborts before a unit of work is opened, so nothing is written.
            List<ItartPedidoVentaResult> itemsPedidoList = await ValidateAndObtainOrderItemsToBeRecalculateSalesPrices(itartPedidoIds);
            if (ErrorValidations.Any())
            {
                return;
            }

            // One write unit of work serves all orders and is disposed at the end.
            using (UnitOfWorkEF unitOfWork = DelegateCreateUoW())
            {
                // Holds the distinct order document ids behind the corrected lines. Each id is
                // processed once, whatever the number of its lines.
                var tmp = itemsPedidoList.Select(t => t.documentID).Distinct().ToList();

                foreach (int remisionDespachoId in tmp)
                {
                    // The order document is loaded with details, including its lines.
                    documento remisionDespacho = await unitOfWork.DocumentoRepo.GetWithDetailsAsync(remisionDespachoId, true, true, false, false, false, false, false, false, false, false, true, false, false, false);
                    // Each order is committed in its own transaction. An exception in a later
                    // order leaves the earlier commits in place.
                    using (Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction tranScope = unitOfWork.DC.Database.BeginTransaction())
                    {
                        // The first pass only detects work. A line counts as changed when either
                        // vrprecio or vrunit differs from the corrected price.
                        bool huboCambios = false;
                        SalesDocument salesDoc;
                        foreach (itart itPed in remisionDespacho.itarts)
                        {
                            ItartPedidoVentaResult itemPedido = itemsPedidoList.SingleOrDefault(t => t.id == itPed.id);
                            if (itemPedido != null)
                            {
                                if (itPed.vrprecio != itemPedido.vrprecio || itPed.vrunit != itemPedido.vrprecio)
                                {
                                    huboCambios = true;
                                }
                            }
                        }
                        if (huboCambios)
                        {
                            // The sales document is built only when something changed. SetVrprecio
                            // is called on the changed lines, and CalculoVerticalItart then
                            // recomputes the line and document values.
                            salesDoc = SalesDocumentFactory.Create(remisionDespacho, unitOfWork, DelegateCreateUoW);
                            foreach (itart itPed in remisionDespacho.itarts)
                            {
                                ItartPedidoVentaResult itemPedido = itemsPedidoList.SingleOrDefault(t => t.id == itPed.id);
                                if (itemPedido != null)
                                {
                                    if (itPed.vrprecio != itemPedido.vrprecio || itPed.vrunit != itemPedido.vrprecio)
                                    {
                                        salesDoc.SetVrprecio(itemPedido.vrprecio, itPed);
                                    }
                                }
                            }
                            salesDoc.CalculoVerticalItart();
                        }

                        if (ErrorValidations.Any())
                        {
                            tranScope.Rollback();
                            continue;
                        }

                        // This second pass runs even when no order price changed, so remittance
                        // lines that are already out of step with their order lines are also
                        // brought back in line.
                        bool huboCambiosPreciosKits = false;
                        documento remisionACambiarEstado = null;
                        List<documento> remisionesACambiarEstado = new List<documento>();
                        foreach (itart itPed in remisionDespacho.itarts)
                        {
                            // This looks for the remittance line, among the requested remittances,
                            // whose itartrID points at this order line. SingleOrDefault throws if
                            // two remittance lines point to the same order line.
                            var itemsPedido = unitOfWork.DC.itart
                                .Include(t => t.documento)
                                .SingleOrDefault(t => remisionIds.Contains(t.documentID) && t.itartrID == itPed.id);
                            if (itemsPedido != null)
                            {
                                // Price, unit value, VAT and total are copied as a group when any
                                // one of them differs.
                                if (itemsPedido.vrprecio != itPed.vrprecio || itemsPedido.vrunit != itPed.vrunit || itemsPedido.vrtotal != itPed.vrtotal || itemsPedido.vriva != itPed.vriva)
                                {
                                    itemsPedido.vrprecio = itPed.vrprecio;
                                    itemsPedido.vrunit = itPed.vrunit;
                                    itemsPedido.vriva = itPed.vriva;
                                    itemsPedido.vrtotal = itPed.vrtotal;
                                    huboCambiosPreciosKits = true;
                                    remisionACambiarEstado = itemsPedido.documento;
                                    // Tracked queries on one context return the same instance for
                                    // a row, so each remittance is listed once even when several
                                    // of its lines change.
                                    if (!remisionesACambiarEstado.Contains(remisionACambiarEstado))
                                    {
                                        remisionesACambiarEstado.Add(remisionACambiarEstado);
                                    }
                                }
                            }
                        }

                        // The remittance totals are recalculated only when a line value changed;
                        // every changed remittance is recalculated.
                        if (huboCambiosPreciosKits)
                        {
                            foreach (documento remisionCambiada in remisionesACambiarEstado)
                            {
                                SalesDocumentFactory.Create(remisionCambiada, unitOfWork, DelegateCreateUoW).CalculoVerticalItart();
                            }
                        }

                        // The order and the remittance changes are saved together and committed as
                        // a unit.
                        await unitOfWork.SaveAsync();

                        tranScope.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Validates all remittances first and writes nothing if any message is raised. Then, for
        /// each remittance, it copies costs onto the order lines and builds gift invoices for the
        /// points share and one money invoice for the cash share. Last, it marks the remittance and
        /// its lines Imputado.
        /// </summary>
        public async Task BillReferrals(List<PedidoVentaResult> remisionDespachoResults)
        {
            List<int> remisionIds = remisionDespachoResults.Select(t => t.documentID).ToList();
            // The two invoice document-type codes and the no-bill JSON setting are read once
            // through the reading unit of work.
            SalesCompanySettings tipoDocSetting1 = new SalesCompanySettings(UoW, null, true);
            PellarelSettings tipoDocSetting2 = new PellarelSettings(UoW, null);
            string FVObsequioTipodocID = tipoDocSetting1.TipodocParaFacturarRemisionDespachoObsequio.Value;
            string FVValoresTipodocID = tipoDocSetting1.TipodocParaFacturarRemisionDespachoValores.Value;
            string ConfigProgramaNoFacturaCliente = tipoDocSetting2.ConfigProgramaNoFacturaCliente.Value;

            // A missing type code throws before any data is read.
            if (string.IsNullOrEmpty(FVObsequioTipodocID))
            {
                throw new ArgumentNullException("fVObsequioTipodocID", "No se estableció un tipo de documento para facturar obsequios. Configúrelo en el submodulo de facturacion de redencion puntos");
            }

            if (string.IsNullOrEmpty(FVValoresTipodocID))
            {
                throw new ArgumentNullException("fvValoresTipodocID", "No se estableció un tipo de documento para facturar valor pagado en dinero de redenciones. Configúrelo en el submodulo de facturacion de redencion puntos");
            }

            // The lines of every remittance are loaded in one query, and only for validation. The
            // billing pass reloads each remittance on its own unit of work.
            var itartsRemisiones = DC.itart
                .Where(it => remisionIds.Contains(it.documentID))
                .Select(it => new
                {
                    id = it.id,
                    documentID = it.documentID,
                    articuloID = it.articuloID,
                    vrtotal = it.vrtotal,
                    fideprogramaID = it.documento.fideprogramaID,
                    nomarticulo = it.articulo.detalle,
                    doctipo = it.documento.tipo,
                    docnumero = it.documento.numero,
                    artfacturarconpreciokit = it.articulo.facturarconpreciokit,
                    tipoit = it.tipoit,
                    orden = it.orden,
                    ordenpadre = it.ordenpadre
                }).ToList();
            // A new list replaces the old one, so a caller holding the previous list will not see
            // these messages.
            this.ErrorValidations = new List<string>();
            foreach (var item in itartsRemisiones)
            {
                // A line with tipoit equal to 1, a zero total, and an article billed at kit price
                // is reported, because the kit itself must carry the price.
                if (item.vrtotal == 0.0m && (int)item.tipoit == 1 && item.artfacturarconpreciokit)
                {
                    this.ErrorValidations.Add(
                        $"El artículo {item.articuloID}-{item.nomarticulo} " +
                        $"del documento {item.doctipo}-{item.docnumero} " +
                        "no tiene precio de venta y es un kit de venta que se factura tomando el precio directamente del KIT"
                    );
                }
                else if (item.ordenpadre.HasValue)
                {
                    // A missing parent throws here, while the order-price validation records the
                    // same case as a message.
                    var itItemPadre = itartsRemisiones.SingleOrDefault(t => t.documentID == item.documentID && t.orden == item.ordenpadre.Value);

                    if (itItemPadre == null)
                    {
                        throw new ApplicationException($"No se encontró el item padre para el item de pedido: {item.id}, ordenPadre: {item.ordenpadre}, pedido: {item.doctipo}-{item.docnumero} ");
                    }

                    // A component's total must match how its parent is billed. A zero total is
                    // allowed only under a kit-priced parent, and a positive total only under a
                    // parent that is not kit priced.
                    if (item.vrtotal == 0.0m && !itItemPadre.artfacturarconpreciokit)
                    {
                        this.ErrorValidations.Add(
                            $"El artículo {item.articuloID}-{item.nomarticulo} " +
                            $"del documento {item.doctipo}-{item.docnumero} " +
                            "no tiene precio de venta y es componente de un kit"
                        );
                    }
                    else if (item.vrtotal > 0.0m && itItemPadre.artfacturarconpreciokit)
                    {
                        this.ErrorValidations.Add(
                            $"El artículo {item.articuloID}-{item.nomarticulo} " +
                            $"del documento {item.doctipo}-{item.docnumero} " +
                            "no puede tener precio de venta porque es componente de un kit que se factura tomando directamente el precio del KIT"
                        );
                    }
                }
            }

            // Any message stops the whole batch before the first remittance is touched.
            if (ErrorValidations.Any())
            {
                return;
            }

            // Lists per programme the terceros that are not billed. The list stays empty when the
            // setting is blank.
            List<ProgramaNoFacturaCliente> value = new List<ProgramaNoFacturaCliente>();
            if (!string.IsNullOrEmpty(ConfigProgramaNoFacturaCliente))
            {
                value = JsonSerialization.Deserialize<List<ProgramaNoFacturaCliente>>(ConfigProgramaNoFacturaCliente);
            }

            // Each remittance gets its own unit of work and transaction. An exception stops the
            // remaining remittances, while those already processed stay committed.
            foreach (var item in remisionDespachoResults)
            {
                using (UnitOfWorkEF unitOfWork = DelegateCreateUoW())
                {
                    int remisionID = item.documentID;

                    List<itart> itarts_ConDinero = new List<itart>();
                    List<itart> itarts_Obsequio = new List<itart>();

                    // La remisión de despacho.
                    documento remisionACambiarEstado = await unitOfWork.DC.documento
                        .Include(t => t.fideprograma)
                        .Include(t => t.itarts)
                        .Where(d => d.id == remisionID)
                        .SingleAsync();

                    // Costs flow from each remittance line back to the order line it came from.
                    // Single throws if two remittance lines reference one order line. This save
                    // runs before the transaction below opens, so it persists even if billing
                    // later fails.
                    List<int> itpedIds = remisionACambiarEstado.itarts.Where(t => t.itartrID.HasValue).Select(t => t.itartrID.Value).ToList();
                    List<itart> todosItems = unitOfWork.DC.itart.Where(t => itpedIds.Contains(t.id)).ToList();
                    foreach (itart itPed in todosItems)
                    {
                        itart itemRemDesp = remisionACambiarEstado.itarts.Single(t => t.itartrID == itPed.id);
                        if (itPed.vrcosto != itemRemDesp.vrcosto)
                        {
                            itPed.vrcosto = itemRemDesp.vrcosto;
                        }
                        if (itPed.vrcostototal != itemRemDesp.vrcostototal)
                        {
                            itPed.vrcostototal = itemRemDesp.vrcostototal;
                        }
                    }
                    await unitOfWork.SaveAsync();

                    PedidoVentaValemasDatosExtra remRival = DatosExtraHelper.FindObject<PedidoVentaValemasDatosExtra>(remisionACambiarEstado.datosextra);

                    // This is the remittance programme's entry in the no-bill setting, or null.
                    // Duplicate entries for one programme make SingleOrDefault throw.
                    var programaNoFacturaCliente = value.SingleOrDefault(t => t.FideProgramaId == remisionACambiarEstado.fideprogramaID);

                    foreach (itart itarRemDes in remisionACambiarEstado.itarts)
                    {
                        // Buscar el campo del dato extra en la remisión.
                        if (!itarRemDes.ordenpadre.HasValue)
                        {
                            var itartPedidoVentaValemasFirst = DatosExtraHelper.FindObject<ItartPedidoVentaValemasDatosExtra>(itarRemDes.datosextra);
                            if (itartPedidoVentaValemasFirst == null)
                            {
                                throw new ApplicationException("No se especificó los DatosExtra para el item de remision de despacho");
                            }

                            // PorcPagoPuntos is the share paid in points, and the rest is paid in
                            // money. For example, 0.3 in points leaves 0.7 in money.
                            decimal vrARedimirEnPuntos = itartPedidoVentaValemasFirst.PorcPagoPuntos;
                            decimal porcARedimirEnDinero = 1 - itartPedidoVentaValemasFirst.PorcPagoPuntos;

                            // The clone's itartrID is set to originalID, so the money line points
                            // to its remittance line. The quantity is the money share of
                            // cantidadpres, rounded to 2 decimals with a floor of 0.01. The price
                            // is the money value divided by that quantity. Example: cantidadpres 3
                            // at share 0.7 gives 2.1, and ValorVentaEnDinero 210 gives vrprecio
                            // 100. A quantity of 1 at share 0.001 rounds to 0, which becomes 0.01.
                            if (itartPedidoVentaValemasFirst.ValorVentaEnDinero > 0)
                            {
                                // El item de redención en dinero.
                                itart itItemPedidoDineroToAdd = DocumentCloneHelper.GetClonedItart(itarRemDes, unitOfWork, true).ItartsClonados.Single();
                                itItemPedidoDineroToAdd.itartrID = itItemPedidoDineroToAdd.originalID;
                                // El porcentaje en dinero.
                                decimal valorCantidad = itarRemDes.cantidadpres * porcARedimirEnDinero;
                                itItemPedidoDineroToAdd.cantidadpres = Math.Round(valorCantidad, 2);
                                // La cantidad debe ser mayor a cero.
                                if (itItemPedidoDineroToAdd.cantidadpres == 0)
                                {
                                    itItemPedidoDineroToAdd.cantidadpres = 0.01m;
                                }
                                itItemPedidoDineroToAdd.vrtotal = itartPedidoVentaValemasFirst.ValorVentaEnDinero;
                                itItemPedidoDineroToAdd.vrprecio = Math.Round(itartPedidoVentaValemasFirst.ValorVentaEnDinero / itItemPedidoDineroToAdd.cantidadpres, 2);
                                itItemPedidoDineroToAdd.vrunit = itItemPedidoDineroToAdd.vrprecio;
                                // A zero VAT rate must not come with a nonzero VAT amount for the
                                // money part, or the whole remittance stops.
                                if (itItemPedidoDineroToAdd.piva == 0 && itartPedidoVentaValemasFirst.ValorImpuesto_VentaEnDinero != 0)
                                {
                                    throw new ApplicationException($"El porcentaje de iva del articulo es CERO y el valor del impuesto para redención en dinero tiene un IVA mayor a cero. {remisionACambiarEstado.tipo}-{remisionACambiarEstado.numero}, articulo: {itItemPedidoDineroToAdd.articuloID}, orden: {itItemPedidoDineroToAdd.orden} ");
                                }
                                itItemPedidoDineroToAdd.vriva = itartPedidoVentaValemasFirst.ValorImpuesto_VentaEnDinero;
                                // Only the points line carries the points-revenue value; the money
                                // line gets 0.
                                itItemPedidoDineroToAdd.vringresoredepunto = 0;
                                itarts_ConDinero.Add(itItemPedidoDineroToAdd);
                            }

                            // A points line exists only when the programme bills points. With no
                            // programme, no gift line is made.
                            if (itartPedidoVentaValemasFirst.PorcPagoPuntos > 0)
                            {
                                if (remisionACambiarEstado.fideprograma?.facturapuntos == true)
                                {
                                    itart itItemPedidoPuntosToAdd = DocumentCloneHelper.GetClonedItart(itarRemDes, unitOfWork, true).ItartsClonados.Single();
                                    itItemPedidoPuntosToAdd.itartrID = itItemPedidoPuntosToAdd.originalID;

                                    // Partial redemptions scale the quantity and the cost total by
                                    // the points share, then derive the unit cost. For example,
                                    // quantity 3 at 0.3 gives 0.9, a cost total of 90 gives 27,
                                    // and the unit cost becomes 30.
                                    if (vrARedimirEnPuntos != 1)
                                    {
                                        itItemPedidoPuntosToAdd.cantidadpres = Math.Round(itarRemDes.cantidadpres * vrARedimirEnPuntos, 2);
                                        itItemPedidoPuntosToAdd.vrcostototal = Math.Round(itItemPedidoPuntosToAdd.vrcostototal * vrARedimirEnPuntos, 2);
                                        itItemPedidoPuntosToAdd.vrcosto = Math.Round(itItemPedidoPuntosToAdd.vrcostototal / itItemPedidoPuntosToAdd.cantidadpres, 2);
                                    }

                                    // When every tercero in the billing distribution is on the
                                    // programme's no-bill list, the points line is dropped.
                                    if (remRival.DistribucionFacturacion?.Any() == true
                                        && programaNoFacturaCliente?.NoFacturaClienteIds != null
                                        && remRival.DistribucionFacturacion.All(t => programaNoFacturaCliente.NoFacturaClienteIds.Any(t2 => t2 == t.TerceroID)))
                                    {
                                        continue;
                                    }

                                    // The gift value starts at the cost total. It is scaled by the
                                    // summed factors of the billable terceros when that sum is not
                                    // 1. For example, factors 0.6 and 0.4 with the second excluded
                                    // give 0.6, so a cost of 27 yields 16.2. An empty distribution
                                    // sums to 0 and yields 0.
                                    decimal vrtotal = itItemPedidoPuntosToAdd.vrcostototal;
                                    if (programaNoFacturaCliente?.NoFacturaClienteIds != null && remRival.DistribucionFacturacion != null)
                                    {
                                        decimal factor = remRival.DistribucionFacturacion.Where(t => !programaNoFacturaCliente.NoFacturaClienteIds.Contains(t.TerceroID)).Sum(t => t.Factor);
                                        if (factor != 1)
                                        {
                                            vrtotal = Math.Round(itItemPedidoPuntosToAdd.vrcostototal * factor, 2);
                                        }
                                    }

                                    itItemPedidoPuntosToAdd.vrtotal = vrtotal;

                                    // A line with a zero VAT rate is billed at zero value.
                                    if (itItemPedidoPuntosToAdd.piva == 0)
                                    {
                                        itItemPedidoPuntosToAdd.vrtotal = 0;
                                    }

                                    // The VAT is the line total times the rate converted by
                                    // ToPercent, rounded to 2 decimals.
                                    itItemPedidoPuntosToAdd.vriva = Math.Round(itItemPedidoPuntosToAdd.vrtotal * itItemPedidoPuntosToAdd.piva.ToPercent(), 2);
                                    itItemPedidoPuntosToAdd.vringresoredepunto = itartPedidoVentaValemasFirst.VrIngresoPuntosMoneda;
                                    itarts_Obsequio.Add(itItemPedidoPuntosToAdd);
                                }
                            }
                        }
                    }

                    // Single throws if the configured gift document type code does not exist.
                    tipodoc tipodocObsequioFac = unitOfWork.TipoDocRepo.GetQuery()
                        .Include(t => t.tarete)
                        .Include(t => t.fpago)
                        .Single(t => t.codigo == FVObsequioTipodocID);

                    // kits holds the groups, and each group becomes one gift invoice. The first
                    // entry is the itarts_Obsequio list itself, so whatever remains in it after
                    // splitting forms one group.
                    List<itart> tmpPedAgr = new List<itart>();
                    var kits = new List<List<itart>>();
                    decimal baseMinima = tipodocObsequioFac.tarete.baseminima;
                    // The total is taken before splitting and decides whether a split is needed.
                    decimal suma = itarts_Obsequio.Sum(t => t.vrtotal);

                    if (itarts_Obsequio.Any())
                    {
                        kits.Add(itarts_Obsequio);
                    }

                    if (itarts_Obsequio.Count > 1 && suma > baseMinima)
                    {
                        // Spliting in two or more salesDocuments.
                        decimal acumulado = 0m;
                        // Each step moves the cheapest remaining line into the current group and
                        // stops once one line is left. A new group starts when the running sum
                        // would pass baseMinima. Example with base 100 and values 30, 50, 60, 80:
                        // the groups become [30,50] and [60], and [80] stays in the first entry,
                        // giving three invoices.
                        foreach (var _ in itarts_Obsequio.ToList())
                        {
                            if (itarts_Obsequio.Count > 1)
                            {
                                itart item1 = itarts_Obsequio.OrderBy(t => t.vrtotal).First();
                                acumulado += item1.vrtotal;
                                if (acumulado > baseMinima)
                                {
                                    tmpPedAgr = new List<itart>();
                                    acumulado = item1.vrtotal;
                                }
                                itarts_Obsequio.Remove(item1);
                                tmpPedAgr.Add(item1);
                                if (!kits.Contains(tmpPedAgr))
                                {
                                    kits.Add(tmpPedAgr);
                                }
                            }
                        }
                    }

                    // All invoices for this remittance and its state change commit together or not
                    // at all.
                    using (Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction tranScope = unitOfWork.DC.Database.BeginTransaction())
                    {
                        // El estado del documento en BD original, para hacer el concurrente.
                        int count = await unitOfWork.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estado=documento.estado FROM documento inner join documento espejo ON espejo.id=documento.id WHERE documento.id={0} AND espejo.versionfila={1}  ", remisionACambiarEstado.id, remisionACambiarEstado.versionfila);

                        if (count == 0)
                        {
                            tranScope.Rollback();
                            throw new ApplicationException("Otro usuario modificó concurrentemente este documento. Se perderán los datos realizados por el usuario actual");
                        }

                        // The row was just updated within this transaction, so original values are
                        // reloaded from the database. The final save is then checked against the
                        // current row rather than the one loaded earlier.
                        var originalValues = unitOfWork.DC.Entry(remisionACambiarEstado).OriginalValues;
                        var dbValues = await unitOfWork.DC.Entry(remisionACambiarEstado).GetDatabaseValuesAsync();
                        originalValues.SetValues(dbValues);

                        // The remittance must have estadoproceso equal to 1, or the transaction
                        // rolls back and the batch stops.
                        if (remisionACambiarEstado.estadoproceso != 1)
                        {
                            tranScope.Rollback();
                            throw new ApplicationException($"El documento {remisionACambiarEstado.tipo}-{remisionACambiarEstado.numero} no está procesado. Se omitirá la acción..");
                        }

                        // The document type's payment method and withholding are checked only when
                        // there is at least one group.
                        foreach (var itarDels in kits)
                        {
                            if (string.IsNullOrEmpty(tipodocObsequioFac.fpagoID))
                            {
                                throw new ArgumentNullException("fpagoID", "No se estableció una forma de pago predeterminada en el tipo de documento: " + tipodocObsequioFac.codigo);
                            }

                            if (string.IsNullOrEmpty(tipodocObsequioFac.tareteID))
                            {
                                throw new ArgumentNullException("tareteID", "No se estableció una retencion en la fuente predeterminada en el tipo de documento: " + tipodocObsequioFac.codigo);
                            }

                            // Creando la factura para obsequios.
                            var nuevoDocObsequio = DocumentCloneHelper.GetClonedDocument(remisionACambiarEstado, unitOfWork, true, true, true, false, false, true, false, true).DocClonado;
                            unitOfWork.DocumentoRepo.Add(nuevoDocObsequio);
                            // Indicando que aún no está imputado.
                            nuevoDocObsequio.imputado = false;
                            nuevoDocObsequio.facturaobsequio = true;
                            nuevoDocObsequio.tipodoc = tipodocObsequioFac;
                            nuevoDocObsequio.docrela1ID = remisionID;
                            nuevoDocObsequio.fecha = DC.GetDateTime();

                            var salesDoc = SalesDocumentFactory.Create(nuevoDocObsequio, unitOfWork, DelegateCreateUoW);
                            // Zero-total invoices must be allowed, because gift lines with a zero
                            // VAT rate are valued at 0.
                            salesDoc.ValidarVrTotalCero = false;
                            nuevoDocObsequio.numero = tipodocObsequioFac.consec.ToString().PadLeft(10, '0');
                            salesDoc.SetImpuestosCliente();
                            salesDoc.SetReteFuente(tipodocObsequioFac.tareteID);
                            // A payment line of 0 is added. It receives its tercero below.
                            itfpago itfpag = salesDoc.AddItfpago(tipodocObsequioFac.fpago, 0m);
                            // The liability data comes from the first line left in
                            // itarts_Obsequio, so every group uses the same tercero.
                            var itartPedidoVentaValemasFirst = DatosExtraHelper.FindObject<ItartPedidoVentaValemasDatosExtra>(itarts_Obsequio.First().datosextra);
                            if (itartPedidoVentaValemasFirst == null)
                            {
                                throw new ApplicationException("No se especificó los DatosExtra para el item de la remision de despacho");
                            }

                            // Buscamos al tercero del pasivo de puntos.
                            tercero terceroPasivoPuntos = null;
                            // An explicit id in the line data takes precedence. Otherwise, the
                            // programme's own tercero is used, and finding neither throws.
                            if (!string.IsNullOrEmpty(itartPedidoVentaValemasFirst.Nit_TerceroPasivoPtos))
                            {
                                terceroPasivoPuntos = unitOfWork.TerceroRepo.GetQuery().SingleOrDefault(t => t.id == itartPedidoVentaValemasFirst.Nit_TerceroPasivoPtos);
                            }
                            else
                            {
                                terceroPasivoPuntos = unitOfWork.DC.fideprograma.Where(fd => (int?)fd.id == nuevoDocObsequio.fideprogramaID).Select(fd => fd.tercero).SingleOrDefault();
                            }

                            if (terceroPasivoPuntos == null)
                            {
                                throw new ArgumentNullException("terceroPasivoPuntos", "No se encontró un tercero para el pasivo de puntos con id: " + itartPedidoVentaValemasFirst.Nit_TerceroPasivoPtos);
                            }

                            // The invoice's tercero2ID and the payment line both get the liability
                            // tercero.
                            string ben = (itfpag.terceroID = (nuevoDocObsequio.tercero2ID = terceroPasivoPuntos.id));

                            foreach (itart it in itarDels)
                            {
                                salesDoc.AddItart(it);
                            }

                            // Totals are recalculated only after all lines of the group are added.
                            salesDoc.CalculoVerticalItart();

                            // Lines are moved to Imputado first, then the document, all before the
                            // save.
                            foreach (itart it in nuevoDocObsequio.itarts)
                            {
                                await WorkFlowHelper.ChangeStatusItart(unitOfWork.DC, nuevoDocObsequio, it, EstadoDocumento.Imputado, unitOfWork.DC.CurrentUser, null, unitOfWork.DC.GetDateTimeWithElapsedTime(-1), true);
                            }

                            WorkFlowHelper.ChangeStatusDocument(unitOfWork.DC, nuevoDocObsequio, EstadoDocumento.Imputado, unitOfWork.DC.CurrentUser, null, unitOfWork.DC.GetDateTimeWithElapsedTime(-1));

                            DocSaveManager docSaveManager = new DocSaveManager(unitOfWork, nuevoDocObsequio);

                            await salesDoc.SaveDocumentAsync(docSaveManager, null, null, false);
                        }

                        // Facturando dinero.
                        tipodoc tipodocFac = unitOfWork.TipoDocRepo.GetQuery().Include(t => t.tarete).Include(t => t.fpago).Single(t => t.codigo == FVValoresTipodocID);
                        // All money lines go on one invoice, with no splitting and no liability
                        // tercero.
                        if (itarts_ConDinero.Any())
                        {
                            documento nuevoDoc = DocumentCloneHelper.GetClonedDocument(remisionACambiarEstado, unitOfWork, true, true, true, false, false, true, false, true).DocClonado;
                            unitOfWork.DocumentoRepo.Add(nuevoDoc);
                            nuevoDoc.tipodoc = tipodocFac;
                            nuevoDoc.docrela1ID = remisionID;
                            nuevoDoc.fecha = DC.GetDateTime();
                            SalesDocument salesDoc = SalesDocumentFactory.Create(nuevoDoc, unitOfWork, DelegateCreateUoW);
                            salesDoc.SetImpuestosCliente();
                            _ = salesDoc.AddItfpago(tipodocFac.fpago, 0m);
                            foreach (itart it in itarts_ConDinero)
                            {
                                salesDoc.AddItart(it);
                            }

                            salesDoc.CalculoVerticalItart();

                            foreach (itart it3 in nuevoDoc.itarts)
                            {
                                await WorkFlowHelper.ChangeStatusItart(unitOfWork.DC, nuevoDoc, it3, EstadoDocumento.Imputado, unitOfWork.DC.CurrentUser, null, unitOfWork.DC.GetDateTimeWithElapsedTime(-1), true);
                            }

                            WorkFlowHelper.ChangeStatusDocument(unitOfWork.DC, nuevoDoc, EstadoDocumento.Imputado, unitOfWork.DC.CurrentUser, null, unitOfWork.DC.GetDateTimeWithElapsedTime(-1));
                            DocSaveManager docSaveManager = new DocSaveManager(unitOfWork, nuevoDoc);

                            await salesDoc.SaveDocumentAsync(docSaveManager, null, null, false);
                        }

                        // Once imputed, the remittance drops out of the pending listing, which
                        // shows only Procesado remittances.
                        foreach (itart it in remisionACambiarEstado.itarts)
                        {
                            await WorkFlowHelper.ChangeStatusItart(unitOfWork.DC, remisionACambiarEstado, it, EstadoDocumento.Imputado, unitOfWork.DC.CurrentUser, null, unitOfWork.DC.GetDateTimeWithElapsedTime(-1), true);
                        }

                        WorkFlowHelper.ChangeStatusDocument(unitOfWork.DC, remisionACambiarEstado, EstadoDocumento.Imputado, unitOfWork.DC.CurrentUser, null, unitOfWork.DC.GetDateTimeWithElapsedTime(-1));

                        // One save covers the new invoices and the remittance state, and the
                        // commit follows it.
                        await unitOfWork.SaveAsync();

                        tranScope.Commit();
                    }
                }
            }
        }
    }
}
