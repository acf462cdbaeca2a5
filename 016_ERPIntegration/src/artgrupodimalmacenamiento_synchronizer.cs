/*
 * Keeps local artgrupodimalmacenamiento rows in step with tracked remote rows, pairing them by id.
 * LoadLocalEntities reads the local rows whose ids occur in the remote batch, and GetLocalEntity
 * then finds each remote row's partner in LocalEntities by that same id.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class artgrupodimalmacenamiento_synchronizer : Synchronizer<artgrupodimalmacenamiento, artgrupodimalmacenamientoTrack>
	{
		public artgrupodimalmacenamiento_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<artgrupodimalmacenamiento> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimalmacenamientoTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.id).ToList();
			
			// An empty remote batch gives an empty list, and an id repeated in the batch still
			// returns its local row only once.
			return uow.artgrupodimalmacenamientoRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
		}
		
		protected override artgrupodimalmacenamiento GetLocalEntity(artgrupodimalmacenamientoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			long clave = (porPK) ? entRemota.id : entRemota.id;
			
			return LocalEntities.FirstOrDefault(t => t.id == clave);
		}
		
		protected override bool ShouldDelete(artgrupodimalmacenamientoTrack ent)
		{
			return string.IsNullOrEmpty(ent.id.ToString());
		}
	}
}
