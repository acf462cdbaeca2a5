using System.Diagnostics;
using System.Text.Json;
using AutoMapper;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;

namespace Fennetix.Common.Data.DataSeeders;

/// <summary>Class JsonDataSeeder.</summary>
/// <typeparam name="TEntity">The type of the t entity.</typeparam>
/// <seealso cref="DataSeeder" />
public class JsonDataSeeder<TEntity> : DataSeeder where TEntity : class, new()
{
    /// <summary>
    /// Comments are skipped so the embedded JSON files may hold them; without this, deserialising a
    /// file with comments throws.
    /// </summary>
    private readonly JsonSerializerOptions _jsonOptions = new()
    {
        ReadCommentHandling = JsonCommentHandling.Skip
    };

    /// <summary>
    ///     Initializes a new instance of the <see cref="JsonDataSeeder{TEntity}" /> class.
    /// </summary>
    /// <param name="unitOfWork">The uow.</param>
    /// <param name="mapper">The mapper.</param>
    /// <param name="resourceLocationType">Type of the resource location.</param>
    /// <param name="jsonFolder">The json folder.</param>
    public JsonDataSeeder(
        IUnitOfWork unitOfWork,
        IMapper mapper,
        Type? resourceLocationType = null,
        string? jsonFolder = null) : base(unitOfWork, mapper)
    {
        EntityType = typeof(TEntity);
        // With no type given, the caller one stack frame up decides the assembly that holds the
        // resource. This only works when the constructor is called directly from the seeding code,
        // not through a helper.
        if (resourceLocationType == null)
        {
            var stackTrace = new StackTrace();
            var stackFrame = stackTrace.GetFrame(1);
            var caller = stackFrame.GetMethod();
            var type = caller.DeclaringType;
            resourceLocationType = type;
        }

        ResourceLocationType = resourceLocationType;
        if (string.IsNullOrEmpty(jsonFolder))
        {
            jsonFolder = "Resources";
        }

        // Example: assembly "Shop.Data", default folder and entity Customer give
        // "Shop.Data.Resources.Customer.json", which must match the embedded resource name
        // exactly.
        JsonFilePath =
            $"{ResourceLocationType.Assembly.GetName().Name}.{jsonFolder}.{typeof(TEntity).Name}.json";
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
        using var stream = ResourceHelper.GetResourceStream(JsonFilePath, ResourceLocationType);
        var objectData =
            await JsonSerializer.DeserializeAsync<List<TEntity>>(stream, _jsonOptions).ConfigureAwait(false);
        // A JSON literal null yields a null list here, which makes the later save throw.
        Entities = objectData;
    }

    public override async Task SeedAllData()
    {
        var repo = UnitOfWork.GetRepository<TEntity>();
        // Entities are added to the tracker before the transaction opens. Only SaveAsync runs
        // inside it, so the whole table commits or none of it does.
        Entities.Cast<TEntity>().ToList().ForEach(e => repo.Add(e));
        using var tran = UnitOfWork.BeginTransaction();
        await UnitOfWork.SaveAsync();
        tran.Commit();
    }
}
