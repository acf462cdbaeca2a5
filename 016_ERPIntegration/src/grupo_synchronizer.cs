/*
 * Synchronizes grupo rows with tracked remote rows, pairing them by the string codigo. The fields
 * left out of updates depend on UOW.DC.IsLocalPOS, and LoadLocalEntities reads only the local rows
 * whose codigo appears in the remote batch.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class grupo_synchronizer : Synchronizer<grupo, grupoTrack>
	{
		public grupo_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("codigo");
			
			// Outside a local POS the audit columns creadopor, fcreo, modifipor and fupdate are
			// also excluded; on a local POS only codigo is.
			if(!UOW.DC.IsLocalPOS)
			{
				base.FieldsToNotUpdate.Add("creadopor");
				base.FieldsToNotUpdate.Add("fcreo");
				base.FieldsToNotUpdate.Add("modifipor");
				base.FieldsToNotUpdate.Add("fupdate");
			}
		}
		
		protected override List<grupo> LoadLocalEntities(UnitOfWorkEF uow, List<grupoTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.codigo).ToList();
			
			return uow.GrupoRepo.GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
		}
		
		protected override grupo GetLocalEntity(grupoTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			string clave = (porPK) ? entRemota.codigo : entRemota.codigo;
			
			return LocalEntities.FirstOrDefault(t => t.codigo == clave);
		}
		
		protected override bool ShouldDelete(grupoTrack ent)
		{
			// A remote row with a null or empty codigo counts as a deletion.
			return string.IsNullOrEmpty(ent.codigo);
		}
	}
}
