/*
 * Maps paramconfig rows to incoming paramconfigTrack records by a string id, keeping id out of
 * updates and treating an empty id as a deletion. Unlike areadatos and ctas, id is never excluded
 * from inserts here.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class paramconfig_synchronizer : Synchronizer<paramconfig, paramconfigTrack>
    {
        public paramconfig_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("id");
        }
        
        protected override List<paramconfig> LoadLocalEntities(UnitOfWorkEF uow, List<paramconfigTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Below 500 keys the query filters by key; from 500 on the whole table is loaded, so
            // lookups also see rows that no record refers to.
            if (listKeys.Count < 500)
            {
			return uow.paramconfigRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.id == key)).ToList();
			 
                
            }
            else
            {
                return uow.paramconfigRepo.GetQuery().Select(t => t).ToList();
            }
		}

        protected override paramconfig GetLocalEntity(paramconfigTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read id, and FirstOrDefault returns the first loaded match or null.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t=> t.id == clave);
        }

        protected override bool ShouldDelete(paramconfigTrack ent)
        {
            return string.IsNullOrEmpty(ent.id);
        }       
   }
}
