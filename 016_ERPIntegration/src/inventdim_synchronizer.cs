/*
 * Synchronizes inventory-dimension rows by id, loading only local rows whose ids are in the remote
 * batch. Unlike the promotion synchronizers, id is excluded from updates only, never from inserts,
 * whatever the POS setting.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class inventdim_synchronizer : Synchronizer<inventdim, EntitiesTrack.inventdimTrack>
    {
        public inventdim_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add(nameof(inventdim.id));
        }

        protected override List<inventdim> LoadLocalEntities(UnitOfWorkEF uow, List<EntitiesTrack.inventdimTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.InventDimRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override inventdim GetLocalEntity(EntitiesTrack.inventdimTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            // Duplicate local ids resolve to the first match.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(EntitiesTrack.inventdimTrack ent)
        {
            // True only when id's string form is null or empty; IdToDelete plays no part here.
            return string.IsNullOrEmpty(ent.id.ToString());
        }
    }
}
