/*
 * Reads text exports from the directory in PathFile with FileHelpers and turns them into tracking
 * records for synchronization. Two methods read the same SALDOS2.TXT: one yields a barcode per
 * sku, the other a positive balance total per sku. A third reads TIDSUS.TXT and resolves each
 * row's code against articles loaded through UOW.ArticuloRepo. Each call rereads its file in full,
 * and nothing is kept between calls.
 */
using ERP.DAL;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using FileHelpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration.Vision
{
    public partial class VisionIntegrationModel : ERP.Integration.Core.IntegrationModelBase
    {
        /// <summary>
        /// Produces codbarTrack records from SALDOS2.TXT. Rows whose codbar is null or only
        /// whitespace are dropped before grouping, so a sku appears only if at least one of its
        /// rows has a barcode. presentacionID is null on every record.
        /// </summary>
        public List<codbarTrack> GetCodbar(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // PathFile is joined by plain string concatenation, so it must already end with a
            // directory separator.
            string pathFileCodbar = this.PathFile + "SALDOS2.TXT";

            FileHelperEngine<vision_tmpInventario> engineCodbar = new FileHelperEngine<vision_tmpInventario>();
            // ReadFileAsList loads the whole file into memory before any filtering.
            List<vision_tmpInventario> listCodbar = engineCodbar.ReadFileAsList(pathFileCodbar);

            // Each sku yields one record, carrying the first non-blank barcode found for that sku
            // in file order.
            return listCodbar.Where(art => (art.codbar != null) && (art.codbar.Trim().Length > 0))
                              .GroupBy(art => art.sku)
                              .Select(gIts => new
                              {
                                  sku = gIts.Key,
                                  codbarrax = gIts.Where(r2 => r2.sku == gIts.Key)
                                                        .Select(r2 => r2.codbar)
                                                        .FirstOrDefault().ToString()
                              })
                               .Select(r => new codbarTrack()
                               {
                                   articuloID = r.sku,
                                   codbarra = r.codbarrax,
                                   presentacionID = null
                               })
                               .ToList();
        }

        /// <summary>
        /// Builds article relations from TIDSUS.TXT, each tagged with relation type 1.
        /// </summary>
        public List<articulorelacionTrack> GetArcitulorelacion(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            string pathFileCodbar = this.PathFile + "TIDSUS.TXT";

            FileHelperEngine<vision_articulorelacion> engineCodbar = new FileHelperEngine<vision_articulorelacion>();
            List<vision_articulorelacion> listInventario = engineCodbar.ReadFileAsList(pathFileCodbar);

            var relaciones = listInventario
                .Select(art => new { 
                    articuloCodigo2_1ID = art.articuloCodigo2_1ID,
                    articuloCodigo2_2ID = art.articuloCodigo2_2ID,
                    articulo2ID = art.articulo2ID,
                })
                .ToList();

            // ToList pulls every article into memory, so the join below runs over in-memory lists.
            var articulos = UOW.ArticuloRepo.GetQuery().Select(r => r).ToList();

            // This is an inner join. A row whose articuloCodigo2_1ID matches no article's codigo2
            // is dropped. A code shared by several articles yields one relation per match: code X
            // on articles A1 and A2 gives two relations with the same articulo2ID.
            var xarticulos = relaciones
                                 .Join(articulos, r => r.articuloCodigo2_1ID, art => art.codigo2, (r, art)

                                                => new articulorelacionTrack()
                                                {
                                                    articulo1ID = art.codigo,
                                                    articulo2ID = r.articulo2ID,
                                                    articulotiporelacionID = 1
                                                })
                                                .ToList();

            return xarticulos.ToList();
        }
        /// <summary>
        /// Totals each sku's positive balances from SALDOS2.TXT into insert records.
        /// </summary>
        public List<pdasincrosaldosartTrack> GetPdaSincroSaldosArt(bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            string pathFileCodbar = this.PathFile + "SALDOS2.TXT";

            FileHelperEngine<vision_tmpInventario> engineCodbar = new FileHelperEngine<vision_tmpInventario>();
            List<vision_tmpInventario> listInventario = engineCodbar.ReadFileAsList(pathFileCodbar);

            // Rows with saldo zero or below are removed before summing, so negatives never lower a
            // total: rows 5, -2 and 3 for one sku give 8. A sku with no positive row does not
            // appear in the result.
            var listacant = listInventario
                        .Where(art => art.saldo > 0)
                        .GroupBy(art => art.sku)
                        .Select(g => new { g, g.Key })
                        .Select(a => new { a, saldo = a.g.Sum(art => art.saldo) })
                        .Select(a => new { sku = a.a.Key, saldo = a.saldo, bodega = "0" })
                        .ToList();

            List<pda> pdaLstQuery = UOW.pdaRepo.GetQuery()
                                              .Select(r => r)
                                              .ToList();

            // Each record gets the same codpda "0099", bodegaID "0", empresaID 0 and action
            // INSERT, and is marked synchronized.
            return listacant
              .Select(r => new pdasincrosaldosartTrack()
              {
                  articuloID = r.sku,
                  cantidad = r.saldo,
                  codpda = "0099",
                  bodegaID = "0",
                  sincronizado = true,
                  action = "INSERT",
                  empresaID = 0
              })
              .ToList()
              .ToList();
        }

    }
}
