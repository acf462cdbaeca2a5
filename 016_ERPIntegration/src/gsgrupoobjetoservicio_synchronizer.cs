/*
 * Pairs gsgrupoobjetoservicio rows with their tracked remote copies by long id and keeps the id
 * itself out of the updated fields.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class gsgrupoobjetoservicio_synchronizer : Synchronizer<gsgrupoobjetoservicio, gsgrupoobjetoservicioTrack>
    {

        public gsgrupoobjetoservicio_synchronizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }
        protected override List<gsgrupoobjetoservicio> LoadLocalEntities(UnitOfWorkEF uow, List<gsgrupoobjetoservicioTrack> remoteEntities)
        {
            // Selecting the ids before querying limits the loaded local rows to those the batch
            // can match.
            List<long> listKeys = remoteEntities.Select(t => t.id).ToList();
            return uow.gsgrupoobjetoservicioRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override gsgrupoobjetoservicio GetLocalEntity(gsgrupoobjetoservicioTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;

            // The lookup scans the preloaded list: with several rows sharing an id the first is
            // returned, and no match yields null.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(gsgrupoobjetoservicioTrack ent)
        {
            //si es null entonces el registro local no esta en el remoto, por lo tanto se borra
            return  string.IsNullOrEmpty(ent.id.ToString());
        }

    }
}
