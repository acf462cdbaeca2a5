/*
 * Keeps artgrupodimarticuloconfig rows aligned with tracked remote rows, pairing them by id. One
 * query loads the local rows named by the remote ids, and GetLocalEntity then finds the match for
 * each remote row in LocalEntities.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class artgrupodimarticuloconfig_synchronizer : Synchronizer<artgrupodimarticuloconfig, artgrupodimarticuloconfigTrack>
	{
		public artgrupodimarticuloconfig_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<artgrupodimarticuloconfig> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimarticuloconfigTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.id).ToList();
			
			return uow.artgrupodimarticuloconfigRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
		}
		
		protected override artgrupodimarticuloconfig GetLocalEntity(artgrupodimarticuloconfigTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			// porPK picks between two identical reads of id, so the lookup key is the same either
			// way.
			long clave = (porPK) ? entRemota.id : entRemota.id;
			
			return LocalEntities.FirstOrDefault(t => t.id == clave);
		}
		
		protected override bool ShouldDelete(artgrupodimarticuloconfigTrack ent)
		{
			return string.IsNullOrEmpty(ent.id.ToString());
		}
	}
}
