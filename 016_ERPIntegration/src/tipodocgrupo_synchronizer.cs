/*
 * Synchronizes local tipodocgrupo rows with remote tipodocgrupoTrack records, matching them by
 * codigo. Records without a code count as deletions.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Entities.GraphModel;

namespace ERP.Integration
{
    public class tipodocgrupo_synchronizer : Synchronizer<tipodocgrupo, tipodocgrupoTrack>
    {
        public tipodocgrupo_synchronizer() : base()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
            // Only the key is placed in FieldsToNotUpdate.
            FieldsToNotUpdate.Add("codigo");
        }
        protected override List<tipodocgrupo> LoadLocalEntities(UnitOfWorkEF uow, List<tipodocgrupoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // Below 500 codes the query filters on them, so 30 remote groups fetch just those 30
            // codes; from 500 up the whole table is loaded.
            if (listKeys.Count < 500)
                return uow.TipoDocGrupoRepo.GetQuery().Where(td => listKeys.Any(key => td.codigo == key)).ToList();
            else
                return uow.TipoDocGrupoRepo.GetQuery().Select(td => td).ToList();           
        }

        protected override tipodocgrupo GetLocalEntity(tipodocgrupoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;
            // Returns null when no loaded row has the code.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(tipodocgrupoTrack ent)
        {
            // A null or empty codigo marks the remote record for deletion.
            return string.IsNullOrEmpty(ent.codigo);
        }
    }

}
