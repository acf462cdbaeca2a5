/*
 * Supplies the generic Synchronizer's hooks for tarica records, keyed by the string codigo.
 * versionfila is kept out of updates except on a local POS context, and the local load reads the
 * whole table for large batches.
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
    public class tarica_synchronizer : Synchronizer <tarica, taricaTrack>
    {

        public tarica_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
            bool localPOS = UOW.DC.IsLocalPOS;
            // Outside a local POS database versionfila is added to FieldsToNotUpdate as well; on a
            // local POS only codigo is listed.
            if (!localPOS)
            {
                FieldsToNotUpdate.Add("versionfila");
            }
        }

        protected override List<tarica> LoadLocalEntities(UnitOfWorkEF uow, List<taricaTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // With fewer than 500 remote codes only matching rows are loaded; at 500 or more the
            // entire table is read, so 499 codes filter and 500 do not.
            if (listKeys.Count < 500)
            {
                return uow.TaricaRepo.GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
            }
            else {
                return uow.TaricaRepo.GetQuery().Select(t => t).ToList();
            }
        }

        protected override tarica GetLocalEntity(taricaTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // Both branches use codigo, so porPK has no effect; a code not in LocalEntities
            // returns null.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(taricaTrack ent)
        {
            // A remote record with a null or empty codigo is flagged for deletion.
            return String.IsNullOrEmpty(ent.codigo);
        }

    }
}
