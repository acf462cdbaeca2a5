/*
 * Finds the document's inventory lines whose quantity increase would exceed the stock held in
 * their warehouse. It first locks the stock rows for the document's articles and warehouses, then
 * compares each article and warehouse total with the balance up to the saldo cutoff date. Flagged
 * totals are then split by presentation and factor for the result. Any failure is rethrown as an
 * ApplicationException.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Constants;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    public partial class DocNotinv : DocumentBuilderItartBase
    {
        /// <summary>
        /// Validacion de stocks negativos.
        /// </summary>
        public List<ItemStockNegativo> ValidarExistenciaSalidaInventario(string areadatosID = null)
        {
            // Never returned as null: the method either assigns the ToList result, which may be
            // empty, or throws.
            List<ItemStockNegativo> ItemNegativos = null;
            try
            {
                // Comma-joined ID lists passed to the lock call; duplicates from repeated lines
                // are kept as they are.
                var ArticulosID = string.Join(",", Itarts.Select(it => it.articuloID).ToArray());
                var BodegasID = string.Join(",", Itarts.Select(it => it.bodegaID).ToArray());
                // Cutoff date used for both the lock and every balance query, so all balances are
                // read up to the same day.
                var FechaHastaSaldo = OC.GetDateTime().FechaUltimoDia();
                // Bloquea las existencias de todos los registros que se traen en la consulta.
                OC.GetBloquearExistencias(FechaHastaSaldo, ArticulosID, BodegasID, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();
                //Hacemos el cálculo de diferencias de cantidades en documentos donde hemos quitado existencia.
                var DifCant = from it0 in Itarts
                              where it0.articulo.tipo == TiposArticulo.Articulo.Codigo
                              group it0 by new { art = it0.articulo, it0.bodegaID } into g
                              let cantidad = g.Sum(it => it.cantidad.Value)
                              let CantidadOriginal = g.Sum(it => (decimal)(OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged ? OC.Entry(it).OriginalValues[nameof(ERP.Entities.itart.cantidad)] : 0m))
                              let CantidadReal = cantidad - CantidadOriginal
                              let SaldoGeneral = InventoryUtility.GetSaldoCant(OC, art: g.Key.art.codigo, fechaHasta: FechaHastaSaldo, incluirFechaFin: true)
                              let SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, art: g.Key.art.codigo, bodega: g.Key.bodegaID, fechaHasta: FechaHastaSaldo, incluirFechaFin: true)
                              where SaldoPorBodega < CantidadReal && g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                              select new
                              {
                                  // Groups only articles of the Articulo type, keyed by article
                                  // and warehouse. CantidadReal is the quantity added by this
                                  // edit: Modified or Unchanged lines subtract their stored
                                  // quantity, and new lines subtract 0. For example, a line
                                  // changed from 5 to 8 gives 3, and a balance of 2 flags it.
                                  articuloID = g.Key.art.codigo,
                                  nomart = g.Key.art.detalle,
                                  presentacion = (string)null,
                                  Cantidad = cantidad,
                                  Cantidadpre = cantidad,
                                  CantidadReal = CantidadReal,
                                  CantidadOriginal = CantidadOriginal,
                                  g.Key.bodegaID,
                                  SaldoGeneral = SaldoGeneral,
                                  SaldoPorBodega = SaldoPorBodega
                              }
                              // DifCant is deferred, so its balance queries run during the join's
                              // ToList below, inside the try block.
                              ;

                //Comparar existencias del documento contra las de cada bodega.
                ItemNegativos = (from it0 in Itarts
                                 group it0 by new { art = it0.articulo, bod = it0.bodega, ItNomPres = it0.presentacion, ItFactorPres = it0.factorpres } into g
                                 let cantidad = g.Sum(it => it.cantidad.Value)
                                 let CantidadOriginal = g.Sum(it => (decimal)(OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged ? OC.Entry(it).OriginalValues[nameof(ERP.Entities.itart.cantidad)] : 0m))
                                 join it0 in DifCant on g.Key.art.codigo equals it0.articuloID
                                 where it0.bodegaID == g.Key.bod.codigo
                                 let CantidadReal = cantidad - CantidadOriginal
                                 where g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                                 select new ItemStockNegativo
                                 {
                                     // Only article and warehouse pairs flagged in DifCant survive
                                     // the join. Balances and CantidadReal are divided by the
                                     // presentation factor, so 24 units with a factor of 12 report
                                     // as 2.
                                     articuloID = g.Key.art.codigo,
                                     nomarticulo = g.Key.art.detalle + " - " + g.Key.ItNomPres,
                                     bodegaID = g.Key.bod.codigo,
                                     nombodega = g.Key.bod.nombre,
                                     SaldoPorBodega = it0.SaldoPorBodega / (decimal)g.Key.ItFactorPres,
                                     SaldoGeneral = it0.SaldoGeneral / (decimal)g.Key.ItFactorPres,
                                     cantidad = cantidad,
                                     cantidadpres = CantidadReal / (decimal)g.Key.ItFactorPres,
                                     cantidadreal = CantidadReal,
                                     cantidadoriginal = CantidadOriginal
                                 })
                                 .ToList();
            }
            catch (Exception ex)
            {
                // Wraps any error, including failures of the lock or balance queries, in an
                // exception that keeps the original as its inner exception.
                throw new ApplicationException("Error validando existencias de inventario.", ex);
            }
            // An empty list means no article and warehouse pair falls short.
            return ItemNegativos;
        }
    }
}
