/*
 * Builds SQL Server contexts: a connection string, taken from the base precedence or assembled
 * from server, database and credential parts, becomes options passed to TContext's options
 * constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Fennetix.Common.Data.Core.Context;

namespace Fennetix.Common.Data.Context;

public class SqlServerDbContextFactory<TContext> : CommonDbContextFactory<TContext> where TContext : DbContext
{
    /// <summary>
    /// Shared instance with no default source, so its parameterless CreateDbContext falls through
    /// to constructing TContext without options.
    /// </summary>
    public static readonly SqlServerDbContextFactory<TContext> Default = new();

    public SqlServerDbContextFactory()
    {
    }

    public SqlServerDbContextFactory(string defaultConnectionString)
        : base(defaultConnectionString)
    {
    }

    public SqlServerDbContextFactory(IConfiguration configuration, string defaultConnectionStringName,
        bool cacheConnectionString = true)
        : base(configuration, defaultConnectionStringName, cacheConnectionString)
    {
    }

    public SqlServerDbContextFactory(string defaultServer, string defaultDatabase, string defaultUsername,
        string? defaultPassword = null, bool defaultIntegratedSecurity = false)
    {
        // Stores the assembled string as the default, so it takes precedence in the parameterless
        // CreateDbContext.
        DefaultConnectionString =
            SqlServerHelper.CreateConnectionString(defaultServer, defaultDatabase, defaultUsername, defaultPassword,
                defaultIntegratedSecurity);
    }

    public override TContext CreateDbContext(string connectionString)
    {
        var options = new DbContextOptionsBuilder<TContext>()
            .UseSqlServer(connectionString)
            .Options;
        // Reflection picks a public TContext constructor that accepts these options; if none
        // exists, MissingMethodException is thrown.
        return (TContext)Activator.CreateInstance(typeof(TContext), options)!;
    }

    /// <summary>
    /// Builds a one-off string from the parts and leaves the factory's default untouched.
    /// </summary>
    public virtual TContext CreateDbContext(string server, string database, string username, string? password = null,
        bool integratedSecurity = false)
    {
        var connectionString =
            SqlServerHelper.CreateConnectionString(server, database, username, password, integratedSecurity);
        var options = new DbContextOptionsBuilder<TContext>()
            .UseSqlServer(connectionString)
            .Options;
        return (TContext)Activator.CreateInstance(typeof(TContext), options)!;
    }
}
