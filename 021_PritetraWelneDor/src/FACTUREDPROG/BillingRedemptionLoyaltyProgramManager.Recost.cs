/*
 * Recosts sales order items and carries the new costs to their prefactura items. It first resolves
 * which order items are involved, then asks ValidateAndObtainOrderItemsToBeRecostedAndSalesPrices
 * for their new costs and prices, and stops if that adds validation errors. Each affected order is
 * then handled in its own transaction: item costs are updated, package parents are re-summed from
 * their components, prefactura items get a share scaled by factordistrib, and prices are reset
 * through a sales document when they changed. An order whose processing adds errors is rolled back
 * on its own while the rest continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.FACTUREDPROG;

public partial class BillingRedemptionLoyaltyProgramManager
{
    /// <summary>
    /// When the state is not CONSOLIDADO, the incoming documents are prefacturas whose items point
    /// to order items through itartrID. Otherwise they are orders, and only items whose
    /// estadofactuprog matches the given state are taken.
    /// </summary>
    public async Task RecostearPrefacturasYConsolidadasAsync(List<PedidoVentaResult> pedidosResults, EstadoDocumento estadoFactuProg)
    {
        // Clearing first means the check after validation and the per-order error counts reflect
        // only this run.
        ErrorValidations.Clear();
        List<int> prefacturaIds = [];
        List<int> pedidoIds = pedidosResults.Select(t => t.documentID).ToList();
        List<int> pedidoIndex = [];

        if (estadoFactuProg != EstadoDocumento.CONSOLIDADO)
        {
            // Keeps the prefactura ids before pedidoIds is replaced by order ids, because the
            // prefactura step needs them.
            prefacturaIds = pedidoIds;

            var query = from it in DC.itart
                        join itped in DC.itart on it.itartrID equals itped.id
                        where pedidoIds.Contains(it.documentID)
                        select new { it, itped };
            var joinQuery = query.Select(t => new { t.itped.documentID, t.itped.id }).ToList();
            pedidoIndex = joinQuery.Select(t => t.id).ToList();
            pedidoIds = joinQuery.Select(t => t.documentID).Distinct().ToList();
        }
        else
        {
            pedidoIndex = DC.itart.Where(it => pedidoIds.Contains(it.documentID) && it.estadofactuprog == (short)estadoFactuProg).Select(it => it.id).ToList();
        }
        var itemsPedidoDevolverCosto = await ValidateAndObtainOrderItemsToBeRecostedAndSalesPrices(pedidoIndex, estadoFactuProg);
        if (ErrorValidations.Any())
        {
            return;
        }

        using (var UoW = DelegateCreateUoW())
        {
            // Only orders that have at least one item returned for recosting are loaded.
            pedidoIds = itemsPedidoDevolverCosto.Select(t => t.documentID).Distinct().ToList(); //Para recalcular sin iva y centrar

            foreach (var pedidoId in pedidoIds)
            {
                // Snapshot of the error count, so errors raised while handling this order can be
                // told apart from earlier ones.
                int erroresPrevios = ErrorValidations.Count();
                var pedido = await UoW.DocumentoRepo.GetWithDetailsAsync(pedidoId, true, true, false, false, false, false, false,
                    false, false, false, true, false, false, false);
                using (var transac = UoW.DC.Database.BeginTransaction())
                {
                    bool actualizarSinIva = false;
                    foreach (var itPed in pedido.itarts)
                    {
                        // SingleOrDefault throws if the returned list holds the same item id
                        // twice.
                        var setCostoItPed = itemsPedidoDevolverCosto.SingleOrDefault(t => t.id == itPed.id);
                        if (setCostoItPed != null)
                        {
                            // A null vrvalor1 counts as 0, so null against 0 is not treated as a
                            // change.
                            if (itPed.vrcostototal != setCostoItPed.vrcostototal || (itPed.vrvalor1 ?? 0) != (setCostoItPed.vrcostoestimadototal ?? 0))
                            {
                                itPed.vrcosto = setCostoItPed.vrcosto;
                                itPed.vrcostototal = setCostoItPed.vrcostototal;
                                itPed.vrvalor1 = setCostoItPed.vrcostoestimadototal; //Actualizar vrvalor1, siempre que se recosteen actualiza costo estim (Efecto de Facturar)
                            }
                        }
                        if (setCostoItPed != null)
                        {
                            // The price check is kept apart from the cost check, and it only
                            // raises a flag; the prices themselves are set later through the sales
                            // document.
                            if (itPed.vrprecio != setCostoItPed.vrprecio || itPed.vrunit != setCostoItPed.vrprecio)
                            {
                                actualizarSinIva = true;
                            }
                        }
                    }

                    //Actualiza los paquetes con la suma de sus componentes
                    foreach (var itPed in pedido.itarts)
                    {
                        // Runs after the item costs are updated, so the sums use the new values.
                        // For example, components of 10.00 and 5.50 give the parent a total of
                        // 15.50.
                        if (itPed.tipoit == (int)TipoItart.PADRE)
                        {
                            var itProds = pedido.itarts.Where(t => t.ordenpadre == itPed.orden).ToList();
                            var costoTotalSum = itProds.Sum(t => t.vrcostototal);
                            var costoEstimSum = itProds.Sum(t => t.vrvalor1 ?? 0);
                            if (itPed.vrcostototal != costoTotalSum) itPed.vrcostototal = costoTotalSum;
                            if ((itPed.vrvalor1 ?? 0) != costoEstimSum) itPed.vrvalor1 = costoEstimSum;
                        }
                    }

                    //Actualiza el costo en el item de prefactura
                    if (estadoFactuProg != EstadoDocumento.CONSOLIDADO)
                    {
                        foreach (var itPed in pedido.itarts)
                        {
                            // Single throws unless exactly one item in the prefacturas refers to
                            // this order item. This lookup runs for every order item, not only the
                            // recosted ones.
                            var itPrefactura = UoW.DC.itart.Single(t => prefacturaIds.Contains(t.documentID) && t.itartrID == itPed.id);

                            if (itPrefactura.vrcostototal == itPed.vrcostototal && (itPrefactura.vrvalor1 ?? 0) == (itPed.vrvalor1 ?? 0))
                                continue;

                            var itpedrelafactuprog = UoW.DC.itpedrelafactuprog.Single(t => t.itprefacturaID == itPrefactura.id);

                            itPrefactura.vrcosto = itPed.vrcosto;
                            itPrefactura.vrcostototal = itPed.vrcostototal;
                            // Gives the prefactura its share of the order cost, for example 100.00
                            // × 0.25 = 25.00. decimal.Round uses banker's rounding at midpoints.
                            itPrefactura.vrcostototal = decimal.Round(itPrefactura.vrcostototal * itpedrelafactuprog.factordistrib, 2);
                            if ((itPrefactura.vrvalor1 ?? 0) != (itPed.vrvalor1 ?? 0)) //Distribuye el costo estimado también en caso de ser diferente
                            {
                                itPrefactura.vrvalor1 = itPed.vrvalor1;
                                itPrefactura.vrvalor1 = decimal.Round((itPrefactura.vrvalor1 ?? 0) * itpedrelafactuprog.factordistrib, 2);
                            }
                        }
                    }

                    if (actualizarSinIva)
                    {
                        // SetVrprecio is called only for the items whose price differs, and
                        // CalculoVerticalItart runs once after all of them are set.
                        var doc = SalesDocumentFactory.Create(pedido, UoW, DelegateCreateUoW, false);
                        foreach (var itPed in pedido.itarts)
                        {
                            var setCostoItPed = itemsPedidoDevolverCosto.SingleOrDefault(t => t.id == itPed.id);
                            if (setCostoItPed != null)
                            {
                                if (itPed.vrprecio != setCostoItPed.vrprecio || itPed.vrunit != setCostoItPed.vrprecio)
                                {
                                    doc.SetVrprecio(setCostoItPed.vrprecio, itPed);
                                }
                            }
                        }
                        doc.CalculoVerticalItart();
                    }

                    // Only this order's changes are undone. Orders committed earlier in the loop
                    // stay saved.
                    if (ErrorValidations.Count() > erroresPrevios)
                    {
                        transac.Rollback();
                        continue;
                    }

                    // Saving happens before the commit, so the changes belong to the open
                    // transaction.
                    await UoW.SaveAsync();
                    transac.Commit();
                }
            }
        }
    }
}
