/*
 * Pairs gsobjetoservicio rows with their tracked remote copies by long id, loading the candidates
 * once per batch and looking each remote record up in that list.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gsobjetoservicio_synchronizer : Synchronizer<gsobjetoservicio, gsobjetoservicioTrack>
    {

        public gsobjetoservicio_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gsobjetoservicio> LoadLocalEntities(UnitOfWorkEF uow, List<gsobjetoservicioTrack> remoteEntities)
        {
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            // Example: remote ids 20 and 21 load local rows 20 and 21 if present, so the result
            // may be shorter than the batch.
            return uow.gsobjetoservicioRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsobjetoservicio GetLocalEntity(gsobjetoservicioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;

            // No match gives null.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsobjetoservicioTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
