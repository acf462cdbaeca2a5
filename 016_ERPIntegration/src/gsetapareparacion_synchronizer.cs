/*
 * Pairs gsetapareparacion rows with their tracked remote copies by long id, looking each one up in
 * a preloaded list of local rows.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gsetapareparacion_synchronizer : Synchronizer<gsetapareparacion, gsetapareparacionTrack>
    {

        public gsetapareparacion_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gsetapareparacion> LoadLocalEntities(UnitOfWorkEF uow, List<gsetapareparacionTrack> remoteEntities)
        {
            // Example: a batch with ids 1, 2 and 9, where only 1 and 9 exist locally, loads two
            // rows, and an empty batch loads none.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gsetapareparacionRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsetapareparacion GetLocalEntity(gsetapareparacionTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // porPK picks id in both branches.
            var clave = porPK ? entRemota.id : entRemota.id;

            // A null result means no local row matched.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsetapareparacionTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
