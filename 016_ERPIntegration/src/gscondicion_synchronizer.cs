/*
 * Pairs gscondicion rows with their tracked remote copies by long id and keeps that id out of the
 * updated fields.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gscondicion_synchronizer : Synchronizer<gscondicion, gscondicionTrack>
    {

        public gscondicion_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            // Stored as a literal name, so renaming the id property also means changing this
            // string.
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gscondicion> LoadLocalEntities(UnitOfWorkEF uow, List<gscondicionTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gscondicionRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gscondicion GetLocalEntity(gscondicionTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;

            // Searches only LocalEntities, not the database through UoW, so a row outside the
            // loaded set is not found.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gscondicionTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
