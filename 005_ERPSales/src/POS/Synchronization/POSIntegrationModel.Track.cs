/*
 * Builds incremental change lists of three entity kinds for point-of-sale synchronization. Each
 * method turns the last sync time into a filter and loads the matching remote rows as track
 * objects through GetRemoteGenerics. It then appends delete markers read from the remote
 * deleted-entities log. The minimum date acts as a first-sync marker: no time filter is applied
 * and no delete markers are added.
 */
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Core;
using System.Linq.Expressions;

namespace ERP.Sales.POS.Synchronization
{
    public partial class POSIntegrationModel
    {
        public async Task<List<presentacionTrack>> Getpresentacion(DateTime lastDateSync)
        {
            Expression<Func<presentacion, bool>> _where = t => true;

            // On incremental sync, a presentacion qualifies if it was created or updated since the
            // last sync, or if its articulo changed and is active. Because of the OR, a
            // presentacion that changed itself is returned even when its articulo is inactive. A
            // full sync returns only presentaciones whose articulo is active.
            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
                _where = t =>
                        (t.fcreo >= (DateTime?)lastDateSync || t.fupdate >= (DateTime?)lastDateSync)
                        ||
                        (t.articulo.fupdate >= (DateTime?)lastDateSync && t.articulo.inactivo == false);
            else
                _where = t => t.articulo.inactivo == false;

            var entities = await GetRemoteGenerics<presentacion, presentacionTrack>(_where);

            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
            {
                // The deletion log is filtered by the same timestamp and by nameof(presentacion),
                // so its tablename values must match the entity class name exactly.
                var idsDeleted = await RemoteUoW.DC.__trackentitiesdeleted
                     .Where(t => t.eventdatetime >= lastDateSync
                         && t.tablename == nameof(presentacion))
                     .Select(t => t.idint)
                     .ToListAsync();

                // A delete marker carries only the logged id, in both id and IdToDelete, so the
                // receiver can tell it apart from a full row.
                var entitiesDeleted = idsDeleted.Select(r => new presentacionTrack
                {
                    id = r.Value,
                    IdToDelete = r,
                }).ToList();

                // Delete markers are appended after the changed rows.
                entities = entities.Union(entitiesDeleted).ToList();
            }

            return entities;
        }


        public async Task<List<promocionTrack>> Getpromocion(DateTime lastDateSync)
        {
            Expression<Func<promocion, bool>> _where = t => true;

            // Promociones have no else branch, so a full sync returns every promocion.
            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
                _where = t =>
                        (t.fcreo >= (DateTime?)lastDateSync || t.fupdate >= (DateTime?)lastDateSync);
                     

            var entities = await GetRemoteGenerics<promocion, promocionTrack>(_where);

            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
            {
                var idsDeleted = await RemoteUoW.DC.__trackentitiesdeleted
                     .Where(t => t.eventdatetime >= lastDateSync
                         && t.tablename == nameof(promocion))
                     .Select(t => t.idint)
                     .ToListAsync();

                var entitiesDeleted = idsDeleted.Select(r => new promocionTrack
                {
                    id = r.Value,
                    IdToDelete = r,
                }).ToList();

                entities = entities.Union(entitiesDeleted).ToList();
            }

            return entities;
        }

        public async Task<List<tergrupoTrack>> Gettergrupo(DateTime lastDateSync)
        {
            Expression<Func<tergrupo, bool>> _where = t => true;

            // The tergrupo filter uses only the row's own creation and update dates, as for
            // promocion.
            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
                _where = t =>
                        (t.fcreo >= (DateTime?)lastDateSync || t.fupdate >= (DateTime?)lastDateSync);


            var entities = await GetRemoteGenerics<tergrupo, tergrupoTrack>(_where);

            if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
            {
                var idsDeleted = await RemoteUoW.DC.__trackentitiesdeleted
                     .Where(t => t.eventdatetime >= lastDateSync
                         && t.tablename == nameof(tergrupo))
                     .Select(t => t.idint)
                     .ToListAsync();

                var entitiesDeleted = idsDeleted.Select(r => new tergrupoTrack
                {
                    id = r.Value,
                    IdToDelete = r,
                }).ToList();

                entities = entities.Union(entitiesDeleted).ToList();
            }

            return entities;
        }
     }
    
}
