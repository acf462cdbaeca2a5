using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Core;
using ERP.Entities;
using ERP.Entities.Results;

namespace Pritetra.WelneDor
{
    public partial class DocNotinv : DocumentBuilderItartBase
    {
        public void ValidarExistenciaTrasladosEntreBodegasYCorregir(string areadatosID = null)
        {
            // Only Normal items are checked. Other item types keep their quantities.
            List<itart> trasladosEntreBodegas = Documento.itarts.Where(t => t.tipoit == (int)ItemType.Normal).ToList();
            try
            {
                List<articulo> articulos = trasladosEntreBodegas.Where(it => it.articulo != null).Select(it => it.articulo).ToList();

                // Article codes are passed to the lock as one comma-separated list.
                string idsArticulos = string.Join(",", articulos.Select(t => t.codigo).ToArray());
                string bodegaID = Documento.bodegaID;


                // Balances are read and locked as of the last day of the current month.
                var fechaHastaSaldo = OC.GetDateTime().FechaUltimoDia();

                //se bloquean las existencias por artículo
                var bloqueos = OC.GetBloquearExistencias(fechaHastaSaldo, idsArticulos, bodegaID, areadatosID, OC.CurrentTransactionStrEnterpriseID).ToList();

                // Groups by article only, because every group uses the document's warehouse. The
                // net quantity is the quantity minus what was already saved: 10 now with 4 saved
                // earlier gives 6. The balance excludes this document, and service articles are
                // never corrected.
                var itemsSaldos = trasladosEntreBodegas.Where(it => it.articulo != null)
                    .GroupBy(it => new { art = it.articulo, bodegaID = Documento.bodegaID }) //Agrupo y sumo por saldo: articulo-bodega
                    .Select(g => new { g, cantidad = g.Sum(it => it.cantidad) }) //Agrego la sumatoria de la cantidad
                    .Select(a => new { a, CantidadOriginal = a.g.Sum(it => (it.estadoproceso == (int)ProcessStatus.Processed) ? it.cantidadoriginal.GetValueOrDefault() : 0m) }) //se trae tambien la cantidad original
                    .Select(a => new { a, CantidadReal = a.a.cantidad - a.CantidadOriginal })
                    .Select(a => new { a, SaldoPorBodega = InventoryUtility.GetSaldoCant(OC, a.a.a.g.Key.art.codigo, a.a.a.g.Key.bodegaID, fechaHastaSaldo, null, true) }) //se trae el saldo de inv del articulo-bodega sin incluir el documento mismo
                    .Where(a => a.SaldoPorBodega < a.a.CantidadReal && a.a.a.a.g.Key.art.tipo != TiposArticulo.Servicio.Codigo)
                    .Select(a => new
                    {
                        CantidadArt = a.a.a.a.cantidad,
                        articuloID = a.a.a.a.g.Key.art.codigo,
                        nomarticulo = a.a.a.a.g.Key.art.detalle,
                        BodegaId = a.a.a.a.g.Key.bodegaID,
                        SaldoPorBodega = a.SaldoPorBodega //saldo del art-bodega
                    })
                    .ToList();

                foreach (var sald in itemsSaldos.ToList())
                {

                    /*
                     * se recorren los ítems de doc original agrupado por articulo-bodega del itemsSaldo
                     * si el saldo está en negativo, no se corrige el ítem
                     * si existe el factor de presentación, este también de debe corregir
                     */

                    var items = trasladosEntreBodegas.Where(it => it.articulo?.codigo == sald.articuloID && it.bodegaID == sald.BodegaId);
                    decimal saldoNegativo = sald.SaldoPorBodega;
                    // Larger items are corrected first, so the remaining balance is used up by
                    // them.
                    foreach (var item in items.OrderByDescending(t => t.cantidad))
                    {
                        if (saldoNegativo < 0) //si el saldo está en negativo, no se hace nada
                        {
                            continue;
                        }

                        //tomar en cuenta la cantidad que ya se había guardado (edición, eliminación, etc)
                        decimal cantidadItem = ((item.estadoproceso == (int)ProcessStatus.Processed) ? item.cantidadoriginal.GetValueOrDefault(0) : item.cantidad.Value);
                        // For a processed item, cantidadoriginal is the quantity that was already
                        // saved. The new quantity never exceeds the remaining balance.
                        decimal cantidadNueva = (cantidadItem > saldoNegativo ? saldoNegativo : cantidadItem);
                        //Log para mostrar en aplicación
                        Trace.TraceInformation($"Para evitar inventario negativo, se corrige la cantidad del artículo '{sald.articuloID}-{sald.nomarticulo}'. Id item: {item.id}, cantidad actual: {item.cantidad}, cantidad corregida: {cantidadNueva}");

                        // The capped quantity is in base units, while SetCantidadPres expects
                        // presentation units. For example, 12 units with a factor of 6 gives 2.
                        cantidadNueva = cantidadNueva / (decimal)item.factorpres;
                        SetCantidadPres(cantidadNueva, item, true);
                        // Subtracts the item's quantity after SetCantidadPres has run. Once the
                        // remaining balance drops below zero, the later items of the article are
                        // left unchanged.
                        saldoNegativo -= item.cantidad.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the lock or the balance lookup, is reported as a
                // stock validation error.
                throw new ApplicationException("Error validando existencias de inventario.", ex);
            }

        }
    }
}
