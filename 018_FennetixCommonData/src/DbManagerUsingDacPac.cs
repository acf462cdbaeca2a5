/*
 * Builds a SQL Server database from a .dacpac embedded as a resource, using the connection string
 * of a given DbContext. The constructor fixes the resource name from the assembly of a type. By
 * default that type is the one whose method called the constructor. CreateDatabase first asks EF
 * Core whether the database exists, then hands the deployment to DacFx in CreateBDFromDacPack. An
 * existing database is replaced only when the caller asks for it; otherwise the call throws before
 * anything is deployed.
 */
using Fennetix.Common.Core;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.SqlServer.Dac;
using System.Diagnostics;
using System.Reflection;

namespace Fennetix.Common.Data;

public class DbManagerUsingDacPac
{
    /// <summary>
    /// Manifest resource name of the .dacpac, built once in the constructor and read on every
    /// deployment.
    /// </summary>
    private readonly string dacPacFullPath;

    public DbManagerUsingDacPac(DbContext context, string dacPacName, Type resourceLocationType = null)
    {
        ArgumentNullException.ThrowIfNull(context, nameof(context));
        ArgumentException.ThrowIfNullOrWhiteSpace(dacPacName, nameof(dacPacName));
        // The connection string is read once here, and a context without one is rejected, because
        // DacServices needs it later.
        ConnectionString = context.Database.GetConnectionString();
        if (string.IsNullOrWhiteSpace(ConnectionString))
            throw new ArgumentException($"'{nameof(context)}' does not have a connection string configured.", nameof(context));

        this.Context = context;
        DacPacName = dacPacName;
        ResourceLocationType = resourceLocationType;

        // Frame 0 of the stack trace is this constructor, so frame 1 is the method that called it.
        // That method's declaring type supplies the assembly that holds the resource.
        if (resourceLocationType == null)
        {
            StackTrace stackTrace = new StackTrace();
            var declaringType = stackTrace.GetFrame(1).GetMethod().DeclaringType;
            resourceLocationType = declaringType;
        }

        ResourceLocationType = resourceLocationType;
        // Example: a type in assembly App.Data with dacPacName Model.dacpac gives the resource
        // name App.Data.Resources.Model.dacpac.
        this.dacPacFullPath = $"{ResourceLocationType.Assembly.GetName().Name}.Resources.{dacPacName}";
    }

    protected string ConnectionString { get; }
    protected DbContext Context { get; }
    public string DacPacName { get; }
    public Type ResourceLocationType { get; }

    public async Task CreateDatabase(bool deleteIfExists = false)
    {
        var connection = Context.Database.GetDbConnection();
        try
        {
            string databaseName = connection.Database;

            // With deleteIfExists true nothing is deleted here. The existing database is replaced
            // later through CreateNewDatabase in the deploy options.
            bool isCreated = (await Context.Database.GetService<IRelationalDatabaseCreator>().ExistsAsync().ConfigureAwait(false));
            if (isCreated)
            {
                ConsoleHelper.WriteLine($"'{databaseName}' BD already exists.");
                if (!deleteIfExists)
                {
                    ConsoleHelper.WriteLine("DB creation will not be executed...", ConsoleColor.DarkRed);
                    throw new InvalidOperationException("Database already exists.");
                }
                ConsoleHelper.WriteLine("DB will be deleted before initialization.");
            }

            ConsoleHelper.WriteLine("Creating DB from DacPack...");
            Stopwatch stopwatch = Stopwatch.StartNew();
            CreateBDFromDacPack();
            stopwatch.Stop();
            ConsoleHelper.WriteLine($"DB created. Elapsed time: {stopwatch.Elapsed.ToString()}");
        }
        finally
        {
            // This closes the connection the context owns, so later use of the same context can
            // open it again.
            await Context.Database.CloseConnectionAsync().ConfigureAwait(false);
        }
    }

    private void CreateBDFromDacPack()
    {
        // This holds only the Initial Catalog, the database name, which Deploy takes as its
        // target. DacServices itself connects with the full string.
        string connStr = new SqlConnectionStringBuilder(ConnectionString).InitialCatalog;

        DacServices ds = new DacServices(ConnectionString);
        ds.ProgressChanged += (sender, args) =>
        {
            Console.WriteLine($"{args.Message}");
        };

        // CreateNewDatabase makes DacFx drop an existing target and create it anew. The two Block
        // flags let the deployment continue despite possible data loss or drift.
        DacDeployOptions options = new DacDeployOptions
        {
            CreateNewDatabase = true,
            BlockOnPossibleDataLoss = false,
            BlockWhenDriftDetected= false
        };

        try
        {
            DacPackage package = DacPackage.Load(ResourceHelper.GetResourceStream(dacPacFullPath, ResourceLocationType));
            // The third argument allows Deploy to upgrade a database that already exists instead
            // of failing.
            ds.Deploy(package, connStr, true, options);
            ConsoleHelper.WriteLine("DacPack implemented correctly.");
        }
        catch (DacServicesException dex)
        {
            // Only DacFx errors are logged here. They are rethrown, so CreateDatabase still fails
            // and its finally block still closes the connection.
            Console.WriteLine($"DackPack implementation error:{dex.Message}");
            throw;
        }
    }
}
