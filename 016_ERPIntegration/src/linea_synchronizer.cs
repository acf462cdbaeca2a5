/*
 * Pairs tracked remote linea rows with local rows by the string codigo. LoadLocalEntities filters
 * by the remote codes for small batches and reads every row for large ones, and GetLocalEntity
 * picks the match out of LocalEntities by codigo.
 */
using ERP.Entities;
using ERP.DAL.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ERP.Integration.EntitiesTrack;

namespace ERP.Integration
{
	public class linea_synchronizer : Synchronizer<linea, lineaTrack>
	{
		public linea_synchronizer() : base()
		{
		}
		protected override void SetupFieldsDontUpdate()
		{
			base.FieldsToNotUpdate.Add("codigo");
		}
		
		protected override List<linea> LoadLocalEntities(UnitOfWorkEF uow, List<lineaTrack> remoteEntities)
		{
			var listKeys = remoteEntities.Select(t => t.codigo).ToList();
			
			// For example, 10 remote codes give a filtered query, while 500 or more load the full
			// table.
			if(listKeys.Count < 500)
			{
				return uow.LineaRepo.GetQuery().Where(t => listKeys.Any(key => t.codigo == key)).ToList();
			}
			else
			{
				return uow.LineaRepo.GetQuery().Select(t => t).ToList();
			}
		}
		
		protected override linea GetLocalEntity(lineaTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			string clave = (porPK) ? entRemota.codigo : entRemota.codigo;
			
			return LocalEntities.FirstOrDefault(t => t.codigo == clave);
		}
		
		protected override bool ShouldDelete(lineaTrack ent)
		{
			return string.IsNullOrEmpty(ent.codigo);
		}
	}
}
