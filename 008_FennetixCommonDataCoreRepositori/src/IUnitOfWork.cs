/*
 * Declares the unit of work behind a set of repositories: it hands out typed, custom or cast
 * repositories, saves staged changes, runs an explicit transaction, and executes raw SQL for
 * queries, commands and scalars. It is disposable, and so is the transaction it returns.
 */
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Fennetix.Common.Data.Core.Repositories
{
    public interface IUnitOfWork : IDisposable
    {
        int Save();
        Task<int> SaveAsync();

        IDbTransaction BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();

        DbConnection GetDbConnection();

        /// <summary>
        /// The class, new() constraint admits only reference types with a public parameterless
        /// constructor.
        /// </summary>
        IRepository<TEntity> GetRepository<TEntity>()
            where TEntity : class, new();

        TCustomRepo GetRepositoryAs<TEntity, TCustomRepo>()
            where TEntity : class, new()
            where TCustomRepo : IRepository<TEntity>;

        IRepositoryBase<TCastedEntity> GetCastedRepository<TCastedEntity>();
        
        IQueryable<TResult> QueryFromSqlRaw<TResult>(string sql, params object[] parameters)
            where TResult : class, new();

        int ExecuteSqlRaw(string sqlCommand, params object[] parameters);
        Task<int> ExecuteSqlRawAsync(string sqlCommand, params object[] parameters);

        T ExecuteScalar<T>(string sqlCommand, params object[] parameters);
        Task<T> ExecuteScalarAsync<T>(string sqlCommand, params object[] parameters);
    }

    public interface IDbTransaction : IDisposable
    {
        void Commit();

        void RollBack();
    }
}
