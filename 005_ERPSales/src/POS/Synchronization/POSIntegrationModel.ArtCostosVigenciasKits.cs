/*
 * Reads product cost rows, account-group validity rows and kit rows from the remote database and
 * turns them into track entities for POS synchronization. Each method takes the last sync time.
 * The value DateFromMinimum means a full load, and any other value means an incremental one. The
 * cost reader filters differently in each mode. The validity and kit readers share one pattern: a
 * creation-date filter passed to GetRemoteGenerics and, on incremental runs, delete markers built
 * from the remote deletion log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Serialization;
using ERP.DAL.Core.IntegrationModelBase;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using ERP.Integration.Core;
using ERP.Integration.Core.SynchronizationHelper;
using ERP.Integration.Core.TryToGetResponse.Handlers;
using ERP.Integration.Core.TryToGetResponse.Handlers.Base;
using ERP.Integration.Core.TryToGetResponse.Handlers.Base.Interfaces;
using ERP.Integration.Core.TryToGetResponse.Handlers.Model;
using ERP.Integration.Core.TryToGetResponse.Handlers.Model.Data;
using ERP.Integration.EntitiesTrack;
using Fennetix.Common.Core.ExceptionHandling;
using Fennetix.Common.Core.FormatStrings;
using Fennetix.Common.Core.Properties;
using ERP.DAL;
using ERP.DAL.Core.IntegrationModelBase.Models;
using System.Linq.Expressions;

namespace ERP.Sales.POS.Synchronization;
public partial class POSIntegrationModel : IntegrationModelBase
{
    #region Sincronización de productos

    /// <summary>
    /// Incremental runs return every cost updated since lastDateSync. Full runs return only costs
    /// in force today for active articles. The inner join with articulo drops cost rows whose
    /// articuloID matches no article code.
    /// </summary>
    private async Task<List<artcostoarticuloTrack>> GetArtCostoArticulos(DateTime lastDateSync)
    {
        // Today's date comes from the remote database, so the validity window is judged by the
        // server clock rather than the local one.
        var fechaHoy = RemoteUoW.DC.GetDateTime();
        List<artcostoarticulo> artcostoarticulos = null;
        if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            artcostoarticulos = await this.RemoteUoW.DC.artcostoarticulo.Join(this.RemoteUoW.DC.articulo, artc => artc.articuloID, art => art.codigo, (artc, art) => new { artc, art }).Where(h => h.artc.fupdate>=lastDateSync).Select(h => h.artc).AsNoTracking().ToListAsync();
        }
        else
        {   //Se obtienen los costos vigentes
            // Both bounds are inclusive, so a cost whose fechahasta equals fechaHoy is still
            // returned.
            artcostoarticulos = await this.RemoteUoW.DC.artcostoarticulo.Join(this.RemoteUoW.DC.articulo, artc => artc.articuloID, art => art.codigo, (artc, art) => new { artc, art }).Where(h => h.art.inactivo == false && (fechaHoy >= h.artc.fechadesde && fechaHoy <= h.artc.fechahasta)).Select(h => h.artc).AsNoTracking().ToListAsync();
        }
        
        // The rows are copied into artcostoarticuloTrack entities, the type this method returns.
        var trackEntity = artcostoarticulos.AsEnumerable().CloneTo<artcostoarticuloTrack>(null, null, true).ToList();        
        return trackEntity;
    }

    private async Task<List<artgrupoctasvigenciaTrack>> GetArtGrupoCtasVigencias(DateTime lastDateSync)
    {
        // Starts as match-all, so a full load takes every row.
        Expression<Func<artgrupoctasvigencia, bool>> whereClause = t => true;
        if(lastDateSync!=FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            whereClause = t => t.fechacreacion >= lastDateSync;
        }
        var trackEntities = await this.GetRemoteGenerics<artgrupoctasvigencia, artgrupoctasvigenciaTrack>(whereClause);

        if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            // Deletion log entries for this table since the last sync supply the integer ids of
            // removed rows.
            var deleted = await this.RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == nameof(artgrupoctasvigencia)).Select(t => t.idint).ToListAsync();
            var deletedTrackEntities = deleted.Select(r =>
            {
                // Only id and IdToDelete are set, so the marker carries nothing but the id of the
                // removed row.
                var track = new artgrupoctasvigenciaTrack();
                track.id = r.Value;
                track.IdToDelete = r;
                return track;
            }).ToList();

            // Deletion markers are appended to the created rows, so one list carries both.
            trackEntities = trackEntities.Union(deletedTrackEntities).ToList();
        }

        return trackEntities;
    }

    private async Task<List<artkitTrack>> GetArtKits(DateTime lastDateSync)
    {
        // Same pattern as GetArtGrupoCtasVigencias, applied to artkit rows and their deletion log
        // entries.
        Expression<Func<artkit, bool>> whereClause = t => true;
        if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            whereClause = t => t.fechacreacion >= lastDateSync;
        }
        var trackEntities = await this.GetRemoteGenerics<artkit, artkitTrack>(whereClause);

        if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
        {
            var deleted = await this.RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == nameof(artkit)).Select(t => t.idint).ToListAsync();
            var deletedTrackEntities = deleted.Select(r =>
            {
                var track = new artkitTrack();
                track.id = r.Value;
                track.IdToDelete = r;
                return track;
            }).ToList();

            trackEntities = trackEntities.Union(deletedTrackEntities).ToList();
        }

        return trackEntities;
    }
    #endregion
}
