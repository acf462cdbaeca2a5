/*
 * Maps ctas rows to incoming ctasTrack records by ctasid, keeping ctasid out of updates and, off a
 * local POS, out of inserts as well.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using System.Linq;
using System.Collections.Generic;

namespace ERP.Integration
{  
	public class ctas_synchronizer : Synchronizer<ctas, ctasTrack>
    {
        public ctas_synchronizer()
        {
        }

        protected override void SetupFieldsDontUpdate()
        {
           FieldsToNotUpdate.Add("ctasid");
			if(!UOW.DC.IsLocalPOS)
			{
				FieldsToNotInsert.Add("ctasid");
			}
        }
        
        protected override List<ctas> LoadLocalEntities(UnitOfWorkEF uow, List<ctasTrack> remoteEntities)
        {
            // Unlike the keyed loaders, this always reads the whole ctas table whatever the number
            // of records, so rows with no matching record are loaded too.
            return uow.CtasRepo.GetQuery().Select(t => t).ToList();
        }

        protected override ctas GetLocalEntity(ctasTrack entRemota, UnitOfWorkEF UoW, bool porPK)
        {
            // Each lookup scans that full list in order; porPK does not change the key.
            var clave = porPK ? entRemota.ctasid : entRemota.ctasid;
            return LocalEntities.FirstOrDefault(t=> t.ctasid == clave);
        }

        protected override bool ShouldDelete(ctasTrack ent)
        {
            return ent.IdToDelete.HasValue;
        }       
   }
}
