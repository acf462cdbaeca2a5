// Members of IntegrationModelBase that its models call through base (005 POSIntegrationModel):
// GetRemoteGenerics and GetIdsForDelete.
using ERP.DAL.Core;
using Fennetix.Common.Serialization;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace ERP.Integration.Core
{
    public partial class IntegrationModelBase
    {
        /// <summary>
        /// The database the remote rows are read from. By default the model's own context; a model
        /// whose source is another database (POSIntegrationModel: RemoteUoW) overrides it.
        /// </summary>
        protected virtual ERPContext RemoteDC
        {
            get { return DC; }
        }

        /// <summary>
        /// Rows of TEntity matching the filter (null: all), read without tracking and copied into TTrack.
        /// </summary>
        public async Task<List<TTrack>> GetRemoteGenerics<TEntity, TTrack>(Expression<Func<TEntity, bool>> where)
            where TEntity : class where TTrack : new()
        {
            if (where == null)
            {
                where = t => true;
            }
            var rows = await RemoteDC.Set<TEntity>().AsNoTracking().Where(where).ToListAsync();
            return CloneHelper.CloneTo<TTrack>(rows).ToList();
        }

        /// <summary>
        /// Keys of the rows of table entityClass deleted in the remote database since the last
        /// synchronization of that table (the local versionsincro row of the same name; all recorded
        /// deletions when the table was never synchronized). The deletions are read from the table
        /// __trackentitiesdeleted, from the key column that fits the type of IdToDelete of the track
        /// type named trackTypeName (int: idint, long: idbigint, otherwise idstr); each key is given
        /// as that type, so callers can store it in IdToDelete and narrow it to their id.
        /// </summary>
        public async Task<List<dynamic>> GetIdsForDelete(string entityClass, string trackTypeName)
        {
            var version = await UOW.versionsincroRepo.GetQuery().AsNoTracking()
                .Where(v => v.tabla == entityClass).FirstOrDefaultAsync();
            DateTime since = version?.fechahora ?? Fennetix.Common.Core.FormatStrings.DateTimeFormats.DateFromMinimum;

            Type keyType = typeof(string);
            Type trackType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(trackTypeName, false)).FirstOrDefault(t => t != null);
            var idToDelete = trackType?.GetProperty("IdToDelete");
            if (idToDelete != null)
            {
                keyType = Nullable.GetUnderlyingType(idToDelete.PropertyType) ?? idToDelete.PropertyType;
            }

            var result = new List<dynamic>();
            if (keyType == typeof(int))
            {
                var ids = await RemoteDC.Database.SqlQuery<int?>(
                    $"SELECT idint AS Value FROM __trackentitiesdeleted WHERE tablename = {entityClass} AND eventdatetime >= {since}").ToListAsync();
                result.AddRange(ids.Where(i => i.HasValue).Select(i => (dynamic)i.Value));
            }
            else if (keyType == typeof(long))
            {
                var ids = await RemoteDC.Database.SqlQuery<long?>(
                    $"SELECT idbigint AS Value FROM __trackentitiesdeleted WHERE tablename = {entityClass} AND eventdatetime >= {since}").ToListAsync();
                result.AddRange(ids.Where(i => i.HasValue).Select(i => (dynamic)i.Value));
            }
            else
            {
                var ids = await RemoteDC.Database.SqlQuery<string>(
                    $"SELECT idstr AS Value FROM __trackentitiesdeleted WHERE tablename = {entityClass} AND eventdatetime >= {since}").ToListAsync();
                result.AddRange(ids.Where(i => i != null).Select(i => (dynamic)i));
            }
            return result.Distinct().ToList();
        }
    }
}
