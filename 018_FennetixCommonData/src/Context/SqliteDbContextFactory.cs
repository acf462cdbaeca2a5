using Microsoft.EntityFrameworkCore;
using Fennetix.Common.Data.Core.Context;
using Microsoft.Extensions.Configuration;

namespace Fennetix.Common.Data.Context;

/// <summary>Class SqliteDbContextFactory.</summary>
/// <seealso cref="CommonDbContextFactory{TContext}" />
public class SqliteDbContextFactory<TContext> : CommonDbContextFactory<TContext> where TContext : DbContext
{
    /// <summary>
    ///     Default instance of <see cref="SqliteDbContextFactory{TContext}" />.
    /// </summary>
    public static readonly SqliteDbContextFactory<TContext> Default = new();

    /// <summary>
    ///     Initializes a new instance of the
    ///     <see cref="SqliteDbContextFactory{TContext}" /> class.
    /// </summary>
    public SqliteDbContextFactory()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the
    ///     <see cref="SqliteDbContextFactory{TContext}" /> class.
    /// </summary>
    /// <param name="defaultConnectionString">The default connection string.</param>
    public SqliteDbContextFactory(string defaultConnectionString)
        : base(defaultConnectionString)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the
    ///     <see cref="SqliteDbContextFactory{TContext}" /> class.
    /// </summary>
    /// <param name="configuration">The configuration</param>
    /// <param name="defaultConnectionStringName">The connection string name of the default configuration.</param>
    /// <param name="cacheConnectionString">
    ///     true, to cache connection string obtained from the configuration; otherwise false. Default
    ///     value is true.
    /// </param>
    public SqliteDbContextFactory(IConfiguration configuration, string defaultConnectionStringName,
        bool cacheConnectionString = true)
        : base(configuration, defaultConnectionStringName, cacheConnectionString)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the
    ///     <see cref="SqliteDbContextFactory{TContext}" /> class.
    /// </summary>
    /// <param name="defaultIsInMemory">
    ///     true, to in-memory connection; false, to file-based connection.
    /// </param>
    /// <param name="defaultFilePath">
    ///     Path to the physical file; null, for an in-memory connection.
    ///     <para>
    ///         The <seealso cref="System.Environment.SpecialFolder.Desktop" /> folder as a relative default path>. You can
    ///         use full path (including drive letter)
    ///     </para>
    /// </param>
    /// <param name="defaultIsReadOnly">
    ///     true, sets the connection to read-only mode; otherwise false. Default value is
    ///     false.
    /// </param>
    /// <param name="defaultPassword">
    ///     The password for a database that is encrypted with the SQLite
    ///     Encryption Extension (SEE); null, for no password.
    /// </param>
    public SqliteDbContextFactory(bool defaultIsInMemory, string? defaultFilePath = null, bool defaultIsReadOnly = false,
        string? defaultPassword = null)
    {
        // The string is built once here, and every parameterless CreateDbContext call reuses it.
        DefaultConnectionString =
            SqliteHelper.CreateConnectionString(defaultIsInMemory, defaultFilePath, defaultIsReadOnly, defaultPassword);
    }

    /// <summary>
    ///     Creates a new instance of a derived <see cref="DbContext" /> type.
    /// </summary>
    /// <param name="connectionString">The connection string</param>
    /// <returns>An instance of <typeparamref name="TContext" />.</returns>
    public override TContext CreateDbContext(string connectionString)
    {
        // Empty strings are rejected here, before they reach UseSqlite.
        if (string.IsNullOrEmpty(connectionString))
        {
            throw new ArgumentNullException(nameof(connectionString));
        }

        var options = new DbContextOptionsBuilder<TContext>()
            .UseSqlite(connectionString)
            .Options;
        // TContext must have a public constructor that takes DbContextOptions, or Activator throws
        // MissingMethodException.
        return (TContext)Activator.CreateInstance(typeof(TContext), options)!;
    }

    /// <summary>
    ///     Creates a new instance of a derived <see cref="DbContext" /> type.
    /// </summary>
    /// <param name="isInMemory">true, to in-memory connection; false, to file-based connection.</param>
    /// <param name="filePath">
    ///     Path to the physical file; null, for an in-memory connection.
    ///     <para>
    ///         The <seealso cref="System.Environment.SpecialFolder.Desktop" /> folder as a relative default path>. You can
    ///         use full path (including drive letter)
    ///     </para>
    /// </param>
    /// <param name="isReadOnly">true, sets the connection to read-only mode; otherwise false. Default value is false.</param>
    /// <param name="password">
    ///     The password for a database that is encrypted with the SQLite Encryption Extension (SEE);
    ///     null, for no password.
    /// </param>
    /// <returns>An instance of <typeparamref name="TContext" />.</returns>
    public virtual TContext CreateDbContext(bool isInMemory, string? filePath = null, bool isReadOnly = false,
        string? password = null)
    {
        // Builds a fresh connection string on every call and ignores the factory's default.
        var connectionString = SqliteHelper.CreateConnectionString(isInMemory, filePath, isReadOnly, password);
        var options = new DbContextOptionsBuilder<TContext>()
            .UseSqlite(connectionString)
            .Options;
        // Requires the same public constructor taking options as the string overload.
        return (TContext)Activator.CreateInstance(typeof(TContext), options)!;
    }
}
