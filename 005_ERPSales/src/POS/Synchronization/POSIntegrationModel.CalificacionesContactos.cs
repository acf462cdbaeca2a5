/*
 * Builds the change lists that POS synchronization pulls from the remote database for contact
 * groups (tergrupo) and base contacts (tercerobase). Each method reads changed rows through
 * RemoteUoW and converts them into track records. When lastDateSync is DateFromMinimum it does a
 * full load. Otherwise it does an incremental load and appends delete markers taken from
 * __trackentitiesdeleted for that table since the date.
 */
using Fennetix.Common.Serialization;
using ERP.Entities;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DateTimeFormats = Fennetix.Common.Core.FormatStrings.DateTimeFormats;

namespace ERP.Sales.POS.Synchronization
{
    public partial class POSIntegrationModel : IntegrationModelBase
    {
        protected async Task<List<tergrupoTrack>> GetCalificacionesTracks(DateTime lastDateSync)
        {
            // Starts with a match-all filter, so a full load returns every group.
            Expression<Func<tergrupo, bool>> remoteExpression = t => true;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
                remoteExpression = t => t.fupdate >= lastDateSync;

            var result = await GetRemoteGenerics<tergrupo, tergrupoTrack>(remoteExpression);
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Groups log deletions by idint, while contacts use idbigint. Each marker carries
                // only id and IdToDelete.
                var idsToDelete = (await this.RemoteUoW.DC.__trackentitiesdeleted
                    .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(tergrupo).Name)
                    .Select(t => t.idint)
                    .ToListAsync())
                    .Select(r => new tergrupoTrack
                        {
                            id = r.Value,
                            IdToDelete = r
                        })
                    .ToList();
                // Union places the delete markers after the changed rows and drops entries that
                // the track type's equality treats as duplicates.
                result = result.Union(idsToDelete).ToList();
            }
            return result;
        }

        protected async Task<List<tercerobaseTrack>> GetContactosTracks(DateTime lastDateSync)
        {
            List<tercerobase> contactos = null;
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // The filter is on the joined tercero's creation or update date, so a contact
                // appears once for each matching tercero row.
                contactos = await this.RemoteUoW.DC.tercerobase
                    .Join(this.RemoteUoW.DC.tercero, tb => tb.id, ter => ter.tercerobaseID, (tb, ter) => new { tb = tb, ter = ter })
                    .Where(x => x.ter.fcreo >= lastDateSync || x.ter.fupdate >= lastDateSync)
                    .Select(x => x.tb)
                    .AsNoTracking()
                    .ToListAsync();
            }
            else
            {
                // A full load keeps only contacts that have an active tercero, so inactive ones
                // never reach the POS on the first sync.
                contactos = await this.RemoteUoW.DC.tercerobase
                    .Join(this.RemoteUoW.DC.tercero, tb => tb.id, ter => ter.tercerobaseID, (tb, ter) => new { tb = tb, ter = ter })
                    .Where(x => x.ter.inactivo == false)
                    .Select(x => x.tb)
                    .AsNoTracking()
                    .ToListAsync();
            }

            // Copies the untracked entities into tercerobaseTrack records.
            var result = CloneHelper.CloneTo<tercerobaseTrack>(contactos.AsEnumerable(), null, null, true).ToList();

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                var idsToDelete = (await this.RemoteUoW.DC.__trackentitiesdeleted
                    .Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(tercerobase).Name)
                    .Select(t => t.idbigint)
                    .ToListAsync())
                    .Select(r => new tercerobaseTrack 
                        { 
                            id = r.Value,
                            IdToDelete = r
                        })
                    .ToList();
                result = result.Union(idsToDelete).ToList();
            }
            return result;
        }
    }
}
