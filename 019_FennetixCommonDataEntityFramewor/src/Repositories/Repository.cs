/*
 * Implements the generic repository over an Entity Framework Core DbSet taken from the IDbContext
 * at construction. Reads go through the set with LINQ. Writes only change the tracking state of
 * entities in the context, and no method here saves, so changes reach the database when the
 * context is saved. DeleteAsync is the exception, because it deletes directly in the database
 * through the Z.EntityFramework extensions. The state methods translate between EntityState and
 * RepositoryEntityState, and Cast hands out CastedRepository wrappers for other entity types.
 */
using Fennetix.Common.Data.EntityFramework.Context;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Z.EntityFramework.Extensions;
using Z.EntityFramework.Plus;

namespace Fennetix.Common.Data.EntityFramework.Repositories
{
    public class Repository<TEntity> : IRepository<TEntity>
        where TEntity: class, new()
    {
        /// <summary>
        /// Fetched once in the constructor and reused by every query and write.
        /// </summary>
        protected DbSet<TEntity> DBSet;
        protected IDbContext Context;


        public Repository(IDbContext context)
        {
            this.Context = context;
            this.DBSet = this.Context.Set<TEntity>();
        }

        public bool IsCastedRepository => false;

        public TEntity GetById<TPk>(TPk id)
        {
            // Find returns an already tracked entity without querying the database, and returns
            // null when no row has the key.
            return DBSet.Find(id);
        }

        public Task<TEntity> GetByIdAsync<TPk>(TPk id)
        {
            return DBSet.FindAsync(id).AsTask();
        }

        public TEntity Get(Expression<Func<TEntity, bool>> whereExpr)
        {
            // Returns null when nothing matches. Because there is no ordering, the database
            // decides which of several matches comes first.
            return DBSet.Where(whereExpr).FirstOrDefault();

        }

        public Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> whereExpr)
        {
            return DBSet.Where(whereExpr).FirstOrDefaultAsync();
        }

        public TEntity GetNew()
        {
            return new TEntity();
        }

        public IQueryable<TEntity> GetQuery()
        {
            // The set itself is returned without running, so callers can keep composing the query
            // before it executes.
            return this.DBSet;
        }

        public IQueryable<TEntity> GetQuery(Expression<Func<TEntity, bool>> whereExpr)
        {
            return this.DBSet.Where(whereExpr);
        }

        public int Count(Expression<Func<TEntity, bool>> whereExpr = null)
        {
            // Null is handled separately because the predicate overload of Count does not accept a
            // null expression.
            return whereExpr == null ? this.DBSet.Count() : this.DBSet.Count(whereExpr);
        }

        public Task<int> CountAsync(Expression<Func<TEntity, bool>> whereExpr = null)
        {
            return whereExpr == null ? this.DBSet.CountAsync() : this.DBSet.CountAsync(whereExpr);
        }


        public void Add(TEntity item)
        {
            this.DBSet.Add(item);
        }

        public void Add(IEnumerable<TEntity> items)
        {
            this.DBSet.AddRange(items);
        }

        public void Update(TEntity item)
        {
            // Both branches end in Modified. An untracked or Detached entity is attached and
            // marked so that all its properties are written on save, and an Unchanged one is
            // promoted. Added and Deleted entities are left alone so that an insert or delete does
            // not turn into an update.
            EntityEntry<TEntity> entry = this.Context.Entry(item);
            if (entry == null)
            {
                this.DBSet.Attach(item);
                this.Context.Entry(item).State = EntityState.Modified;
            }
            else
            { 
                if (entry.State == EntityState.Unchanged || entry.State == EntityState.Detached)
                {
                    this.Context.Entry(item).State = EntityState.Modified;
                }                
            }
            
            
        }

        public void Update(IEnumerable<TEntity> items)
        {
            foreach (var item in items)
            { 
                this.Update(item); 
            }
        }


        public void Remove(TEntity item)
        {
            this.DBSet.Remove(item);
        }

        public void Remove(IEnumerable<TEntity> items)
        {
            this.DBSet.RemoveRange(items);
        }

        public Task<int> DeleteAsync(Expression<Func<TEntity, bool>> whereExpr = null)
        {
            IQueryable<TEntity> query = whereExpr == null ? this.DBSet : this.DBSet.Where(whereExpr);
            // With no predicate the query is the whole set, so every row of the table is deleted.
            // Rows are removed in batches of 1000, and the task yields the count the extension
            // returns.
            return query.DeleteAsync(t => t.BatchSize = 1000);
        }

        public void Attach(TEntity item)
        {
            this.DBSet.Attach(item);
        }

        public void Attach(TEntity item, RepositoryEntityState state)
        {
            // Each repository state maps to the matching operation; Detached, Untracked and
            // unknown values leave the item as it is.
            switch (state)
            {
                case RepositoryEntityState.Detached:
                    break;
                case RepositoryEntityState.Added:
                    this.Add(item);
                    break;
                case RepositoryEntityState.Deleted:
                    this.Remove(item);
                    break;
                case RepositoryEntityState.Edited:
                    this.Update(item);
                    break;
                case RepositoryEntityState.Unchanged:
                    this.Attach(item);
                    break;
                case RepositoryEntityState.Untracked:
                    break;
                default:
                    break;
            }
        }

        public void Detach(TEntity item)
        {
            EntityEntry<TEntity> entry = this.Context.Entry(item);
            if (entry != null)
                this.Context.Entry(item).State = EntityState.Detached;
        }

        public RepositoryEntityState GetRepositoryEntityState(TEntity item)
        {
            // A null item is reported as Untracked instead of being passed to Entry. EF's Detached
            // state also falls to the default case and becomes Untracked.
            EntityEntry<TEntity> entry = item != null ? this.Context.Entry(item) : null;

            if (entry == null)
                return RepositoryEntityState.Untracked;

            switch (entry.State)
            {
                case EntityState.Added:
                    return RepositoryEntityState.Added;
                case EntityState.Deleted:
                    return RepositoryEntityState.Deleted;
                case EntityState.Modified:
                    return RepositoryEntityState.Edited;
                case EntityState.Unchanged:
                    return RepositoryEntityState.Unchanged;
                default:
                    return RepositoryEntityState.Untracked;
            }

        }

        public IEnumerable<TEntity> GetEntities(RepositoryEntityState state)
        {
            // Each result is a lazy LINQ sequence over the context's entries for TEntity, filtered
            // again on every enumeration; Untracked yields nothing.
            switch (state)
            {
                case RepositoryEntityState.Detached:
                    return this.Context.Entries<TEntity>().Select(e => e.Entity);
                case RepositoryEntityState.Added:
                    return this.Context.Entries<TEntity>().Where(e => e.State == EntityState.Added).Select(e => e.Entity);
                case RepositoryEntityState.Deleted:
                    return this.Context.Entries<TEntity>().Where(e => e.State == EntityState.Deleted).Select(e => e.Entity);
                case RepositoryEntityState.Edited:
                    return this.Context.Entries<TEntity>().Where(e => e.State == EntityState.Modified).Select(e => e.Entity);
                case RepositoryEntityState.Unchanged:
                    return this.Context.Entries<TEntity>().Where(e => e.State == EntityState.Unchanged).Select(e => e.Entity);
                case RepositoryEntityState.Untracked:
                    return Enumerable.Empty<TEntity>();
                default:
                    return Enumerable.Empty<TEntity>();
            }
        }

        public IRepositoryBase<TResult> Cast<TResult>()
        {
            if (typeof(TResult) == typeof(TEntity))
            {
                return (IRepositoryBase<TResult>)(object)this;
            }

            // A plain repository only short-cuts the identical type; every other type is served by
            // wrapping this repository.
            return new CastedRepository<TResult, TEntity>(this);
        }

        public ICastedRepository<TEntity, TEntityOrigin> AsCastedRepository<TEntityOrigin>()
        {
            // Always throws, because a plain repository has no origin type; callers can check
            // IsCastedRepository first.
            throw new InvalidCastException("Este no es un repositorio de tipo 'CastedRepository'");
        }
    }
}
