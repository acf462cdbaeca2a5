/*
 * Collects the kits, promotions and base articles that changed on the remote database since the
 * last synchronization, for the POS. Each method reads rows whose create or update stamps are at
 * or after the given date. It then appends one delete marker per row logged in
 * __trackentitiesdeleted for that table since the same date. Passing
 * DateTimeFormats.DateFromMinimum turns off both filters: every row is returned and no delete
 * markers are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Fennetix.Common.Core;
using Fennetix.Common.Core.FormatStrings;
using Fennetix.Common.Data.Core;

using ERP.DAL;
using ERP.Sales.POS;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;


namespace ERP.Sales.POS.Synchronization
{
    public partial class POSIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Returns the changed kit rows followed by delete markers, so the caller can apply upserts
        /// and removals from one list.
        /// </summary>
        public async Task<List<artkitTrack>> GetArtkits(DateTime lastDateSync)
        {
            // Starts as an always-true filter, so a minimum date fetches every kit.
            Expression<Func<artkit, bool>> filterart = t => true;

            // A row qualifies if either timestamp is at or after the cutoff, which covers both new
            // and edited kits.
            if (lastDateSync != DateTimeFormats.DateFromMinimum)
                filterart = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;

            List<artkitTrack> listtrack = await GetRemoteGenerics<artkit, artkitTrack>(filterart);

            // Deletions are only looked up for incremental syncs, because a full load already
            // reflects the current table.
            if (lastDateSync != DateTimeFormats.DateFromMinimum)                
            {
                // Adicionar depois os registros deletados
                List<artkitTrack> trackDeleted = (from r in await RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(artkit).Name).Select(t => t.idint).ToListAsync()
                                                    select new artkitTrack()
                                                    {
                                                        // Assumes every matching log row carries idint; a
                                                        // null value would make .Value throw.
                                                        id = r.Value,
                                                        IdToDelete = r
                                                    }).ToList();

                // Union keeps the changed rows ahead of the delete markers; it only drops items
                // that artkitTrack's equality treats as equal.
                listtrack = listtrack.Union(trackDeleted).ToList();
            }

            return listtrack;            
        }

        /// <summary>
        /// Follows the same steps as GetArtkits, applied to promotions.
        /// </summary>
        public async Task<List<artspromoTrack>> GetArtspromos(DateTime lastDateSync)
        {
            Expression<Func<artspromo, bool>> filterart = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
                filterart = t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync;

            List<artspromoTrack> listtrack = await GetRemoteGenerics<artspromo, artspromoTrack>(filterart);

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Adicionar depois os registros deletados
                List<artspromoTrack> trackDeleted = (from r in await RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(artspromo).Name).Select(t => t.idint).ToListAsync()
                                                  select new artspromoTrack()
                                                  {
                                                      id = r.Value,
                                                      IdToDelete = r
                                                  }).ToList();

                listtrack = listtrack.Union(trackDeleted).ToList();
            }

            return listtrack;
        }

        /// <summary>
        /// Same pattern, but it uses finto and fbaja as the change stamps, and the 64-bit idlong as
        /// the deletion key.
        /// </summary>
        public async Task<List<articulobaseTrack>> Getarticulobases(DateTime lastDateSync)
        {
            Expression<Func<articulobase, bool>> filterart = t => true;

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
                filterart = t => t.finto >= lastDateSync || t.fbaja >= lastDateSync;

            // Loads full entities and not track objects, so the next step can copy just the fields
            // the POS needs.
            List<articulobase> listart = await GetRemoteGenerics<articulobase, articulobase>(filterart);

            // Copies only id, codigo and descripcion; other articulobase columns are not sent.
            List<articulobaseTrack> listtrack = listart.Select(r => new articulobaseTrack()
            {
                id = r.id,
                codigo = r.codigo,
                descripcion = r.descripcion
            }).ToList();

            if (lastDateSync != DateTimeFormats.DateFromMinimum)
            {
                // Adicionar depois os registros deletados
                List<articulobaseTrack> trackDeleted = (from r in await RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(articulobase).Name).Select(t => t.idlong).ToListAsync()
                                        select new articulobaseTrack()
                                        {
                                            // The idlong value fills both the id and the
                                            // IdToDelete marker.
                                            id = r.Value,
                                            IdToDelete = r
                                        }).ToList();

                listtrack = listtrack.Union(trackDeleted).ToList();
            }

            return listtrack;
        }
    }
}
