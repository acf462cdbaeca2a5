/*
 * Recomputes cost and sale price for a set of sales-order lines and returns only the lines whose
 * values changed. The loaded lines go through two passes that share the result list, and each line
 * id gets at most one entry. The cost pass copies cost from a linked dispatch line when there is
 * one. Otherwise it estimates unit cost from the average-cost record valid at the reference date,
 * or from the best supplier cost. The price pass zeroes the price of children of kits billed at
 * kit price and takes the list price for other lines. It records missing parents or prices in
 * ErrorValidations instead of failing.
 */
using ERP.Entities;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Core.Purchase;
using ERP.Constants;

namespace Pritetra.WelneDor.FACTUREDPROG
{
    public partial class BillingRedemptionLoyaltyProgramManager
    {
        /// <summary>
        /// Ids that match no line simply yield nothing, so an empty or unmatched input gives an
        /// empty list. The method can throw where SingleOrDefault meets duplicate matches, as noted
        /// below.
        /// </summary>
        public async Task<List<ItartPedidoVentaResult>> GetItartUpdatedCosts(List<int> itartIds)
        {
            var itartUpdated = new List<ItartPedidoVentaResult>();
            // Loads only the fields both passes need. vrvalor1 is read as the line's estimated
            // total cost, and the article type, kit-price flag and document type and number come
            // through navigation properties.
            var itPeds = await DC.itart.Where(it => itartIds.Contains(it.id))
                .Select(it => new
                {
                    it.id,
                    it.documentID,
                    it.vrcostototal,
                    it.vrcosto,
                    vrcostoestimadototal = it.vrvalor1,
                    it.articuloID,
                    articulotipo = it.articulo.tipo,
                    it.tipoit,
                    artfacturarconpreciokit = it.articulo.facturarconpreciokit,
                    it.orden,
                    it.ordenpadre,
                    it.cantidad,
                    it.cantidadpres,
                    it.vrprecio,
                    it.listprecioID,
                    documentotipo = it.documento.tipo,
                    documentonumero = it.documento.numero
                }).ToListAsync();
            var itpedIds = itPeds.Select(t => t.id).ToList();

            // Only articles of the ordinary type get cost data queried, so lines for other article
            // types find no average or supplier cost and get an estimated cost of zero.
            var artIds = itPeds.Where(t => t.articulotipo == TiposArticulo.Articulo.Codigo).Select(t => t.articuloID).Distinct().ToList();
            var fechaDesdeVigencia = DC.GetDateTimeWithElapsedTime(-1);
            // Truncates the reference time to midnight so the validity range checks compare whole
            // days; for example, 15:40 becomes 00:00 of the same day.
            fechaDesdeVigencia = new DateTime(fechaDesdeVigencia.Year, fechaDesdeVigencia.Month, fechaDesdeVigencia.Day, 0, 0, 0);
            // Pairs each order line with its dispatch line through the relation table, skipping
            // relations that already point to a return line. Each order line should have at most
            // one such pair, because the lookup in the cost loop uses SingleOrDefault and throws
            // on more.
            var itPedParrelacionada =
                await (from itremi in DC.itart
                       join itrel in DC.itpedreladoccedi
                           on itremi.id equals itrel.itremidespID
                       where itpedIds.Contains(itrel.itpedID) &&
                           itrel.itdevolremidespID == null
                       select new
                       {
                           itremidespID = itremi.id,
                           itpedID = itrel.itpedID,
                           itremidesp_vrcosto = itremi.vrcosto,
                           itremidesp_vrcostototal = itremi.vrcostototal
                       }).ToListAsync();            
            // Average-cost records for the current enterprise whose validity range covers the
            // reference date. Two overlapping records for one article make the per-line
            // SingleOrDefault below throw.
            var artCostosAnteriores = 
                DC.artcostoarticulo.AsNoTracking().Where(arc =>
                    artIds.Contains(arc.articuloID) &&
                    fechaDesdeVigencia >= arc.fechadesde &&
                    fechaDesdeVigencia <= arc.fechahasta &&
                    arc.empresaID == DC.CurrentTransactionEnterpriseID
                ).ToList();

            // Best supplier cost per article among all suppliers, fetched once for the whole batch
            // and filtered per line inside the loop.
            var bestArts = await new PurchaseOrderSupplierUtility(UoW, ERPApplication.Current.DelegateCreateNewUnitOfworkWithERPContext)
                .GetBestProductCostAmongMultipleSupplierAsync(artIds, null, false);

            foreach (var itPed in itPeds)
            {
                // Parent (kit) lines get no cost recalculation but still go through the price pass
                // below.
                if (itPed.tipoit == (int)TipoItart.PADRE)
                {
                    continue;
                }

                var itRemiDesp = itPedParrelacionada.SingleOrDefault(itrel => itrel.itpedID == itPed.id);
                if (itRemiDesp != null)
                {
                    // A dispatched line takes the dispatch costs when the totals differ or an
                    // estimated total is still set. With equal totals and no estimate it falls
                    // through to the estimate below and is kept only if that estimate changes
                    // something.
                    if (itRemiDesp.itremidesp_vrcostototal != itPed.vrcostototal || itPed.vrcostoestimadototal.HasValue)
                    {
                        itartUpdated.Add(new ItartPedidoVentaResult
                        {
                            documentID = itPed.documentID,
                            id = itPed.id,
                            articuloID = itPed.articuloID,
                            vrcosto = itRemiDesp.itremidesp_vrcosto,
                            vrcostototal = itRemiDesp.itremidesp_vrcostototal,
                            vrprecio = itPed.vrprecio,
                        });

                        continue;
                    }
                }

                var itRemiUpdated = new ItartPedidoVentaResult();
                itRemiUpdated.id = itPed.id;
                itRemiUpdated.documentID = itPed.documentID;
                decimal vrcostoEstimado = 0;
                
                var artCostoAnterior = artCostosAnteriores.Where(arc => arc.articuloID == itPed.articuloID &&
                                                    fechaDesdeVigencia >= arc.fechadesde &&
                                                    fechaDesdeVigencia <= arc.fechahasta).SingleOrDefault();
                // Starts from the average cost, or zero when no record covers the date.
                vrcostoEstimado = artCostoAnterior?.vrcostopromedio ?? decimal.Zero;

                List<ProvArtResult> bestArtsById = bestArts.Where(p => p.articuloID == itPed.articuloID).ToList();
                if (bestArtsById.Any())
                {
                    ProvArtResult supplierPriceConstAmongMultiple = bestArtsById.First();
                    // The supplier cost replaces the average when there is no average record or
                    // the supplier price starts on the same date or later. A zero supplier cost
                    // never overrides; for example, average 10 and supplier 12 gives 12, but
                    // supplier 0 keeps 10.
                    if (artCostoAnterior == null || supplierPriceConstAmongMultiple.fechadesde >= artCostoAnterior.fechadesde)
                    {
                        if (supplierPriceConstAmongMultiple.vrcosto.GetValueOrDefault() != decimal.Zero)
                        {
                            vrcostoEstimado = supplierPriceConstAmongMultiple.vrcosto.GetValueOrDefault();
                        }
                    }
                }

                itRemiUpdated.vrcosto = vrcostoEstimado;
                // A null quantity counts as zero.
                itRemiUpdated.vrcostototal = Costeo.CalcularCostoVenta(itRemiUpdated.vrcosto, itPed.cantidad.GetValueOrDefault());
                // The estimated total mirrors the computed total, which later comparisons of
                // vrvalor1 rely on.
                itRemiUpdated.vrcostoestimadototal = itRemiUpdated.vrcostototal;
                itRemiUpdated.vrprecio = itPed.vrprecio;
                // Only a change in total or estimated total adds the line, so unchanged lines stay
                // out of the result.
                if (itPed.vrcostototal != itRemiUpdated.vrcostototal || itPed.vrcostoestimadototal.GetValueOrDefault() != itRemiUpdated.vrcostoestimadototal.GetValueOrDefault())
                {
                    itartUpdated.Add(itRemiUpdated);
                }
            }

            // Buscar precios actualizados.
            // Buscar listas de precios de los art de ok itart
            var art2Ids = itPeds.Select(t => t.articuloID).Distinct().ToList();
            // Loads all prices of every article on the lines, parents included, and filters by
            // price list in memory.
            var preactualizados = DC.precio.Where(pre => art2Ids.Contains(pre.articuloID)).Select(pre => new
            {
                pre.articuloID,
                pre.listprecioID,
                pre.valor
            }).ToList();

            foreach (var itPed in itPeds)
            {
                // Lines with ordenpadre are kit children and may take their price from the
                // parent's kit flag.
                if (itPed.ordenpadre != null)
                {
                    // The parent is matched by document and orden among the loaded lines, since
                    // lines from different orders may share orden values, and SingleOrDefault
                    // throws on more than one match.
                    var itpedPadre = itPeds.SingleOrDefault(it => it.documentID == itPed.documentID && it.orden == itPed.ordenpadre);
                    // A missing parent is only reported; the child then goes through the normal
                    // list-price lookup.
                    if (itpedPadre == null)
                    {
                        ErrorValidations.Add($"No se encontró el item padre para el item de pedido: {itPed.id}, ordenPadre: {itPed.ordenpadre}, pedido: {itPed.documentotipo}-{itPed.documentonumero} ");
                    }

                    if (itpedPadre != null && itpedPadre.artfacturarconpreciokit)
                    {
                        // Children of a kit billed at kit price must carry price zero. A child
                        // already at zero adds no entry, and neither case reaches the list-price
                        // lookup.
                        if (itPed.vrprecio != decimal.Zero)
                        {
                            // Reuses the entry from the cost pass so the result keeps one entry
                            // per id. A new entry copies the current costs so that only the price
                            // appears changed.
                            var itRemiUpdated = itartUpdated.SingleOrDefault(it => it.id == itPed.id);
                            if (itRemiUpdated == null)
                            {
                                itRemiUpdated = new ItartPedidoVentaResult();
                                itRemiUpdated.id = itPed.id;
                                itRemiUpdated.documentID = itPed.documentID;
                                itRemiUpdated.vrcosto = itPed.vrcosto;
                                itRemiUpdated.vrcostototal = itPed.vrcostototal;
                                itRemiUpdated.vrcostoestimadototal = itPed.vrcostoestimadototal;
                                itartUpdated.Add(itRemiUpdated);
                            }
                            itRemiUpdated.vrprecio = 0;
                        }

                        continue;
                    }
                }

                // More than one price for the same article and list makes SingleOrDefault throw.
                var nuevoPrecio = preactualizados.Where(p => p.articuloID == itPed.articuloID && p.listprecioID == itPed.listprecioID)
                    .Select(p => new
                    {
                        p.valor
                    }).SingleOrDefault();

                if (nuevoPrecio != null)
                {
                    // Only a differing price is recorded, and a null list value becomes zero.
                    if (itPed.vrprecio != nuevoPrecio.valor)
                    {
                        var itRemiUpdated = itartUpdated.SingleOrDefault(it => it.id == itPed.id);
                        if (itRemiUpdated == null)
                        {
                            itRemiUpdated = new ItartPedidoVentaResult();
                            itRemiUpdated.id = itPed.id;
                            itRemiUpdated.documentID = itPed.documentID;
                            itRemiUpdated.vrcosto = itPed.vrcosto;
                            itRemiUpdated.vrcostototal = itPed.vrcostototal;
                            itRemiUpdated.vrcostoestimadototal = itPed.vrcostoestimadototal;
                            itartUpdated.Add(itRemiUpdated);
                        }

                        itRemiUpdated.vrprecio = nuevoPrecio.valor.GetValueOrDefault();
                    }
                }
                else
                {
                    // A line with no matching price keeps its current price and is only reported.
                    ErrorValidations.Add($"No se encontró un precio válido para el item de pedido: {itPed.documentotipo}-{itPed.documentonumero}, Orden: {itPed.orden}, Id.articulo: {itPed.articuloID}, listprecioID: {itPed.listprecioID} ");
                }
            }                                

            // Holds cost and price changes merged per line, with ErrorValidations carrying any
            // problems found.
            return itartUpdated;
        }
    }
}
