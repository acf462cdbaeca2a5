/*
 * Pairs remote paisTrack records with local pais rows by id for the generic Synchronizer, loading
 * only the local rows whose id is in the remote batch. A remote record with an empty codigo is
 * flagged for deletion, even though id is the match key.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class pais_synchronizer : Synchronizer<pais, paisTrack>
    {
        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(pais.codigo)); //campo llave

        }
        protected override List<pais> LoadLocalEntities(UnitOfWorkEF uow, List<paisTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();

            return uow.PaisRepo.GetQuery()
                    .Where(t => listKeys.Any(key => t.id == key)).ToList();
        }
        protected override pais GetLocalEntity(paisTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {

            // id is the key for both values of porPK.
            long clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }
        protected override bool ShouldDelete(paisTrack ent)
        {

            return string.IsNullOrEmpty(ent.codigo);

        }
    }

}
