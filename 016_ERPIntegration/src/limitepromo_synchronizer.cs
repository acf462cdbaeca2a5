/*
 * Synchronizes promotion-limit rows by id. Local rows are loaded only for ids present in the
 * remote batch, then each remote record is looked up among them. Any remote record with IdToDelete
 * set is treated as a deletion.
 */
using ERP.Entities;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;

namespace ERP.Integration
{
    public class limitepromo_synchronizer : Synchronizer<limitepromo, EntitiesTrack.limitepromoTrack>
    {
        public limitepromo_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(limitepromo.id));
            // id is excluded from inserts only when not running as a local POS.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add(nameof(limitepromo.id));
            }

        }

        protected override List<limitepromo> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.limitepromoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.LimitePromoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override limitepromo GetLocalEntity(EntitiesTrack.limitepromoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(EntitiesTrack.limitepromoTrack ent)
        {
            // Deletion depends on IdToDelete alone, regardless of IsLocalPOS.
            return ent.IdToDelete.HasValue;
        }
    }
}
