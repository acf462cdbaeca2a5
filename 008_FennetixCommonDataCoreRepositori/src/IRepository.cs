/*
 * Declares a generic repository contract. The non-generic IRepositoryBase lets a caller hold any
 * repository and convert it with Cast. IRepositoryBase<TEntity> covers lookup by key or predicate,
 * IQueryable queries, counting, staging adds, updates and removals, bulk delete by predicate, and
 * attach or detach with a tracked state. RepositoryEntityState reports that state, and
 * ICastedRepository exposes the repository that a cast view wraps.
 */
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Fennetix.Common.Data.Core.Repositories
{
    public interface IRepositoryBase
    {
        /// <summary>
        /// Cast gives a view typed over TResult, so a caller holding only the non-generic base can
        /// reach typed operations.
        /// </summary>
        IRepositoryBase<TResult> Cast<TResult>();
    }
    public interface IRepositoryBase<TEntity> : IRepositoryBase
    {
        TEntity GetById<TPk>(TPk id);

        Task<TEntity> GetByIdAsync<TPk>(TPk id);

        TEntity Get(Expression<Func<TEntity, bool>> whereExpr);
        Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> whereExpr);

        TEntity GetNew();

        IQueryable<TEntity> GetQuery();

        IQueryable<TEntity> GetQuery(Expression<Func<TEntity, bool>> whereExpr);

        int Count(Expression<Func<TEntity, bool>> whereExpr = null);

        Task<int> CountAsync(Expression<Func<TEntity, bool>> whereExpr = null);

        void Add(TEntity item);
        void Add(IEnumerable<TEntity> items);

        void Update(TEntity item);
        void Update(IEnumerable<TEntity> items);


        void Remove(TEntity item);
        void Remove(IEnumerable<TEntity> items);

        /// <summary>
        /// Unlike Remove, which takes entities and returns nothing, this takes a predicate and
        /// returns an int count.
        /// </summary>
        Task<int> DeleteAsync(Expression<Func<TEntity, bool>> whereExpr = null);

        void Attach(TEntity item);

        void Attach(TEntity item, RepositoryEntityState state);
        void Detach(TEntity item);

        RepositoryEntityState GetRepositoryEntityState(TEntity item);

        IEnumerable<TEntity> GetEntities(RepositoryEntityState state);

        bool IsCastedRepository { get; }

        ICastedRepository<TEntity, TEntityOrigin> AsCastedRepository<TEntityOrigin>();
    }

    public enum RepositoryEntityState
    {
        /// <summary>
        /// Values count from zero, so Added is 0, All is 5, IgnoreChangesAndNew is 6 and Untracked
        /// is 7. Each alias shares the number of its target, so Modified == Updated and one switch
        /// cannot list both.
        /// </summary>
        Added, Updated, Removed, Unchanged, None, All,
        // Names the EF repositories use (018: Modified, Deleted, Detached; 019: Edited, and Untracked, a state of its own beside Detached).
        Modified = Updated, Edited = Updated, Deleted = Removed, Detached = None, Untracked = All + 2,
        // Names 005 compares against: New is an entity not yet saved (EF's Added); IgnoreChangesAndNew is its own
        // state, which no repository here reports.
        IgnoreChangesAndNew = All + 1, New = Added
    }

    public interface ICastedRepository<TEntity, TEntityOrigin> : IRepositoryBase<TEntity>
    {
        IRepositoryBase<TEntityOrigin> InnerRepository { get; }
    }
}
