/*
 * Chooses the connection string from which a subclass builds a context: an explicit string, one
 * read from configuration once at construction, or one read from configuration on each call.
 * Subclasses supply only the provider-specific overload that turns a string into a context, and
 * the parameterless CreateDbContext applies the precedence between these sources.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Fennetix.Common.Data.Core.Context;

namespace Fennetix.Common.Data.Context;

public abstract class CommonDbContextFactory<TContext> : ICommonDbContextFactory<TContext> where TContext : DbContext
{
    protected CommonDbContextFactory()
    {
    }

    protected CommonDbContextFactory(string defaultConnectionString)
    {
        DefaultConnectionString = !string.IsNullOrEmpty(defaultConnectionString)
            ? defaultConnectionString
            : throw new ArgumentNullException(nameof(defaultConnectionString));
    }

    protected CommonDbContextFactory(IConfiguration configuration, string defaultConnectionStringName,
        bool cacheConnectionString = true)
    {
        DefaultConfiguration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        if (string.IsNullOrEmpty(defaultConnectionStringName))
        {
            throw new ArgumentNullException(nameof(defaultConnectionStringName));
        }

        DefaultConnectionStringName = defaultConnectionStringName;
        // Without caching, the string is looked up on every CreateDbContext call, so later
        // configuration changes are seen and no existence check is made here.
        if (!cacheConnectionString)
        {
            return;
        }

        CachedDefaultConnectionStringFromConfiguration = configuration.GetConnectionString(defaultConnectionStringName);
        // Caching fails fast: a missing or empty entry throws now rather than at first use.
        if (string.IsNullOrEmpty(CachedDefaultConnectionStringFromConfiguration))
        {
            throw new ArgumentException(
                $"The connection string obtained from the '{nameof(configuration)}' object with name '{defaultConnectionStringName}', cannot be null or empty.",
                nameof(configuration));
        }
    }

    protected virtual string? DefaultConnectionString { get; set; }

    protected virtual IConfiguration? DefaultConfiguration { get; }

    protected virtual string? DefaultConnectionStringName { get; }

    protected virtual string? CachedDefaultConnectionStringFromConfiguration { get; }

    public abstract TContext CreateDbContext(string connectionString);

    public void SetDefaultConnectionString(string connectionString)
    {
        if (string.IsNullOrEmpty(connectionString))
        {
            throw new ArgumentNullException(nameof(connectionString));
        }

        // Because DefaultConnectionString is checked first, this overrides any configuration-based
        // string for later calls.
        DefaultConnectionString = connectionString;
    }

    public virtual TContext CreateDbContext()
    {
        if (DefaultConnectionString is not null)
        {
            return CreateDbContext(DefaultConnectionString);
        }

        if (CachedDefaultConnectionStringFromConfiguration is not null)
        {
            return CreateDbContext(CachedDefaultConnectionStringFromConfiguration);
        }

        if (DefaultConfiguration is not null && DefaultConnectionStringName is not null)
        {
            // The live lookup result is passed on without a null or empty check.
            return CreateDbContext(DefaultConfiguration.GetConnectionString(DefaultConnectionStringName)!);
        }

        // With no source set, as after the parameterless constructor, TContext is built through
        // its public parameterless constructor and gets no connection string.
        return Activator.CreateInstance<TContext>();
    }
}
