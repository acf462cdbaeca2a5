/*
 * Maps ctasingredev rows to incoming ctasingredevTrack records by id. It keeps id out of updates,
 * loads the local rows by the received ids, and flags records with IdToDelete set for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class ctasingredev_synchronizer : Synchronizer<ctasingredev, ctasingredevTrack>
    {
        public ctasingredev_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("id");
        }
        
        protected override List<ctasingredev> LoadLocalEntities(UnitOfWorkEF uow, List<ctasingredevTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList(); 
            // The key filter applies at every batch size, with no whole-table fallback.
            return uow.ctasingredevRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override ctasingredev GetLocalEntity(ctasingredevTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            var clave = porPK ? entRemota.id : entRemota.id;
            // Returns the first loaded row with that id, or null if there is none; porPK does not
            // alter the key.
            return LocalEntities.FirstOrDefault(t=> t.id == clave);
        }

        protected override bool ShouldDelete(ctasingredevTrack ent)
        {
            return ent.IdToDelete.HasValue;
        }       
   }
}
