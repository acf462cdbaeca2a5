/*
 * Maps artgrupoctasvigencia rows to incoming artgrupoctasvigenciaTrack records by id. It keeps id
 * out of updates, loads only rows whose id appears among the records, and flags records with
 * IdToDelete set for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class artgrupoctasvigencia_synchronizer : Synchronizer<artgrupoctasvigencia, artgrupoctasvigenciaTrack>
    {
        public artgrupoctasvigencia_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("id");
        }
        
        protected override List<artgrupoctasvigencia> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupoctasvigenciaTrack> remoteEntities)
        {
            // There is no size cutoff here: the key list filters the query at every batch size, so
            // an empty record list loads no rows.
            var listKeys = remoteEntities.Select(t => t.id).ToList(); 
            return uow.ArtGrupoCtasVigenciaRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.id == key)).ToList();
        }

        protected override artgrupoctasvigencia GetLocalEntity(artgrupoctasvigenciaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read id. The search runs over LocalEntities in memory and returns null
            // when no row matches.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t=> t.id == clave);
        }

        protected override bool ShouldDelete(artgrupoctasvigenciaTrack ent)
        {
            return ent.IdToDelete.HasValue;
        }       
   }
}
