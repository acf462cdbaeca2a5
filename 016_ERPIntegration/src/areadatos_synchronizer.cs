/*
 * Maps areadatos rows to incoming areadatosTrack records by id. It keeps id out of updates, loads
 * the candidate local rows, matches each record to one of them, and flags records carrying
 * IdToDelete for deletion.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class areadatos_synchronizer : Synchronizer<areadatos, areadatosTrack>
    {
        public areadatos_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("id");
			// Off a local POS, id is also kept out of inserts; on a local POS the received id is
			// inserted as it is.
			if(!UOW.DC.IsLocalPOS)
			{
				FieldsToNotInsert.Add("id");
			}
        }
        
        protected override List<areadatos> LoadLocalEntities(UnitOfWorkEF uow, List<areadatosTrack> remoteEntities)
        {
            var listKeys = remoteEntities.Select(t => t.id).ToList();
            // Under 500 keys the query filters by key, and an empty batch loads nothing; at 500 or
            // more the whole table is read instead.
            if (listKeys.Count < 500)
            {
			return uow.AreaDatosRepo.GetQuery()
                      .Where(t => listKeys.Any(key => t.id == key)).ToList();
			 
                
            }
            else
            {
                return uow.AreaDatosRepo.GetQuery().Select(t => t).ToList();
            }
		}

        protected override areadatos GetLocalEntity(areadatosTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Both branches read id, so porPK never changes the key.
            var clave = porPK ? entRemota.id : entRemota.id;
            return LocalEntities.FirstOrDefault(t=> t.id == clave);
        }

        protected override bool ShouldDelete(areadatosTrack ent)
        {
            return ent.IdToDelete.HasValue;
        }       
   }
}
