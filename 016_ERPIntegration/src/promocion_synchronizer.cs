/*
 * Synchronizes promotion headers by id, loading only the local rows whose ids are in the remote
 * batch and matching each remote record among them. Remote records that carry IdToDelete are
 * deletions on any context.
 */
using ERP.Entities;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;

namespace ERP.Integration
{
    public class promocion_synchronizer : Synchronizer<promocion, EntitiesTrack.promocionTrack>
    {
        public promocion_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(promocion.id));

            // Outside a local POS, id is left out of inserts too.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add(nameof(promocion.id));
            }

        }

        protected override List<promocion> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.promocionTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // A remote id absent from the local table loads nothing, so GetLocalEntity returns
            // null for it.
            return uow.PromocionRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override promocion GetLocalEntity(EntitiesTrack.promocionTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(EntitiesTrack.promocionTrack ent)
        {
            return ent.IdToDelete.HasValue;
        }
    }
}
