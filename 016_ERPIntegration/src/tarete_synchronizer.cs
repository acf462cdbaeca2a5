/*
 * Supplies the generic Synchronizer's hooks for tarete records, keyed by the string codigo.
 * versionfila is excluded from updates only outside a local POS context, and large remote batches
 * load the whole local table.
 */
using Fennetix.Common.Synchronization;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Exceptions;

using ERP.Integration.EntitiesTrack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERP.Integration
{
    public class tarete_synchronizer : Synchronizer <tarete, tareteTrack>
    {

        public tarete_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
            bool localPOS = UOW.DC.IsLocalPOS;
            // versionfila joins codigo in FieldsToNotUpdate only when the context is not a local
            // POS database.
            if (!localPOS)
            {
                FieldsToNotUpdate.Add("versionfila");
            }
        }

        protected override List<tarete> LoadLocalEntities(UnitOfWorkEF uow, List<tareteTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // Under 500 keys the query filters by codigo; from 500 keys on, every local row is
            // read, so 500 remote records load the full table.
            if (listKeys.Count < 500)
            {
                return uow.TaReteRepo.GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
            }
            else
            {
                return uow.TaReteRepo.GetQuery().Select(t => t).ToList();
            }
        }

        protected override tarete GetLocalEntity(tareteTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // porPK changes nothing, since both branches read codigo; returns null when
            // LocalEntities has no such code.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(tareteTrack ent)
        {
            // Only a remote record with a null or empty codigo is flagged for deletion.
            return String.IsNullOrEmpty(ent.codigo);
        }

    }
}
