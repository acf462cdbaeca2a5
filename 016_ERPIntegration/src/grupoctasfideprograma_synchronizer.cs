/*
 * Maps grupoctasfideprograma rows to incoming grupoctasfideprogramaTrack records by id. It keeps
 * id out of updates, loads the local rows by the received ids, and flags a record with IdToDelete
 * set for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class grupoctasfideprograma_synchronizer : Synchronizer<grupoctasfideprograma, grupoctasfideprogramaTrack>
    {
        public grupoctasfideprograma_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("id");
        }
        
        protected override List<grupoctasfideprograma> LoadLocalEntities(UnitOfWorkEF uow, List<grupoctasfideprogramaTrack> remoteEntities)
        {
            // The query always filters by key, so rows absent from the batch are never loaded, and
            // an empty batch yields an empty list.
            var listKeys = remoteEntities.Select(t => t.id).ToList(); 
            return uow.GrupoCtasFideProgramaRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override grupoctasfideprograma GetLocalEntity(grupoctasfideprogramaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // porPK has no effect; the lookup returns the first loaded row with that id, or null.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t=> t.id == clave);
        }

        protected override bool ShouldDelete(grupoctasfideprogramaTrack ent)
        {
            return ent.IdToDelete.HasValue;
        }       
   }
}
