/*
 * Synchronizes remote direccionpostal records into local direccionpostal rows, using the entity
 * class itself as the remote type and id as the key. LoadLocalEntities reads either the matching
 * rows or the whole table depending on batch size, and GetLocalEntity picks one row by id from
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
    public class direccionpostal_synchronizer : Synchronizer<direccionpostal, direccionpostal>
    {
        public direccionpostal_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<direccionpostal> LoadLocalEntities(UnitOfWorkEF uow, List<direccionpostal> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            if (listKeys.Count < 500)
            {
                // Fewer than 500 remote keys: the query keeps only rows whose id is among them,
                // e.g. 120 keys read at most 120 rows.
                return uow.direccionpostalRepo.GetQuery()
                    .Where(ter => listKeys.Any(key => ter.id == key))
                    .ToList();
            }
            else
            {
                // With 500 or more keys all direccionpostal rows are read.
                return uow.direccionpostalRepo.GetQuery()
                    .Select(ter => ter)
                    .ToList();
            }
        }

        protected override direccionpostal GetLocalEntity(direccionpostal entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(direccionpostal ent)
        {
            // A zero id flags the record for deletion.
            return (ent.id == 0);
        }
    }
}
