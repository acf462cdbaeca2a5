/*
 * Synchronizes artgrupodimarticuloarticulo rows with tracked remote rows keyed by id.
 * LoadLocalEntities reads just the local rows whose id appears in the remote batch, and
 * GetLocalEntity looks each remote row up among LocalEntities by id.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class artgrupodimarticuloarticulo_synchronizer : Synchronizer<artgrupodimarticuloarticulo, artgrupodimarticuloarticuloTrack>
	{
		public artgrupodimarticuloarticulo_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<artgrupodimarticuloarticulo> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimarticuloarticuloTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.id).ToList();
			
			// A local row is kept when its id equals any remote id, so an empty remote batch
			// returns no rows.
			return uow.artgrupodimarticuloarticuloRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
		}
		
		protected override artgrupodimarticuloarticulo GetLocalEntity(artgrupodimarticuloarticuloTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			long clave = (porPK) ? entRemota.id : entRemota.id;
			
			// Returns the default when the id is only known remotely.
			return LocalEntities.FirstOrDefault(t => t.id == clave);
		}
		
		protected override bool ShouldDelete(artgrupodimarticuloarticuloTrack ent)
		{
			return string.IsNullOrEmpty(ent.id.ToString());
		}
	}
}
