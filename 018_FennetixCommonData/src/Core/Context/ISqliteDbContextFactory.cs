/*
 * Adds SQLite creation from in-memory, file path, read-only and password settings, with a wrapper
 * that returns the synchronously built context as a completed task.
 */
using Microsoft.EntityFrameworkCore;

namespace Fennetix.Common.Data.Core.Context;

public interface ISqliteDbContextFactory<TContext> : ICommonDbContextFactory<TContext> where TContext : DbContext
{
    TContext CreateDbContext(bool isInMemory, string? filePath = null, bool isReadOnly = false,
        string? password = null);

    Task<TContext> CreateDbContextAsync(bool isInMemory, string? filePath = null, bool isReadOnly = false,
        string? password = null)
    {
        return Task.FromResult(CreateDbContext(isInMemory, filePath, isReadOnly, password));
    }
}
