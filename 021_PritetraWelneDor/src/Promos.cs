/*
 * Works out which promotions apply at a given date and time by querying the Entity Framework
 * context behind a unit of work. It returns them with their article-scope and condition
 * collections already loaded. GetPromocionesVigentes does the time filtering, and
 * GetPromocionesValidasParaDoc can call it or take its result from the caller. Other helpers
 * reload a promotion's conditions from the database and pick promotions by benefit type, ordered
 * by benefit value.
 */
namespace Pritetra.WelneDor;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System;
using System.Collections.Generic;

public class Promos
{

    /// <summary>
    /// Uses the time of day of the document's creation timestamp, falling back to the current clock
    /// time when it is null. A document created at 14:35 is therefore checked against 14:35 even if
    /// it is evaluated later.
    /// </summary>
    public static TimeSpan GetHoraValida(documento doc)
    {
        if (doc.logfecreo != null) return ((DateTime)doc.logfecreo).TimeOfDay;
        return DateTime.Now.TimeOfDay;

    }

    /// <summary>
    /// Filters in two stages: the database returns only active promotions whose group is active,
    /// and the date, hour and weekday checks then run in memory over that list. Null bounds leave
    /// that side open, and every bound is inclusive. With hdesde 08:00, hhasta 12:00 and hora 12:00
    /// the promotion passes. A promotion also needs its flag for the weekday of fecha set.
    /// </summary>
    public static List<promocion> GetPromocionesVigentes(DateTime fecha, TimeSpan hora, UnitOfWorkEF UoW)
    {
        // Exactly one of these seven flags is true, so on a Tuesday only p.mar can satisfy the
        // weekday clause.
        bool lun = fecha.DayOfWeek == DayOfWeek.Monday;
        bool mar = fecha.DayOfWeek == DayOfWeek.Tuesday;
        bool mie = fecha.DayOfWeek == DayOfWeek.Wednesday;
        bool jue = fecha.DayOfWeek == DayOfWeek.Thursday;
        bool vie = fecha.DayOfWeek == DayOfWeek.Friday;
        bool sab = fecha.DayOfWeek == DayOfWeek.Saturday;
        bool dom = fecha.DayOfWeek == DayOfWeek.Sunday;

        // This list only supplies ids; the full graphs are fetched afterwards by those ids.
        var promocionesTodasNoIncludeId = UoW.DC.promocion.Where(p => p.activa && p.grupopromo.activo).ToList();

        // aca filtro por el dia
        var promocionVigentesIds = promocionesTodasNoIncludeId.Where(p =>
                            (p.fdesde == null || p.fdesde <= fecha)
                            && (p.fhasta == null || p.fhasta >= fecha)
                            && (p.hdesde == null || p.hdesde <= hora)
                            && (p.hhasta == null || p.hhasta >= hora) &&
                            (p.lun && lun || p.mar && mar || p.mie && mie || p.jue && jue || p.vie && vie || p.sab && sab || p.dom && dom)
                            ).Select(p => p.id).ToList();



        // aca lleno todo lo que me falta a lo basico 
        var promos_1 = UoW.DC.promocion
        .Include(p => p.artspromos)
            .ThenInclude(t => t.articulo.articulobase)
        .Include(p => p.artspromos)
            .ThenInclude(t => t.articulo.articulobase)
        .Include(p => p.artspromos)
            .ThenInclude(t => t.articulobase.articulobasepadre)
        .Include(p => p.artspromos)
            .ThenInclude(t => t.bodega)
        .Include(p => p.artspromos)
            .ThenInclude(t => t.grupo)
        .Include(p => p.artspromos)
             .ThenInclude(t => t.linea)
        .Include(p => p.artspromos)
            .ThenInclude(t => t.listprecio)
         .Include(p => p.artspromos)
            .ThenInclude(t => t.marca)
        .Include(p => p.artspromos)
            .ThenInclude(t => t.promocion)
        .Include(p => p.artspromos)
            .ThenInclude(t => t.tercero)
        .Where(p => promocionVigentesIds.Contains(p.id)).ToList();


        // Fetches the same ids again, this time loading the condition collection and its related
        // entities.
        var promos_2 = UoW.DC.promocion.
                Include(p => p.condicionpromos)
                .ThenInclude(t => t.articulo.articulobase.articulobasepadre)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.articulobase)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.ciudad)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.cliente)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.dpto)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.fpago)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.grupoter)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.listprecio)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.tipodoc)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.tipodocgrupo)
            .Include(p => p.condicionpromos)
                .ThenInclude(t => t.vendedor)
            .Where(p => promocionVigentesIds.Contains(p.id)).ToList();

        // Merges both results, starting with every promotion from the first query.
        List<promocion> promocionesVigentes = new List<promocion>();
        foreach (var p in promos_1) promocionesVigentes.Add(p);

        foreach (var p in promos_2)
        {
            // Adds a promotion from the second query only when List.Contains does not already find
            // it in the merged list.
            if (!promocionesVigentes.Contains(p)) promocionesVigentes.Add(p);
        }

        return promocionesVigentes;
    }


    /// <summary>
    /// For each promotion, detaches every tracked condition and removes it from the collection. It
    /// then reloads the collection from the database, so in-memory changes to conditions are
    /// replaced by the stored rows. The ToList copy lets the loop remove items from the collection
    /// it is walking.
    /// </summary>
    public static void ActualizaPromos(IEnumerable<promocion> promos, UnitOfWorkEF UoW)
    {
        foreach (var promo in promos)
        {

            var promoEntry = UoW.DC.Entry(promo);

            foreach (var cupro in promo.condicionpromos.ToList())
            {
                UoW.DC.Entry(cupro).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                promo.condicionpromos.Remove(cupro);
            }
            var b = promoEntry.Collection(t => t.condicionpromos);
            b.Load();
        }
    }

    /// <summary>
    /// The caller may pass already computed promotions in promosVigentes to avoid querying again;
    /// otherwise they are fetched for fecha and the document's hour. When itUnico is given, only
    /// that item is considered instead of all the document's items.
    /// </summary>
    public static List<promocion> GetPromocionesValidasParaDoc(DateTime fecha, documento doc, UnitOfWorkEF UoW, empresa emp,itart itUnico = null, List<promocion> promosVigentes = null)
    {
        var dc = UoW.DC;
        TimeSpan hora = GetHoraValida(doc);

        if (promosVigentes == null)
            promosVigentes = GetPromocionesVigentes(fecha, hora, UoW);

        // Items flagged especial are left out, and a null flag counts as not special.
        IEnumerable<string> articulosDocumentoID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault(false)).Select(it => it.articuloID).Distinct() : Enumerable.Repeat<string>((string)itUnico.articuloID, 1);

        // Repeat with a count of 0 yields an empty sequence, so an item without a brand adds no id
        // instead of an empty one.
        IEnumerable<string> marcasDocumentoID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault(false) && !String.IsNullOrEmpty(it.articulo.marcaID)).Select(it => it.articulo.marcaID).Distinct() : Enumerable.Repeat<string>((string)itUnico.articulo.marcaID, !String.IsNullOrEmpty(itUnico.articulo.marcaID) ? 1 : 0);

        IEnumerable<string> lineasDocumentoID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault(false) && !String.IsNullOrEmpty(it.articulo.lineaID)).Select(it => it.articulo.lineaID).Distinct() : Enumerable.Repeat<string>((string)itUnico.articulo.lineaID, !String.IsNullOrEmpty(itUnico.articulo.lineaID) ? 1 : 0);

        IEnumerable<string> listasdeprecioDocumentoID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault(false) && !String.IsNullOrEmpty(it.listprecioID)).Select(it => it.listprecioID).Distinct() : Enumerable.Repeat<string>((string)itUnico.listprecioID, !String.IsNullOrEmpty(itUnico.listprecioID) ? 1 : 0);


        // Collects the distinct groups of the non-special items, or the single item's group when
        // it has a grupoID.
        IEnumerable<ERP.Entities.grupo> gc; if (itUnico != null) gc = Enumerable.Repeat<ERP.Entities.grupo>((ERP.Entities.grupo)itUnico.articulo.grupo, !String.IsNullOrEmpty(itUnico.articulo.grupoID) ? 1 : 0); else gc = doc.itarts.Where(it => !it.especial.GetValueOrDefault(false) && !String.IsNullOrEmpty(it.articulo.grupoID)).Select(it => it.articulo.grupo).Distinct();

        // Expands each group into the ids returned by GetJerarqIds, then removes repeats across
        // groups.
        List<string> l = new List<string>(); foreach (var gr in gc) { List<string> jerar = UoW.GrupoRepo.GetJerarqIds(gr); l.AddRange(jerar); } IEnumerable<string> grupsID = l.Distinct();


        // Pairs each promotion with each of its article-scope rows, so a promotion with three rows
        // appears three times.
        var proToCo = promosVigentes.SelectMany(pvg => pvg.artspromos, (pvg, artp) => new { pvg, artp });
        var promoIDScontodos = proToCo.Where(a => a.artp.TodosLosArts()).Select(a => a.pvg.id).ToList();
        //primero hago esto, no necesita evaluación

        var promoIDsByArts = proToCo.Where(a => articulosDocumentoID.Contains(a.artp.articuloID) || marcasDocumentoID.Contains(a.artp.marcaID) || lineasDocumentoID.Contains(a.artp.lineaID) || listasdeprecioDocumentoID.Contains(a.artp.listprecioID) || grupsID.Contains(a.artp.grupoID)).Select(a => a.pvg.id).Union(promoIDScontodos).Distinct().ToList();

        promosVigentes.Join(
                        promoIDsByArts,
                        p => p.id,
                        promoIDfiltr => promoIDfiltr,
                        (p, promoIDfiltr) => p).ToList();


        return new List<promocion>();


    }



    /// <summary>
    /// Keeps promotions with the given benefit type and accumulable flag, highest
    /// VrVeneficioDefinitivo first. The query is deferred and runs each time the result is
    /// enumerated.
    /// </summary>
    public static IEnumerable<promocion> GetPromosXTipoAcum(string tipo, bool acumulable, IEnumerable<promocion> promos)
    {
        return promos.Where(p => p.tipobeneficio == tipo && p.acumulable == acumulable).OrderByDescending(p => p.VrVeneficioDefinitivo);
    }

    /// <summary>
    /// Same as GetPromosXTipoAcum but ignores the accumulable flag.
    /// </summary>
    public static IEnumerable<promocion> GetPromosXTipo(string tipo, IEnumerable<promocion> promos)
    {
        return promos.Where(p => p.tipobeneficio == tipo).OrderByDescending(p => p.VrVeneficioDefinitivo);
    }


    public static IEnumerable<promocion> GetPromosValidasParaArt(articulo art, itart it, IEnumerable<promocion> promos)
    {

        List<promocion> promosValiadasArt = new List<promocion>();


        return promosValiadasArt;




    }





}
