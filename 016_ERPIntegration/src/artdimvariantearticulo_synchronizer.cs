/*
 * Pairs remote artdimvariantearticuloTrack rows with local artdimvariantearticulo rows by id for
 * the Synchronizer base. LoadLocalEntities reads candidates from artdimvariantearticuloRepo,
 * GetLocalEntity searches the inherited LocalEntities list, and ShouldDelete decides removal from
 * the remote id.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de artdimvariantearticulo_synchronizer</summary>
    public class artdimvariantearticulo_synchronizer : Synchronizer<artdimvariantearticulo, artdimvariantearticuloTrack>
    {
        public artdimvariantearticulo_synchronizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }


        protected override List<artdimvariantearticulo> LoadLocalEntities(UnitOfWorkEF uow, List<artdimvariantearticuloTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Fewer than 500 keys filters to those ids, so 3 remote rows read at most 3 local
            // rows. At 500 or more every row is read, and matching is left to GetLocalEntity.
            if (listKeys.Count < 500)
                return uow.artdimvariantearticuloRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
            else
                return uow.artdimvariantearticuloRepo.GetQuery().Select(t => t).ToList();
        }

        protected override artdimvariantearticulo GetLocalEntity(artdimvariantearticuloTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }


        protected override bool ShouldDelete(artdimvariantearticuloTrack ent)
        {
            // True only when id converts to a null or empty string.
            return string.IsNullOrEmpty(ent.id.ToString());
        }
    }
}
