using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Fennetix.Common.Data.Core.Context;

/// <summary>
/// The context the repositories and the unit of work are built on (CommonDbContext implements it):
/// only the members Repository and UnitOfWork use.
/// </summary>
public interface ICommonDbContext : IDisposable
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
