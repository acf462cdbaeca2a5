/*
 * Supplies the generic Synchronizer's hooks for gstareaservicio records, keyed by numeric id, with
 * id kept in FieldsToNotUpdate.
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
    public class gstareaservicio_synchronizer : Synchronizer <ERP.Entities.gstareaservicio, gstareaservicioTrack>
    {

        public gstareaservicio_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

        protected override List<gstareaservicio> LoadLocalEntities(UnitOfWorkEF uow, List<gstareaservicioTrack> remoteEntities)
        {
            // Only local rows whose id appears among the remote records are loaded, keeping
            // LocalEntities to the rows that can match.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gstareaservicioRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gstareaservicio GetLocalEntity(gstareaservicioTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // The porPK flag has no effect because both branches use id; a record missing from
            // LocalEntities gives null.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gstareaservicioTrack ent)
        {
            // Since the id is numeric, its ToString is never empty, so every record returns false.
            return String.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
