/*
 * Links remote artestiloTrack rows to local artestilo rows by id for the Synchronizer base.
 * Candidates are loaded from artestiloRepo and matched in the inherited LocalEntities list.
 */
#region usings

using System.Diagnostics.CodeAnalysis;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;

#endregion usings

namespace ERP.Integration
{
    /// <summary>Descripción resumida de artestilo_synchronizer</summary>
    public class artestilo_synchronizer : Synchronizer<artestilo, artestiloTrack>
    {
        public artestilo_synchronizer()
        { }

        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("id");
        }


        protected override List<artestilo> LoadLocalEntities(UnitOfWorkEF uow, List<artestiloTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // There is no 500-key cutoff here: every remote id goes into the filter however many
            // there are. An empty remote list returns no rows.
            return uow.artestiloRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override artestilo GetLocalEntity(artestiloTrack entRemota, UnitOfWorkEF UoW, bool porPK = true)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            // Both branches read id, so porPK has no effect. Null comes back when no loaded row
            // matches.
            return LocalEntities.FirstOrDefault(t => t.id == clave);
        }


        protected override bool ShouldDelete(artestiloTrack ent)
        {
            return string.IsNullOrEmpty(ent.id.ToString());
        }
    }
}
