/*
 * Synchronizes marca rows with tracked remote rows keyed by the string codigo. Which fields are
 * left out of updates depends on UOW.DC.IsLocalPOS, and the local rows are loaded in one query
 * filtered by the remote codes.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class marca_synchronizer : Synchronizer<marca, marcaTrack>
	{
		public marca_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("codigo");
			
			// When not on a local POS, the audit columns fcreo, modifipor, fupdate and creadopor
			// join codigo among the excluded fields.
			if(!UOW.DC.IsLocalPOS)
			{
				base.FieldsToNotUpdate.Add("fcreo");
				base.FieldsToNotUpdate.Add("modifipor");
				base.FieldsToNotUpdate.Add("fupdate");
				base.FieldsToNotUpdate.Add("creadopor");
			}
		}
		
		protected override List<marca> LoadLocalEntities(UnitOfWorkEF uow, List<marcaTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.codigo).ToList();
			
			return uow.MarcaRepo.GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
		}
		
		protected override marca GetLocalEntity(marcaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			string clave = (porPK) ? entRemota.codigo : entRemota.codigo;
			
			return LocalEntities.FirstOrDefault(t => t.codigo == clave);
		}
		
		protected override bool ShouldDelete(marcaTrack ent)
		{
			// A null or empty codigo marks the remote row as a deletion.
			return string.IsNullOrEmpty(ent.codigo);
		}
	}
}
