/*
 * Matches categoriagasto rows to their tracked remote copies by the long id, loading only the
 * local rows whose id appears in the remote batch.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class categoriagasto_synchronizer : Synchronizer<categoriagasto, categoriagastoTrack>
    {

        public categoriagasto_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            // The key is passed as a plain string, so it must be changed by hand if the id
            // property is renamed.
            FieldsToNotUpdate.Add("id");
        }
        protected override List<categoriagasto> LoadLocalEntities(UnitOfWorkEF uow, List<categoriagastoTrack> remoteEntities)
        {
            // Example: remote ids 3, 7, 7 load local rows 3 and 7 once each, and an empty batch
            // loads nothing.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.categoriagastoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override categoriagasto GetLocalEntity(categoriagastoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;

            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(categoriagastoTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
