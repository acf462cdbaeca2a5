/*
 * Synchronizes remote clienteTrack records into local cliente rows keyed by a string id.
 * LoadLocalEntities decides how many local rows to read from the batch size, GetLocalEntity then
 * searches them through LocalEntities, and ShouldDelete marks records that carry no id.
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
    public class cliente_synchronizer : Synchronizer<cliente, clienteTrack>
    {
        public cliente_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<cliente> LoadLocalEntities(UnitOfWorkEF uow, List<clienteTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            if (listKeys.Count < 500)
            {
                // With fewer than 500 remote keys only local rows whose id is in the batch are
                // read; a batch of 499 takes this branch.
                return uow.clienteRepo.GetQuery()
                    .Where(ter => listKeys.Any(key => ter.id == key))
                    .ToList();
            }
            else
            {
                // From 500 keys on, the whole cliente table is read, so LocalEntities can hold
                // rows the batch never names; GetLocalEntity still matches by id.
                return uow.clienteRepo.GetQuery()
                    .Select(ter => ter)
                    .ToList();
            }
        }

        protected override cliente GetLocalEntity(clienteTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(clienteTrack ent)
        {
            // A null or empty id marks the record for deletion.
            return (string.IsNullOrEmpty(ent.id));
        }
    }
}
