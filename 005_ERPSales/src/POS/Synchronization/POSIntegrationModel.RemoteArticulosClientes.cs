/*
 * Reads article bases, articles and clients from the remote database for POS synchronization and
 * returns them as track entities. Each method takes the last sync time: at
 * DateTimeFormats.DateFromMinimum it does a full load of active rows; otherwise it loads rows
 * created or updated since that time. In the incremental case it also appends deletion markers
 * read from __trackentitiesdeleted, matched on the entity's type name. A marker carries only the
 * key plus its ToDelete field, so the consumer can tell removals apart from upserts.
 */
using System.Linq.Expressions;
using Fennetix.Common.Core.FormatStrings;
using Fennetix.Common.Serialization;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;

namespace ERP.Sales.POS.Synchronization;

public partial class POSIntegrationModel : IntegrationModelBase
{
    /**
     * Se realiza switch, para buscar en las tablas padres y las tablas padre en tracking
     */
    public async Task<List<articulobaseTrack>> GetRemoteArticleBase(DateTime lastDateSync)
    {
        var result = new List<articulobase>();
        if (lastDateSync != DateTimeFormats.DateFromMinimum)
        {
            // Incremental case: a base is picked through its articles' fcreo/fupdate dates, so it
            // is returned when any of its articles changed. The join yields one row per matching
            // article.
            result = await (from ab in RemoteUoW.DC.articulobase
                    join art in RemoteUoW.DC.articulo on ab.id equals art.articulobaseID
                    where art.fcreo >= lastDateSync ||
                          art.fupdate >= lastDateSync
                    select ab)
                .AsNoTracking()
                .ToListAsync();
        }
        else
        {
            // Full load: bases with at least one active article, plus the base with id 0. The
            // Union also drops duplicate rows produced by the join.
            result = await (from ab in RemoteUoW.DC.articulobase
                    join art in RemoteUoW.DC.articulo on ab.id equals art.articulobaseID
                    where art.inactivo == false
                    select ab)
                .AsNoTracking()
                .Union(RemoteUoW.DC.articulobase.Where(ab => ab.id == 0).AsNoTracking())
                .ToListAsync();
        }

        List<articulobaseTrack> articleList = result.AsEnumerable().CloneTo<articulobaseTrack>().ToList();

        if (lastDateSync != DateTimeFormats.DateFromMinimum)
        {
            // Deleted bases are keyed by the numeric idbigint. r.Value throws
            // InvalidOperationException if a matching tracked row has a null idbigint.
            List<articulobaseTrack> deletedIdToDeleteList = (await RemoteUoW.DC.__trackentitiesdeleted
                    .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(articulobase).Name)
                    .Select(t => t.idbigint)
                    .ToListAsync())
                .Select(r => new articulobaseTrack
                {
                    id = r.Value,
                    IdToDelete = r
                })
                .ToList();

            // Which changed rows and markers Union treats as equal depends on articulobaseTrack's
            // equality.
            articleList = articleList.Union(deletedIdToDeleteList).ToList();
        }

        return articleList;
    }

    /**
     * Update articles continues
     */
    public async Task<List<articuloTrack>> GetRemoteArticle(DateTime lastDateSync)
    {
        // The condition is built as an expression tree so it can be handed to GetRemoteGenerics as
        // the row filter.
        Expression<Func<articulo, bool>> filter;
        if (lastDateSync != DateTimeFormats.DateFromMinimum)
        {
            filter = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;
        }
        else
        {
            filter = t => t.inactivo == false;
        }

        List<articuloTrack> articleList = await GetRemoteGenerics<articulo, articuloTrack>(filter);

        if (lastDateSync != DateTimeFormats.DateFromMinimum)
        {
            // Articles are keyed by codigo, so their markers take the text idstr rather than
            // idbigint.
            List<articuloTrack> deletedIdToDeleteList = (await RemoteUoW.DC.__trackentitiesdeleted
                    .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(articulo).Name)
                    .Select(t => t.idstr)
                    .ToListAsync())
                .Select(r=>new articuloTrack
                {
                    codigo = r,
                    CodigoToDelete = r
                })
                .ToList();
            
            articleList = articleList.Union(deletedIdToDeleteList).ToList();            
        }
        
        return articleList;
    }

    /**
     * Update clients continues
     */
    public async Task<List<clienteTrack>> GetRemoteClientePOS(DateTime lastDateSync)
    {
        // lastDateSync is captured by the lambda, so one branch of the conditional applies to
        // every row of the query.
        List<clienteTrack> clienteList = await GetRemoteGenerics<cliente, clienteTrack>(
            t => lastDateSync == DateTimeFormats.DateFromMinimum ? t.inactivo == false : t.fcreo >= lastDateSync || t.fupdate >= lastDateSync
        );

        if (lastDateSync != DateTimeFormats.DateFromMinimum)
        {
            // Client markers come from idstr: a client's id is the text id of its third party.
            List<clienteTrack> deletedIdToDeleteList = (await RemoteUoW.DC.__trackentitiesdeleted
                    .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(cliente).Name)
                    .Select(t => t.idstr)
                    .ToListAsync())
                .Select(r=>new clienteTrack
                {
                    id = r,
                    IdToDelete = r
                })
                .ToList();
            
            clienteList = clienteList.Union(deletedIdToDeleteList).ToList();            
        }
        
        return clienteList;
    }
}
