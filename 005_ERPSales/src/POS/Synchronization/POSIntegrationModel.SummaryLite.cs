/*
 * Builds incremental sync summaries for three remote tables. Each method selects rows created or
 * updated since the given time, fetches them as track objects through GetRemoteGenerics, then adds
 * track objects for rows the remote deletion log records as deleted since that time. Passing
 * DateFromMinimum requests a full sync: the filter matches every row and the deletion log is not
 * read.
 */
namespace ERP.Sales.POS.Synchronization
{
	using System;
    using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using ERP.Entities;
	using ERP.Integration;
	using ERP.Integration.EntitiesTrack;
	using ERP.Integration.Core;
	using ERP.Core;
	using ERP.Core.Managers;
	using ERP.DAL.Core;
	using Fennetix.Common.Core;
	using Fennetix.Common.Core.Managers;
	using Fennetix.Common.Synchronization;
	using Microsoft.EntityFrameworkCore;

	public partial class POSIntegrationModel : IntegrationModelBase
	{
		public async Task<List<condicionpromoTrack>> GetcondicionpromoSummaryLite(DateTime lastDateSync)
		{
			// Starts by matching every row; it is narrowed below only when a real sync time is
			// given.
			System.Linq.Expressions.Expression<Func<condicionpromo, bool>>? where = (t => true);
			if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
				where = (t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync);

			var list = await this.GetRemoteGenerics<condicionpromo, condicionpromoTrack>(where);

			// Deletions are gathered only for an incremental sync, since a full sync already lists
			// every existing row.
			if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
			{
				// The deletion log holds entries for many tables, so they are matched by the
				// entity's type name. Each matching entry must have idint set, because its Value
				// is read below.
				var listDel = await this.RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(condicionpromo).Name)
					.Select(t => t.idint).ToListAsync();

				// Each deleted row becomes a track object holding only its key and IdToDelete.
				var listDelete = listDel.Select(r => new condicionpromoTrack { id = r.Value, IdToDelete = r }).ToList();

				list = list.Union(listDelete).ToList();
			}
			return list;
		}

		public async Task<List<limitepromoTrack>> GetlimitepromoSummaryLite(DateTime lastDateSync)
		{
			System.Linq.Expressions.Expression<Func<limitepromo, bool>>? where = (t => true);
			if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
				where = (t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync);

			var list = await this.GetRemoteGenerics<limitepromo, limitepromoTrack>(where);

			if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
			{
				var listDel = await this.RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(limitepromo).Name)
					.Select(t => t.idint).ToListAsync();

				var listDelete = listDel.Select(r => new limitepromoTrack { id = r.Value, IdToDelete = r }).ToList();

				// Union keeps only elements that are distinct under the track type's default
				// equality.
				list = list.Union(listDelete).ToList();
			}
			return list;
		}

		public async Task<List<ctasTrack>> GetctasSummaryLite(DateTime lastDateSync)
		{
			System.Linq.Expressions.Expression<Func<ctas, bool>>? where = (t => true);
			if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
				where = (t => t.fcreo >= lastDateSync || t.fupdate >= lastDateSync);

			var list = await this.GetRemoteGenerics<ctas, ctasTrack>(where);

			if (lastDateSync != FormatStrings.DateTimeFormats.DateFromMinimum)
			{
				var listDel = await this.RemoteUoW.DC.__trackentitiesdeleted.Where(t => t.eventdatetime >= lastDateSync && t.tablename == typeof(ctas).Name)
					.Select(t => t.idint).ToListAsync();

				// This type's key field is ctasid, not id as in the other two methods.
				var listDelete = listDel.Select(r => new ctasTrack { ctasid = r.Value, IdToDelete = r }).ToList();

				list = list.Union(listDelete).ToList();
			}
			return list;
		}
	}
}
