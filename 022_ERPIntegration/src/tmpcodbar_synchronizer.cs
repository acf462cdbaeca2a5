/*
 * Matches remote tmpcodbarTrack records to local tmpcodbar rows on the pair articuloID plus
 * codbar1, so one article can own several barcode rows. Candidate rows are loaded for the remote
 * keys, and each remote record is resolved against LocalEntities in memory. Records with no
 * articuloID are flagged, and dbo.tmpcodbar can be emptied by raw SQL.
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
    public class tmpcodbar_synchronizer : Synchronizer<tmpcodbar, tmpcodbarTrack>
    {

        public tmpcodbar_synchronizer() : base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<tmpcodbar> LoadLocalEntities(UnitOfWorkEF uow, List<tmpcodbarTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => new { t.articuloID, t.codbar1 }).ToList();

            if (listKeys.Count < 500)
            {
                // EF Core can't translate Any over a list of composite keys: the items filter in the query, the pair in memory.
                var articulos = listKeys.Select(k => k.articuloID).Distinct().ToList();
                // For keys (A,1), (A,2) and (B,1), the query fetches every row of articles A and
                // B. A row (A,3) comes back from the database, but the in-memory pair check drops
                // it.
                return uow.tmpcodbarRepo.GetQuery().Where(cb => articulos.Contains(cb.articuloID)).AsEnumerable().Where(cb => listKeys.Any(key => cb.articuloID == key.articuloID && cb.codbar1 == key.codbar1)).ToList();
            }
            else
            {
                return uow.tmpcodbarRepo.GetQuery().Select(cb => cb).ToList();
            }
        }
        protected override tmpcodbar GetLocalEntity(tmpcodbarTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.articuloID : entRemota.articuloID;
            var clave2 = porPK ? entRemota.codbar1 : entRemota.codbar1;

            return LocalEntities.FirstOrDefault(t => t.articuloID == clave && t.codbar1 == clave2);
        }
        protected override bool ShouldDelete(tmpcodbarTrack ent)
        {
            // Only articuloID is tested, so a record with an article but an empty codbar1 is not
            // flagged.
            return string.IsNullOrEmpty(ent.articuloID);
        }

        protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpcodbar> localREPO)
        {
            await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpcodbar");
        }

    }
}
