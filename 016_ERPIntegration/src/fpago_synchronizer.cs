/*
 * Matches fpago rows to their tracked remote copies by the string codigo instead of a numeric id.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class fpago_synchronizer : Synchronizer<fpago, fpagoTrack>
    {

        public fpago_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
        }
        protected override List<fpago> LoadLocalEntities(UnitOfWorkEF uow, List<fpagoTrack> remoteEntities)
        {
            List<string> listKeys = remoteEntities.Select(t => t.codigo).ToList();
            // The explicit cast throws InvalidCastException if FPagoRepo is not a
            // RepositoryEF<fpago>.
            return ((RepositoryEF<fpago>)uow.FPagoRepo).GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
        }

        protected override fpago GetLocalEntity(fpagoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.codigo : entRemota.codigo;

            // FirstOrDefault yields null when no loaded row has that codigo, and the first row
            // when several share it.
            return LocalEntities.FirstOrDefault(t => t.codigo == clave);
        }

        protected override bool ShouldDelete(fpagoTrack ent)
        {
            // A remote record with a null or empty codigo is reported for deletion.
            return string.IsNullOrEmpty(ent.codigo);
        }

    }
}
