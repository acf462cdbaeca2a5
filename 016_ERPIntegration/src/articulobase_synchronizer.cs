/*
 * Matches remote articulobaseTrack rows to local articulobase rows by id, reading candidates
 * through ArticuloBaseRepo with the 500-key cutoff. Lookups search the inherited LocalEntities
 * list. The insert exclusions depend on UOW.DC.IsLocalPOS, and deletion depends on IdToDelete.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de articulobase_synchronizer</summary>
    public class articulobase_synchronizer : Synchronizer<articulobase, articulobaseTrack>
    {
        public articulobase_synchronizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
            // UOW is dereferenced here, so it must be set before this runs. Outside local POS
            // mode, id is excluded from inserts as well as from updates.
            if (!UOW.DC.IsLocalPOS)
                FieldsToNotInsert.Add("id");
        }


        protected override List<articulobase> LoadLocalEntities(UnitOfWorkEF uow, List<articulobaseTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            if (listKeys.Count < 500)
                return uow.ArticuloBaseRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
            else
                return uow.ArticuloBaseRepo.GetQuery().Select(t => t).ToList();
        }

        protected override articulobase GetLocalEntity(articulobaseTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }


        protected override bool ShouldDelete(articulobaseTrack ent)
        {
            // Any value in IdToDelete, including 0, marks the row for deletion.
            return ent.IdToDelete.HasValue;
        }
    }
}
