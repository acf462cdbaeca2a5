/*
 * Synchronizes remote infocontacto records into local infocontacto rows, using the same entity
 * class on both sides and id as the key. LoadLocalEntities reads the local rows for a batch,
 * GetLocalEntity then finds each remote record's counterpart among LocalEntities, and ShouldDelete
 * treats an id of 0 as a removal.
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
    public class infocontacto_synchronizer : Synchronizer<infocontacto, infocontacto>
    {
        public infocontacto_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<infocontacto> LoadLocalEntities(UnitOfWorkEF uow, List<infocontacto> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            if (listKeys.Count < 500)
            {
                // With fewer than 500 keys only rows whose id is in the batch are read.
                return uow.infocontactoRepo.GetQuery()
                    .Where(t => listKeys.Any(key => t.id == key))
                    .ToList();
            }
            else
            {
                // From 500 keys on every row is read, e.g. 500 keys load the whole table.
                return uow.infocontactoRepo.GetQuery()
                    .Select(t => t)
                    .ToList();
            }
        }

        protected override infocontacto GetLocalEntity(infocontacto entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Searches LocalEntities in memory, giving default when no id matches.
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(infocontacto ent)
        {
            return (ent.id == 0);
        }
    }
}
