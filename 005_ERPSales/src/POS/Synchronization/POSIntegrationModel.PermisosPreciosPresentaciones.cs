/*
 * Collects permission, price and presentation records from the remote database as track objects
 * for POS synchronization, each through GetRemoteGenerics with a filter picked from the last sync
 * date. When that date equals DateTimeFormats.DateFromMinimum the call is a full load; otherwise
 * it fetches rows created or updated since then. An incremental call also appends deletion markers
 * for ids logged in __trackentitiesdeleted for the same table since that date. The three methods
 * share this shape and differ mainly in their filters, all read through RemoteUoW.DC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Sales.POS.Interafce;
using Microsoft.EntityFrameworkCore;
using DateTimeFormats = Fennetix.Common.Core.FormatStrings.DateTimeFormats;

namespace ERP.Sales.POS.Synchronization
{
    public partial class POSIntegrationModel : ERP.Integration.Core.IntegrationModelBase
    {
        

        private async Task<List<permisoTrack>> getPermissions(DateTime lastDateSync)
        {
            Expression<Func<permiso, bool>> mainExp = t => true;

            // The minimum date marks a first sync, so an unfiltered load replaces the incremental
            // filter.
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                mainExp = t =>
                (t.fcreo >= lastDateSync || t.fupdate >= lastDateSync);
            }
            else // si es la fecha del primer día igual se olvida e trae registros no modificados, pq decayeron en categoria
            { 
                // This stays an unexecuted query and is captured by the filter below, so on a full
                // load permissions whose user is disabled are left out.
                var disableUserIds = this.RemoteUoW.DC.usuario.Where(us=> us.deshabilitado == true).Select(us => us.id);
                mainExp = t=>!disableUserIds.Contains(t.usuarioID);
            }

            var res = await GetRemoteGenerics<permiso, permisoTrack>(mainExp);

            List<permisoTrack> recordsToDelete = res;

            //ids eliminados ademas de los modificados recientemente
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Deletion log rows are matched by the entity class name, so the logged table name
                // must equal typeof(permiso).Name.
                var idsDeleted = await this.RemoteUoW.DC.__trackentitiesdeleted
                                          .Where(t => t.eventdatetime >= lastDateSync&& t.tablename == typeof(permiso).Name)
                                          .Select(t => t.idint)
                                          .ToListAsync();

                // Each deleted id becomes a marker carrying only id and IdToDelete; idint is
                // nullable and Value needs every matching log row to hold an id.
                var entityDeleted = idsDeleted.Select(r => new permisoTrack()
                {
                    id = r.Value,
                    IdToDelete = r
                }).ToList();

                // Union keeps the fetched records first, then adds markers, dropping duplicates by
                // the track type's equality.
                recordsToDelete = recordsToDelete.Union(entityDeleted).ToList();
            }

            return recordsToDelete;
        }

        private async Task<List<precioTrack>> getPrices(DateTime lastDateSync)
        {
            Expression<Func<precio, bool>> mainExp = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // A price also counts as changed when its article was updated since the sync and
                // is active; for example, a price untouched since before the sync date is still
                // resent if its active article was edited after it.
                mainExp = t =>
                (t.fcreo >= lastDateSync || t.fupdate >= lastDateSync) ||
                (t.articulo.fupdate >= lastDateSync && t.articulo.inactivo == false);
            }
            else // si es la fecha del primer día igual se olvida e trae registros no modificados, pq decayeron en categoria
            {
                // On a full load only prices of active articles are sent.
                mainExp = t => t.articulo.inactivo == false;
            }

            var res = await GetRemoteGenerics<precio, precioTrack>(mainExp);

            List<precioTrack> recordsToDelete = res;

            //ids eliminados ademas de los modificados recientemente
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Same deletion lookup as for permissions, keyed on the precio table name.
                var idsDeleted = await this.RemoteUoW.DC.__trackentitiesdeleted
                                          .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(precio).Name)
                                          .Select(t => t.idint)
                                          .ToListAsync();

                var entityDeleted = idsDeleted.Select(r => new precioTrack()
                {
                    id = r.Value,
                    IdToDelete = r
                }).ToList();

                recordsToDelete = recordsToDelete.Union(entityDeleted).ToList();
            }

            return recordsToDelete;
        }

        private async Task<List<presentacionTrack>> getPresentations(DateTime lastDateSync)
        {
            Expression<Func<presentacion, bool>> mainExp = t => true;

            // Presentations have no full-load filter, so a first sync returns every row.
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                mainExp = t =>
                (t.fcreo >= lastDateSync || t.fupdate >= lastDateSync);
            }

            var res = await GetRemoteGenerics<presentacion, presentacionTrack>(mainExp);

            List<presentacionTrack> infoToDelete = res;

            //ids eliminados ademas de los modificados recientemente
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                var idsDeleted = await this.RemoteUoW.DC.__trackentitiesdeleted
                                          .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(presentacion).Name)
                                          .Select(t => t.idint)
                                          .ToListAsync();

                var entityDeleted = idsDeleted.Select(r => new presentacionTrack()
                {
                    id = r.Value,
                    IdToDelete = r
                }).ToList();

                // Deleted presentation ids are merged as markers the same way as permissions and
                // prices.
                infoToDelete = infoToDelete.Union(entityDeleted).ToList();
            }

            return infoToDelete;
        }
    }
}
