using System.Linq.Expressions;
using ERP.DAL.Core;
using Fennetix.Common.Data.Core.Context;
using Fennetix.Common.Data.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace ERP.DAL.Repositories
{
    /// <summary>
    /// Repository of one ERP table over the ERPContext (018's generic repository plus what the ERP
    /// parts call on it).
    /// </summary>
    public class RepositoryEF<TEntity> : Repository<TEntity>
        where TEntity : class, new()
    {
        public RepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The ERP context the repository works on.</summary>
        public ERPContext DC => ((ERPCommonDbContext)Context).DC;

        /// <summary>The table, for queries the repository methods do not cover.</summary>
        public DbSet<TEntity> DbSet => DBSet;

        /// <summary>
        /// The rows matching the filter, with the named navigation paths loaded
        /// (e.g. includes: "enviodocumento").
        /// </summary>
        public IQueryable<TEntity> Query(Expression<Func<TEntity, bool>> whereExpr = null, params string[] includes)
        {
            IQueryable<TEntity> query = DBSet;
            if (includes != null)
            {
                foreach (string include in includes.Where(i => !string.IsNullOrWhiteSpace(i)))
                    query = query.Include(include);
            }
            return whereExpr == null ? query : query.Where(whereExpr);
        }

        /// <summary>
        /// The rows matching the filter with the navigation paths of includeProperties loaded
        /// (comma-separated, e.g. "lote,tarea,itart1.documento"). includeProperties has no default
        /// so that GetAsync(filter) keeps meaning the single-row lookup of the base repository.
        /// </summary>
        public async Task<IEnumerable<TEntity>> GetAsync(Expression<Func<TEntity, bool>> filter, string includeProperties,
            Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null)
        {
            var includes = (includeProperties ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            IQueryable<TEntity> query = Query(filter, includes);
            if (orderBy != null) query = orderBy(query);
            return await query.ToListAsync();
        }

        /// <summary>
        /// Adds an Include of the navigation path when every step of it is a navigation of the model
        /// (paths the model does not have are left out instead of failing the query).
        /// </summary>
        protected IQueryable<TEntity> IncludeIfMapped(IQueryable<TEntity> query, string path)
        {
            var entityType = DC.Model.FindEntityType(typeof(TEntity));
            foreach (string step in path.Split('.'))
            {
                var navigation = (Microsoft.EntityFrameworkCore.Metadata.INavigationBase)entityType?.FindNavigation(step) ?? entityType?.FindSkipNavigation(step);
                if (navigation == null)
                    return query;
                entityType = navigation.TargetEntityType;
            }
            return query.Include(path);
        }

        /// <summary>
        /// Stops tracking the rows of this table that match the filter (all of them when null),
        /// so the next read loads them fresh.
        /// </summary>
        public void DetachEntries(Func<TEntity, bool> predicate = null)
        {
            foreach (EntityEntry<TEntity> entry in DC.ChangeTracker.Entries<TEntity>().ToList())
            {
                if (predicate == null || predicate(entry.Entity))
                    entry.State = EntityState.Detached;
            }
        }

        /// <summary>
        /// Inserts the rows straight into the database, outside this context's change tracker:
        /// they are written through a second context on the same connection (and transaction), so
        /// the other pending changes of this context are not saved with them.
        /// </summary>
        public async Task<int> BatchDirectInsert(IEnumerable<TEntity> items)
        {
            var list = items?.ToList() ?? new List<TEntity>();
            if (list.Count == 0)
                return 0;
            using ERPContext writer = DC.CreateContextOnSameConnection();
            writer.Set<TEntity>().AddRange(list);
            return await writer.SaveChangesAsync();
        }

        /// <summary>Saves the pending changes of the context (see UnitOfWorkEF.BulkSaveChanges).</summary>
        public Task<int> BulkSaveChangesAsync(bool disableChangeDetection = true)
        {
            return UnitOfWorkEF.BulkSaveChangesAsync(DC, disableChangeDetection);
        }

        /// <summary>Saves the pending changes of the context.</summary>
        public int BulkSaveChanges(bool disableChangeDetection = true)
        {
            return UnitOfWorkEF.BulkSaveChanges(DC, disableChangeDetection);
        }
    }
}
