/*
 * Presents a repository of one entity type as a repository of another by casting every value that
 * crosses it. Entities and collections are cast on the way in and out. Where-expressions are
 * converted through ExpressionHelper before they reach the inner repository. Each call is
 * forwarded to the wrapped IRepositoryBase, so tracking state and queries stay with it. Casts go
 * through object, so they are checked only at run time and throw InvalidCastException when an
 * instance is not of the target type.
 */
using Fennetix.Common.Data.Core.Repositories;
using System.Linq.Expressions;

namespace Fennetix.Common.Data.Repositories;

public class CastedRepository<TEntity, TEntityOrigin> : ICastedRepository<TEntity, TEntityOrigin>
{
    #region Constructor

    public CastedRepository(IRepositoryBase<TEntityOrigin> innerRepository)
    {
        this._innerRepository = innerRepository;
    }

    #endregion

    #region Fields

    private readonly IRepositoryBase<TEntityOrigin> _innerRepository;

    #endregion

    #region IRepositoryBase


    public IRepositoryBase<TEntityOrigin> InnerRepository => this._innerRepository;

    public bool IsCastedRepository => true;

    public TEntity GetById<TPk>(TPk id)
    {
        // Casting through object lets the compiler accept a conversion between two unrelated type
        // parameters. A null result stays null when TEntity is a reference type.
        return (TEntity)(object)InnerRepository.GetById(id);
    }

    public async Task<TEntity?> GetByIdAsync<TPk>(TPk id)
    {
        return (TEntity)(object)(await InnerRepository.GetByIdAsync(id))!;
    }

    public TEntity Get(Expression<Func<TEntity, bool>> whereExpr)
    {
        // The inner repository only accepts predicates over TEntityOrigin, so each
        // where-expression is converted first.
        Expression<Func<TEntityOrigin, bool>> convertedWhere = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
        return (TEntity)(object)InnerRepository.Get(convertedWhere);
    }

    public async Task<TEntity?> GetAsync(Expression<Func<TEntity, bool>> whereExpr)
    {
        Expression<Func<TEntityOrigin, bool>> convertedWhere = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
        return (TEntity?)(object)(await InnerRepository.GetAsync(convertedWhere));
    }

    public TEntity GetNew()
    {
        return (TEntity)(object)InnerRepository.GetNew();
    }

    public IQueryable<TEntity> GetQuery()
    {
        // This converts the query's reference and does not project it. It succeeds when the inner
        // element type converts to TEntity, because IQueryable is covariant, for instance when
        // TEntityOrigin implements TEntity.
        return (IQueryable<TEntity>)InnerRepository.GetQuery();
    }

    public IQueryable<TEntity> GetQuery(Expression<Func<TEntity, bool>> whereExpr)
    {
        Expression<Func<TEntityOrigin, bool>> convertedWhere = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
        return (IQueryable<TEntity>)InnerRepository.GetQuery(convertedWhere);
    }

    public int Count(Expression<Func<TEntity, bool>>? whereExpr = null)
    {
        // A null whereExpr is handed to the converter unchanged, and whatever the converter
        // returns reaches the inner Count.
        Expression<Func<TEntityOrigin, bool>> convertedWhere = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
        return InnerRepository.Count(convertedWhere);
    }

    public Task<int> CountAsync(Expression<Func<TEntity, bool>> whereExpr = null)
    {
        Expression<Func<TEntityOrigin, bool>> convertedWhere = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
        return InnerRepository.CountAsync(convertedWhere);
    }

    public void Add(TEntity item)
    {
        InnerRepository.Add((TEntityOrigin)(object)item);
    }

    /// <summary>
    /// Select is lazy, so each item is cast only when the inner repository enumerates the sequence.
    /// A wrong item therefore throws there and not here.
    /// </summary>
    public void Add(IEnumerable<TEntity> items)
    {
        // Collections are cast item by item, each through object like the single-item overloads.
        InnerRepository.Add(items.Select(item => (TEntityOrigin)(object)item));
    }

    public void Update(TEntity item)
    {
        InnerRepository.Update((TEntityOrigin)(object)item);
    }

    public void Update(IEnumerable<TEntity> items)
    {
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

    public Task<int> DeleteAsync(Expression<Func<TEntity, bool>>? whereExpr = null)
    {
        Expression<Func<TEntityOrigin, bool>> convertedWhere = ExpressionHelper.CastPredicateExpression<TEntity, TEntityOrigin>(whereExpr);
        return InnerRepository.DeleteAsync(convertedWhere);
    }


    public void Attach(TEntity item, RepositoryEntityState state)
    {
        InnerRepository.Attach((TEntityOrigin)(object?)item, state);
    }

    public void Attach(TEntity item)
    {
        InnerRepository.Attach((TEntityOrigin)(object?)item);
    }

    public void Detach(TEntity item)
    {
        InnerRepository.Detach((TEntityOrigin)(object?)item);
    }

    public IEnumerable<TEntity> GetEntities(RepositoryEntityState state)
    {
        // Like GetQuery, this relies on IEnumerable covariance instead of casting each entity.
        return (IEnumerable<TEntity>)InnerRepository.GetEntities(state);
    }

    public RepositoryEntityState GetRepositoryEntityState(TEntity item)
    {
        return InnerRepository.GetRepositoryEntityState((TEntityOrigin)(object?)item);
    }


    /// <summary>
    /// Takes the shortest route: this wrapper for TEntity, and the inner repository for
    /// TEntityOrigin. Any other type gets a new wrapper around this one, so every call casts
    /// TResult to TEntity and then to TEntityOrigin.
    /// </summary>
    public IRepositoryBase<TResult> Cast<TResult>()
    {
        if (typeof(TResult) == typeof(TEntity))
            return (IRepositoryBase<TResult>)this;
        else if (typeof(TResult) == typeof(TEntityOrigin))
            return (IRepositoryBase<TResult>)InnerRepository;
        else
            return new CastedRepository<TResult, TEntity>(this);
    }

    #endregion

    #region ICastedRepository

    /// <summary>
    /// The cast works when T0 is TEntityOrigin. For other types it depends on the runtime
    /// conversion and can throw InvalidCastException.
    /// </summary>
    public ICastedRepository<TEntity, T0> AsCastedRepository<T0>()
    {
        return (ICastedRepository<TEntity, T0>)this;
    }

    #endregion
}
