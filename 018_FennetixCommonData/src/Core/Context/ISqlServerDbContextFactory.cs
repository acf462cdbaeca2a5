/*
 * Adds SQL Server creation from server, database and credential parts; the async wrapper builds
 * the context synchronously on the calling thread and returns it as a completed task.
 */
using Microsoft.EntityFrameworkCore;

namespace Fennetix.Common.Data.Core.Context;

public interface ISqlServerDbContextFactory<TContext> : ICommonDbContextFactory<TContext> where TContext : DbContext
{
    TContext CreateDbContext(string server, string database, string username, string? password = null,
        bool integratedSecurity = false);

    Task<TContext> CreateDbContextAsync(string server, string database, string username, string? password = null,
        bool integratedSecurity = false)
    {
        return Task.FromResult(CreateDbContext(server, database, username, password, integratedSecurity));
    }
}
