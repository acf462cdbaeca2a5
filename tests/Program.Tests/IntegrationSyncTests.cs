/*
 * Integration tests that run table synchronizers against SQLite files in the temp folder and check
 * the rows or requests they leave behind. Each test owns two fresh database paths: Open builds a
 * unit of work on one of them, and Dispose clears the SQLite pools and deletes both files. The
 * first tests drive a synchronizer through a manager subclass whose integration model returns rows
 * either from a second database or from a given list. The WooCommerce tests swap the model's
 * HttpClient for an in-memory handler that answers from a dictionary of JSON bodies and records
 * each request and body. Every test then asserts the synchronizer's State, with SyncError as the
 * failure message, plus the local rows or the requests seen.
 */
using System.Globalization;
using System.Net;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.Factory;
using Fennetix.Common.Synchronization;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Program.Tests;

/// <summary>
/// I1: the table-sync engine of 016 on the SQLite stand-in. A synchronizer manager
/// (IntegrationSynchronizationManagerBase) runs limitepromo_synchronizer, whose integration model reads a
/// second ("central") database through IntegrationModelBase.GetRemoteGenerics and GetIdsForDelete; new,
/// changed and deleted rows reach the local table, and the second run only takes what changed since the
/// version row written by the first.
/// </summary>
public class IntegrationSyncTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test method, so Guid-named paths give every test its
    /// own local and central files and no state carries across tests.
    /// </summary>
    private readonly string _localPath = Path.Combine(Path.GetTempPath(), $"erp-i1-local-{Guid.NewGuid():N}.db");
    private readonly string _centralPath = Path.Combine(Path.GetTempPath(), $"erp-i1-central-{Guid.NewGuid():N}.db");

    public void Dispose()
    {
        // Pooled connections can keep the files open, and File.Delete would then fail, so the
        // pools are cleared before deleting.
        SqliteConnection.ClearAllPools();
        foreach (var p in new[] { _localPath, _centralPath })
            if (File.Exists(p))
                File.Delete(p);
    }

    /// <summary>
    /// Foreign Keys=False turns off SQLite's foreign key checks, so tests can insert rows whose
    /// referenced rows do not exist. Each call opens a new unit of work that the caller must
    /// dispose.
    /// </summary>
    private static UnitOfWorkEF Open(string path) => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2($"Data Source={path};Foreign Keys=False"));

    /// <summary>Model whose remote source is the central database, built the way the POS model builds its lists.</summary>
    private class CentralModel : IntegrationModelBase
    {
        /// <summary>
        /// The unit of work on the central file. It is opened and disposed by Sync around each run.
        /// </summary>
        private readonly UnitOfWorkEF _central;
        public CentralModel(UnitOfWorkEF local, UnitOfWorkEF central) : base(local, null) { _central = central; }

        /// <summary>
        /// Remote reads made by the base model go to the central database file instead of a remote
        /// server.
        /// </summary>
        protected override ERPContext RemoteDC => _central.DC;

        /// <summary>
        /// On each run this gathers the ids logged as deleted for the local table, then reads
        /// central rows created or updated at or after last_Sync_Date, plus rows whose id is in
        /// that list. It then adds one bare track row per deleted id. The double cast through
        /// object compiles for any TRemote but only succeeds when TRemote is limitepromoTrack.
        /// </summary>
        public override async Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            var idsForDelete = await GetIdsForDelete(localType.Name, typeof(TRemote).ToString());
            var result = await GetRemoteGenerics<limitepromo, limitepromoTrack>(t => t.fcreo >= last_Sync_Date || t.fupdate >= last_Sync_Date || idsForDelete.Contains(t.id));
            // A deleted id becomes a track row that carries only its key and IdToDelete. On the
            // second run this is how id 2 leaves the local table.
            result.AddRange(idsForDelete.Select(p => new limitepromoTrack { id = (int)p, IdToDelete = p }));
            return (List<TRemote>)(object)result;
        }
    }

    /// <summary>
    /// Manager for a single limitepromo synchronizer. Validations always pass, and the current
    /// version is fixed at 7, which is the numversion the first test expects in versionsincro.
    /// </summary>
    private class Manager : IntegrationSynchronizationManagerBase
    {
        /// <summary>
        /// The model is stored after the base constructor runs, so the base class sees it from the
        /// first synchronization call on.
        /// </summary>
        public Manager(UnitOfWorkEF uow, IntegrationModelBase model) : base(uow) { _IntegrationModel = model; }
        protected override void InitializeSynchronizers() => Synchronizers.Add(new limitepromo_synchronizer());
        protected override Task<bool> ValidationsBeforeSynchronizing() => Task.FromResult(true);
        protected override Task<int> GetVersionSyncActual() => Task.FromResult(7);
    }

    /// <summary>
    /// Opens both databases for one run and disposes them afterwards. The test can therefore reopen
    /// the files between runs and see only committed data.
    /// </summary>
    private async Task Sync()
    {
        using var local = Open(_localPath);
        using var central = Open(_centralPath);
        local.DC.IsLocalPOS = true; // keys are kept as the central database gives them
        // ChangesOnly is set, but CentralModel ignores the flag and always filters by
        // last_Sync_Date.
        var manager = new Manager(local, new CentralModel(local, central)) { ChangesOnly = true };
        await manager.SyncronizeAllSecuencialyAsync();
        // The manager must hold exactly the one synchronizer added by InitializeSynchronizers.
        var sync = Assert.Single(manager.Synchronizers);
        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
    }

    [Fact]
    public async Task Synchronizer_copies_new_changed_and_deleted_rows_from_the_central_database()
    {
        // Rows stamped ten days back are older than the first run. On the second run they pass the
        // date filter only if they change again.
        var old = DateTime.Now.AddDays(-10);
        using (var central = Open(_centralPath))
        {
            // The deletion log that GetIdsForDelete reads is created by hand in the central file,
            // with one id column per key type. The test fills idint because limitepromo keys are
            // int.
            central.DC.Database.ExecuteSqlRaw("CREATE TABLE IF NOT EXISTS __trackentitiesdeleted (id INTEGER PRIMARY KEY, tablename TEXT, eventdatetime TEXT, idint INTEGER, idbigint INTEGER, idlong INTEGER, idstr TEXT)");
            central.LimitePromoRepo.Add(new limitepromo { id = 1, articuloID = "A1", cantidad = 10m, activo = true, fcreo = old, fupdate = old });
            central.LimitePromoRepo.Add(new limitepromo { id = 2, articuloID = "A2", cantidad = 20m, activo = true, fcreo = old, fupdate = old });
            await central.SaveAsync();
        }
        using (var local = Open(_localPath))
        {
            // a row the local side never had from the central one stays untouched
            local.LimitePromoRepo.Add(new limitepromo { id = 50, articuloID = "LOCAL", cantidad = 1m, fcreo = old, fupdate = old });
            await local.SaveAsync();
        }

        // First run: both central rows are created ten days back, so last_Sync_Date on this run
        // must be no later than that for them to arrive.
        await Sync();

        using (var local = Open(_localPath))
        {
            var rows = local.LimitePromoRepo.GetQuery().AsNoTracking().OrderBy(t => t.id).ToList();
            // Rows 1 and 2 arrive from the central database, and row 50 stays because nothing
            // central mentions it.
            Assert.Equal(new[] { 1, 2, 50 }, rows.Select(r => r.id));
            Assert.Equal(20m, rows[1].cantidad);
            // The run records version 7 for the limitepromo table. The second run's changes-only
            // window starts from this row.
            Assert.NotNull(local.versionsincroRepo.GetQuery().AsNoTracking().SingleOrDefault(v => v.tabla == "limitepromo" && v.numversion == 7));
        }

        // central: row 1 changed, row 3 added, row 2 deleted (recorded in __trackentitiesdeleted)
        await Task.Delay(20);
        using (var central = Open(_centralPath))
        {
            // Read after the short delay, so the changed, added and deleted rows carry timestamps
            // later than the first run.
            var now = DateTime.Now;
            var one = central.LimitePromoRepo.GetQuery().Single(t => t.id == 1);
            one.cantidad = 15m;
            one.fupdate = now;
            central.LimitePromoRepo.Add(new limitepromo { id = 3, articuloID = "A3", cantidad = 30m, fcreo = now, fupdate = now });
            central.LimitePromoRepo.Remove(central.LimitePromoRepo.GetQuery().Single(t => t.id == 2));
            await central.SaveAsync();
            string table = "limitepromo";
            // ExecuteSql with an interpolated string sends table, now and 2 as parameters, not as
            // literal SQL text.
            central.DC.Database.ExecuteSql($"INSERT INTO __trackentitiesdeleted (tablename, eventdatetime, idint) VALUES ({table}, {now}, {2})");
            // a deletion older than the last synchronization is not sent again
            central.DC.Database.ExecuteSql($"INSERT INTO __trackentitiesdeleted (tablename, eventdatetime, idint) VALUES ({table}, {old}, {50})");
        }
        using (var local = Open(_localPath))
        {
            // a local edit of a row the central database did not change since the last sync is kept
            local.LimitePromoRepo.GetQuery().Single(t => t.id == 50).cantidad = 2m;
            await local.SaveAsync();
        }

        // Second run: row 1 (fupdate now) and row 3 (fcreo now) pass the date filter. Row 2
        // arrives as a deletion, and the deletion of 50 dated ten days back does not.
        await Sync();

        using (var local = Open(_localPath))
        {
            var rows = local.LimitePromoRepo.GetQuery().AsNoTracking().OrderBy(t => t.id).ToList();
            // Row 2 is gone, row 3 is added and row 50 is still there.
            Assert.Equal(new[] { 1, 3, 50 }, rows.Select(r => r.id));
            Assert.Equal(15m, rows[0].cantidad);
            Assert.Equal("A3", rows[1].articuloID);
            Assert.Equal(30m, rows[1].cantidad);
            // Row 50 keeps its local edit of 2 because the central side sent nothing for it.
            Assert.Equal(2m, rows[2].cantidad);
        }
    }

    /// <summary>Model that hands the synchronizer the given rows as the remote table.</summary>
    private class ListModel : IntegrationModelBase
    {
        /// <summary>
        /// Held as object so one model serves any synchronizer. The caller must pass a List of that
        /// synchronizer's track type, or the cast in GetRemoteTable throws.
        /// </summary>
        private readonly object _rows;
        public ListModel(UnitOfWorkEF local, object rows) : base(local, null) { _rows = rows; }
        /// <summary>
        /// The arguments are ignored, so every run sees the whole list regardless of versions or
        /// dates.
        /// </summary>
        public override Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
            => Task.FromResult((List<TRemote>)_rows);
    }

    private class ListManager : IntegrationSynchronizationManagerBase
    {
        public ListManager(UnitOfWorkEF uow, IntegrationModelBase model) : base(uow) { _IntegrationModel = model; }
        /// <summary>
        /// Starts with no synchronizers. SyncRows adds the one under test.
        /// </summary>
        protected override void InitializeSynchronizers() { }
        protected override Task<bool> ValidationsBeforeSynchronizing() => Task.FromResult(true);
        protected override Task<int> GetVersionSyncActual() => Task.FromResult(7);
    }

    /// <summary>Runs one synchronizer of 016 on the given remote rows against the local database.</summary>
    private async Task SyncRows(SynchronizerBase sync, object rows, bool localPOS)
    {
        using var local = Open(_localPath);
        // localPOS is passed to the context's IsLocalPOS, which the first test's run sets to keep
        // central keys as given.
        local.DC.IsLocalPOS = localPOS;
        var manager = new ListManager(local, new ListModel(local, rows));
        manager.Synchronizers.Add(sync);
        await manager.SyncronizeAllSecuencialyAsync();
        // Asserts completion on the synchronizer itself, since SyncRows is the one that added it
        // to the manager.
        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
    }

    [Fact]
    public async Task Cost_row_replaced_for_its_article_and_dates_while_its_id_comes_for_another_row()
    {
        var desde = new DateTime(2026, 1, 1);
        var hasta = new DateTime(2026, 1, 31);
        using (var local = Open(_localPath))
        {
            // A local cost row with id 5 for article A1 and January.
            local.ArtCostoArticuloRepo.Add(new artcostoarticulo { id = 5, articuloID = "A1", fechadesde = desde, fechahasta = hasta, vrcostopromedio = 1m });
            await local.SaveAsync();
        }

        // Remote id 7 has A1 with the same January dates, while remote id 5 now belongs to A2 in
        // February.
        await SyncRows(new artcostoarticulo_synchronizer(), new List<artcostoarticuloTrack>
        {
            new() { id = 7, articuloID = "A1", fechadesde = desde, fechahasta = hasta, vrcostopromedio = 10m },
            new() { id = 5, articuloID = "A2", fechadesde = desde.AddMonths(1), fechahasta = hasta.AddMonths(1), vrcostopromedio = 20m },
        }, localPOS: true);

        using (var local = Open(_localPath))
        {
            var rows = local.ArtCostoArticuloRepo.GetQuery().AsNoTracking().OrderBy(t => t.id).ToList();
            // Result: id 5 becomes A2 at 20 and id 7 holds A1 at 10. The A1 January cost is
            // carried by row 7, with no second row for the same article and dates.
            Assert.Equal(new[] { (5, "A2", 20m), (7, "A1", 10m) }, rows.Select(r => (r.id, r.articuloID, r.vrcostopromedio.Value)));
        }
    }

    [Fact]
    public async Task Sales_history_keeps_each_article_line_of_an_order_and_seller_links_are_not_repeated()
    {
        var fecha = new DateTime(2026, 11, 3);
        using (var local = Open(_localPath))
        {
            // A local line for order PV 0000000001 and article A1, with no id set.
            local.ventasDwRepo.Add(new ventasDw { tipoped = "PV", numeroped = "0000000001", articuloID = "A1", cantidad = 1m, fecha = fecha });
            // the client and seller pair the central database sends under another id
            local.TerVendRepo.Add(new tervend { id = 10, clienteID = "C1", vendedorID = "V1" });
            await local.SaveAsync();
        }

        // The remote sends the same A1 line under id 1 and an A2 line of the same order under id
        // 2.
        await SyncRows(new ventasDw_synchronizer(), new List<ventasDWTrack>
        {
            new() { id = 1, tipoped = "PV", numeroped = "0000000001", articuloID = "A1", cantidad = 1m, fecha = fecha },
            new() { id = 2, tipoped = "PV", numeroped = "0000000001", articuloID = "A2", cantidad = 3m, fecha = fecha },
        }, localPOS: false);
        await SyncRows(new tervend_synchronizer(), new List<tervendTrack> { new() { id = 3, clienteID = "C1", vendedorID = "V1" } }, localPOS: false);

        using (var local = Open(_localPath))
        {
            var lines = local.ventasDwRepo.GetQuery().AsNoTracking().OrderBy(t => t.articuloID).ToList();
            // One line per article: A1 is not duplicated and A2 is added with quantity 3.
            Assert.Equal(new[] { ("A1", 1m), ("A2", 3m) }, lines.Select(l => (l.articuloID, l.cantidad.Value)));
            // The remote pair C1/V1 with id 3 does not add a row. The single local row keeps id
            // 10.
            Assert.Equal(10, Assert.Single(local.TerVendRepo.GetQuery().AsNoTracking().ToList()).id);
        }
    }

    // ---- C8's WooCommerce synchronizers (022 WoocommerceSync) -------------------------------------------

    /// <summary>
    /// The shop: answers each path with its JSON ("METHOD path" first, then the bare path; a list's later pages come
    /// back empty), others with 404, and notes each request as "METHOD path" in seen and its body, if any, under that
    /// key in sent.
    /// </summary>
    private sealed class Shop(Dictionary<string, string> json, List<string> seen, Dictionary<string, string> sent) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Strips the API prefix, so "/wp-json/wc/v3/products/900" becomes "products/900", the
            // form used for the dictionary keys.
            string path = request.RequestUri.AbsolutePath["/wp-json/wc/v3/".Length..];
            seen?.Add($"{request.Method} {path}");
            // The body is read synchronously because this override returns a completed task. A
            // later request with the same key overwrites the earlier body.
            if (sent != null && request.Content != null) sent[$"{request.Method} {path}"] = request.Content.ReadAsStringAsync(cancellationToken).Result;
            // Any query with an offset other than offset=0, for example "?offset=100", gets "[]".
            // A list is therefore served only on its first page.
            bool laterPage = request.RequestUri.Query.Contains("offset=") && !request.RequestUri.Query.Contains("offset=0");
            // The method-specific key wins. A bare path key answers GET, PUT and POST alike unless
            // a "METHOD path" entry overrides it. Unknown paths get 404 with a rest_no_route body.
            return Task.FromResult(json.TryGetValue($"{request.Method} {path}", out var body) || json.TryGetValue(path, out body)
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(laterPage ? "[]" : body) }
                : new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("""{"code": "rest_no_route"}""") });
        }
    }

    /// <summary>Stores the WooCommerce settings: full (or changes-only) runs, pushing or (download) importing from the shop.</summary>
    private static void WooSettings(UnitOfWorkEF uow, bool download, bool changesOnly = false)
    {
        // Both settings are written on every call. A later call with download: false therefore
        // turns a database that imported back into one that pushes, as the category test does.
        var settings = new WoocommerceSettings(uow);
        foreach (var (setting, value) in new[] { (settings.SoloCambios, changesOnly), (settings.DescargarDatosInicialesDesdeWC, download) })
        {
            setting.Value = value;
            setting.Save(false);
        }
        // Commits both settings in one SaveChanges after each setting's Save(false).
        uow.SaveChanges();
    }

    /// <summary>
    /// Reads SQL Server's CHANGETABLE(changes T, version) as the rows of the table changes_T (id, version) the test
    /// fills, those changed after the version; SQL Server's ALTER TABLE ... [no]check constraint all does nothing
    /// (the stand-in runs with Foreign Keys=False).
    /// </summary>
    private sealed class ChangeTable : Microsoft.EntityFrameworkCore.Diagnostics.DbCommandInterceptor
    {
        public override Microsoft.EntityFrameworkCore.Diagnostics.InterceptionResult<System.Data.Common.DbDataReader> ReaderExecuting(System.Data.Common.DbCommand command,
            Microsoft.EntityFrameworkCore.Diagnostics.CommandEventData eventData, Microsoft.EntityFrameworkCore.Diagnostics.InterceptionResult<System.Data.Common.DbDataReader> result)
        {
            // Rewrites, for example, "CHANGETABLE(changes artvalortexto, @p0)" into "(SELECT *
            // FROM changes_artvalortexto WHERE version > @p0)", so the test's changes_ table acts
            // as the change-tracking result.
            command.CommandText = System.Text.RegularExpressions.Regex.Replace(command.CommandText, @"CHANGETABLE\(changes (\w+),\s*(@\w+)\)", "(SELECT * FROM changes_$1 WHERE version > $2)");
            return result;
        }

        /// <summary>
        /// Non-queries ending in "check constraint all" are suppressed and report 0 rows. Every
        /// other command runs unchanged.
        /// </summary>
        public override ValueTask<Microsoft.EntityFrameworkCore.Diagnostics.InterceptionResult<int>> NonQueryExecutingAsync(System.Data.Common.DbCommand command,
            Microsoft.EntityFrameworkCore.Diagnostics.CommandEventData eventData, Microsoft.EntityFrameworkCore.Diagnostics.InterceptionResult<int> result, CancellationToken cancellationToken = default) =>
            ValueTask.FromResult(command.CommandText.EndsWith("check constraint all") ? Microsoft.EntityFrameworkCore.Diagnostics.InterceptionResult<int>.SuppressWithResult(0) : result);
    }

    /// <summary>Runs one WooCommerce synchronizer the way IntegrationServices.IntegrateWoocommerceInventario does.</summary>
    private async Task<SynchronizerBase> SyncWoo(SynchronizerBase sync, Dictionary<string, string> shop, List<string> seen = null, Dictionary<string, string> sent = null)
    {
        // The context runs on SqlServerDialectConnection over the local file and adds the
        // ChangeTable interceptor, so the WooCommerce model's SQL runs against SQLite.
        var dc = new ERPContext(new DbContextOptionsBuilder<ERPContext>()
            .UseSqlite(new IntegrationExternalTests.SqlServerDialectConnection($"Data Source={_localPath};Foreign Keys=False")).AddInterceptors(new ChangeTable()).Options);
        using var local = UnitOfWorkEFFactory.Create(dc);
        // The shop URL and keys are placeholders. No request leaves the process once the
        // HttpClient is replaced on the next line.
        var model = WooCommerceModelFactory.GetWooCommerceIntegrationModel(local, null, "http://tienda.example/wp-json/wc/v3/", "ck_prueba", "cs_prueba");
        // Each call gets a fresh Shop, so seen and sent collect only this run's requests.
        model.API.HttpClient = new HttpClient(new Shop(shop, seen, sent));
        // Changes-only mode comes from the stored SoloCambios setting, so WooSettings must run
        // before this.
        var manager = new WoocommerceSynchronizerManager(local, model) { ChangesOnly = model.WoocommerceSettings.SoloCambios.Value };
        await manager.SyncronizeAllSecuencialyAsync(sync);
        // The synchronizer is returned so the caller can assert its State and SyncError.
        return sync;
    }

    [Fact]
    public async Task Woocommerce_tax_rate_keeps_its_value_on_a_machine_in_spanish()
    {
        using (var local = Open(_localPath))
            WooSettings(local, download: false);
        var culture = CultureInfo.CurrentCulture;
        // es-CO writes decimals with a comma. Culture-sensitive parsing of the shop's "19.0000"
        // would not yield 19, and this test checks that the value stays 19.
        CultureInfo.CurrentCulture = new CultureInfo("es-CO");
        try
        {
            var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.tariva_synchronizer(), new()
            {
                ["taxes"] = """[{"id": 5, "country": "CO", "state": "", "rate": "19.0000", "name": "IVA 19", "priority": 1, "compound": false, "shipping": true, "order": 1, "class": "standard"}]""",
            });

            Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
            using var local = Open(_localPath);
            Assert.Equal(19m, local.TarIvaRepo.GetQuery().AsNoTracking().Single(t => t.codigo_externo == "5").piva);
        }
        finally
        {
            // Restores the culture even when an assertion fails, so later tests on this thread
            // parse as before.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public async Task Woocommerce_push_creates_in_the_shop_only_the_new_article_with_a_price()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: false);
            // proc_GetSaldosArt is created here as a plain table holding the stock per article. A2
            // has 7 units.
            local.DC.Database.ExecuteSqlRaw("CREATE TABLE proc_GetSaldosArt (articuloID TEXT, cantidad NUMERIC)");
            // A1 has no price row, so the push must not create it in the shop.
            local.ArticuloRepo.Add(new articulo { id = "A1", codigo = "A1", detalle = "CAMISA", tipo = "A" });
            local.ArticuloRepo.Add(new articulo { id = "A2", codigo = "A2", detalle = "PANTALON", tipo = "A", peso = 2.5m });
            local.PrecioRepo.Add(new precio { articuloID = "A2", listprecioID = "001", valor = 1000m, valormiva = 1190m });
            local.DC.Database.ExecuteSqlRaw("INSERT INTO proc_GetSaldosArt VALUES ('A2', 7)");
            await local.SaveAsync();
        }

        var seen = new List<string>();
        var sent = new Dictionary<string, string>();
        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.articulo_synchronizer(), new()
        {
            ["products"] = "[]",
            ["POST products"] = """{"id": 901, "sku": "A2"}""",
            ["products/categories"] = "[]",
            ["products/attributes"] = "[]",
        }, seen, sent);

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        // Exactly one POST products: A2, the only article with a price.
        Assert.Single(seen, r => r == "POST products");
        var created = Newtonsoft.Json.Linq.JObject.Parse(sent["POST products"]);
        // regular_price is valormiva (1190, the price with tax, not valor 1000). Stock is 7 from
        // the table, weight is 2.5 and manage_stock is false.
        Assert.Equal((1190m, 7m, 2.5m, false), ((decimal?)created["regular_price"], (decimal?)created["stock_quantity"], (decimal?)created["weight"], (bool?)created["manage_stock"]));
    }

    [Fact]
    public async Task Woocommerce_push_adds_the_brand_to_a_shop_product_keeping_its_other_attributes()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: false);
            local.DC.Database.ExecuteSqlRaw("CREATE TABLE proc_GetSaldosArt (articuloID TEXT, cantidad NUMERIC)");
            local.MarcaRepo.Add(new marca { codigo = "5", nombre = "ACME" });
            local.ArticuloRepo.Add(new articulo { id = "A1", codigo = "A1", detalle = "CAMISA", tipo = "A", marcaID = "5" });
            await local.SaveAsync();
        }

        var sent = new Dictionary<string, string>();
        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.articulo_synchronizer(), new()
        {
            ["products"] = """[{"id": 900, "sku": "A1", "attributes": [{"id": 4, "name": "Color", "options": ["Rojo"]}]}]""",
            ["PUT products/900"] = """{"id": 900, "sku": "A1"}""",
            ["products/categories"] = "[]",
            ["products/attributes"] = """[{"id": 3, "name": "Marca"}]""",
            ["products/attributes/3/terms"] = """[{"id": 5, "name": "ACME"}]""",
        }, sent: sent);

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        var attributes = Newtonsoft.Json.Linq.JObject.Parse(sent["PUT products/900"])["attributes"];
        // The PUT keeps the existing Color value first and appends the brand as attribute 3 with
        // option ACME.
        Assert.Equal(["4 Rojo", "3 ACME"], attributes.Select(a => $"{a["id"]} {a["options"][0]}"));
    }

    [Fact]
    public async Task Woocommerce_variation_prices_are_imported_from_the_shop()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: true);
            local.DC.tariva.Add(new tariva { codigo = "19", nombre = "IVA 19", piva = 19m });
            local.DC.listprecio.Add(new listprecio { codigo = "001", nombre = "LISTA BASE" });
            local.ArticuloRepo.Add(new articulo { id = "P1", codigo = "P1", detalle = "CAMISA", tarivaID = "19" });
            // P1-R is a variant of P1 through productoID, and it matches the shop variation 401 by
            // SKU.
            local.ArticuloRepo.Add(new articulo { id = "P1-R", codigo = "P1-R", detalle = "CAMISA  ROJO", tarivaID = "19", productoID = "P1" });
            await local.SaveAsync();
        }

        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.artatributo_synchornizer(), new()
        {
            ["products"] = """[{"id": 301, "sku": "P1", "name": "CAMISA", "type": "variable", "variations": [401], "upsell_ids": []}]""",
            ["products/301/variations"] = """[{"id": 401, "sku": "P1-R", "regular_price": "11900", "attributes": [{"id": 1, "name": "Color", "option": "Rojo"}]}]""",
        });

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        using (var local = Open(_localPath))
        {
            var precio = Assert.Single(local.PrecioRepo.GetQuery().AsNoTracking().ToList());
            // The variation's 11900 is stored as valormiva. valor is 11900 / 1.19 = 10000, using
            // the article's 19% rate, in list 001.
            Assert.Equal(("P1-R", "001", 11900m, 10000m), (precio.articuloID, precio.listprecioID, precio.valormiva, precio.valor));
        }
    }

    [Fact]
    public async Task Woocommerce_price_download_skips_a_shop_product_with_no_local_article()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: true);
            local.DC.tariva.Add(new tariva { codigo = "19", nombre = "IVA 19", piva = 19m });
            local.DC.listprecio.Add(new listprecio { codigo = "001", nombre = "LISTA BASE" });
            local.ArticuloRepo.Add(new articulo { id = "P1", codigo = "P1", detalle = "CAMISA", tarivaID = "19", tipo = "A" });
            await local.SaveAsync();
        }

        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.precio_synchronizer(), new()
        {
            ["products"] = """[{"id": 301, "sku": "X9", "type": "simple", "regular_price": "5000", "variations": []}, {"id": 302, "sku": "P1", "type": "simple", "regular_price": "11900", "variations": []}]""",
        });

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        using (var local = Open(_localPath))
        {
            // Only P1 gets a price: 11900 with tax and 10000 without, at 19%. No row is made for
            // X9.
            var precio = Assert.Single(local.PrecioRepo.GetQuery().AsNoTracking().ToList());
            Assert.Equal(("P1", "001", 11900m, 10000m), (precio.articuloID, precio.listprecioID, precio.valormiva, precio.valor));
        }
    }

    [Fact]
    public async Task Woocommerce_brand_push_sends_a_renamed_brand_to_the_shop()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: false);
            // Local brand code 5 is named ACME, while the shop's term 5 under attribute 3 is still
            // named ACME VIEJA.
            local.MarcaRepo.Add(new marca { codigo = "5", nombre = "ACME" });
            await local.SaveAsync();
        }

        var seen = new List<string>();
        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.marca_synchronizer(), new()
        {
            ["products/attributes"] = """[{"id": 3, "name": "Marca"}]""",
            ["products/attributes/3/terms"] = """[{"id": 5, "name": "ACME VIEJA"}]""",
            ["PUT products/attributes/3/terms/5"] = """{"id": 5, "name": "ACME"}""",
        }, seen);

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        // The rename goes out as a single PUT to term 5, not as a new term.
        Assert.Single(seen, r => r == "PUT products/attributes/3/terms/5");
    }

    /// <summary>The attribute Color (with its shop id, if any) and its text values Rojo (10) and Azul (11) on a master article.</summary>
    private static void SeedColorValues(UnitOfWorkEF local, string codigoExterno)
    {
        // codigoExterno is the shop id stored on the attribute, and null leaves it unlinked.
        // Nothing is saved here; the caller calls SaveAsync.
        local.DC.artatributo.Add(new artatributo { id = 1, nombre = "Color", codigo_externo = codigoExterno });
        local.DC.artvalortexto.Add(new artvalortexto { id = 10, valortexto = "Rojo" });
        local.DC.artvalortexto.Add(new artvalortexto { id = 11, valortexto = "Azul" });
        // Both values hang off master article 1 under attribute 1.
        local.DC.artvaloratributoarticulomaestro.Add(new artvaloratributoarticulomaestro { id = 1, articulobasemaestroID = 1, atributoID = 1, valorID = 10 });
        local.DC.artvaloratributoarticulomaestro.Add(new artvaloratributoarticulomaestro { id = 2, articulobasemaestroID = 1, atributoID = 1, valorID = 11 });
    }

    [Fact]
    public async Task Woocommerce_text_values_run_reports_the_shop_refusing_it_and_completes_once_the_shop_answers()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: false);
            SeedColorValues(local, null);
            await local.SaveAsync();
        }

        // An empty dictionary makes every request a 404, and the run must end as Failed, not
        // Completed.
        var refused = await SyncWoo(new ERP.Integration.WoocommerceSync.artvalortexto_synchronizer(), new());
        Assert.Equal(SyncState.Failed, refused.State);

        var seen = new List<string>();
        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.artvalortexto_synchronizer(), new()
        {
            ["products/attributes"] = """[{"id": 7, "name": "Color"}]""",
            ["products/attributes/7/terms"] = """[{"id": 70, "name": "Azul", "slug": "Azul"}]""",
            ["POST products/attributes/7/terms"] = """{"id": 71, "name": "Rojo", "slug": "Rojo"}""",
        }, seen);

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        Assert.Single(seen, r => r == "POST products/attributes/7/terms");
    }

    [Fact]
    public async Task Woocommerce_text_values_changes_only_run_sends_the_changed_value()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: false, changesOnly: true);
            // The change table marks only value 10 (Rojo), at version 5.
            local.DC.Database.ExecuteSqlRaw("CREATE TABLE changes_artvalortexto (id INTEGER, version INTEGER)");
            local.DC.Database.ExecuteSqlRaw("INSERT INTO changes_artvalortexto VALUES (10, 5)");
            SeedColorValues(local, "7");
            await local.SaveAsync();
        }

        var seen = new List<string>();
        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.artvalortexto_synchronizer(), new()
        {
            ["products/attributes"] = """[{"id": 7, "name": "Color"}]""",
            ["products/attributes/7/terms"] = "[]",
            ["POST products/attributes/7/terms"] = """{"id": 71, "name": "Rojo", "slug": "Rojo"}""",
        }, seen);

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        Assert.Single(seen, r => r == "POST products/attributes/7/terms");
    }

    [Fact]
    public async Task Woocommerce_related_items_download_adds_only_the_links_not_yet_stored()
    {
        using (var local = Open(_localPath))
        {
            WooSettings(local, download: true);
            // The A–B link of type 1 already exists locally.
            local.DC.articulorelacion.Add(new articulorelacion { articulo1ID = "A", articulo2ID = "B", articulotiporelacionID = 1 });
            await local.SaveAsync();
        }

        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.articulorelacion_synchornizer(), new()
        {
            ["products"] = """[{"id": 1, "sku": "A", "upsell_ids": [2, 3]}, {"id": 2, "sku": "B", "upsell_ids": []}, {"id": 3, "sku": "C", "upsell_ids": []}]""",
        });

        Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        using (var local = Open(_localPath))
            Assert.Equal(new[] { ("A", "B"), ("A", "C") }, local.DC.articulorelacion.AsNoTracking().OrderBy(r => r.articulo2ID).AsEnumerable().Select(r => (r.articulo1ID, r.articulo2ID)));
    }

    [Fact]
    public async Task Woocommerce_related_items_download_the_shop_refuses_is_not_reported_as_completed()
    {
        using (var local = Open(_localPath))
            WooSettings(local, download: true);

        // Every request gets a 404, so the download must be reported as Failed.
        var sync = await SyncWoo(new ERP.Integration.WoocommerceSync.articulorelacion_synchornizer(), new());

        Assert.Equal(SyncState.Failed, sync.State);
    }

    [Fact]
    public async Task Woocommerce_category_imported_with_a_description_is_not_created_again_by_the_push()
    {
        using (var local = Open(_localPath))
            WooSettings(local, download: true);
        // Category 15 carries description G01. The same shop answers both the download and the
        // push.
        var shop = new Dictionary<string, string>
        {
            ["products/categories"] = """[{"id": 15, "name": "ASEO", "slug": "aseo", "description": "G01", "parent": 0}]""",
        };
        var download = await SyncWoo(new ERP.Integration.WoocommerceSync.grupo_synchronizer(), shop);
        Assert.True(download.State == SyncState.Completed, download.SyncError?.ToString());

        using (var local = Open(_localPath))
            WooSettings(local, download: false);
        var seen = new List<string>();
        var push = await SyncWoo(new ERP.Integration.WoocommerceSync.grupo_synchronizer(), shop, seen);

        // The push finds the imported group among the shop's categories instead of posting it as
        // new.
        Assert.DoesNotContain("POST products/categories", seen);
        Assert.True(push.State == SyncState.Completed, push.SyncError?.ToString());
    }
}
