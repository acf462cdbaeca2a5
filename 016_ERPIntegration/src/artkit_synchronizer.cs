/*
 * Matches remote artkitTrack rows to local artkit rows by id. It loads every row whose id appears
 * among the remote ones through artkitRepo and matches them in the inherited LocalEntities list.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de artkit_synchronizer</summary>
    public class artkit_synchronizer : Synchronizer<artkit, artkitTrack>
    {
        public artkit_synchronizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
            // This reads UOW, so UOW must be non-null here. id joins FieldsToNotInsert only
            // outside local POS mode.
            if (!UOW.DC.IsLocalPOS)
                FieldsToNotInsert.Add("id");
        }


        protected override List<artkit> LoadLocalEntities(UnitOfWorkEF uow, List<artkitTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.artkitRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override artkit GetLocalEntity(artkitTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }


        protected override bool ShouldDelete(artkitTrack ent)
        {
            // Deletion depends only on IdToDelete having a value.
            return ent.IdToDelete.HasValue;
        }
    }
}
