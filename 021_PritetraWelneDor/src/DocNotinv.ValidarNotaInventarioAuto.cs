/*
 * Checks whether an inventory note's lines would need more stock than a warehouse holds, and
 * throws with the offending lines if so. Balances are fetched once for the note's articles across
 * every warehouse in OC.bodega. A first grouped query then finds article–warehouse pairs whose
 * quantity change exceeds the warehouse balance. A second query regroups the lines by presentation
 * and joins them to those pairs to build ItemStockNegativo rows. Calculation failures are wrapped
 * in ApplicationException, and a non-empty result raises ExistenciaAgotadaException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Core;
using ERP.Entities;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    public partial class DocNotinv : DocumentBuilderItartBase
    {
        #region Validar Existencias Inventario
        public void ValidarExistenciaNotaInventarioAuto(string areadatosID = null)
        {
            List<ItemStockNegativo> res = null;
            try
            {
                // Codes are passed as comma-joined lists. Article codes are de-duplicated, while
                // the warehouse list covers every warehouse in OC.bodega, not only those used on
                // the lines.
                string codigosArticulo = string.Join(",", Itarts.Select(it => it.articuloID).Distinct().ToArray());
                string codigoBodegas = string.Join(",", OC.bodega.Select(b => b.codigo).ToArray());
                var hasta = OC.GetDateTime().FechaUltimoDia();
                var resExistencias = OC.GetBloquearExistencias(hasta, codigosArticulo, codigoBodegas, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();

                var inventarioArticulosIds = Itarts.Select(it => it.articuloID).Distinct();

                var inventarioArticulos = OC.articulo.Where(a => inventarioArticulosIds.Contains(a.codigo)).ToList();

                // This deferred query runs when the join below enumerates it. Each pair's change
                // is the current quantity minus the tracked original; lines whose entry is neither
                // Modified nor Unchanged count an original of zero. Example: a line edited from 10
                // to 4 gives a change of -6, and with a warehouse balance of 5, 5 < 6 keeps the
                // pair. Only negative changes on non-service articles qualify.
                var inventarioTotalNotaPorArticulo = from it in Itarts
                                                     group it by new { art = it.articulo, it.bodegaID } into g
                                                     let cantidad = g.Sum(it => it.cantidad.Value)
                                                     let CantidadOriginal = g.Sum(it => (decimal)((OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged)
                                                             ? OC.Entry(it).OriginalValues["cantidad"]
                                                             : decimal.Zero))
                                                     let CantidadRealCompara = cantidad - CantidadOriginal
                                                     let SaldoPorBodega = resExistencias.Where(t2 => t2.articuloID == g.Key.art.codigo && t2.bodegaID == g.Key.bodegaID).Sum(t2 => t2.cantidad ?? 0M)
                                                     let SaldoGeneral = resExistencias.Where(t2 => t2.articuloID == g.Key.art.codigo).Sum(t2 => t2.cantidad ?? 0M)
                                                     where CantidadRealCompara < 0 && SaldoPorBodega <
                                                                                  Math.Abs(CantidadRealCompara) &&
                                                                                  g.Key.art.tipo !=
                                                                                  TiposArticulo.Servicio.Codigo
                                                     select new
                                                     {
                                                         articuloID = g.Key.art.codigo,
                                                         nomarticulo = g.Key.art.detalle,
                                                         presentacion = (string)null,
                                                         cantidad,
                                                         cantidadpres = cantidad,
                                                         cantidadreal = CantidadRealCompara,
                                                         cantidadoriginal = CantidadOriginal,
                                                         bodegaID = g.Key.bodegaID,
                                                         SaldoGeneral,
                                                         SaldoPorBodega
                                                     };

                // Lines are split further by presentation name and factor, so one flagged
                // article–warehouse pair can yield several rows. The join keeps only groups whose
                // article and warehouse matched the first query, and each row reports its own
                // group's change rather than the pair's total.
                res = (from it in Itarts
                       group it by new
                       {
                           art = it.articulo,
                           bod = it.bodega,
                           ItNomPres = it.presentacion,
                           ItFactorPres = it.factorpres
                       } into g
                       let cantidad = g.Sum(it => it.cantidad.Value)
                       let CantidadOriginal = g.Sum(it => (decimal)((OC.Entry(it).State == EntityState.Modified || OC.Entry(it).State == EntityState.Unchanged)
                               ? OC.Entry(it).OriginalValues["cantidad"]
                               : decimal.Zero))
                       join it0 in inventarioTotalNotaPorArticulo on g.Key.art.codigo equals it0.articuloID
                       where it0.bodegaID == g.Key.bod.codigo
                       let CantidadReal = cantidad - CantidadOriginal
                       where g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                       select new ItemStockNegativo()
                       {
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
                       }).ToList();
            }
            catch (Exception ex)
            {
                // Any failure while fetching or grouping surfaces here with the original as the
                // inner exception, including a line with a null cantidad. Because of this throw,
                // res is never read while still null.
                throw new ApplicationException("Error validando existencias de inventario.", ex);
            }

            // An empty list means no pair fell short, so the method returns normally.
            if (res.Any())
            {
                throw new ExistenciaAgotadaException("Se encontraron agotadas las existencias", res);
            }
        }
        #endregion
    }
}
