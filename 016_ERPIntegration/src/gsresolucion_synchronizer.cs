/*
 * Supplies the generic Synchronizer's hooks for gsresolucion records, keyed by numeric id, with id
 * kept in FieldsToNotUpdate.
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
    public class gsresolucion_synchronizer : Synchronizer <ERP.Entities.gsresolucion, gsresolucionTrack>
    {

        public gsresolucion_synchronizer(): base() { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

        protected override List<gsresolucion> LoadLocalEntities(UnitOfWorkEF uow, List<gsresolucionTrack> remoteEntities)
        {
            // Restricts the local load to rows whose id is among the remote records, not the whole
            // table.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gsresolucionRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsresolucion GetLocalEntity(gsresolucionTrack entRemota, UnitOfWorkEF UoW,  bool porPK)
        {
            // porPK changes nothing here, since both branches read id; null means no loaded row
            // has that id.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsresolucionTrack ent)
        {
            // ToString on a numeric id always yields digits, so no record is flagged for deletion.
            return String.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
