/*
 * Synchronizes remote artgrupodimseguimientoarticuloTrack records into local
 * artgrupodimseguimientoarticulo rows, with id as the shared key. LoadLocalEntities reads the
 * local rows named by the incoming batch, GetLocalEntity pairs each remote record with one of them
 * through LocalEntities, and ShouldDelete picks the records that stand for deletions.
 */
using System.Collections.Generic;
using System.Linq;
using Fennetix.Tools;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class artgrupodimseguimientoarticulo_synchronizer : Synchronizer<artgrupodimseguimientoarticulo, artgrupodimseguimientoarticuloTrack>
    {
        public artgrupodimseguimientoarticulo_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<artgrupodimseguimientoarticulo> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimseguimientoarticuloTrack> remoteEntities)
        {
            // Only local rows whose id appears among the remote ids are returned, so remote ids 5
            // and 9 give at most two rows.
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            return uow.artgrupodimseguimientoarticuloRepo.GetQuery()
                .Where(t => listKeys.Any(key => t.id == key))
                .ToList();
        }

        protected override artgrupodimseguimientoarticulo GetLocalEntity(artgrupodimseguimientoarticuloTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Searches LocalEntities in memory and returns default when no id matches.
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(artgrupodimseguimientoarticuloTrack ent)
        {
            // A record counts as a deletion only when its id's string form is null or empty.
            return (string.IsNullOrEmpty(ent.id.ToString()));
        }
    }
}
