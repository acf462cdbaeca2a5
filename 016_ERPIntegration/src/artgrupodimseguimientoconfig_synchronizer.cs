/*
 * Synchronizes remote artgrupodimseguimientoconfigTrack records into local
 * artgrupodimseguimientoconfig rows keyed by id. A batch of remote keys drives LoadLocalEntities,
 * each remote record is then paired with a local row by GetLocalEntity through LocalEntities, and
 * ShouldDelete flags records to remove.
 */
using System.Collections.Generic;
using System.Linq;
using Fennetix.Tools;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
    public class artgrupodimseguimientoconfig_synchronizer : Synchronizer<artgrupodimseguimientoconfig, artgrupodimseguimientoconfigTrack>
    {
        public artgrupodimseguimientoconfig_synchronizer()
            : base()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }

         protected override List<artgrupodimseguimientoconfig> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimseguimientoconfigTrack> remoteEntities)
        {
            // The filter keeps local rows whose id is in the remote list; remote ids 2, 2 and 4
            // return at most rows 2 and 4, and no remote ids return no rows.
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Le pasamos como filtro la lista de la PK, en el campo correspondiente de la clase EntityTrack.
            return uow.artgrupodimseguimientoconfigRepo.GetQuery()
                .Where(t => listKeys.Any(key => t.id == key))
                .ToList();
        }

        protected override artgrupodimseguimientoconfig GetLocalEntity(artgrupodimseguimientoconfigTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // The match is taken from LocalEntities in memory, giving default when none has this
            // id.
            var clave = porPK ? entRemota.id : entRemota.id;
            // Le pasamos la clave correspondiente en la lambda.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }

        protected override bool ShouldDelete(artgrupodimseguimientoconfigTrack ent)
        {
            // Deletion applies only when the id's string form is null or empty.
            return (string.IsNullOrEmpty(ent.id.ToString()));
        }
    }
}
