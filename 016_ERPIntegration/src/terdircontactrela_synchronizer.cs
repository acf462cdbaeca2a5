/*
 * Synchronizes remote terdircontactrela records into local terdircontactrela rows; the entity
 * class serves as its own remote type and id is the key. LoadLocalEntities chooses between a
 * filtered and a full read by batch size, GetLocalEntity pairs records through LocalEntities, and
 * ShouldDelete flags zero ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Tools;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class terdircontactrela_synchronizer : Synchronizer<terdircontactrela, terdircontactrela>
    {
        public terdircontactrela_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<terdircontactrela> LoadLocalEntities(UnitOfWorkEF uow, List<terdircontactrela> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            if (listKeys.Count < 500)
            {
                // Under 500 keys the query keeps only rows whose id is among the remote ids, so
                // duplicates in the batch add no rows.
                return uow.terdircontactrelaRepo.GetQuery()
                    .Where(t => listKeys.Any(key => t.id == key))
                    .ToList();
            }
            else
            {
                // At 500 keys or more every terdircontactrela row is read and matching is left to
                // GetLocalEntity.
                return uow.terdircontactrelaRepo.GetQuery()
                    .Select(t => t)
                    .ToList();
            }
        }

        protected override terdircontactrela GetLocalEntity(terdircontactrela entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // The match comes from LocalEntities, or default when no row has this id.
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(terdircontactrela ent)
        {
            return (ent.id == 0);
        }
    }
}
