/*
 * Checks two parallel repository and unit-of-work stacks against a real SQLite file in the temp
 * folder. Each test opens several units of work in turn over the same file. Later blocks therefore
 * read, through a fresh context, what earlier blocks saved. The newer stack gets its context from
 * a factory, while the older one gets options built by hand. Every test has its own file, and
 * Dispose clears the SQLite connection pools before deleting it, because a pooled connection can
 * keep the file in use.
 */
using Fennetix.Common.Data.Context;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Data.Tools.DataSeeders;
using Microsoft.EntityFrameworkCore;
using EF = Fennetix.Common.Data.EntityFramework;

namespace Program.Tests;

// EF repositories and unit of work saving and reading on SQLite (018, and 019, the older copy).
public class LibDataTests : IDisposable
{
    public class Article
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int Stock { get; set; }
    }

    public class StoreContext : CommonDbContext
    {
        public StoreContext(DbContextOptions options) : base(options) { }
        public DbSet<Article> Articles { get; set; }
    }

    /// <summary>
    /// The last block of the first test reads through ArticleRepo without ever assigning it, so the
    /// test expects the base unit of work to fill this property.
    /// </summary>
    public class StoreUnitOfWork : Fennetix.Common.Data.Repositories.UnitOfWork
    {
        public StoreUnitOfWork(StoreContext context) : base(context) { }
        public Fennetix.Common.Data.Repositories.Repository<Article> ArticleRepo { get; set; }
    }

    public class OldStoreContext : EF.Context.CommonDbContextBase
    {
        public OldStoreContext(DbContextOptions options) : base(options) { }
        public DbSet<Article> Articles { get; set; }
    }

    public class OldStoreUnitOfWork : EF.Repositories.UnitOfWork
    {
        public OldStoreUnitOfWork(OldStoreContext context) : base(context) { }
        public EF.Repositories.Repository<Article> ArticleRepo { get; set; }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, and the Guid gives each one its own database
    /// file.
    /// </summary>
    private readonly string _dbFile = Path.Combine(Path.GetTempPath(), $"libdata-{Guid.NewGuid():N}.db");

    public void Dispose()
    {
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(_dbFile);
    }

    [Fact]
    public async Task RepositoryAndUnitOfWorkSaveAndRead()
    {
        var factory = new SqliteDbContextFactory<StoreContext>(false, _dbFile);
        using (var uow = new StoreUnitOfWork(factory.CreateDbContext()))
        {
            // EnsureCreated builds the Articles table from the model on the file's first use.
            // Later blocks of the test rely on the table already existing.
            uow.Context.Database.EnsureCreated();
            var repo = uow.GetRepository<Article>();
            repo.Add(new[] { new Article { Code = "A", Stock = 5 }, new Article { Code = "B", Stock = 0 }, new Article { Code = "C", Stock = 9 } });
            // Before Save, the repository reports the three new entities as Added and none as
            // Untracked.
            Assert.Equal(3, repo.GetEntities(RepositoryEntityState.Added).Count());
            Assert.Empty(repo.GetEntities(RepositoryEntityState.Untracked));
            // Save returns the number of rows written, here three inserts.
            Assert.Equal(3, uow.Save());
        }

        using (var uow = new StoreUnitOfWork(factory.CreateDbContext()))
        {
            // Fetching the repository through the IUnitOfWork interface checks that this route
            // also yields a working typed repository.
            IRepository<Article> repo = ((IUnitOfWork)uow).GetRepository<Article>();
            Assert.Equal(3, repo.Count());
            var c = await repo.GetAsync(a => a.Code == "C");
            Assert.Equal(9, c.Stock);
            // An entity loaded by a query starts as Unchanged. Update switches it to Modified, and
            // SaveAsync then writes it.
            Assert.Equal(RepositoryEntityState.Unchanged, repo.GetRepositoryEntityState(c));

            c.Stock = 4;
            repo.Update(c);
            Assert.Equal(RepositoryEntityState.Modified, repo.GetRepositoryEntityState(c));
            await uow.SaveAsync();

            // Raw SQL takes positional parameters named @p0 and up. After the update the stocks
            // are 5, 0 and 4, so two rows are above 0. SQLite returns COUNT as a long.
            Assert.Equal(2L, uow.ExecuteScalar<long>("SELECT COUNT(*) FROM Articles WHERE Stock > @p0", 0));
            // Bulk delete straight in the database.
            Assert.Equal(1, await repo.DeleteAsync(a => a.Stock == 0));
        }

        using (var uow = new StoreUnitOfWork(factory.CreateDbContext()))
        {
            // A new context sees the final state: B has been deleted, and C keeps the stock of 4
            // saved earlier.
            Assert.Equal(new[] { "A:5", "C:4" }, uow.ArticleRepo.GetQuery().OrderBy(a => a.Code).Select(a => a.Code + ":" + a.Stock).ToArray());
        }
    }

    [Fact]
    public async Task OlderRepositoryCopySavesAndReads()
    {
        // No factory is used here, so the options are built by hand with the helper's connection
        // string for the same file.
        var options = new DbContextOptionsBuilder<OldStoreContext>()
            .UseSqlite(EF.Context.SqliteDbContextHelper.CreateConnectionString(_dbFile)).Options;
        using (var uow = new OldStoreUnitOfWork(new OldStoreContext(options)))
        {
            uow.Context.Database.EnsureCreated();
            uow.ArticleRepo.Add(new Article { Code = "X", Stock = 2 });
            uow.Save();
        }

        using (var uow = new OldStoreUnitOfWork(new OldStoreContext(options)))
        {
            var x = uow.GetRepository<Article>().Get(a => a.Code == "X");
            Assert.Equal(2, x.Stock);
            Assert.Equal(RepositoryEntityState.Unchanged, uow.ArticleRepo.GetRepositoryEntityState(x));
            // A newly built Article was never attached, so it reports Untracked, unlike the
            // queried X, which is Unchanged.
            Assert.Equal(RepositoryEntityState.Untracked, uow.ArticleRepo.GetRepositoryEntityState(new Article()));
            Assert.Equal(1L, await uow.ExecuteScalarAsync<long>("SELECT COUNT(*) FROM Articles WHERE Code = @p0", "X"));
            // DeleteAsync with no predicate removes every row, here the single X, and returns the
            // count.
            Assert.Equal(1, await uow.ArticleRepo.DeleteAsync());
            Assert.Equal(0, uow.ArticleRepo.Count());
        }
    }

    [Fact]
    public void CastedRepositoryTakesListsAndHelpersKeepValidInput()
    {
        var factory = new SqliteDbContextFactory<StoreContext>(false, _dbFile);
        using (var uow = new StoreUnitOfWork(factory.CreateDbContext()))
        {
            uow.Context.Database.EnsureCreated();
            // Cast<object> gives a repository typed as object over the same Article set, and its
            // Add accepts a list of objects.
            var asObjects = uow.GetRepository<Article>().Cast<object>();
            asObjects.Add(new List<object> { new Article { Code = "A" }, new Article { Code = "B" } });
            Assert.Equal(2, uow.Save());
        }

        // RemoveComments strips the trailing // comment but keeps the // inside the quoted string,
        // so the result still parses as JSON.
        var seed = JsonCUtils.RemoveComments("{\n  \"url\": \"https://erp.example/api\" // service address\n}");
        Assert.Equal("https://erp.example/api", System.Text.Json.JsonDocument.Parse(seed).RootElement.GetProperty("url").GetString());

        // SQL authentication with no password given.
        Assert.Contains("User ID=sa", Fennetix.Common.Data.SqlServerHelper.CreateConnectionString("srv", "erp", "sa"));
    }
}
