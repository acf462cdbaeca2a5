/*
 * Pairs remote dptoTrack records with local dpto rows by id. Only the local rows whose id appears
 * in the remote batch are loaded, each remote record is looked up among them, and a record with an
 * empty codigo is flagged for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class dpto_synchronizer : Synchronizer<dpto, dptoTrack>
    {
        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(dpto.codigo)); //campo llave

        }
        protected override List<dpto> LoadLocalEntities(UnitOfWorkEF uow, List<dptoTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.DptoRepo.GetQuery()
                    .Where(t => listKeys.Any(key => t.id == key)).ToList();

        }
        protected override dpto GetLocalEntity(dptoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {

            // id serves as the key for both values of porPK.
            long clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }
        protected override bool ShouldDelete(dptoTrack ent)
        {

            return string.IsNullOrEmpty(ent.codigo);

        }
    }

}
