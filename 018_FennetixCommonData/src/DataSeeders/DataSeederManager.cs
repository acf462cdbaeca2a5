using System.Collections.ObjectModel;
using AutoMapper;
using Fennetix.Common.Data.Core.Repositories;

namespace Fennetix.Common.Data.DataSeeders;

/// <summary>Class DataSeederManager.</summary>
public class DataSeederManager
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="DataSeederManager" /> class.
    /// </summary>
    /// <param name="unitOfWork">The uow.</param>
    /// <param name="mapper">The mapper.</param>
    public DataSeederManager(IUnitOfWork unitOfWork, IMapper mapper)
    {
        UnitOfWork = unitOfWork;
        Mapper = mapper;
    }

    /// <summary>
    ///     Gets the mapper.
    /// </summary>
    /// <value>The mapper.</value>
    public IMapper Mapper { get; }

    /// <summary>
    ///     Gets the unit of work.
    /// </summary>
    /// <value>The unit of work.</value>
    public IUnitOfWork UnitOfWork { get; }

    /// <summary>
    ///     Gets the data seeders.
    /// </summary>
    /// <value>The data seeders.</value>
    public Collection<DataSeeder> DataSeeders { get; } = [];

    /// <summary>
    /// Seeders run in table dependency order, so parent rows are saved before the rows that
    /// reference them. A seeder whose entity type name matches no table is skipped, and tables with
    /// no seeder are left unseeded.
    /// </summary>
    public virtual async Task SeedAllData()
    {
        // Obtiene los seeders ordenados por dependencias de tablas
        TableDependencyHelper tableDependencyHelp = new(UnitOfWork);
        // Load must run before the ordering is read, since the dependency list is built from it.
        tableDependencyHelp.Load();
        var seeders = tableDependencyHelp
            .GetTablesOrderedByDependency()
            .Join(DataSeeders, t => t.Name, ds => ds.EntityType.Name, (t, ds) => ds).ToList();
        ConsoleHelper.WriteLine("\r\nSeeding all data...\r\n");
        foreach (var seeder in seeders)
        {
            ConsoleHelper.Write($"{seeder.EntityType.Name}. Loading... ");
            // Each seeder loads and saves fully before the next starts, so a failure stops the run
            // with earlier tables already committed.
            await seeder.LoadData().ConfigureAwait(false);
            ConsoleHelper.Write("Saving... ");
            await seeder.SeedAllData().ConfigureAwait(false);
            ConsoleHelper.WriteLine("Completed!");
        }

        ConsoleHelper.WriteLine("\r\nSeeding all data completed!\r\n");
    }
}
