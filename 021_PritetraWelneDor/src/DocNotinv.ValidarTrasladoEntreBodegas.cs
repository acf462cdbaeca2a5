/*
 * Checks that a document's item lines do not take more stock out of the document's warehouse than
 * the stock query reports, and throws an exception listing each shortfall. It reads tracked entity
 * states and original values from the EF Core context, so it must run before changes are saved,
 * while Modified, Unchanged and Deleted lines still carry their stored article and quantity. Stock
 * comes from one GetBloquearExistencias call for every article touched and all warehouses. Two
 * in-memory LINQ queries then find the short articles and build the report rows.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Data;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Data.Core.Seeds;
using Fennetix.Common.Serialization;
using ERP.Constants;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.EB;
using ERP.Integration;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Core;
using ERP.DAL.Core.Extensions;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Pritetra.WelneDor
{
    public partial class DocNotinv : DocumentBuilderItartBase
    {
        /// <summary>
        /// Itarts should include lines marked Deleted so their stored quantity is counted. When
        /// areadatosID is null, only stock rows with a null area feed the per-area balance.
        /// </summary>
        public static void ValidarExistenciaTrasladoEntreBodegas(ERPContext DC, documento Documento, List<itart> Itarts,
            string areadatosID = null)
        {
            // Stays null only when the try block throws, and the catch then rethrows, so the check
            // at the end never sees null.
            List<ItemStockNegativo> errores = null;
            try
            {
                var arts = Itarts.Where(it => it.articulo != null).Select(it => it.articulo).ToList();
                // Deleted lines are found by tracker state, and their article code is read from
                // original values so the grouping below can find the article in arts by code.
                var Itarts_Deleted = Itarts.Where(it => DC.Entry(it).State == EntityState.Deleted).ToList();
                List<string> artsdeleteID = new List<string>();
                foreach (var itart_delete in Itarts_Deleted)
                {
                    var articuloID =
                        (string)DC.Entry(itart_delete).OriginalValues["articuloID"];

                    artsdeleteID.Add(articuloID);
                }
                // Loads those articles from the database. With no deleted lines the code list is
                // empty.
                arts.AddRange(DC.articulo.Where(a => artsdeleteID.Contains(a.codigo)).ToList());

                // Codes are joined as "A1,B2". An article on several lines appears more than once.
                var artIDs = string.Join(",", arts.Select(t => t.codigo).ToArray());

                // Every warehouse is queried, though only the document's warehouse is compared
                // below.
                var bodegasIDs = string.Join(",", DC.bodega.Select(b => b.codigo).ToArray());
                // The stock cutoff is FechaUltimoDia applied to the context's current date.
                var FechaMaximaCierreInventario = DC.GetDateTime().FechaUltimoDia();
                // Materialized once, so each group below filters the same rows in memory.
                var resExistencias = DC.GetBloquearExistencias(FechaMaximaCierreInventario, artIDs, bodegasIDs, areadatosID, DC.CurrentTransactionStrEnterpriseID).ToList();

                // Lines are grouped per article; Modified and Unchanged rows subtract their saved
                // quantity, because that amount is already reflected in stock. For example 10
                // saved and 12 now gives 2 more to check. Added rows count in full, and Deleted
                // rows add nothing and subtract their saved quantity.
                var faltantes =
                    from it in Itarts
                    let articuloIDOriginal = it.articuloID != null
                        ? (object)it.articuloID
                        : DC.Entry(it).OriginalValues["articuloID"]
                    group it by new
                    {
                        // For a deleted line, First throws if no loaded article has the original
                        // code, and the catch wraps that error.
                        art = DC.Entry(it).State != EntityState.Deleted
                            ? it.articulo
                            : arts.First(a => a.codigo == (string)articuloIDOriginal),
                        bodegaID = Documento.bodegaID
                    }
                    into g
                    let bodegaID = g.Key.bodegaID
                    let cantidad = g.Sum(it => DC.Entry(it).State == EntityState.Deleted ? 0m : it.cantidad)
                    let CantidadOriginal = g.Sum(it =>
                        (decimal)(DC.Entry(it).State == EntityState.Modified ||
                                  DC.Entry(it).State == EntityState.Unchanged ||
                                  DC.Entry(it).State == EntityState.Deleted
                            ? DC.Entry(it).OriginalValues["cantidad"]
                            : (object)0m))
                    let CantidadReal = cantidad - CantidadOriginal
                    let SaldoGeneral = resExistencias
                        .Where(t2 => t2.articuloID == g.Key.art.codigo &&
                                     t2.bodegaID == g.Key.bodegaID)
                        .Sum(t2 => (t2.cantidad ?? 0))
                    let SaldoPorBodega = resExistencias
                        .Where(t2 => t2.articuloID == g.Key.art.codigo &&
                                     t2.bodegaID == g.Key.bodegaID && t2.areadatosID == areadatosID)
                        .Sum(t2 => (t2.cantidad ?? 0))
                    where SaldoPorBodega < CantidadReal &&
                          g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                    select new
                    {
                        // cantidad excludes deleted lines. Only non-service articles whose
                        // per-area balance is below the net increase reach this point.
                        cantidad,
                        articuloID = g.Key.art.codigo,
                        bodegaID,
                        SaldoGeneral,
                        SaldoPorBodega
                    };

                // Regroups by presentation and factor as well, so one short article can yield
                // several rows. The join keeps only groups whose article and warehouse code appear
                // in faltantes. Unlike the first query, Deleted lines add no original quantity
                // here.
                errores = (
                    from it in Itarts
                    let articuloIDOriginal = it.articuloID != null
                        ? (object)it.articuloID
                        : DC.Entry(it).OriginalValues["articuloID"]
                    group it by new
                    {
                        art = DC.Entry(it).State != EntityState.Deleted
                            ? it.articulo
                            : arts.First(a => a.codigo == (string)articuloIDOriginal),
                        bod = Documento.bodega,
                        ItNomPres = it.presentacion,
                        ItFactorPres = it.factorpres
                    }
                    into g
                    let cantidad = g.Sum(it => it.cantidad).Value
                    let CantidadOriginal = g.Sum(it =>
                        (decimal)(DC.Entry(it).State == EntityState.Modified ||
                                  DC.Entry(it).State == EntityState.Unchanged
                            ? DC.Entry(it).OriginalValues["cantidad"]
                            : (object)0m))
                    join it0 in faltantes on g.Key.art.codigo equals it0.articuloID
                    where it0.bodegaID == g.Key.bod.codigo
                    let CantidadReal = cantidad - CantidadOriginal
                    where g.Key.art.tipo != TiposArticulo.Servicio.Codigo
                    select new ItemStockNegativo
                    {
                        // Balances add back the saved quantity and, like the quantity, are divided
                        // by factorpres to express them in the presentation. Example: saved 10,
                        // now 12, per-area balance 1 gives 1 < 2, so the row is flagged; with
                        // factor 2, SaldoPorBodega is (1+10)/2 = 5.5 and cantidadpres is 6.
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
            catch (Exception e)
            {
                // Any failure in the queries, including a missing article in First, is wrapped
                // here. The shortfall exception is thrown outside the try, so it is not wrapped.
                throw new ApplicationException("Error validando existencias de inventario.", e);
            }

            if (errores.Any())
            {
                // Carries every shortfall row so the caller can report each article and
                // presentation.
                throw new ExistenciaAgotadaException("Se encontraron agotadas las existencias", errores);
            }

        }
    }
}
