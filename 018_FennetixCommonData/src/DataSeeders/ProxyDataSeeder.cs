using AutoMapper;
using Fennetix.Common.Data.Core.Repositories;

namespace Fennetix.Common.Data.DataSeeders;

/// <summary>Class ProxyDataSeeder.</summary>
/// <typeparam name="TEntity">The type of the t entity.</typeparam>
/// <seealso cref="DataSeeder" />
public class ProxyDataSeeder<TEntity> : DataSeeder where TEntity : class, new()
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ProxyDataSeeder{TEntity}" /> class.
    /// </summary>
    /// <param name="unitOfWork">The uow.</param>
    /// <param name="mapper">The mapper.</param>
    /// <param name="resourceLocationType">Type of the resource location.</param>
    /// <param name="proxy">The proxy.</param>
    public ProxyDataSeeder(
        IUnitOfWork unitOfWork,
        IMapper mapper,
        Type? resourceLocationType = null,
        object? proxy = null) : base(unitOfWork, mapper)
    {
        // Only the entity type is set. The other constructor arguments are ignored, and
        // JsonFilePath and ResourceLocationType stay null.
        EntityType = typeof(TEntity);
    }

    /// <summary>
    ///     Gets the json file path.
    /// </summary>
    /// <value>The json file path.</value>
    public virtual string JsonFilePath { get; }

    /// <summary>
    ///     Gets the type of the resource location.
    /// </summary>
    /// <value>The type of the resource location.</value>
    public virtual Type ResourceLocationType { get; }

    /// <summary>
    ///     Loads the data.
    /// </summary>
    /// <returns>A task that represents the load operation.</returns>
    public override async Task LoadData()
    {
        // Loading always fails with NotImplementedException, so Entities must be filled another
        // way before SeedAllData is called.
        await Task.FromException(new NotImplementedException());
    }

    /// <summary>
    /// Same save steps as the JSON seeder: add everything, then save and commit in a single
    /// transaction.
    /// </summary>
    public override async Task SeedAllData()
    {
        var repo = UnitOfWork.GetRepository<TEntity>();
        Entities.Cast<TEntity>().ToList().ForEach(e => repo.Add(e));
        using var tran = UnitOfWork.BeginTransaction();
        await UnitOfWork.SaveAsync();
        tran.Commit();
    }
}
