/*
 * Supplies the generic Synchronizer's hooks for tarbomb records, keyed by the string codigo. The
 * local load switches from a filtered query to a full-table read once the remote batch is large.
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
    public class tarbomb_synchronizer : Synchronizer <tarbomb, tarbombTrack>
    {

        public tarbomb_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
            bool localPOS = UOW.DC.IsLocalPOS;
        }

        protected override List<tarbomb> LoadLocalEntities(UnitOfWorkEF uow, List<tarbombTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // Below 500 remote keys only matching rows are queried; at 500 or more the whole table
            // is loaded, so 499 keys give a filtered query and 500 give every local row.
            if (listKeys.Count < 500)
            {
                return uow.TarBombRepo.GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
            }
            else
            {
                return uow.TarBombRepo.GetQuery().Select(t => t).ToList();
            }
        }

        protected override tarbomb GetLocalEntity(tarbombTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // Both branches use codigo, so porPK has no effect; the match is searched in
            // LocalEntities and is null when absent.
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(tarbombTrack ent)
        {
            // A remote record whose codigo is null or empty is flagged for deletion.
            return String.IsNullOrEmpty(ent.codigo);
        }

    }
}
