/*
 * Matches remote artatributoTrack rows to local artatributo rows by id for the Synchronizer base
 * class. Local rows come from ArtAtributoRepo, lookups search the inherited LocalEntities list,
 * and ShouldDelete never reports a deletion.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de artatributo_synchronizer</summary>
    public class artatributo_synchronizer : Synchronizer<artatributo, artatributoTrack>
    {
        public artatributo_synchronizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }


        protected override List<artatributo> LoadLocalEntities(UnitOfWorkEF uow, List<artatributoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Keys aren't deduplicated, so 500 remote rows reach the whole-table branch even when
            // ids repeat. An empty remote list gives an empty filter and no rows.
            if (listKeys.Count < 500)
                return uow.ArtAtributoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
            else
                return uow.ArtAtributoRepo.GetQuery().Select(t => t).ToList();
        }

        protected override artatributo GetLocalEntity(artatributoTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }


        protected override bool ShouldDelete(artatributoTrack ent)
        {
            return false;
        }
    }
}
