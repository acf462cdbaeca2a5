/*
 * Pairs gsareasintoma rows with their tracked remote copies by long id, so each remote record is
 * looked up among local rows preloaded for the batch.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gsareasintoma_synchronizer : Synchronizer<gsareasintoma, gsareasintomaTrack>
    {

        public gsareasintoma_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gsareasintoma> LoadLocalEntities(UnitOfWorkEF uow, List<gsareasintomaTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gsareasintomaRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsareasintoma GetLocalEntity(gsareasintomaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read id, so porPK does not change which key is used.
            var clave = porPK ? entRemota.id : entRemota.id;

            // A miss returns null: remote id 5 with only rows 4 and 6 loaded gives null.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsareasintomaTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
