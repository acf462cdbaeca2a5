/*
 * Synchronizes article-promotion rows, choosing its matching key by whether the local context is a
 * POS. LoadLocalEntities fills the set that GetLocalEntity searches, and ShouldDelete decides per
 * remote record whether it is a deletion.
 */
using ERP.Entities;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;

namespace ERP.Integration
{
    public class artspromo_synchronizer : Synchronizer<artspromo, EntitiesTrack.artspromoTrack>
    {
        public artspromo_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(artspromo.id));

            // Outside a local POS, id is also kept out of inserts; on a POS it is not excluded
            // from them.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add(nameof(artspromo.id));
            }
        }

        protected override List<artspromo> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.artspromoTrack> remoteEntities)
        {

            // Loads the whole table; remoteEntities does not narrow it, so every local row is a
            // candidate.
            return uow.ArtsPromoRepo.GetQuery().Select(t => t).ToList();
        }

        protected override artspromo GetLocalEntity(EntitiesTrack.artspromoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            artspromo ent = null;
            if (UOW.DC.IsLocalPOS)
            {
                // SingleOrDefault throws if two local rows share this id.
                ent = LocalEntities.SingleOrDefault(t => t.id == entRemota.id);
            }
            else
            {
                var clave1 = porPK ? entRemota.articuloID : entRemota.articuloID;
                var clave2 = porPK ? entRemota.promocionID : entRemota.promocionID;
                // Both porPK branches give the same values, and if several local rows share
                // articuloID and promocionID, the first one wins.
                ent = LocalEntities.FirstOrDefault(t => t.articuloID == clave1 && t.promocionID == clave2);
            }

            return ent;
        }

        protected override bool ShouldDelete(EntitiesTrack.artspromoTrack ent)
        {
            if (UOW.DC.IsLocalPOS)
            {
                return ent.IdToDelete.HasValue;
            }

            return string.IsNullOrEmpty(ent.id.ToString());
        }
    }
}
