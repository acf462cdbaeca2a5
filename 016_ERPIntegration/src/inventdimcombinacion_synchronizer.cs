/*
 * Pairs remote inventdimcombinacionTrack records with local inventdimcombinacion rows by id,
 * loading only the local rows whose id is in the remote batch.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class inventdimcombinacion_synchronizer : Synchronizer<inventdimcombinacion, inventdimcombinacionTrack>
    {
        protected override void SetupFieldsDontUpdate()
        {
            // Here the key listed in FieldsToNotUpdate is id, not a codigo field as in most of the
            // other synchronizers.
            FieldsToNotUpdate.Add(nameof(inventdimcombinacion.id));
        }

        protected override List<inventdimcombinacion> LoadLocalEntities(UnitOfWorkEF uow, List<inventdimcombinacionTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.inventdimcombinacionRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();

        }
        protected override inventdimcombinacion GetLocalEntity(inventdimcombinacionTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {

            // Both values of porPK use the id, and FirstOrDefault returns null when no loaded row
            // has it.
            long clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);

        }

        protected override bool ShouldDelete(inventdimcombinacionTrack ent)
        {

            return string.IsNullOrEmpty(ent.id.ToString());

        }

    }

}
