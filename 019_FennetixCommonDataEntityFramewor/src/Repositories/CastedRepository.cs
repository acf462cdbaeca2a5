/*
 * Presents a repository of TEntityOrigin as a repository of TEntity by converting every value that
 * passes between them. Entities, queries and sequences are cast through object, which compiles for
 * any pair of type parameters and leaves the check to run time, so a mismatch surfaces as an
 * InvalidCastException at the call. Predicates written against TEntity are rewritten by
 * ExpressionHelper before they reach the inner repository. All storage, tracking and querying stay
 * in the inner repository. Cast lets wrappers be chained to reach further types.
 */
using Fennetix.Common.Data.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Fennetix.Common.Data.EntityFramework.Repositories
{
    public class CastedRepository<TEntity,TEntityOrigin> : ICastedRepository<TEntity,TEntityOrigin>
    {
        private readonly IRepositoryBase<TEntityOrigin> _innerRepository;
        public IRepositoryBase<TEntityOrigin> InnerRepository => _innerRepository;

        public CastedRepository(IRepositoryBase<TEntityOrigin> innerRepository)
        {
            _innerRepository = innerRepository;
        }

        public bool IsCastedRepository => true;

        public TEntity GetById<TPk>(TPk id)
        {
            // The cast through object succeeds only when the returned object really is a TEntity,
            // or is null for a reference type; otherwise it throws.
            return (TEntity)(object)InnerRepository.GetById(id);
            
        }

        public async Task<TEntity> GetByIdAsync<TPk>(TPk id)
        {
            return (TEntity)(object) await InnerRepository.GetByIdAsync(id);
        }

        public TEntity Get(Expression<Func<TEntity, bool>> whereExpr)
        {
            var exprCasteada = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
            return (TEntity)(object)InnerRepository.Get(exprCasteada);
        }

        public async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> whereExpr)
        {
            var exprCasteada = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
            return (TEntity)(object) await InnerRepository.GetAsync(exprCasteada);
        }

        public TEntity GetNew()
        {
            return (TEntity)(object)InnerRepository.GetNew();
        }

        public IQueryable<TEntity> GetQuery()
        {
            // IQueryable is covariant, so this cast works when TEntityOrigin is a reference type
            // that converts to TEntity by reference. The query stays deferred and is still
            // translated by the inner provider.
            return (IQueryable<TEntity>)(object)InnerRepository.GetQuery();
        }

        public IQueryable<TEntity> GetQuery(Expression<Func<TEntity, bool>> whereExpr)
        {
            var exprCasteada = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
            return (IQueryable<TEntity>)(object)InnerRepository.GetQuery(exprCasteada);
        }

        public int Count(Expression<Func<TEntity, bool>> whereExpr = null)
        {
            // The optional predicate goes to the helper even when it is null; the helper and the
            // inner Count decide what null means.
            var exprCasteada = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
            return InnerRepository.Count(exprCasteada);
        }

        public Task<int> CountAsync(Expression<Func<TEntity, bool>> whereExpr = null)
        {
            var exprCasteada = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
            return InnerRepository.CountAsync(exprCasteada);
        }

        public void Add(TEntity item)
        {
            InnerRepository.Add((TEntityOrigin)(object)item);
        }

        public void Add(IEnumerable<TEntity> items)
        {
            // Casts item by item, each through object like the single-item overloads.
            InnerRepository.Add(items.Select(item => (TEntityOrigin)(object)item));
        }

        public void Update(TEntity item)
        {
            InnerRepository.Update((TEntityOrigin)(object)item);
        }

        public void Update(IEnumerable<TEntity> items)
        {
            // Select is lazy, so each item is cast only when the inner repository enumerates the
            // sequence, and a bad item throws at that point.
            InnerRepository.Update(items.Select(item => (TEntityOrigin)(object)item));
        }

        public void Remove(TEntity item)
        {
            InnerRepository.Remove((TEntityOrigin)(object)item);
        }

        public void Remove(IEnumerable<TEntity> items)
        {
            InnerRepository.Remove(items.Select(item => (TEntityOrigin)(object)item));
        }

        public Task<int> DeleteAsync(Expression<Func<TEntity, bool>> whereExpr = null)
        {
            var exprCasteada = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
            return InnerRepository.DeleteAsync(exprCasteada);
        }

        public void Attach(TEntity item, RepositoryEntityState state)
        {
            InnerRepository.Attach((TEntityOrigin) (object)item, state);
        }

        public void Attach(TEntity item)
        {
            InnerRepository.Attach((TEntityOrigin) (object)item);
        }

        public void Detach(TEntity item)
        {
            InnerRepository.Detach((TEntityOrigin) (object)item);
        }

        public IEnumerable<TEntity> GetEntities(RepositoryEntityState state)
        {
            // Relies on IEnumerable covariance, under the same reference-conversion condition as
            // GetQuery.
            return (IEnumerable<TEntity>)(object)InnerRepository.GetEntities(state);
        }

        public RepositoryEntityState GetRepositoryEntityState(TEntity item)
        {
            return InnerRepository.GetRepositoryEntityState((TEntityOrigin) (object)item);
        }

        public IRepositoryBase<TResult> Cast<TResult>()
        {
            // There are three cases. The same type returns this wrapper, and the inner type
            // returns the wrapped repository. Any other type adds another layer: for example,
            // CastedRepository<B,C>.Cast<A>() gives a CastedRepository<A,B> around this one, so
            // calls pass from A to B to C.
            if(typeof(TResult) == typeof(TEntity))
            {
                return (IRepositoryBase<TResult>)(object)this;
            }

            if(typeof(TResult) == typeof(TEntityOrigin))
            {
                return (IRepositoryBase<TResult>)(object)InnerRepository;
            }

            return new CastedRepository<TResult, TEntity>(this);
        }

        /// <summary>
        /// When T0 is TEntityOrigin this returns the wrapper itself; any other type argument
        /// depends on a run-time conversion of ICastedRepository.
        /// </summary>
        public ICastedRepository<TEntity, T0> AsCastedRepository<T0>() =>
            (ICastedRepository<TEntity,T0>)(object) this;
    }
}
