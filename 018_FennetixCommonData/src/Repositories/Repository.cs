/*
 * Implements the generic repository over the DbSet of one entity type in an Entity Framework Core
 * context. Add, Update, Remove and Attach only change what the context tracks, so nothing reaches
 * the database until the context's changes are saved, as UnitOfWork.Save does. DeleteAsync instead
 * deletes rows directly, and tracked states are translated to RepositoryEntityState.
 */
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using Z.EntityFramework.Plus;
using AutoMapper;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Z.EntityFramework.Extensions;

namespace Fennetix.Common.Data.Repositories;

public class Repository<TEntity> : IRepository<TEntity>
    where TEntity : class, new()
{
    /// <summary>
    /// The DbSet is fetched once here and reused by every query and change; a null context throws
    /// before Set is reached.
    /// </summary>
    public Repository(ICommonDbContext context)
    {
        ArgumentNullException.ThrowIfNull(context, nameof(context));
        this.Context = context; 
        DBSet = Context.Set<TEntity>();
    }

    /// <summary>
    /// Chains to the context constructor, so the context is checked first; with the single-argument
    /// constructor Mapper stays null.
    /// </summary>
    public Repository(ICommonDbContext context, IMapper mapper) : this(context)
    {
        ArgumentNullException.ThrowIfNull(mapper, nameof(mapper));
        Mapper = mapper;
    }

    protected IMapper Mapper { get; }
    protected DbSet<TEntity> DBSet { get; }
    public ICommonDbContext Context { get; }
    public bool IsCastedRepository => false;

    /// <summary>
    /// Find looks among tracked entities before querying and returns null when no row matches; id
    /// is passed as the only key value.
    /// </summary>
    public TEntity GetById<TPk>(TPk id)
    {
        return DBSet.Find(id);
    }

    public Task<TEntity> GetByIdAsync<TPk>(TPk id)
    {
        return DBSet.FindAsync(id).AsTask();
    }

    /// <summary>
    /// Returns the first match or null; the query has no ordering, so with several matches which
    /// one comes back is not fixed.
    /// </summary>
    public TEntity Get(Expression<Func<TEntity, bool>> whereExpr)
    {
        return DBSet.Where(whereExpr).FirstOrDefault();
    }

    public Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> whereExpr)
    {
        return DBSet.Where(whereExpr).FirstOrDefaultAsync();
    }

    public TEntity GetNew()
    {
        TEntity newEntity = new();
        return newEntity;
    }

    /// <summary>
    /// Returns the DbSet itself, so callers compose further operators that run against the database
    /// when enumerated.
    /// </summary>
    public IQueryable<TEntity> GetQuery()
    {
        return DBSet;
    }

    public IQueryable<TEntity> GetQuery(Expression<Func<TEntity, bool>> whereExpr)
    {
        return DBSet.Where(whereExpr);
    }

    public int Count(Expression<Func<TEntity, bool>> whereExpr = null)
    {
        if (whereExpr == null)
        {
            return DBSet.Count();
        }
        return DBSet.Count(whereExpr);
    }

    public Task<int> CountAsync(Expression<Func<TEntity, bool>> whereExpr = null)
    {
        if (whereExpr == null)
        {
            return DBSet.CountAsync();
        }
        return DBSet.CountAsync(whereExpr);
    }

    /// <summary>
    /// Marks the item as Added; the insert happens only when the context's changes are saved.
    /// </summary>
    public void Add(TEntity item)
    {
        DBSet.Add(item);
    }


    public void Add(IEnumerable<TEntity> items)
    {
        DBSet.AddRange(items);
    }

    /// <summary>
    /// Unchanged or Detached entities become Modified, so every property is written on save; Added,
    /// Deleted or Modified entries keep their state, so a new entity stays an insert.
    /// </summary>
    public void Update(TEntity item)
    {
        EntityEntry<TEntity> entry = Context.Entry(item);
        // When no entry exists the item is attached first, which tracks it as Unchanged, and then
        // marked Modified.
        if (entry == null)
        {
            // se intenta actualizar una entidad que no ha sido
            // cargada por el nuevo contexto. Se debe proceder en su
            // lugar a adicionarla y marcarla manualmente como modificada
            DBSet.Attach(item);
            Context.Entry(item).State = EntityState.Modified;
        }
        else if (entry.State == EntityState.Unchanged || entry.State == EntityState.Detached)
        {
            entry.State = EntityState.Modified;
        }
    }

    public void Update(IEnumerable<TEntity> items)
    {
        foreach (TEntity item in items)
        {
            Update(item);
        }
    }

    public void Remove(TEntity item)
    {
        DBSet.Remove(item);
    }

    public void Remove(IEnumerable<TEntity> items)
    {
        DBSet.RemoveRange(items);
    }

    /// <summary>
    /// Unlike Remove, this batch delete runs in the database at once, bypassing tracked changes and
    /// saving, at most 1000 rows per batch; a null filter deletes every row.
    /// </summary>
    public Task<int> DeleteAsync(Expression<Func<TEntity, bool>> whereExpr = null)
    {
        // Realiza la eliminación por partes, utilizando la estrategia de lotes
        var batch = whereExpr == null ? DBSet : DBSet.Where(whereExpr);
        return batch.DeleteAsync(t => t.BatchSize = 1000);
    }

    public void Attach(TEntity item)
    {
        DBSet.Attach(item);
    }

    /// <summary>
    /// Turns the requested state into the matching operation; any other value, such as Detached or
    /// All, leaves the item untouched.
    /// </summary>
    public void Attach(TEntity item, RepositoryEntityState state)
    {
        switch (state)
        {
            case RepositoryEntityState.Added:
                this.Add(item);
                break;
            case RepositoryEntityState.Modified:
                this.Update(item);
                break;
            case RepositoryEntityState.Deleted:
                this.Remove(item);
                break;
            case RepositoryEntityState.Unchanged:
                this.Attach(item);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops tracking the item, so changes pending on it are left out of the next save.
    /// </summary>
    public void Detach(TEntity item)
    {
        EntityEntry entry = Context.Entry(item);
        if (entry != null)
        {
            entry.State = EntityState.Detached;
        }
    }

    /// <summary>
    /// A null item yields Detached without consulting the context; other states map one to one.
    /// </summary>
    public RepositoryEntityState GetRepositoryEntityState(TEntity item)
    {
        EntityEntry<TEntity>? entry = item is null ? null : Context.Entry(item);
        if (entry is null)
        {
            return RepositoryEntityState.Detached;
        }

        switch (entry.State)
        {
            case EntityState.Detached:
                return RepositoryEntityState.Detached;
            case EntityState.Unchanged:
                return RepositoryEntityState.Unchanged;
            case EntityState.Deleted:
                return RepositoryEntityState.Deleted;
            case EntityState.Modified:
                return RepositoryEntityState.Modified;
            case EntityState.Added:
                return RepositoryEntityState.Added;
            default:
                return RepositoryEntityState.Detached;
        }
    }

    /// <summary>
    /// Reads only entries the context is tracking, never the database; since untracked entities
    /// have no entry, Detached always gives an empty sequence and All gives every tracked TEntity.
    /// </summary>
    public IEnumerable<TEntity> GetEntities(RepositoryEntityState state)
    {
        if (state == RepositoryEntityState.Detached)
        {
            return Enumerable.Empty<TEntity>();
        }

        switch (state)
        {
            case RepositoryEntityState.Added:
                return Context.Entries<TEntity>()
                    .Where(e => e.State == EntityState.Added)
                    .Select(e => e.Entity);
            case RepositoryEntityState.Modified:
                return Context.Entries<TEntity>()
                    .Where(e => e.State == EntityState.Modified)
                    .Select(e => e.Entity);
            case RepositoryEntityState.Deleted:
                return Context.Entries<TEntity>()
                    .Where(e => e.State == EntityState.Deleted)
                    .Select(e => e.Entity);
            case RepositoryEntityState.Unchanged:
                return Context.Entries<TEntity>()
                    .Where(e => e.State == EntityState.Unchanged)
                    .Select(e => e.Entity);
            case RepositoryEntityState.All:
                return Context.Entries<TEntity>().Select(e => e.Entity);
            default:
                return Enumerable.Empty<TEntity>();
        }
    }

    /// <summary>
    /// With the same type this repository is returned as is; otherwise it is wrapped in a
    /// CastedRepository whose origin is TEntity.
    /// </summary>
    public IRepositoryBase<TResult> Cast<TResult>()
    {
        if (typeof(TResult) == typeof(TEntity))
        {
            return (IRepositoryBase<TResult>)this;
        }
        return new CastedRepository<TResult, TEntity>(this);
    }

    /// <summary>
    /// Always throws for this class; IsCastedRepository returning false lets callers check first.
    /// </summary>
    public ICastedRepository<TEntity, TEntityOrigin> AsCastedRepository<TEntityOrigin>()
    {
        throw new InvalidCastException("Este no es un repositorio de tipo 'CastedRepository'");
    }

    
}
