#region Using Directives
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
#endregion

namespace Fennetix.Common.Data.EntityFramework.Context
{
    /// <summary>
    /// The context the repositories and the unit of work of this library are built on
    /// (CommonDbContextBase implements it): only the members Repository and UnitOfWork use.
    /// </summary>
    public interface IDbContext : IDisposable
    {
        DatabaseFacade Database { get; }

        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        EntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;

        IEnumerable<EntityEntry<TEntity>> Entries<TEntity>() where TEntity : class;

        int SaveChanges();

        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);

        T ExecuteScalar<T>(string sqlCommand, params object[] parameters);

        Task<T> ExecuteScalarAsync<T>(string sqlCommand, params object[] parameters);
    }
}
