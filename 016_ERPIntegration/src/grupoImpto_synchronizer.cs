/*
 * Synchronizes grupoimpto rows with tracked remote rows by Id and flags deletions through
 * IdToDelete. LoadLocalEntities filters by the remote Ids for small batches but loads the whole
 * table for large ones, and GetLocalEntity matches by Id either way.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class grupoImpto_synchronizer : Synchronizer<grupoimpto, grupoImptoTrack>
	{
		public grupoImpto_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<grupoimpto> LoadLocalEntities(UnitOfWorkEF uow, List<grupoImptoTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.Id).ToList();
			
			// With 499 keys the query filters by them; with 500 or more every row is read, and the
			// Id match in GetLocalEntity still picks the right one.
			if(listKeys.Count < 500)
			{
				return uow.GrupoImptoRepo.GetQuery().Where(t => listKeys.Any(key => t.Id == key)).ToList();
			}
			else
			{
				return uow.GrupoImptoRepo.GetQuery().Select(t => t).ToList();
			}
		}
		
		protected override grupoimpto GetLocalEntity(grupoImptoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			int clave = (porPK) ? entRemota.Id : entRemota.Id;
			
			return LocalEntities.FirstOrDefault(t => t.Id == clave);
		}
		
		protected override bool ShouldDelete(grupoImptoTrack ent)
		{
			return (ent.IdToDelete != null);
		}
	}
}
