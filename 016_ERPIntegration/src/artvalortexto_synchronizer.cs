/*
 * Matches remote artvalortextoTrack rows to local artvalortexto rows by id, loading candidates
 * through ArtValorTextoRepo and searching the inherited LocalEntities list. Field exclusions
 * depend on UOW.DC.IsLocalPOS.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de artvalortexto_synchronizer</summary>
    public class artvalortexto_synchronizer : Synchronizer<artvalortexto, artvalortextoTrack>
    {
        public artvalortexto_synchronizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
            // In local POS mode id sits only in FieldsToNotUpdate; elsewhere it also joins
            // FieldsToNotInsert. Because of this check, UOW must already be set when the method
            // runs.
            if (!UOW.DC.IsLocalPOS)
                FieldsToNotInsert.Add("id");
        }


        protected override List<artvalortexto> LoadLocalEntities(UnitOfWorkEF uow, List<artvalortextoTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // The filter takes every remote id with no size cutoff.
            return uow.ArtValorTextoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override artvalortexto GetLocalEntity(artvalortextoTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }


        protected override bool ShouldDelete(artvalortextoTrack ent)
        {
            // True only when id's string form is null or empty.
            return string.IsNullOrEmpty(ent.id.ToString());
        }
    }
}
