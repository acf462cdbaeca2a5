/*
 * Supplies the generic Synchronizer's hooks for gsrelacionobjetoservicio records, matching remote
 * and local rows by their numeric id.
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
    public class gsrelacionobjetoservicio_synchronizer : Synchronizer <ERP.Entities.gsrelacionobjetoservicio, gsrelacionobjetoservicioTrack>
    {

        public gsrelacionobjetoservicio_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

        protected override List<gsrelacionobjetoservicio> LoadLocalEntities(UnitOfWorkEF uow, List<gsrelacionobjetoservicioTrack> remoteEntities)
        {
            // Only local rows whose id appears in the remote batch are loaded, so later lookups
            // search a list no larger than the batch.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gsrelacionobjetoservicioRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsrelacionobjetoservicio GetLocalEntity(gsrelacionobjetoservicioTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // Both branches use id, so porPK has no effect; returns null when the row is not in
            // LocalEntities.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsrelacionobjetoservicioTrack ent)
        {
            // A numeric id's ToString is never empty, so this returns false for every record.
            return String.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
