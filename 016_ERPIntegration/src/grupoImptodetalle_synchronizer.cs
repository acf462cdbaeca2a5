/*
 * Keeps grupoimptodetalle rows in step with tracked remote rows, pairing them by Id. The local
 * rows are loaded either by the remote Ids or, for large batches, in full; deletions are signalled
 * by IdToDelete rather than by the key.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class grupoImptodetalle_synchronizer : Synchronizer<grupoimptodetalle, grupoImptoDetalleTrack>
	{
		public grupoImptodetalle_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("id");
		}
		
		protected override List<grupoimptodetalle> LoadLocalEntities(UnitOfWorkEF uow, List<grupoImptoDetalleTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.Id).ToList();
			
			// At 500 remote keys or more the filter is dropped and the whole table is read; below
			// that only matching Ids are loaded.
			if(listKeys.Count < 500)
			{
				return uow.GrupoImptoDetalleRepo.GetQuery().Where(t => listKeys.Any(key => t.Id == key)).ToList();
			}
			else
			{
				return uow.GrupoImptoDetalleRepo.GetQuery().Select(t => t).ToList();
			}
		}
		
		protected override grupoimptodetalle GetLocalEntity(grupoImptoDetalleTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			int clave = (porPK) ? entRemota.Id : entRemota.Id;
			
			return LocalEntities.FirstOrDefault(t => t.Id == clave);
		}
		
		protected override bool ShouldDelete(grupoImptoDetalleTrack ent)
		{
			// A remote row counts as a deletion whenever IdToDelete holds any value, whatever its
			// Id.
			return (ent.IdToDelete != null);
		}
	}
}
