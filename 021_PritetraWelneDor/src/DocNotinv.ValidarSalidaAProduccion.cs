/*
 * Checks whether the document's lines would draw any article below its balance in a warehouse, and
 * returns those shortages. Net quantity changes per article and warehouse, measured against
 * tracked original values, are compared with balances up to one cut-off date, then each shortage
 * is restated per presentation using the presentation factor.
 */
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Flee;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor
{
    public partial class DocNotinv : DocumentBuilderItartBase
    {
        /// <summary>
        /// Realiza la validación de existencias de inventario a las transferencias con destino área de producción.
        /// </summary>
        /// <param name="areadatosID">Identificador del área de datos a procesar.</param>
        /// <returns>Devuelve la lista de artículos con stock negativo</returns>
        public List<ItemStockNegativo> ValidarExistenciaSalidaInventarioAProduccion(string areadatosID = null)
        {
            List<ItemStockNegativo> lstProdNegativos = null;

            try
            {
                // Both lists are built from Itarts in the same order, so the Nth article pairs
                // with the Nth warehouse, and duplicates are kept.
                string articulosCommaSeparated = string.Join(",", Itarts.Select(it => it.articuloID).ToArray());
                string bodegasCommaSeparated = string.Join(",", Itarts.Select(it => it.bodegaID).ToArray());
                // This one cut-off date feeds the stock-lock query and every balance lookup below.
                DateTime fechaHastaSaldo = OC.GetDateTime().FechaUltimoDia();

                List<BloquearExistencias_Result> list = OC.GetBloquearExistencias(fechaHastaSaldo, articulosCommaSeparated, bodegasCommaSeparated, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();

                // This is a deferred query that runs only when the join below enumerates it, still
                // inside the try. Only lines of the Articulo type with a productoID count.
                // CantidadOriginal takes the tracked original quantity of Modified or Unchanged
                // lines and zero otherwise, so CantidadReal is the net change: a line edited from
                // 5 to 8 adds 3, and a new line of 4 adds 4. A group is kept when the warehouse
                // balance is below that change.
                var saldosInsuficientes = from r in Itarts
                                          where r.articulo.tipo == TiposArticulo.Articulo.Codigo && r.productoID != null
                                          group r by new { art = r.articulo, r.bodegaID } into g
                                          let cantidad = g.Sum(it => Convert.ToDecimal(it.cantidad))
                                          let CantidadOriginal = g.Sum(it => (decimal)(((this.OC.Entry(it).State == EntityState.Modified) || (this.OC.Entry(it).State == EntityState.Unchanged)) ? this.OC.Entry(it).OriginalValues["cantidad"] : decimal.Zero))
                                          let CantidadReal = cantidad - CantidadOriginal
                                          let SaldoGeneral = InventoryUtility.GetSaldoCant(OC, g.Key.art.codigo, default(string), fechaHastaSaldo, default(string), true)
                                          let SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, g.Key.art.codigo, g.Key.bodegaID, fechaHastaSaldo, default(string), true)
                                          where SaldoPorBodega < CantidadReal && g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                                          select new { articuloID = g.Key.art.codigo, detalle = g.Key.art.detalle, nombodega = default(string), cantidad, cantidadpres = cantidad, CantidadReal, CantidadOriginal, g.Key.bodegaID, SaldoGeneral, SaldoPorBodega };

                // Lines are regrouped by article, warehouse, presentation and factor, and a group
                // is kept when its article and warehouse matched a shortage, even if that
                // presentation alone is not short. Balances and CantidadReal are divided by the
                // factor, so with factor 12 a balance of 24 reads as 2, and a zero factor throws
                // into the catch.
                lstProdNegativos = (from it in Itarts
                                    group it by new { art = it.articulo, bod = it.bodega, ItNomPres = it.presentacion, ItFactorPres = it.factorpres } into g
                                    let cantidad = g.Sum(it => Convert.ToDecimal(it.cantidad))
                                    let CantidadOriginal = g.Sum(it => (decimal)(((this.OC.Entry(it).State == EntityState.Modified) || (this.OC.Entry(it).State == EntityState.Unchanged)) ? this.OC.Entry(it).OriginalValues["cantidad"] : decimal.Zero))
                                    join it0 in saldosInsuficientes on g.Key.art.codigo equals it0.articuloID
                                    where it0.bodegaID == g.Key.bod.codigo
                                    let CantidadReal = cantidad - CantidadOriginal
                                    where g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                                    select new ItemStockNegativo { articuloID = g.Key.art.codigo, nomarticulo = g.Key.art.detalle + " - " + g.Key.ItNomPres, bodegaID = g.Key.bod.codigo, nombodega = g.Key.bod.nombre, SaldoPorBodega = (it0.SaldoPorBodega / g.Key.ItFactorPres), SaldoGeneral = (it0.SaldoGeneral / g.Key.ItFactorPres), cantidad = cantidad, cantidadpres = (CantidadReal / g.Key.ItFactorPres), cantidadreal = CantidadReal, cantidadoriginal = CantidadOriginal }).ToList();
            }
            catch (Exception ex)
            {
                // Any failure, including one in the deferred queries, is wrapped here with the
                // original kept as the inner exception.
                throw new ApplicationException("Error validando existencias de inventario.", ex);
            }

            // The result is an empty list when no shortage is found.
            return lstProdNegativos;
        }
    }
}
