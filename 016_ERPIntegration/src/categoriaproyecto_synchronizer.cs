/*
 * Matches categoriaproyecto rows to their tracked remote copies by the long id and never asks for
 * a local row to be deleted.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class categoriaproyecto_synchronizer : Synchronizer<categoriaproyecto, categoriaproyectoTrack>
    {

        public categoriaproyecto_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<categoriaproyecto> LoadLocalEntities(UnitOfWorkEF uow, List<categoriaproyectoTrack> remoteEntities)
        {
            // Only local rows whose id is in the remote batch are loaded, so an unmatched remote
            // id finds nothing and an empty batch yields an empty list.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.categoriaproyectoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override categoriaproyecto GetLocalEntity(categoriaproyectoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;

            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(categoriaproyectoTrack ent)
        {
            // Returns false for every record, so this type never reports a deletion.
            return false;
        }

    }
}
