/*
 * Synchronizes local condipago rows with remote condipagoTrack records, matching them by codigo
 * alone. Unlike the other synchronizers shown here, it has no size threshold.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Entities.Queries;
using ERP.Entities.Models;
using ERP.Entities.GraphModel;

namespace ERP.Integration
{
    public class condipago_synchronizer:Synchronizer<condipago,condipagoTrack>
    {

        public condipago_synchronizer():base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            // Only the key is placed in FieldsToNotUpdate.
            FieldsToNotUpdate.Add("codigo");            
        }

        protected override List<condipago> LoadLocalEntities(UnitOfWorkEF uow, List<condipagoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // The query is filtered by the remote codes whatever their count, so the whole table
            // is never loaded.
            return uow.CondiPagoRepo.GetQuery().Where(t => listKeys.Any(key =>  t.codigo == key)).ToList();
        }

        protected override condipago GetLocalEntity(condipagoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            // Returns null when no loaded row has the code.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(condipagoTrack ent)
        {
            // A null or empty codigo marks the remote record for deletion.
            return string.IsNullOrEmpty(ent.codigo);
        }
    }
}
