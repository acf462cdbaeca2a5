/*
 * Matches tracked remote artgrupodimarticulo rows with local ones by id. The ids in the remote
 * batch filter a single local query, and GetLocalEntity then picks each remote row's partner out
 * of LocalEntities by id.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class artgrupodimarticulo_synchronizer : Synchronizer<artgrupodimarticulo, artgrupodimarticuloTrack>
	{
		public artgrupodimarticulo_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<artgrupodimarticulo> LoadLocalEntities(UnitOfWorkEF uow, List<artgrupodimarticuloTrack> remoteEntities)
		{
			// Collects every remote id, duplicates included, to filter the local query below.
			var listKeys = remoteEntities.Select(t => t.id).ToList();
			
			return uow.artgrupodimarticuloRepo.GetQuery().Where(t => listKeys.Any(key => t.id == key)).ToList();
		}
		
		protected override artgrupodimarticulo GetLocalEntity(artgrupodimarticuloTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			long clave = (porPK) ? entRemota.id : entRemota.id;
			
			return LocalEntities.FirstOrDefault(t => t.id == clave);
		}
		
		protected override bool ShouldDelete(artgrupodimarticuloTrack ent)
		{
			return string.IsNullOrEmpty(ent.id.ToString());
		}
	}
}
