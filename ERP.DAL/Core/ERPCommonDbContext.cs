/*
 * Adapts the application's ERPContext to the ICommonDbContext interface so that generic
 * repositories and units of work can run on it. Every member forwards to the wrapped context, and
 * the class keeps no state of its own.
 */
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace ERP.DAL.Core
{
    /// <summary>
    /// The ERPContext seen as 018's ICommonDbContext, the context its UnitOfWork and Repository are
    /// built on. Every member goes to the wrapped ERPContext; disposing this disposes it.
    /// </summary>
    public sealed class ERPCommonDbContext : ICommonDbContext
    {
        public ERPCommonDbContext(ERPContext context)
        {
            // A null context fails at construction rather than on first use.
            DC = context ?? throw new ArgumentNullException(nameof(context));
        }

        public ERPContext DC { get; }

        public DatabaseFacade Database => DC.Database;

        public DbSet<TEntity> Set<TEntity>() where TEntity : class => DC.Set<TEntity>();

        public EntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class => DC.Entry(entity);

        public IEnumerable<EntityEntry<TEntity>> Entries<TEntity>() where TEntity : class => DC.ChangeTracker.Entries<TEntity>();

        public int SaveChanges() => DC.SaveChanges();

        public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default) => DC.SaveChangesAsync(cancellationToken);

        public T ExecuteScalar<T>(string sqlCommand, params object[] parameters) => DC.ExecuteDbCommandScalar<T>(sqlCommand, parameters);

        public Task<T> ExecuteScalarAsync<T>(string sqlCommand, params object[] parameters) => DC.ExecuteDbCommandScalarAsync<T>(sqlCommand, parameters);

        /// <summary>
        /// The wrapper owns the context, so disposing a wrapper built around a context that
        /// something else still uses disposes that shared context too.
        /// </summary>
        public void Dispose() => DC.Dispose();
    }
}
