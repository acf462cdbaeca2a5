/*
 * Synchronizes artgrupodimalmacenamientoconfig rows against their tracked remote rows, using id as
 * the shared key. The local rows are read in one query filtered by the remote ids, and each remote
 * row is later matched against LocalEntities by id.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class artgrupodimalmacenamientoconfig_synchronizer : Synchronizer<artgrupodimalmacenamientoconfig, artgrupodimalmacenamientoconfigTrack>
	{
		public artgrupodimalmacenamientoconfig_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			// Keeps id out of the updated fields, since it is the key used to pair rows.
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<artgrupodimalmacenamientoconfig> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimalmacenamientoconfigTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.id).ToList();
			
			return uow.artgrupodimalmacenamientoconfigRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
		}
		
		protected override artgrupodimalmacenamientoconfig GetLocalEntity(artgrupodimalmacenamientoconfigTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			long clave = (porPK) ? entRemota.id : entRemota.id;
			
			// With no local row for this id the result is the default, so the caller sees no
			// match.
			return LocalEntities.FirstOrDefault(t => t.id == clave);
		}
		
		protected override bool ShouldDelete(artgrupodimalmacenamientoconfigTrack ent)
		{
			return string.IsNullOrEmpty(ent.id.ToString());
		}
	}
}
