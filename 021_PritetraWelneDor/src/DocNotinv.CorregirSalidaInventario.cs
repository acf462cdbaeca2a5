/*
 * Checks the document's Normal item lines against warehouse stock and lowers quantities that
 * exceed it. Lines are grouped by article and warehouse, and each group's quantity is compared
 * with the stock balance at a cutoff date. For each group that falls short and is not a service
 * article, the lines are reduced in order of descending quantity until the balance runs out.
 */
using System;
using System.Linq;
using Fennetix.Common.Core.Extensions;
using ERP.Entities;
using ERP.Constants;
using ERP.Core;

namespace Pritetra.WelneDor
{


    public partial class DocNotinv : DocumentBuilderItartBase
    {

        //DocumentBuilder Class
        public void ValidarExistenciaSalidaInventarioYCorregir(string areadatosID = null)
        {
            try {
                // Only Normal lines take part in the check.
                var itarts = Itarts.Where(t => t.tipoit == (int)ItemType.Normal).ToList();

                // Comma-joined article and warehouse ids are passed to GetBloquearExistencias.
                string articulosID = string.Join(",", itarts.Select(it => it.articuloID).ToArray());
                string bodegasIDs = string.Join(",", itarts.Select(it => it.bodegaID).ToArray());

                // The same cutoff date is used for the GetBloquearExistencias call and for every
                // GetSaldoCant balance below.
                var FechaHastaSaldo = OC.GetDateTime().FechaUltimoDia();

                var vBloquearExistenciasResult =
                    OC.GetBloquearExistencias(
                        FechaHastaSaldo,
                        articulosID,
                        bodegasIDs,
                        areadatosID,
                        OC.CurrentTransactionStrEnterpriseID).ToList();

                // A non-Finalizado line adds its own cantidad to both sums, so it nets to zero in
                // CantidadReal; a Finalizado line counts only its growth over cantidadoriginal.
                // Example: an open line of 5 plus a Finalizado line of 8 with original 6 gives
                // Cantidad 13, CantidadOriginal 11 and CantidadReal 2, which is kept only if the
                // balance is below 2.
                var query = itarts
                        .GroupBy(it => new { art = it.articulo, it.bodegaID })
                        .Select(g => new { g, Cantidad = g.Sum(it => it.cantidad.Value) })
                        .Select(a => new { a, CantidadOriginal = a.g.Sum(it => it.estadoproceso != (int)EstadoProcesoDocContable.Finalizado? it.cantidad : it.cantidadoriginal.GetValueOrDefault(0)) })
                         .Select(a => new { a, CantidadReal = a.a.Cantidad - a.CantidadOriginal })
                        .Select(a => new { a, SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, a.a.a.g.Key.art.codigo, a.a.a.g.Key.bodegaID, FechaHastaSaldo, null, true) })
                        .Where(a => a.SaldoPorBodega < a.a.CantidadReal && a.a.a.a.g.Key.art.tipo != TiposArticulo.Servicio.Codigo)
                        .Select(a => new
                        {
                            Codigo = a.a.a.a.g.Key.art.codigo,
                            Descripcion = a.a.a.a.g.Key.art.detalle,
                            Serie = (string)null,
                            Cantidad = a.a.a.a.Cantidad,
                            Cantidad2 = a.a.a.a.Cantidad,
                            CantidadReal = a.a.CantidadReal,
                            CantidadNoProcesada = a.a.a.CantidadOriginal,
                            Bodega = a.a.a.a.g.Key.bodegaID,
                            Faltante = 0m,
                            Saldo = a.SaldoPorBodega
                        })
                        .ToList();

                foreach (var sald in query)
                {
                    var saldo = sald.Saldo;

                    foreach (var itart in itarts.Where(t => t.articulo.codigo == sald.Codigo && t.bodegaID == sald.Bodega)
                                                .OrderByDescending(t => t.cantidad))
                    {
                        // Once the running balance goes negative, the remaining lines of the group
                        // are left unchanged; a balance of exactly zero still passes and caps the
                        // line at zero.
                        if (saldo >= 0)
                        {
                            var cantidadUsar = Convert.ToDecimal(itart.estadoproceso == (int)EstadoProcesoDocContable.Finalizado
                                ? itart.cantidadoriginal.GetValueOrDefault(0)
                                : itart.cantidad);

                            // The quantity is capped at the remaining balance (a balance of 4
                            // against a line of 10 gives 4), then divided by factorpres before
                            // going to SetCantidadPres.
                            var cantidadAUsar = cantidadUsar <= saldo ? cantidadUsar : saldo;
                            cantidadAUsar = cantidadAUsar / (decimal)itart.factorpres;
                            SetCantidadPres(cantidadAUsar, itart, true);
                            // This subtracts cantidad as read after SetCantidadPres, so the
                            // running balance depends on what that call leaves on the line.
                            saldo -= itart.cantidad.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the original exception kept as the inner exception.
                throw new ApplicationException("Error validando existencias de inventario.", ex);
            }
        }
    }
}
