/*
 * Matches remote bodegaTrack records to local bodega rows by codigo for the generic Synchronizer.
 * LoadLocalEntities fetches only the local rows whose codigo appears among the remote records.
 * GetLocalEntity then looks each remote record up in the inherited LocalEntities list.
 * ShouldDelete flags a remote record whose codigo is empty.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Enums;
using ERP.Integration.EntitiesTrack;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class bodega_synchronizer : Synchronizer<bodega, bodegaTrack>
    {


        protected override void SetupFieldsDontUpdate()
        {

            // codigo is the matching key, and fcreo, creadopor, modifipor and fupdate are listed
            // in FieldsToNotUpdate along with it.
            FieldsToNotUpdate.Add(nameof(bodega.codigo)); //campo llave
            FieldsToNotUpdate.Add(nameof(bodega.fcreo));
            FieldsToNotUpdate.Add(nameof(bodega.creadopor));
            FieldsToNotUpdate.Add(nameof(bodega.modifipor));
            FieldsToNotUpdate.Add(nameof(bodega.fupdate));

        }



        protected override List<bodega> LoadLocalEntities(UnitOfWorkEF uow, List<bodegaTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();

            return uow.BodegaRepo.GetQuery()
                .Where(t => listKeys.Any(key => t.codigo == key)).ToList();
        }

        protected override bodega GetLocalEntity(bodegaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // The key is codigo whether porPK is true or false. The match is exact and
            // case-sensitive, and the result is null when no loaded row has that code.
            string clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }


        protected override bool ShouldDelete(bodegaTrack ent)
        {

            return string.IsNullOrEmpty(ent.codigo);

        }


    }

}
