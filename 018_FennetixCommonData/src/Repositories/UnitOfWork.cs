/*
 * Groups one repository per entity type over a single shared context, so Save or SaveAsync writes
 * every repository's tracked changes together. The constructors create a repository by reflection
 * for each repository-typed public property of a derived class, store it in a dictionary keyed by
 * entity type and assign the property. Transactions and raw SQL pass straight to the context.
 */
using AutoMapper;
using Fennetix.Common.Data.Core.Context;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.EntityFrameworkCore;
using System.Data.Common;
using System.Reflection;

namespace Fennetix.Common.Data.Repositories;

public class UnitOfWork : IUnitOfWork
{
    private bool _disposed;
    /// <summary>
    /// Filled only during construction; one repository per entity type, keyed by the type argument
    /// of the repository's generic base.
    /// </summary>
    private readonly Dictionary<Type, IRepositoryBase> _repositories = [];

    public UnitOfWork(ICommonDbContext context)
    {
        ArgumentNullException.ThrowIfNull(context, nameof(context));

        this.Context = context;
        CreateRepositories();
    }

    /// <summary>
    /// Mapper must be set before CreateRepositories, which uses the constructor taking a mapper
    /// only when Mapper is not null.
    /// </summary>
    public UnitOfWork(ICommonDbContext context, IMapper mapper)
    {
        ArgumentNullException.ThrowIfNull(context, nameof(context));
        ArgumentNullException.ThrowIfNull(mapper, nameof(mapper));

        this.Context = context;
        this.Mapper = mapper;
        CreateRepositories();
    }

    protected IMapper Mapper { get; }
    public ICommonDbContext Context { get; }

    public int Save()
    {
        return Context.SaveChanges();
    }

    public Task<int> SaveAsync()
    {
        return Context.SaveChangesAsync();
    }

    /// <summary>
    /// Wraps the context transaction; saves made before Commit on the returned object run inside
    /// it, and disposing it ends it.
    /// </summary>
    public IDbTransaction BeginTransaction()
    {
        return new DbTransaction(Context.Database.BeginTransaction());
    }

    /// <summary>
    /// Commits the context's current transaction, the one BeginTransaction started, without going
    /// through the returned wrapper.
    /// </summary>
    public void CommitTransaction()
    {
        Context.Database.CommitTransaction();
    }

    public void RollbackTransaction()
    {
        Context.Database.RollbackTransaction();
    }

    public DbConnection GetDbConnection()
    {
        return Context.Database.GetDbConnection();
    }

    /// <summary>
    /// Throws KeyNotFoundException when no property registered a repository for TEntity, and
    /// InvalidCastException when the stored one does not derive from Repository&lt;TEntity&gt;.
    /// </summary>
    public Repository<TEntity> GetRepository<TEntity>()
        where TEntity : class, new()
    {
        return (Repository<TEntity>)_repositories[typeof(TEntity)];
    }

    IRepository<TEntity> IUnitOfWork.GetRepository<TEntity>()
    {
        return GetRepository<TEntity>();
    }

    public TCustomRepo GetRepositoryAs<TEntity, TCustomRepo>()
        where TEntity : class, new()
        where TCustomRepo : IRepository<TEntity>
    {
        return (TCustomRepo)_repositories[typeof(TEntity)];
    }

    public virtual IRepositoryBase<TCastedEntity> GetCastedRepository<TCastedEntity>()
    {
        var tCasted = typeof(TCastedEntity);

        // Obtención de todos los repositorios encapsulados disponibles
        var types = _repositories.Keys.Where(t => tCasted.IsAssignableFrom(t)).ToList();

        if (types.Count > 1)
        {
            // hay más de uno áreas que extiende a ese tipo 'TCasted'
            string strTypeNames = string.Join(", ", types.Select(t => $"'{t.Name}'"));
            throw new ArgumentException($"El tipo '{tCasted.Name}' es heredado o implementado por más de una entidad: {strTypeNames}. No se puede determinar qué repositorio se debe retornar.", nameof(TCastedEntity));
        }
        else if (types.Count == 0)
        {
            string message = $"El tipo '{tCasted.Name}' no es heredado o implementado por ninguna entidad. ";
            message += "No se puede determinar qué repositorio se debe retornar.";
            throw new ArgumentOutOfRangeException(nameof(TCastedEntity), message);
        }
        else if (types.Count == 1)
        {
            return _repositories[types[0]].Cast<TCastedEntity>();
        }
        else
            throw new NotSupportedException("No se pudo definir un repositorio para retornar");
    }

    /// <summary>
    /// Placeholders such as {0} in sql are bound to parameters; TResult must be an entity type the
    /// context knows.
    /// </summary>
    public IQueryable<TResult> QueryFromSqlRaw<TResult>(string sql, params object[] parameters)
        where TResult : class, new()
    {
        return Context.Set<TResult>().FromSqlRaw(sql, parameters);
    }

    public int ExecuteSqlRaw(string sqlCommand, params object[] parameters)
    {
        return Context.Database.ExecuteSqlRaw(sqlCommand, parameters);
    }

    public Task<int> ExecuteSqlRawAsync(string sqlCommand, params object[] parameters)
    {
        return Context.Database.ExecuteSqlRawAsync(sqlCommand, parameters);
    }

    public Task<T> ExecuteScalarAsync<T>(string sqlCommand, params object[] parameters)
    {
        return Context.ExecuteScalarAsync<T>(sqlCommand, parameters);
    }

    public T ExecuteScalar<T>(string sqlCommand, params object[] parameters)
    {
        return Context.ExecuteScalar<T>(sqlCommand, parameters);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes the context only when called from Dispose(); later calls skip it because _disposed
    /// is set.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                Context.Dispose();
            }
        }

        _disposed = true;
    }

    /// <summary>
    /// Crea y establece los repositorios para cada IRepository`1 encontrado
    /// como miembro de esta clase. Los instancias para cada IRepository`1 
    /// encontrado son almacenados en un diccionario.
    /// </summary>
    private void CreateRepositories()
    {
        // Reads properties of the runtime type, so a derived class's declarations are found; each
        // qualifying type must be creatable by Activator.
        var implems = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.PropertyType.GetInterfaces()
                .Any(i => i.IsGenericType &&
                    (i.GetGenericTypeDefinition() == typeof(IRepository<>)))).ToList();

        foreach (var prop in implems)
        {
            IRepositoryBase implem;
            if (Mapper is null)
                implem = (IRepositoryBase)Activator.CreateInstance(prop.PropertyType, Context);
            else
                implem = (IRepositoryBase)Activator.CreateInstance(prop.PropertyType, Context, this.Mapper);

            // Registering before assigning means a duplicate entity type throws from
            // Dictionary.Add before the property is set.
            AddRepository(implem);
            prop.SetValue(this, implem);
        }
    }

    /// <summary>
    /// Walks base types to the first generic one: for ClientRepository deriving from
    /// Repository&lt;Client&gt; it returns Repository&lt;Client&gt;, and AddRepository takes Client
    /// as the key.
    /// </summary>
    private Type GetGenericType(Type t)
    {
        if (t.IsGenericType)
            return t;
        else
            return GetGenericType(t.BaseType);
    }

    private void AddRepository(IRepositoryBase repo)
    {
        var genericType = GetGenericType(repo.GetType());
        var typeArgument = genericType.GenericTypeArguments[0];
        _repositories.Add(typeArgument, repo);
    }
}
