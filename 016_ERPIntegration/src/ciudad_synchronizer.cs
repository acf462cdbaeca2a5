/*
 * Pairs remote ciudadTrack records with local ciudad rows by numeric id for the generic
 * Synchronizer, while deletion is decided by an empty codigo.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class ciudad_synchronizer : Synchronizer<ciudad, ciudadTrack>
    {
        protected override void SetupFieldsDontUpdate()
        {

            FieldsToNotUpdate.Add(nameof(ciudad.codigo)); //campo llave

        }
        protected override List<ciudad> LoadLocalEntities(UnitOfWorkEF uow, List<ciudadTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            // With fewer than 500 remote ids the query filters by them; from 500 up the whole
            // ciudad table is loaded. For example, 499 ids give a filtered list and 500 give every
            // row.
            if (listKeys.Count < 500)
                return uow.CiudadRepo.GetQuery()
                        .Where(t => listKeys.Any(key => t.id == key)).ToList();
            else
                return uow.CiudadRepo.GetQuery()
                        .Select(t => t).ToList();
                
        }
        protected override ciudad GetLocalEntity(ciudadTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {

            // id is the key for both values of porPK, and the result is null when no loaded row
            // has it.
            long clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }
        protected override bool ShouldDelete(ciudadTrack ent)
        {

            return string.IsNullOrEmpty(ent.codigo);

        }


    }

}
