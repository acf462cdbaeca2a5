/*
 * Computes the price changes to apply to the local price table from the Vision inventory export.
 * GetPrecios reads the SALDOS2.TXT export and turns each record's ten sale values into per-list
 * prices with the piva percentage added. It keeps only prices for locally known articles with
 * positive amounts, then compares them with the local prices by article and price list. The result
 * is one list of precioTrack entries: new or changed remote prices carry articuloID and
 * listprecioID, while local prices with no remote match come back holding only articuloDelID and
 * listprecioDelID.
 */
using System;
using FileHelpers;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using ERP.Integration.Core;
using ERP.Entities;

namespace ERP.Integration.Vision
{
    public partial class VisionIntegrationModel : IntegrationModelBase
    {
        #region PRECIOS
        /// <summary>
        /// Returns additions first, then changed prices, then deletions, all in one list; callers
        /// tell them apart by which ID pair is set.
        /// </summary>
        public List<EntitiesTrack.precioTrack> GetPrecios(object preciosLocalesGeneric, bool initial_synchronization, int last_sync_version, DateTime? LastDateSync = null)
        {
            // Throws InvalidCastException unless the caller passes a List<precio> or null (then the local prices are read).
            var preciosLocales = (List<ERP.Entities.precio>)preciosLocalesGeneric ?? UOW.PrecioRepo.GetQuery().ToList();
            // PathFile is concatenated directly with the file name, so it must already end with a
            // path separator.
            var pathFilePrecios = this.PathFile + "SALDOS2.TXT";
            var engine = new FileHelperEngine<Integration.Vision.vision_tmpInventario>();
            // Each line of the export becomes one vision_tmpInventario record carrying the sku,
            // the tax code and the ten sale values.
            var preciosGenericos = engine.ReadFileAsList(pathFilePrecios);
            // Tax rates are loaded into memory, so the ten joins below run in LINQ to Objects. A
            // record whose tarivaID matches no codigo drops out of every list.
            var tarivas = UOW.TarIvaRepo.GetQuery().Select(r => r).ToList();
            // Each of the ten branches takes one valorventaN column and tags it with list number
            // N. In each row, valor is the base plus base times piva/100, rounded to a whole
            // number, and b keeps the base. Flattening the groups repeats a row for every record
            // in a group, but Union compares the anonymous rows by value, so duplicates collapse:
            // two lines with the same sku, tax rate and valorventa1 yield one list 1 row.
            var pregral = (from r in preciosGenericos
                           join tar in tarivas on r.tarivaID equals tar.codigo
                           group r by new { a = r.sku, b = r.valorventa1, piva = tar.piva } into gPre
                           from r in gPre
                           select new { gPre.Key.a, valor = Math.Round(gPre.Key.b + (gPre.Key.b * (gPre.Key.piva / 100)), 0), gPre.Key.b, listprecio = "1" }

           ).Union(
               from r2 in preciosGenericos
               join tar in tarivas on r2.tarivaID equals tar.codigo
               group r2 by new { a = r2.sku, b = r2.valorventa2, piva = tar.piva } into gPre2
               from r2 in gPre2
               select new { gPre2.Key.a, valor = Math.Round(gPre2.Key.b + (gPre2.Key.b * (gPre2.Key.piva / 100)), 0), gPre2.Key.b, listprecio = "2" }
           ).Union(
               from r3 in preciosGenericos
               join tar in tarivas on r3.tarivaID equals tar.codigo
               group r3 by new { a = r3.sku, b = r3.valorventa3, piva = tar.piva } into gPre3
               from r3 in gPre3
               select new { gPre3.Key.a, valor = Math.Round(gPre3.Key.b + (gPre3.Key.b * (gPre3.Key.piva / 100)), 0), gPre3.Key.b, listprecio = "3" }
           ).Union(
               from r4 in preciosGenericos
               join tar in tarivas on r4.tarivaID equals tar.codigo
               group r4 by new { a = r4.sku, b = r4.valorventa4, piva = tar.piva } into gPre4
               from r4 in gPre4
               select new { gPre4.Key.a, valor = Math.Round(gPre4.Key.b + (gPre4.Key.b * (gPre4.Key.piva / 100)), 0), gPre4.Key.b, listprecio = "4" }
           ).Union(
               from r5 in preciosGenericos
               join tar in tarivas on r5.tarivaID equals tar.codigo
               group r5 by new { a = r5.sku, b = r5.valorventa5, piva = tar.piva } into gPre5
               from r5 in gPre5
               select new { gPre5.Key.a, valor = Math.Round(gPre5.Key.b + (gPre5.Key.b * (gPre5.Key.piva / 100)), 0), gPre5.Key.b, listprecio = "5" }
           ).Union(
               from r6 in preciosGenericos
               join tar in tarivas on r6.tarivaID equals tar.codigo
               group r6 by new { a = r6.sku, b = r6.valorventa6, piva = tar.piva } into gPre6
               from r6 in gPre6
               select new { gPre6.Key.a, valor = Math.Round(gPre6.Key.b + (gPre6.Key.b * (gPre6.Key.piva / 100)), 0), gPre6.Key.b, listprecio = "6" }
           ).Union(
               from r7 in preciosGenericos
               join tar in tarivas on r7.tarivaID equals tar.codigo
               group r7 by new { a = r7.sku, b = r7.valorventa7, piva = tar.piva } into gPre7
               from r7 in gPre7
               select new { gPre7.Key.a, valor = Math.Round(gPre7.Key.b + (gPre7.Key.b * (gPre7.Key.piva / 100)), 0), gPre7.Key.b, listprecio = "7" }
           ).Union(
               from r8 in preciosGenericos
               join tar in tarivas on r8.tarivaID equals tar.codigo
               group r8 by new { a = r8.sku, b = r8.valorventa8, piva = tar.piva } into gPre8
               from r8 in gPre8
               select new { gPre8.Key.a, valor = Math.Round(gPre8.Key.b + (gPre8.Key.b * (gPre8.Key.piva / 100)), 0), gPre8.Key.b, listprecio = "8" }
           ).Union(
               from r9 in preciosGenericos
               join tar in tarivas on r9.tarivaID equals tar.codigo
               group r9 by new { a = r9.sku, b = r9.valorventa9, piva = tar.piva } into gPre9
               from r9 in gPre9
               select new { gPre9.Key.a, valor = Math.Round(gPre9.Key.b + (gPre9.Key.b * (gPre9.Key.piva / 100)), 0), gPre9.Key.b, listprecio = "9" }
           ).Union(
               from r10 in preciosGenericos
               join tar in tarivas on r10.tarivaID equals tar.codigo
               group r10 by new { a = r10.sku, b = r10.valorventa10, piva = tar.piva } into gPre10
               from r10 in gPre10
               select new { gPre10.Key.a, valor = Math.Round(gPre10.Key.b + (gPre10.Key.b * (gPre10.Key.piva / 100)), 0), gPre10.Key.b, listprecio = "10" }
           );

            // Only codigo and detalle are projected; the join below uses codigo to drop remote
            // prices for skus that have no local article.
            var articulosLocales = UOW.ArticuloRepo.GetQuery().Select(r => new { codigo = r.codigo, r.detalle }).ToList();

            List<EntitiesTrack.precioTrack> entTrack = new List<EntitiesTrack.precioTrack>();
            // A remote price whose valor or base is zero or less is discarded here, so it is never
            // added or updated, and any local price for the same article and list ends up as a
            // deletion below.
            var preRemoto = (from r in pregral
                             join art in articulosLocales on r.a equals art.codigo
                             where r.valor > 0 && r.b > 0
                             select new EntitiesTrack.precioTrack()
                             {
                                 // valor holds the rounded amount with piva added, and valormiva
                                 // holds the base read from the file.
                                 articuloID = r.a,
                                 listprecioID = r.listprecio,
                                 valor = r.valor,
                                 valormiva = r.b
                             }
                           ).ToList();

            // Pairs remote and local prices that share an article and list; the pairs are used
            // only to detect changed values.
            var preciosComunes = (from preremoto in preRemoto
                                  join prelocal in preciosLocales
                                  on new { a = preremoto.articuloID, b = preremoto.listprecioID } equals new { a = prelocal.articuloID, b = prelocal.listprecioID }
                                  select new { preremoto, prelocal }
                                  ).ToList();

            // Left join that keeps remote prices with no local row for that article and list,
            // which makes them new prices.
            var newPrecios = (from preremoto in preRemoto
                              join prelocal in preciosLocales
                              on new { a = preremoto.articuloID, b = preremoto.listprecioID } equals new { a = prelocal.articuloID, b = prelocal.listprecioID } into gPrelocal
                              from plocal in gPrelocal.DefaultIfEmpty()
                              where plocal == null
                              select preremoto
                              ).ToList();
            entTrack.AddRange(newPrecios);
            // Only valor is compared, so a change in the base alone that leaves the rounded total
            // the same is not emitted.
            entTrack.AddRange(preciosComunes.Where(ent => ent.prelocal.valor != ent.preremoto.valor).Select(ent => ent.preremoto).ToList());

            // Reverse left join that finds local prices whose article and list no longer appear
            // among the filtered remote prices.
            var updatePrecios = (from prelocal in preciosLocales
                                 join preremoto in preRemoto
                                 on new { a = prelocal.articuloID, b = prelocal.listprecioID } equals new { a = preremoto.articuloID, b = preremoto.listprecioID } into gPreRemoto
                                 from premoto in gPreRemoto.DefaultIfEmpty()
                                 where premoto == null
                                 select prelocal
                                 ).ToList();
            foreach (var gre in updatePrecios)
            {
                // Deletion entries set only the Del IDs; articuloID, listprecioID and the amounts
                // keep their default values.
                entTrack.Add(new EntitiesTrack.precioTrack()
                {
                    articuloDelID = gre.articuloID,
                    listprecioDelID = gre.listprecioID,
                });
            }
            return entTrack;
        }
        #endregion
    }
}
