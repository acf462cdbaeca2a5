/*
 * Pairs gsareadiagnostico rows with their tracked remote copies by long id, loading only the local
 * rows the remote batch refers to.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gsareadiagnostico_synchronizer : Synchronizer<gsareadiagnostico, gsareadiagnosticoTrack>
    {

        public gsareadiagnostico_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gsareadiagnostico> LoadLocalEntities(UnitOfWorkEF uow, List<gsareadiagnosticoTrack> remoteEntities)
        {
            // Collecting the keys first lets a single query fetch the matching local rows: remote
            // ids 10 and 12 load at most those two rows.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gsareadiagnosticoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsareadiagnostico GetLocalEntity(gsareadiagnosticoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;

            // Returns null when no loaded row has the id, and the first row when several share it.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsareadiagnosticoTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
