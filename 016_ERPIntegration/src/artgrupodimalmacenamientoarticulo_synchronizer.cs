/*
 * Pairs tracked remote artgrupodimalmacenamientoarticulo rows with local rows by id. The remote
 * ids decide which local rows LoadLocalEntities reads, and GetLocalEntity searches LocalEntities
 * for the row carrying the remote row's id.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class artgrupodimalmacenamientoarticulo_synchronizer : Synchronizer<artgrupodimalmacenamientoarticulo, artgrupodimalmacenamientoarticuloTrack>
	{
		public artgrupodimalmacenamientoarticulo_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<artgrupodimalmacenamientoarticulo> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimalmacenamientoarticuloTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.id).ToList();
			
			return uow.artgrupodimalmacenamientoarticuloRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
		}
		
		protected override artgrupodimalmacenamientoarticulo GetLocalEntity(artgrupodimalmacenamientoarticuloTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			// Both branches read id, so porPK leaves the key unchanged.
			long clave = (porPK) ? entRemota.id : entRemota.id;
			
			// Yields the default, no row, when no loaded entity has this id, for instance an id
			// present remotely but absent locally.
			return LocalEntities.FirstOrDefault(t => t.id == clave);
		}
		
		protected override bool ShouldDelete(artgrupodimalmacenamientoarticuloTrack ent)
		{
			return string.IsNullOrEmpty(ent.id.ToString());
		}
	}
}
