/*
 * Matches remote tmprecioTrack records to local tmprecio rows on the triple articuloID, valor and
 * valormiva, so the price amounts themselves are part of the key. Candidate rows are loaded for
 * the remote keys, and each remote record is then looked up in LocalEntities. Records without an
 * articuloID are flagged, and dbo.tmprecio can be cleared by raw SQL.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace ERP.Integration
{
    public class tmpprecio_synchronizer : Synchronizer<tmprecio, tmprecioTrack>
    {

        public tmpprecio_synchronizer() : base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<tmprecio> LoadLocalEntities(UnitOfWorkEF uow, List<tmprecioTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => new { t.articuloID, t.valor, t.valormiva }).ToList();

            if (listKeys.Count < 500)
            {
                // EF Core can't translate Any over a list of composite keys: the items filter in the query, the triple in memory.
                var articulos = listKeys.Select(k => k.articuloID).Distinct().ToList();
                // Only the article filter reaches the database. After AsEnumerable all three
                // fields are compared in memory, so a remote (A, 100, 119) skips a fetched local
                // (A, 100, 120).
                return uow.tmprecioRepo.GetQuery().Where(cb => articulos.Contains(cb.articuloID)).AsEnumerable().Where(cb => listKeys.Any(key => cb.articuloID == key.articuloID && cb.valor == key.valor && cb.valormiva == key.valormiva)).ToList();
            }
            else
            {
                return uow.tmprecioRepo.GetQuery().Select(cb => cb).ToList();
            }
        }
        protected override tmprecio GetLocalEntity(tmprecioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.articuloID : entRemota.articuloID;
            var clave2 = porPK ? entRemota.valor : entRemota.valor;
            var clave3 = porPK ? entRemota.valormiva : entRemota.valormiva;

            // Any difference in valor or valormiva yields null even when articuloID matches, so a
            // changed price finds no existing row.
            return LocalEntities.FirstOrDefault(t => (t.articuloID == clave && t.valor == clave2 && t.valormiva == clave3));
        }
        protected override bool ShouldDelete(tmprecioTrack ent)
        {
            return string.IsNullOrEmpty(ent.articuloID);
        }

        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmprecio> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmprecio");
        }

    }
}
