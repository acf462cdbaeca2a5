/*
 * Groups repositories over one shared IDbContext so that they save, run raw SQL and join
 * transactions together. On construction it reflects over the public instance properties of the
 * runtime type, so a subclass declares its repositories as properties. Each property whose type
 * implements IRepository<> is created with the context, registered under its entity type and
 * assigned back. Dispose disposes the shared context, so the repositories depend on it staying
 * alive.
 */
#region Using Directivess
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Data.EntityFramework.Context;
using Fennetix.Common.Data.Core.Repositories;
#endregion

namespace Fennetix.Common.Data.EntityFramework.Repositories
{
    public class UnitOfWork : IUnitOfWork
    {
        public readonly IDbContext Context;
        /// <summary>
        /// Keyed by entity type; each entity type can map to only one repository.
        /// </summary>
        readonly Dictionary<Type, IRepositoryBase> Repositories;
        bool _disposed;

        #region Constructors

        public UnitOfWork(IDbContext context)
        {
            Repositories = new Dictionary<Type, IRepositoryBase>();
            Context = context;
            // This must run after Context is set, because each repository is constructed with it.
            CreateRepositories();
        }
        #endregion

        #region IRespository implementation

        public int Save()
        {
            return Context.SaveChanges();
        }

        public System.Threading.Tasks.Task<int> SaveAsync()
        {
            return Context.SaveChangesAsync();
        }

        /// <summary>
        /// Obtiene una trasacción
        /// </summary>
        public IDbTransaction BeginTransaction()
        {
            // CommitTransaction and RollbackTransaction act on the context's current transaction,
            // which is the one started here.
            return new DbTransaction(Context.Database.BeginTransaction());
        }

        /// <summary>
        /// Transacción
        /// </summary>
        public void CommitTransaction()
        {
            Context.Database.CommitTransaction();
        }

        /// <summary>
        /// Transacción
        /// </summary>
        public void RollbackTransaction()
        {
            Context.Database.RollbackTransaction();
        }

        public System.Data.Common.DbConnection GetDbConnection()
        {
            return Context.Database.GetDbConnection();
        }

        public Repository<TEntity> GetRepository<TEntity>()
            where TEntity : class, new()
        {
            // Throws KeyNotFoundException when no repository property exists for TEntity, and
            // InvalidCastException when the registered instance is not a Repository<TEntity>.
            return (Repository<TEntity>)Repositories[typeof(TEntity)];
        }

        IRepository<TEntity> IUnitOfWork.GetRepository<TEntity>()
        {
            return GetRepository<TEntity>();
        }

        public TCustomRepo GetRepositoryAs<TEntity, TCustomRepo>()
            where TEntity : class, new()
            where TCustomRepo : IRepository<TEntity>
        {
            // Returns a subclassed repository with its extra members; the cast throws if the
            // registered instance is not a TCustomRepo.
            return (TCustomRepo)Repositories[typeof(TEntity)];
        }

        /// <summary>
        /// Obtiene el repositorio para la entidad casteada
        /// </summary>
        public virtual IRepositoryBase<TCastedEntity> GetCastedRepository<TCastedEntity>()
        {
            var tCasted = typeof(TCastedEntity);
            // Collects every registered entity type that is, derives from or implements
            // TCastedEntity. For example, if Customer and Supplier both implement IParty, a
            // request for IParty finds two keys and throws.
            var keys = Repositories.Keys.Where(t => tCasted.IsAssignableFrom(t)).ToList();

            if (keys.Count > 1)
                throw new ArgumentException(
                    $"El tipo '{tCasted.Name}' es heredado o implementado por más de una entidad: {string.Join(", ", keys.Select(t => $"'{t.Name}'"))}. No se puede determinar qué repositorio se debe retornar.", nameof(TCastedEntity));

            if (keys.Count <= 0)
            {
                var mensaje = $"El tipo '{tCasted.Name}' no es heredado o implementado por ninguna entidad. ";
                mensaje += $"No se puede determinar qué repositorio se debe retornar.";
                throw new ArgumentOutOfRangeException(nameof(TCastedEntity), mensaje);
            }

            var firstApplicableKey = keys[0];

            if (firstApplicableKey != null)
                return Repositories[firstApplicableKey].Cast<TCastedEntity>();

            throw new NotSupportedException("No se pudo definir un repositorio para retornar");
        }

        public IQueryable<TResult> QueryFromSqlRaw<TResult>(string sql, params object[] parameters) where TResult : class, new()
        {
            return Context.Set<TResult>().FromSqlRaw(sql, parameters);
        }

        public int ExecuteSqlRaw(string sqlCommand, params object[] parameters)
        {
            return Context.Database.ExecuteSqlRaw(sqlCommand, parameters);
        }

        public System.Threading.Tasks.Task<int> ExecuteSqlRawAsync(string sqlCommand, params object[] parameters)
        {
            return Context.Database.ExecuteSqlRawAsync(sqlCommand, parameters);
        }

        public System.Threading.Tasks.Task<T> ExecuteScalarAsync<T>(string sqlCommand, params object[] parameters)
        {
            return Context.ExecuteScalarAsync<T>(sqlCommand, parameters);
        }

        public T ExecuteScalar<T>(string sqlCommand, params object[] parameters)
        {
            return Context.ExecuteScalar<T>(sqlCommand, parameters);
        }

        #endregion

        #region Implementacion para que se pueda implementar using en este objeto

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposes the context at most once; later calls do nothing.
            if (!_disposed && disposing)
            {
                Context.Dispose();
            }
            _disposed = true;
        }

        #endregion

        #region Private methods

        void CreateRepositories()
        {
            // GetType() returns the runtime type, so properties declared on derived classes are
            // found. A property qualifies if its type implements IRepository<T> for some T.
            var props = GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Where(p => p.PropertyType.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IRepository<>))).ToList();
            foreach (var prop in props)
            {
                // The repository type needs a public constructor that accepts the context. A
                // second repository for the same entity type makes Dictionary.Add throw
                // ArgumentException.
                var repo = (IRepositoryBase)Activator.CreateInstance(prop.PropertyType, Context);
                AddRepository(repo);
                prop.SetValue(this, repo);
            }
        }

        /// <summary>
        /// Walks up the base chain to the first generic type. For example, CustomerRepository :
        /// Repository&lt;Customer&gt; gives Repository&lt;Customer&gt;, whose first type argument
        /// becomes the key.
        /// </summary>
        Type GetGenericType(Type t)
        {
            if (t.IsGenericType)
            {
                return t;
            }
            return GetGenericType(t.BaseType);
        }

        void AddRepository(IRepositoryBase repo)
        {
            var genericType = GetGenericType(repo.GetType()).GenericTypeArguments[0];
            Repositories.Add(genericType, repo);
        }

        #endregion

    }
}
