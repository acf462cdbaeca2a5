/*
 * Supplies the generic Synchronizer's hooks for gssintoma records, matching remote and local rows
 * on their numeric id.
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
    public class gssintoma_synchronizer : Synchronizer <ERP.Entities.gssintoma, gssintomaTrack>
    {

        public gssintoma_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

        protected override List<gssintoma> LoadLocalEntities(UnitOfWorkEF uow, List<gssintomaTrack> remoteEntities)
        {
            // Loads just the local rows whose id occurs in the remote batch, so LocalEntities
            // holds only possible matches.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gssintomaRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gssintoma GetLocalEntity(gssintomaTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // Both branches read id, so porPK has no effect; the match is searched in
            // LocalEntities and is null when absent.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gssintomaTrack ent)
        {
            // A numeric id always prints as digits, so this is false for every record.
            return String.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
