/*
 * Synchronizes promotion-condition rows by id. Only local rows whose id appears in the remote
 * batch are loaded, and each remote record is matched against that loaded set. Deletion is driven
 * by IdToDelete on a local POS and never happens elsewhere.
 */
using ERP.Entities;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;

namespace ERP.Integration
{
    public class condicionpromo_synchronizer : Synchronizer<condicionpromo, EntitiesTrack.condicionpromoTrack>
    {
        public condicionpromo_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(condicionpromo.id));
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add(nameof(condicionpromo.id));
            }
        }

        protected override List<condicionpromo> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.condicionpromoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Rows whose id is not among the remote ids are not loaded, so GetLocalEntity cannot
            // find them.
            return uow.CondicionPromoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override condicionpromo GetLocalEntity(EntitiesTrack.condicionpromoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both porPK branches give the same id.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(EntitiesTrack.condicionpromoTrack ent)
        {
            if (UOW.DC.IsLocalPOS)
            {
                return ent.IdToDelete.HasValue;
            }
            return false;
        }
    }
}
