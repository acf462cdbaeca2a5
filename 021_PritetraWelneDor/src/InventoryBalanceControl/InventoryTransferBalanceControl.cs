/*
 * Checks an inter-warehouse transfer document for stock shortages before it is annulled or
 * created, and returns the short articles as ItemStockNegativo rows. Each check returns null when
 * the document's class is not an inter-warehouse transfer. Otherwise it sums the requested
 * quantities per article and warehouse, then asks InventoryUtility.GetSaldoCant for the balance up
 * to DC.CurrentPeriodLastDay. A second grouping by presentation is joined to the shortages, and
 * the balances and quantities are reported in presentation units. The two checks differ only in
 * the warehouse used: each line's own warehouse when annulling, the document header's warehouse
 * when creating.
 */
using ERP.Core;
using ERP.Sales.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Constants;

namespace Pritetra.WelneDor.InventoryBalanceControl
{
    /// <summary>
    /// Works on the Documento, Itarts and DC members inherited from InventoryBalanceControl, which
    /// are set up by the base constructor.
    /// </summary>
    public class InventoryTransferBalanceControl : InventoryBalanceControl
    {
        /// <summary>
        /// Holds the transfer note passed to the constructor.
        /// </summary>
        private InventoryNoteDocument InventoryTransferDocument;

        /// <summary>
        /// The unit of work and document go to the base class, and the transfer note is kept in
        /// InventoryTransferDocument.
        /// </summary>
        public InventoryTransferBalanceControl(UnitOfWorkEF UoW, documento documento, InventoryNoteDocument inventoryTransferDocument) : base(UoW, documento)
        {
            InventoryTransferDocument = inventoryTransferDocument;
        }


        /// <summary>
        /// Checks that each article and line warehouse still holds enough stock for the annulment,
        /// and returns one row per short article, warehouse and presentation.
        /// </summary>
        public List<ItemStockNegativo> ValidarExistenciaParaAnulacion()
        {
            tipodoc tipoDocumento = this.Documento.tipodoc;


            // Only documents of the TrasladoEntreBodegas class are checked.
            if (!new[]
            {
                ClasesComprobante.TrasladoEntreBodegas.Codigo
            }.Contains(tipoDocumento.clasedoc))
            {
                // Null means the document was not checked, while an empty list means it was
                // checked and nothing is short, for example when Itarts is empty.
                return null;
            }

            List<ItemStockNegativo> itemsNegativos = null;

            try
            {
                // Only lines with tipoit 0 count toward the required quantity. Lines with the same
                // article and warehouse are summed before the comparison, so lines of 4 and 8
                // against a warehouse balance of 10 give 12, which is short. Services are never
                // reported.
                var articulosRequeridos = (from it in this.Itarts
                                           where it.tipoit == 0
                                           group it by new
                                           {
                                               art = it.articulo,
                                               bodegaID = it.bodegaID
                                           } into g
                                           select new
                                           {
                                               g = g,
                                               cantidad = g.Sum(it => it.cantidad),
                                           })
                    .Select(a => new
                    {
                        a,
                        CantidadReal = a.cantidad,
                        SaldoGeneral = InventoryUtility.GetSaldoCant(this.DC, a.g.Key.art.codigo, null, this.DC.CurrentPeriodLastDay, null, true),
                    }).Select(a => new
                    {
                        a,
                        SaldoPorBodega = InventoryUtility.GetSaldoCant(this.DC, a.a.g.Key.art.codigo, a.a.g.Key.bodegaID, this.DC.CurrentPeriodLastDay, null, true)
                    })
                    .Where(
                        a => a.SaldoPorBodega < a.a.CantidadReal &&
                             a.a.a.g.Key.art.tipo != TiposArticulo.Servicio.Codigo).Select(a => new
                    {
                        a.a.a.cantidad,
                        articuloID = a.a.a.g.Key.art.codigo,
                        bodegaID = a.a.a.g.Key.bodegaID,
                        a.a.SaldoGeneral,
                        a.SaldoPorBodega
                    });

                // Regroups all lines, of any tipoit, by article, warehouse, presentation and
                // factor. The groups are joined to the shortages on article code and filtered to
                // the same warehouse. One shortage can yield several rows, one per presentation,
                // each with only that presentation's quantity.
                itemsNegativos = (from it0 in
                        (from it in this.Itarts
                         group it by new
                         {
                             art = it.articulo,
                             bod = it.bodega,
                             ItNomPres = it.presentacion,
                             ItFactorPres = it.factorpres
                         } into g
                         select new
                         {
                             g = g,
                             cantidad = g.Sum(it => (decimal)it.cantidad)
                         })
                    .Join(articulosRequeridos, a => a.g.Key.art.codigo, it0 => it0.articuloID, (a, it0) => new
                    {
                        a,
                        it0
                    })
                    .Where(a => a.it0.bodegaID == a.a.g.Key.bod.codigo)
                    .Select(a => new
                    {
                        a,
                        CantidadReal = a.a.cantidad
                    }).Where(a => a.a.a.g.Key.art.tipo != TiposArticulo.Servicio.Codigo)
                    select new ItemStockNegativo
                    {
                        // Balances and the presentation quantity are divided by the factor. With
                        // factor 6, quantity 12 and warehouse balance 5, the row shows
                        // SaldoPorBodega 0.83 and cantidadpres 2, while cantidad and cantidadreal
                        // both stay 12.
                        articuloID = it0.a.a.g.Key.art.codigo,
                        nomarticulo = it0.a.a.g.Key.art.detalle + " - " + it0.a.a.g.Key.ItNomPres,
                        bodegaID = it0.a.a.g.Key.bod.codigo,
                        nombodega = it0.a.a.g.Key.bod.nombre,
                        SaldoPorBodega = (decimal)(it0.a.it0.SaldoPorBodega / it0.a.a.g.Key.ItFactorPres),
                        SaldoGeneral = (decimal)(it0.a.it0.SaldoGeneral / it0.a.a.g.Key.ItFactorPres),
                        cantidad = it0.a.a.cantidad,
                        cantidadpres = (it0.a.a.cantidad) / it0.a.a.g.Key.ItFactorPres,
                        cantidadreal = it0.CantidadReal
                    }).ToList();
            }
            catch (Exception e)
            {
                // articulosRequeridos is deferred, so the GetSaldoCant calls run during ToList
                // inside this try. Their failures, and a division by a zero factor, all arrive
                // here wrapped in an ApplicationException.
                throw new ApplicationException("Error consultando existencias para validación de inventario.", e);
            }

            return itemsNegativos;
        }

        /// <summary>
        /// Checks that the document header's warehouse holds enough stock for a new transfer, using
        /// the same shape of result as the annulment check.
        /// </summary>
        public List<ItemStockNegativo> ValidarExistenciaParaCrearTraslado()
        {
            tipodoc tipoDocumento = base.Documento.tipodoc;


            if (!new[]
            {
                ClasesComprobante.TrasladoEntreBodegas.Codigo
            }.Contains(tipoDocumento.clasedoc))
            {
                return null;
            }

            List<ItemStockNegativo> itemsNegativos = null;

            try
            {
                // The group key takes the warehouse from the document header, so every tipoit-0
                // line of an article falls into one group whatever the line's own warehouse. With
                // lines of 3 and 7, the total 10 is compared with the header warehouse's balance.
                var articulosRequeridos = (from it in this.Itarts
                                           where it.tipoit == 0
                                           group it by new
                                           {
                                               art = it.articulo,
                                               bodegaID = Documento.bodegaID
                                           } into g
                                           select new
                                           {
                                               g = g,
                                               cantidad = g.Sum(it => it.cantidad),
                                           })
                    .Select(a => new
                    {
                        a,
                        CantidadReal = a.cantidad,
                        SaldoGeneral = InventoryUtility.GetSaldoCant(this.DC, a.g.Key.art.codigo, null, this.DC.CurrentPeriodLastDay, null, true),
                    }).Select(a => new
                    {
                        a,
                        SaldoPorBodega = InventoryUtility.GetSaldoCant(this.DC, a.a.g.Key.art.codigo, a.a.g.Key.bodegaID, this.DC.CurrentPeriodLastDay, null, true)
                    })
                    .Where(
                        a => a.SaldoPorBodega < a.a.CantidadReal &&
                             a.a.a.g.Key.art.tipo != TiposArticulo.Servicio.Codigo).Select(a => new
                        {
                            a.a.a.cantidad,
                            articuloID = a.a.a.g.Key.art.codigo,
                            bodegaID = a.a.a.g.Key.bodegaID,
                            a.a.SaldoGeneral,
                            a.SaldoPorBodega
                        });

                // Groups by the header's bodega as well, so the warehouse filter after the join
                // matches every shortage of the same article. Lines of any tipoit contribute to
                // the reported quantity.
                itemsNegativos = (from it0 in
                        (from it in this.Itarts
                         group it by new
                         {
                             art = it.articulo,
                             bod = Documento.bodega,
                             ItNomPres = it.presentacion,
                             ItFactorPres = it.factorpres
                         } into g
                         select new
                         {
                             g = g,
                             cantidad = g.Sum(it => (decimal)it.cantidad)
                         })
                    .Join(articulosRequeridos, a => a.g.Key.art.codigo, it0 => it0.articuloID, (a, it0) => new
                    {
                        a,
                        it0
                    })
                    .Where(a => a.it0.bodegaID == a.a.g.Key.bod.codigo)
                    .Select(a => new
                    {
                        a,
                        CantidadReal = a.a.cantidad
                    }).Where(a => a.a.a.g.Key.art.tipo != TiposArticulo.Servicio.Codigo)
                    select new ItemStockNegativo
                    {
                        // Presentation conversion works as in the annulment check: both balances
                        // and cantidadpres are divided by the line factor. bodegaID and nombodega
                        // come from the header warehouse.
                        articuloID = it0.a.a.g.Key.art.codigo,
                        nomarticulo = it0.a.a.g.Key.art.detalle + " - " + it0.a.a.g.Key.ItNomPres,
                        bodegaID = it0.a.a.g.Key.bod.codigo,
                        nombodega = it0.a.a.g.Key.bod.nombre,
                        SaldoPorBodega = (decimal)(it0.a.it0.SaldoPorBodega / it0.a.a.g.Key.ItFactorPres),
                        SaldoGeneral = (decimal)(it0.a.it0.SaldoGeneral / it0.a.a.g.Key.ItFactorPres),
                        cantidad = it0.a.a.cantidad,
                        cantidadpres = (it0.a.a.cantidad) / it0.a.a.g.Key.ItFactorPres,
                        cantidadreal = it0.CantidadReal
                    }).ToList();
            }
            catch (Exception e)
            {
                // Because of deferred execution, balance lookup errors and zero-factor divisions
                // are raised during ToList and wrapped here.
                throw new ApplicationException("Error consultando existencias para validación de inventario.", e);
            }

            // Null stays possible only through the class check above, because ToList always yields
            // a list.
            return itemsNegativos;
        }
    }
}
