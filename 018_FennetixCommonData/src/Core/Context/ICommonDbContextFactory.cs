/*
 * Extends the EF Core context factory with a connection-string overload and Task-returning
 * wrappers that run the synchronous calls and return completed tasks.
 */
using Microsoft.EntityFrameworkCore;

namespace Fennetix.Common.Data.Core.Context;

public interface ICommonDbContextFactory<TContext> : IDbContextFactory<TContext> where TContext : DbContext
{
    TContext CreateDbContext(string connectionString);

    Task<TContext> CreateDbContextAsync()
    {
        return Task.FromResult(CreateDbContext());
    }

    Task<TContext> CreateDbContextAsync(string connectionString)
    {
        return Task.FromResult(CreateDbContext(connectionString));
    }
}
