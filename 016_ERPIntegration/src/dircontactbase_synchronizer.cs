/*
 * Synchronizes remote dircontactbase records into local dircontactbase rows; both type arguments
 * are the same entity class, so no separate Track type is involved. Rows are matched on a numeric
 * id, read in bulk by LoadLocalEntities and paired one at a time by GetLocalEntity through
 * LocalEntities.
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
    public class dircontactbase_synchronizer : Synchronizer<dircontactbase, dircontactbase>
    {
        public dircontactbase_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<dircontactbase> LoadLocalEntities(UnitOfWorkEF uow, List<dircontactbase> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            if (listKeys.Count < 500)
            {
                // Below 500 keys only the rows whose id is in the batch are read.
                return uow.dircontactbaseRepo.GetQuery()
                    .Where(ter => listKeys.Any(key => ter.id == key))
                    .ToList();
            }
            else
            {
                // At 500 keys or more every row is read; a batch of 800 loads the full table and
                // matching happens later in memory.
                return uow.dircontactbaseRepo.GetQuery()
                    .Select(ter => ter)
                    .ToList();
            }
        }

        protected override dircontactbase GetLocalEntity(dircontactbase entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(dircontactbase ent)
        {
            // An id of 0 marks the record for deletion.
            return (ent.id == 0);
        }
    }
}
