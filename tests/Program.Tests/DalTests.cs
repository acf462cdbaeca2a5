/*
 * Runs the ERP data access layer against a fresh SQLite file per test. A connection string built
 * by DCUtil.CreateOC2 gives a context whose schema is created on first use. Each test writes
 * through one unit of work and reads through a new one, so the asserts see persisted rows. Covered
 * areas are the named and generic repositories, document lookups for mobile uploads, closed
 * periods, the group tree, batch inserts, row reading by column name, and the server clock.
 */
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.Data.Sqlite;

namespace Program.Tests;

/// <summary>
/// ERP.DAL on the SQLite stand-in: DCUtil.CreateOC2 on a "Data Source=....db" connection string
/// gives an ERPContext whose schema is created in the new file, and the unit of work saves and reads
/// through its repositories.
/// </summary>
public class DalTests : IDisposable
{
    /// <summary>
    /// A GUID in the name keeps every test instance on a separate file.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-dal-{Guid.NewGuid():N}.db");

    // Foreign keys are not enforced here: these tests are about the data access layer, not about the
    // relationships of the entity model (whose required keys would otherwise need every parent row).
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    public void Dispose()
    {
        // Clearing the pools releases connections that could keep the file open, so it can be
        // deleted.
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath))
            File.Delete(_dbPath);
    }

    /// <summary>
    /// Every call opens a new context on the same file, so later units of work read what earlier
    /// ones saved.
    /// </summary>
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));

    [Fact]
    public async Task Unit_of_work_on_a_new_sqlite_file_saves_a_document_and_reads_it_through_its_repository()
    {
        // The file does not exist before the first unit of work, and creating that unit of work
        // creates it.
        Assert.False(File.Exists(_dbPath));
        using (var uow = NewUnitOfWork())
        {
            Assert.True(File.Exists(_dbPath));
            uow.TipoDocRepo.Add(new tipodoc { codigo = "FV", nombre = "Factura de venta", clasedoc = "FV" });
            uow.TerceroRepo.Add(new tercero { id = "C1", nombre = "Cliente 1" });
            uow.ArticuloRepo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz" });
            var doc = new documento { tipo = "FV", tipodocID = "FV", numero = "0000000100", fecha = new DateTime(2024, 3, 1), terceroID1 = "C1" };
            doc.itarts.Add(new itart { articuloID = "A1", cantidad = 2m, vrunit = 1500m, vrtotal = 3000m, orden = 1 });
            uow.DocumentoRepo.Add(doc);
            // SaveAsync returns the rows written: tipodoc, tercero, articulo, documento and its
            // single itart make 5.
            Assert.Equal(5, await uow.SaveAsync());
        }

        using (var uow = NewUnitOfWork())
        {
            // The id is looked up by tipodoc code and document number; an unknown number gives
            // null.
            int? id = uow.DocumentoRepo.ObtenerDocumentoID("FV", "0000000100");
            Assert.NotNull(id);
            Assert.Null(uow.DocumentoRepo.ObtenerDocumentoID("FV", "0000000101"));

            // The flags load the tipodoc and itarts navigation data along with the document.
            documento doc = uow.DocumentoRepo.GetWithDetails(id.Value, includeTipodoc: true, includeItarts: true);
            Assert.Equal("Factura de venta", doc.tipodoc.nombre);
            Assert.Equal(3000m, Assert.Single(doc.itarts).vrtotal);

            // the generic repository of documento is the named one, usable as IDocumentoRepository
            Assert.Same(uow.DocumentoRepo, uow.GetRepository<documento>());
            // Both lookups return the same tracked entity, which is why Assert.Same holds for the
            // document loaded above.
            Assert.Same(doc, ((IDocumentoRepository)uow.GetRepository<documento>()).GetById(id.Value));

            // the sales documents hold the unit of work as IUnitOfWork and cast the repositories
            Fennetix.Common.Data.Core.Repositories.IUnitOfWork iuow = uow;
            Assert.IsAssignableFrom<ITerceroRepository>(iuow.GetRepository<tercero>());
            Assert.IsAssignableFrom<IArticuloRepository>(iuow.GetRepository<articulo>());
            Assert.IsAssignableFrom<IArticulobaseRepository>(iuow.GetRepository<articulobase>());
            Assert.IsAssignableFrom<IGrupoRepository>(iuow.GetRepository<grupo>());
            Assert.IsAssignableFrom<IPromocionRepository>(iuow.GetRepository<promocion>());
            Assert.Equal("Cliente 1", iuow.GetRepository<tercero>().GetById("C1").nombre);
            // An empty table counts 0 rather than failing.
            Assert.Equal(0, iuow.GetRepository<cargo>().Count());
        }
    }

    [Fact]
    public async Task Mobile_upload_checks_see_an_existing_and_a_processed_document()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PE", nombre = "Pedido" });
            uow.DocumentoRepo.Add(new documento { tipo = "PE", numero = "1", fecha = DateTime.Today });
            // Document 2 is flagged inventariado, which is what DocumentoProcesadoEnServidor
            // reports as processed.
            uow.DocumentoRepo.Add(new documento { tipo = "PE", numero = "2", fecha = DateTime.Today, inventariado = true });
            await uow.SaveAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            // Existence only needs the type and number to match; processing also needs the flag.
            Assert.True(uow.DocumentoRepo.DocumentoYaExisteEnServidor("PE", "1"));
            Assert.False(uow.DocumentoRepo.DocumentoYaExisteEnServidor("PE", "3"));
            Assert.False(uow.DocumentoRepo.DocumentoProcesadoEnServidor("PE", "1"));
            Assert.True(uow.DocumentoRepo.DocumentoProcesadoEnServidor("PE", "2"));
        }
    }

    [Fact]
    public async Task Periods_before_the_current_period_of_the_enterprise_are_closed()
    {
        using (var uow = NewUnitOfWork())
        {
            var marzo = new periodos { id = 11, empresaID = 1, ano = 2024, mes = 3 };
            uow.PeriodosRepo.Add(new periodos { id = 10, empresaID = 1, ano = 2024, mes = 2 });
            uow.PeriodosRepo.Add(marzo);
            // March is the enterprise's current period, and the closed checks are measured against
            // it.
            uow.EmpresaRepo.Add(new empresa { id = 1, nombre = "Empresa", periodo = marzo });
            await uow.SaveAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            // The enterprise id 1 comes from the seeded empresa row.
            Assert.Equal(1, uow.DC.CurrentTransactionEnterpriseID);
            // February is before March, so it is closed; March itself and the later April are
            // open.
            Assert.True(uow.PeriodosRepo.PeriodoCerrado(2024, 2));
            Assert.False(uow.PeriodosRepo.PeriodoCerrado(2024, 3));
            Assert.False(uow.PeriodosRepo.PeriodoCerrado(2024, 4));
            // A date in mid-February resolves to the period row with id 10.
            Assert.Equal(10, uow.PeriodosRepo.ObtenerPeriodo(new DateTime(2024, 2, 15)).id);
            // The last day of the current March period is the 31st.
            Assert.Equal(new DateTime(2024, 3, 31), uow.DC.CurrentPeriodLastDay);
        }
    }

    [Fact]
    public async Task Group_hierarchy_gives_ancestors_and_descendants()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.GrupoRepo.Add(new grupo { codigo = "01", nombre = "Alimentos" });
            uow.GrupoRepo.Add(new grupo { codigo = "0101", nombre = "Granos", grupopadre = "01" });
            uow.GrupoRepo.Add(new grupo { codigo = "010101", nombre = "Arroz", grupopadre = "0101" });
            uow.GrupoRepo.Add(new grupo { codigo = "02", nombre = "Aseo" });
            await uow.SaveAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            // GetJerarqIds walks from the given group up to the root, following grupopadre.
            Assert.Equal(new[] { "010101", "0101", "01" }, uow.GrupoRepo.GetJerarqIds("010101"));
            // GetHijosIds starts at the given group and lists its descendants downward, including
            // the group itself.
            Assert.Equal(new[] { "01", "0101", "010101" }, uow.GrupoRepo.GetHijosIds("01"));
            // The text ran occurs only in the name Granos, so exactly one group is found.
            var found = await uow.GrupoRepo.SearchGrupoResults("ran");
            Assert.Single(found);
        }
    }

    [Fact]
    public async Task Batch_direct_insert_writes_without_saving_other_pending_changes()
    {
        using (var uow = NewUnitOfWork())
        {
            // This marca is only added, and the unit of work is disposed without Save, so it must
            // not reach the database.
            uow.MarcaRepo.Add(new marca { codigo = "PENDIENTE", nombre = "no guardada" });
            // The batch insert writes its rows directly and returns how many were inserted,
            // without saving the pending change.
            int inserted = await uow.MarcaRepo.BatchDirectInsert(new[] { new marca { codigo = "M1", nombre = "Marca 1" }, new marca { codigo = "M2", nombre = "Marca 2" } });
            Assert.Equal(2, inserted);
        }

        using (var uow = NewUnitOfWork())
        {
            // Only M1 and M2 exist, proving the pending PENDIENTE row was never written.
            Assert.Equal(new[] { "M1", "M2" }, uow.MarcaRepo.GetQuery().Select(m => m.codigo).OrderBy(c => c).ToArray());
        }
    }

    [Fact]
    public async Task Generic_repository_of_an_entity_without_a_named_one_saves_and_reads()
    {
        // the table-sync engine asks the unit of work for the repository of any local entity
        using (var uow = NewUnitOfWork())
        {
            // For an entity with no named repository, GetRepository builds a generic RepositoryEF
            // and returns the same instance on every call.
            RepositoryEF<cargo> repo = uow.GetRepository<cargo>();
            Assert.Same(repo, uow.GetRepository<cargo>());
            repo.Add(new cargo { codigo = "C1", nombre = "Cajero" });
            repo.Add(new cargo { codigo = "C2", nombre = "Bodeguero" });
            Assert.Equal(2, await uow.SaveAsync());
        }

        using (var uow = NewUnitOfWork())
        {
            Assert.Equal(2, await uow.GetRepository<cargo>().CountAsync());
            Assert.Equal("C2", (await uow.GetRepository<cargo>().GetAsync(c => c.nombre == "Bodeguero")).codigo);
        }
    }

    /// <summary>
    /// The target type for ReadRows, with property names matching the query columns apart from
    /// case.
    /// </summary>
    private sealed class SaldoRow
    {
        public string Codigo { get; set; }
        public decimal Saldo { get; set; }
        public DateTime Fecha { get; set; }
        /// <summary>
        /// No column feeds Detalles, so it keeps its initial empty list.
        /// </summary>
        public List<string> Detalles { get; set; } = new();
    }

    [Fact]
    public void Procedure_rows_are_read_into_the_result_by_column_name()
    {
        using var uow = NewUnitOfWork();
        // The @p0 parameter gets "A". The column SALDO maps to Saldo despite its case, and the
        // extra column otra is ignored.
        var rows = uow.DC.ReadRows<SaldoRow>(
            "SELECT @p0 AS codigo, 12.5 AS SALDO, '2024-03-01 00:00:00' AS fecha, 'x' AS otra UNION ALL SELECT 'B', NULL, '2024-03-02 00:00:00', 'y'", "A");
        Assert.Equal(2, rows.Count);
        Assert.Equal("A", rows[0].Codigo);
        Assert.Equal(12.5m, rows[0].Saldo);
        Assert.Equal(new DateTime(2024, 3, 1), rows[0].Fecha);
        // The NULL saldo of the second row becomes 0.
        Assert.Equal(0m, rows[1].Saldo);
        Assert.Empty(rows[1].Detalles);
        // For a scalar type each row's single column is read directly.
        Assert.Equal(new[] { "A", "B" }, uow.DC.ReadRows<string>("SELECT @p0 UNION ALL SELECT 'B'", "A"));
    }

    [Fact]
    public void Server_clock_is_read_once_and_stamps_rise_with_elapsed_time()
    {
        using var uow = NewUnitOfWork();
        // The five-second margins on each side allow for clock skew and slow test machines.
        DateTime before = DateTime.Now.AddSeconds(-5);
        DateTime first = uow.DC.GetDateTimeWithElapsedTime(-1);
        DateTime later = uow.DC.GetDateTimeWithElapsedTime(200);
        Assert.InRange(first, before, DateTime.Now.AddSeconds(5));
        // Whatever the meaning of the −1 argument, the stamp taken with 200 must be at least 200
        // ms after the first.
        Assert.True((later - first).TotalMilliseconds >= 200);
        Assert.InRange(uow.DC.GetDateTime(), before, DateTime.Now.AddSeconds(5));
    }
}
