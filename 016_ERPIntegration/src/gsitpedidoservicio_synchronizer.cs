/*
 * Pairs gsitpedidoservicio rows with their tracked remote copies by the nullable idexterno rather
 * than id, and never asks for a deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gsitpedidoservicio_synchronizer : Synchronizer<gsitpedidoservicio, gsitpedidoservicioTrack>
    {

        public gsitpedidoservicio_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            // Only id is kept out of updates, while matching uses idexterno, which is not listed
            // here.
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gsitpedidoservicio> LoadLocalEntities(UnitOfWorkEF uow, List<gsitpedidoservicioTrack> remoteEntities)
        {
            // Keys are long?, so the list can hold null for remote records without idexterno.
            List<long?> listKeys = remoteEntities.Select(t => t.idexterno).ToList();
            return uow.gsitpedidoservicioRepo.GetQuery().Where(t => listKeys.Any(key => t.idexterno == key)).ToList();
        }

        protected override gsitpedidoservicio GetLocalEntity(gsitpedidoservicioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.idexterno : entRemota.idexterno;

            // idexterno is nullable; a null key is never matched to a local record.
            return clave == null ? null : LocalEntities.FirstOrDefault(t => t.idexterno == clave);
        }

        protected override bool ShouldDelete(gsitpedidoservicioTrack ent)
        {
            // Returns false for every record, so no local row is ever marked for deletion.
            return false;
        }

    }
}
