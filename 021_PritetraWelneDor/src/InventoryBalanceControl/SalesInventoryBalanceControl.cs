/*
 * Checks stock balances for the inventory-movement lines of a sales document, using the balance
 * helper and the entity tracker of the base class's context `DC`. One method finds article and
 * warehouse groups whose quantities fell below their original values by more than the warehouse
 * balance. For those groups it works through the largest lines first and, through the sales
 * document, resets each line's presentation quantity from its original quantity. The other method
 * runs only for outgoing document classes. It reports, per article, warehouse and presentation,
 * where the net new outflow exceeds the warehouse balance. Both methods wrap any failure in an
 * ApplicationException that keeps the first exception as its inner exception.
 */
using ERP.Core;
using ERP.Entities;
using ERP.Sales;
using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Flee;
using ERP.BasesG.Inventory.SaveBalanceInventory;
using ERP.DAL;
using ERP.Entities.Parameters;
using BFlee = Fennetix.Common.Flee;
using ERP.Core.Collections;
using Fennetix.Common.Extensions;
using ERP.Constants;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor.InventoryBalanceControl
{
    /// <summary>
    /// Sales variant of the balance control that keeps the sales document so it can write corrected
    /// presentation quantities back through it.
    /// </summary>
    public class SalesInventoryBalanceControl : InventoryBalanceControl
    {
        /// <summary>
        /// Target of the SetCantidadPres calls in the correction loop.
        /// </summary>
        private SalesDocument SalesDocument;

        public SalesInventoryBalanceControl(ERP.DAL.Repositories.UnitOfWorkEF UoW, ERP.Entities.documento documento, SalesDocument salesDocument) : base(UoW, documento)
        {
                SalesDocument = salesDocument;
        }

        public void ValidarYCorregirInventarioNegativoDevolucionesEnVenta(string areadatosID = null)
        {
            try
            {
                // Lines with tipoit 0 are the only ones grouped, counted and corrected below.
                var itartsInv = Itarts.Where(t => t.tipoit == 0); // tipo de detalle movimiento de inventario
                var itartsarticulos = string.Join(",", itartsInv.Select(it => it.articuloID).ToArray());
                var itartsBodegas = string.Join(",", itartsInv.Select(it => it.bodegaID).ToArray());

                var fechahastaSaldo = DC.CurrentPeriodLastDay;
                var bloquearexisten = DC.GetBloquearExistencias(null, itartsarticulos, itartsBodegas, areadatosID, DC.CurrentTransactionStrEnterpriseID).ToList();

                // Per article and warehouse, CantidadOriginal uses cantidadoriginal for lines with
                // estadoproceso 2 and the current quantity otherwise. This means only state-2
                // lines add to CantidadComparaReal. For example, one state-2 line with original 10
                // and current 4 gives 6. It is kept when the balance is below 6, and service
                // articles are skipped.
                var items = (from it in itartsInv
                             group it by new { art = it.articulo, it.bodegaID } into g
                             let cantidad = g.Sum(it => Convert.ToDecimal(it.cantidad))
                             let CantidadOriginal = g.Sum(it => it.estadoproceso != 2 ? it.cantidad : it.cantidadoriginal ?? 0)
                             let CantidadComparaReal = CantidadOriginal - cantidad
                             let SaldoPorBodega = ERP.Core.InventoryUtility.GetSaldoCant(DC, g.Key.art.codigo, g.Key.bodegaID, fechahastaSaldo)
                             where SaldoPorBodega < CantidadComparaReal && g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                             select new
                             {
                                 articuloID = g.Key.art.codigo,
                                 detalleArticulo = g.Key.art.detalle,
                                 codigoPresentacion = (string)null,
                                 ItBodegaMov = cantidad,
                                 ItBodegaVal = cantidad,
                                 CantidadComparaReal = CantidadComparaReal,
                                 CantidadOriginal = CantidadOriginal,
                                 bodegaID = g.Key.bodegaID,
                                 CantidadDevol = 0m,
                                 SaldoPorBodega = SaldoPorBodega
                             }).ToList();

                // Every group kept by the query gets a correction pass.
                foreach (var sald in items)
                {
                    decimal entradacant;
                    // Lines are visited from the largest current quantity down, so the biggest
                    // lines are restored first.
                    var itms = itartsInv.Where(t => t.articuloID == sald.articuloID && t.bodegaID == sald.bodegaID).OrderByDescending(t => t.cantidad);
                    entradacant = 0;
                    foreach (var it in itms)
                    {
                        if (entradacant < sald.SaldoPorBodega)
                        {
                            if (it.estadoproceso == 2)
                            {
                                // The original quantity is divided by the line's factor to express
                                // it in presentation units before it is written back.
                                SalesDocument.SetCantidadPres((it.cantidadoriginal ?? 0) / it.factorpres, it, true);
                            }
                            entradacant += it.cantidad.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or the correction is rethrown with the original as its
                // inner exception.
                throw new ApplicationException("Error validando existencias de inventario.", ex);
            }
        }

        public List<ERP.Entities.ItemStockNegativo> ValidarExistenciaInventarioSalidas()
        {
            ERP.Entities.tipodoc tpdoc = Documento.tipodoc;
            // Only sale invoices, sale debit notes, POS invoices, warehouse transfers, dispatch
            // remissions and orders are checked. For any other class the method returns null
            // rather than an empty list.
            if (new string[] { ERP.Constants.ClasesComprobante.FacturaDeVenta.Codigo,
                ERP.Constants.ClasesComprobante.NotaDebitoVenta.Codigo,
                ERP.Constants.ClasesComprobante.FacturaPOS.Codigo,
                ERP.Constants.ClasesComprobante.TrasladoEntreBodegas.Codigo,
                ERP.Constants.ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo,
                ERP.Constants.ClasesComprobante.Pedido.Codigo}.Contains(tpdoc.clasedoc) == false)
            {
                return null;
            }

            List<ERP.Entities.ItemStockNegativo> items = null;
            try
            {
                // Only inventory-movement lines decide which article and warehouse pairs are
                // short.
                var itartsSalid = Itarts.Where(t => t.tipoit == 0); // tipo de detalle movimiento de inventario

                // For each line, the tracked original quantity counts only when the entity is
                // Modified or Unchanged and its warehouse has not changed. Added lines and lines
                // moved to another warehouse count in full as new outflow. A pair is kept when its
                // warehouse balance is below the net increase, and service articles are skipped.
                // The balances are taken at the last day of the current period.
                var items1 = from it in itartsSalid
                             group it by new { art = it.articulo, it.bodegaID } into g
                             let cantidad = g.Sum(it => it.cantidad)
                             let CantidadOriginal = g.Sum(it => (decimal)((DC.Entry<ERP.Entities.itart>(it).State == EntityState.Modified || DC.Entry<ERP.Entities.itart>(it).State == EntityState.Unchanged) && object.Equals(DC.Entry<ERP.Entities.itart>(it).OriginalValues["bodegaID"], it.bodegaID) ? DC.Entry<ERP.Entities.itart>(it).OriginalValues["cantidad"] : 0m))
                             let CantidadReal = cantidad - CantidadOriginal
                             let SaldoGeneral = ERP.Core.InventoryUtility.GetSaldoCant(DC, g.Key.art.codigo, null, DC.CurrentPeriodLastDay)
                             let SaldoPorBodega = ERP.Core.InventoryUtility.GetSaldoCant(DC, g.Key.art.codigo, g.Key.bodegaID, DC.CurrentPeriodLastDay)
                             where SaldoPorBodega < CantidadReal && g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                             select new
                             {
                                 cantidad = cantidad,
                                 articuloID = g.Key.art.codigo,
                                 bodegaID = g.Key.bodegaID,
                                 SaldoGeneral = SaldoGeneral,
                                 SaldoPorBodega = SaldoPorBodega
                             };

                // This regroups all lines by article, warehouse, presentation and factor, then
                // keeps only the pairs the deferred query above found short. As a result, one
                // short pair can yield several rows, one per presentation.
                items = (from it in Itarts
                         group it by new { art = it.articulo, bod = it.bodega, ItNomPres = it.presentacion, ItFactorPres = it.factorpres } into g
                         let cantidad = g.Sum(it => it.cantidad.Value)
                         let CantidadOriginal = g.Sum(it => (decimal)((DC.Entry<ERP.Entities.itart>(it).State == EntityState.Modified || DC.Entry<ERP.Entities.itart>(it).State == EntityState.Unchanged) && object.Equals(DC.Entry<ERP.Entities.itart>(it).OriginalValues["bodegaID"], it.bodegaID) ? DC.Entry<ERP.Entities.itart>(it).OriginalValues["cantidad"] : 0m))
                         join it0 in items1 on g.Key.art.codigo equals it0.articuloID
                         where it0.bodegaID == g.Key.bod.codigo
                         let CantidadReal = cantidad - CantidadOriginal
                         where g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                         select new ERP.Entities.ItemStockNegativo
                         {
                             articuloID = g.Key.art.codigo,
                             nomarticulo = g.Key.art.detalle + " - " + g.Key.ItNomPres,
                             bodegaID = g.Key.bod.codigo,
                             nombodega = g.Key.bod.nombre,
                             SaldoPorBodega = (it0.SaldoPorBodega + CantidadOriginal) / g.Key.ItFactorPres,
                             SaldoGeneral = (it0.SaldoGeneral + CantidadOriginal) / g.Key.ItFactorPres,
                             cantidad = cantidad,
                             cantidadpres = cantidad / g.Key.ItFactorPres,
                             cantidadreal = CantidadReal,
                             cantidadoriginal = CantidadOriginal
                         }).ToList();
            }
            catch (Exception exc)
            {
                // Failures while querying balances or tracked values are rethrown with the
                // original as the inner exception.
                throw new ApplicationException("Error consultando existencias para validación de inventario.", exc);
            }
            // For checked classes the list can be empty, which means no shortage was found.
            return items;
        }
    }
}
