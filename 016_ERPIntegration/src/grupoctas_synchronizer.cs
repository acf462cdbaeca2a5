/*
 * Maps grupoctas rows to incoming grupoctasTrack records by id, which here is a string. id is kept
 * out of updates, and an empty id marks a record for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class grupoctas_synchronizer : Synchronizer<grupoctas, grupoctasTrack>
    {
        public grupoctas_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("id");
        }
        
        protected override List<grupoctas> LoadLocalEntities(UnitOfWorkEF uow, List<grupoctasTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList(); 
            // Loads only rows whose id is among the received ids, with no whole-table fallback for
            // large batches.
            return uow.GrupoCtasRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override grupoctas GetLocalEntity(grupoctasTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches use id; null is returned when no loaded row matches.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t=> t.id == clave);
        }

        protected override bool ShouldDelete(grupoctasTrack ent)
        {
            return string.IsNullOrEmpty(ent.id);
        }       
   }
}
