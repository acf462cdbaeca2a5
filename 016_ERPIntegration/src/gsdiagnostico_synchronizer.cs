/*
 * Pairs gsdiagnostico rows with their tracked remote copies by long id, preloading only the local
 * rows whose ids occur in the remote batch.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gsdiagnostico_synchronizer : Synchronizer<gsdiagnostico, gsdiagnosticoTrack>
    {

        public gsdiagnostico_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gsdiagnostico> LoadLocalEntities(UnitOfWorkEF uow, List<gsdiagnosticoTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            // A local row is kept if any remote key equals its id, so repeated remote ids never
            // repeat a row.
            return uow.gsdiagnosticoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsdiagnostico GetLocalEntity(gsdiagnosticoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;

            // FirstOrDefault gives null when the id is absent from LocalEntities.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsdiagnosticoTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
