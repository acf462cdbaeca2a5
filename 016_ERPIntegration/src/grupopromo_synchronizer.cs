/*
 * Synchronizes promotion-group rows by id, loading only the local rows whose ids appear in the
 * remote batch and matching each remote record against them. A record counts as a deletion
 * whenever it carries IdToDelete, on a POS or not.
 */
using ERP.Entities;
using System.Collections.Generic;
using System.Linq;
using ERP.DAL.Repositories;

namespace ERP.Integration
{
    public class grupopromo_synchronizer : Synchronizer<grupopromo, EntitiesTrack.grupopromoTrack>
    {
        public grupopromo_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(grupopromo.id));

            // id is kept out of inserts only when not running as a local POS.
            if (!UOW.DC.IsLocalPOS)
            {
                FieldsToNotInsert.Add(nameof(grupopromo.id));
            }

        }

        protected override List<grupopromo> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.grupopromoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.GrupoPromoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override grupopromo GetLocalEntity(EntitiesTrack.grupopromoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // porPK does not change the key; both branches use id.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(EntitiesTrack.grupopromoTrack ent)
        {
            return ent.IdToDelete.HasValue;
        }
    }
}
