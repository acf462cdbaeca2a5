/*
 * Mirrors remote tmpcodbarTrack records into dbo.tmpcodbar through the generic Synchronizer,
 * pairing rows by article and barcode. It then replaces all of dbo.codbar with the staged pairs
 * whose article exists in dbo.articulo. LoadLocalEntities fills the LocalEntities list that
 * GetLocalEntity searches.
 */
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.RemoteRepositories;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace ERP.Integration.PridaRixIntegration
{
	public class tmpcodbar_synchronizer : Synchronizer<tmpcodbar, tmpcodbarTrack>
	{
		public tmpcodbar_synchronizer() { }

		protected override void SetupFieldsDontUpdate()
		{
			FieldsToNotUpdate.Add("id");
		}

		protected override List<tmpcodbar> LoadLocalEntities(UnitOfWorkEF uow, List<tmpcodbarTrack> remoteEntities)
		{
			var keyList = remoteEntities.Select(t => new { t.articuloID, t.codbar1 }).ToList();
			if (keyList.Count < 500)
			{
				// EF Core can't join a list of composite keys in the query: the items filter there, the pair in memory.
				var articulos = keyList.Select(k => k.articuloID).Distinct().ToList();
				// For keys (A,1), (A,2) and (B,1), every local row of articles A and B is loaded,
				// and the in-memory join keeps only the exact pairs, so a local (A,3) is dropped.
				return uow.tmpcodbarRepo.GetQuery().Where(cb => articulos.Contains(cb.articuloID)).AsEnumerable()
					.Join(keyList,
					cb => new { cb.articuloID, cb.codbar1 },
					key => new { key.articuloID, key.codbar1 },
					(cb, key) => cb
					).ToList();
			}
			else
			{
				return uow.tmpcodbarRepo.GetQuery()
					.Select(cb => cb).ToList();
			}
		}

		protected override tmpcodbar GetLocalEntity(tmpcodbarTrack entRemota, UnitOfWorkEF UoW, bool porPK)
		{
			// With porPK false the lookup uses articuloID and codbar1. With porPK true both values
			// are articuloID, so a row matches only where its codbar1 equals its articuloID.
			string clave = porPK ? entRemota.articuloID : entRemota.articuloID, 
				   clave2= porPK ? entRemota.articuloID:entRemota.codbar1;
			return LocalEntities.FirstOrDefault(t => t.articuloID == clave & t.codbar1==clave2);
		}

		protected override bool ShouldDelete(tmpcodbarTrack ent)
		{
			// A record with a null or empty articuloID is flagged for deletion.
			return string.IsNullOrEmpty(ent.articuloID);
		}

		protected override async Task DeleteAllBeforeSynchronizing(RepositoryEF<tmpcodbar> localREPO)
		{
			await UOW.DC.Database.ExecuteSqlRawAsync("DELETE FROM dbo.tmpcodbar");
		}

		protected override async Task<bool> AfterSynchronizeComplete(RepositoryEF<tmpcodbar> localREPO)
		{
            // codbar is rebuilt from scratch. The inner join on articulo.codigo drops barcodes
            // whose article is not in articulo.
            await UOW.DC.Database.ExecuteSqlRawAsync("delete dbo.codbar");
            await UOW.DC.Database.ExecuteSqlRawAsync(@"insert into dbo.codbar(articuloID,codbarra)
                                                          Select cb.articuloID,cb.codbar1 as codbarra
                                                          From dbo.tmpcodbar cb inner join dbo.articulo a on cb.articuloID=a.codigo");
            return true;
		}
	}
}
