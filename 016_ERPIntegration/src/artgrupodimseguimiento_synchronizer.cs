/*
 * Synchronizes remote artgrupodimseguimientoTrack records into local artgrupodimseguimiento rows,
 * matching the two sides on id. LoadLocalEntities fetches the local rows for a batch of remote
 * keys, GetLocalEntity finds one record's counterpart among LocalEntities, and ShouldDelete
 * decides which remote records mark a removal.
 */
using System.Collections.Generic;
using System.Linq;
using Fennetix.Tools;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class artgrupodimseguimiento_synchronizer : Synchronizer<artgrupodimseguimiento, artgrupodimseguimientoTrack>
    {
        public artgrupodimseguimiento_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<artgrupodimseguimiento> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimseguimientoTrack> remoteEntities)
        {
            // Duplicate remote ids do not duplicate results: ids 3, 3 and 7 return at most local
            // rows 3 and 7, and an empty batch returns an empty list.
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            return uow.artgrupodimseguimientoRepo.GetQuery()
                .Where(t => listKeys.Any(key => t.id == key))
                .ToList();
        }

        protected override artgrupodimseguimiento GetLocalEntity(artgrupodimseguimientoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // The lookup runs over the in-memory LocalEntities rather than a new query and yields
            // default when no row has that id.
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(artgrupodimseguimientoTrack ent)
        {
            return (string.IsNullOrEmpty(ent.id.ToString()));
        }
    }
}
