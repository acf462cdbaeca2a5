/*
 * Drives the console end to end. Run starts ERP.Consola.dll through the dotnet host inside the
 * test's own folder, with HOME and the mail variables set for that test, and returns the exit code
 * with the joined output. A typical test first seeds a SQLite file through Db and Uow. It then
 * calls SqliteConnection.ClearAllPools so no pooled connection of the test process holds that file
 * while the child process uses it. Next it runs the console, and finally it opens the same file
 * again to check what was written. Tests that need other settings call Settings, directly or
 * through Shop, before Run, because Run picks up the _console path that Settings leaves. Local
 * hosts for mail, SOAP and the shop are started before the run and disposed after it by await
 * using.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.Data.Sqlite;
using PellarelService;
using SendGridApi;
using WooCommerceShop;

namespace Program.Tests;

/// <summary>
/// The console (012) run as its own process, from its own build output (its runtimeconfig, deps and shipped
/// appsettings.json, whose "Data Source=....db" names are relative to the working folder): C1 argument errors,
/// C3 Dynamics AX up to its configured service address, C5/C7 Vision/Oceanic flat files into the SQLite stand-in, C6
/// orders out to a PEDIDOS_ file, C12 Pellarel through the SOAP and SendGrid stand-ins, C8/C9 WooCommerce through the
/// shop stand-in. Each run gets its own working folder, also used as HOME, so the logs (application data:
/// $HOME/.config) land there; a run that needs other settings gets its own copy of the output folder.
/// </summary>
public class ConsoleTests : IDisposable
{
    /// <summary>
    /// A fresh folder per instance. xUnit builds a new instance for every test, so each test gets
    /// its own databases, logs and output files, and Dispose removes them again.
    /// </summary>
    private readonly string _work = Path.Combine(Path.GetTempPath(), "consola-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Settings sets this to the copied dll, so every later Run of the same test uses the changed
    /// appsettings.json.
    /// </summary>
    private string _console; // ERP.Consola.dll run; null: the one in 012's output folder

    // Application data is $HOME/.config; .NET gives it only when the folder exists.
    public ConsoleTests() => Directory.CreateDirectory(Path.Combine(_work, ".config"));

    public void Dispose()
    {
        // Pooled SQLite connections keep the database files open, so they are released before the
        // folder is deleted. A delete that still fails with IOException is ignored, so cleanup
        // never fails a test.
        SqliteConnection.ClearAllPools();
        try { Directory.Delete(_work, true); } catch (IOException) { }
    }

    /// <summary>ERP.Consola.dll in 012's own output folder, built with the same configuration as the tests.</summary>
    private static string ConsoleDll()
    {
        _ = typeof(ERP.Consola.LogFileHelper); // the test project references 012, so it is built first
        // AppContext.BaseDirectory ends with a separator. Trimming it makes Name the framework
        // folder and Parent.Name the configuration folder of the test output.
        var tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var root = tfm;
        while (root != null && !File.Exists(Path.Combine(root.FullName, "Program.slnx"))) root = root.Parent;
        Assert.NotNull(root);
        // The console's path mirrors the tests' own bin/<configuration>/<framework> layout under
        // 012_ERPConsola, so both projects must be built with the same configuration. A missing
        // file fails with its path as the message.
        var dll = Path.Combine(root.FullName, "012_ERPConsola", "bin", tfm.Parent.Name, tfm.Name, "ERP.Consola.dll");
        Assert.True(File.Exists(dll), dll);
        return dll;
    }

    private (int ExitCode, string Output) Run(Dictionary<string, string> env, params string[] args)
    {
        // When DOTNET_HOST_PATH is set, it names the dotnet host running the tests; otherwise
        // dotnet is looked up on PATH.
        var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            WorkingDirectory = _work,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // The dll is the host's first argument and the test's arguments follow unchanged.
        // ArgumentList passes each one as a single argument, so folder paths containing spaces
        // stay whole.
        psi.ArgumentList.Add(_console ?? ConsoleDll());
        foreach (var a in args) psi.ArgumentList.Add(a);
        // On Unix, .NET takes application data from XDG_CONFIG_HOME when it is set, and otherwise
        // from $HOME/.config. Setting HOME and removing XDG_CONFIG_HOME therefore sends the logs
        // into _work/.config. The SendGrid variables are removed so the machine's own values never
        // reach the run.
        psi.Environment["HOME"] = _work;
        psi.Environment.Remove("XDG_CONFIG_HOME");
        psi.Environment.Remove("SENDGRID_API_KEY");
        psi.Environment.Remove("SENDGRID_API_HOST");
        // Applied last, so a test's own variables win over the ones removed or set above; for
        // example, the C6 tests put back SENDGRID_API_KEY here.
        foreach (var e in env ?? new()) psi.Environment[e.Key] = e.Value;
        using var p = Process.Start(psi);
        // Both pipes are drained asynchronously before waiting. Reading them one after the other
        // only after exit could block the child once a pipe buffer fills.
        var stdout = p.StandardOutput.ReadToEndAsync();
        var stderr = p.StandardError.ReadToEndAsync();
        // 300_000 ms is five minutes. On timeout the whole process tree is killed, and the
        // exception names the arguments of the run.
        if (!p.WaitForExit(300_000)) { p.Kill(true); throw new TimeoutException(string.Join(" ", args)); }
        // stdout comes first, then stderr, so the Contains checks see a message written to either
        // stream.
        return (p.ExitCode, stdout.Result + stderr.Result);
    }

    /// <summary>
    /// Log files in Integrador&lt;tag&gt; under application data whose name starts with prefix. The console joins
    /// that path with backslashes, which on Linux stay in the names, so both separators are accepted.
    /// </summary>
    private string[] Logs(string folder, string prefix) => Directory.GetFiles(_work, "*", SearchOption.AllDirectories)
        .Where(f => f.Replace('\\', '/').Contains("/.config/" + folder + "/" + prefix))
        .ToArray();

    /// <summary>
    /// The console reads appsettings.json from its own folder: runs with other settings ("Section:Key" = value) use a
    /// folder of their own holding the console's own files and appsettings.json, with links to the rest of the output.
    /// </summary>
    private void Settings(Dictionary<string, string> settings)
    {
        // Every entry of the console's output folder is mirrored into _work/app.
        var bin = Path.GetDirectoryName(ConsoleDll());
        var app = Directory.CreateDirectory(Path.Combine(_work, "app")).FullName;
        foreach (var entry in Directory.GetFileSystemEntries(bin))
        {
            var target = Path.Combine(app, Path.GetFileName(entry));
            // Only the console's own files and appsettings.json are real copies; every dependency
            // is a symbolic link. The settings written below therefore never touch the shared
            // output folder that other tests run from.
            if (Path.GetFileName(entry).StartsWith("ERP.Consola.") || Path.GetFileName(entry) == "appsettings.json") File.Copy(entry, target);
            else File.CreateSymbolicLink(target, entry);
        }
        // Each key is split on ':' and only its first two parts are used. For example,
        // "WooCommerce:Url" sets json["WooCommerce"]["Url"], so the section must already exist in
        // the shipped file. Values are always written as JSON strings.
        var json = JsonNode.Parse(File.ReadAllText(Path.Combine(app, "appsettings.json")));
        foreach (var setting in settings)
            json[setting.Key.Split(':')[0]][setting.Key.Split(':')[1]] = setting.Value;
        File.WriteAllText(Path.Combine(app, "appsettings.json"), json.ToJsonString());
        // Left for Run; from here on this test runs the copy, not the shared build output.
        _console = Path.Combine(app, "ERP.Consola.dll");
    }

    /// <summary>
    /// An absolute path into _work. The console's relative "Data Source" names resolve in the same
    /// working folder, so test and console open one and the same file.
    /// </summary>
    private string Db(string file) => "Data Source=" + Path.Combine(_work, file);

    /// <summary>
    /// Callers dispose this unit of work and then clear the pools before the console runs, since
    /// the child process needs the file free.
    /// </summary>
    private UnitOfWorkEF Uow(string file) => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(Db(file)));

    // ---- C1 -------------------------------------------------------------------------------------------

    [Fact]
    public void C1_no_arguments_writes_the_error_log_and_returns()
    {
        // With no arguments there is no profile yet, so the log lands in IntegradorPRITELOR;
        // argument errors still end with exit code 0.
        var (code, output) = Run(null);
        Assert.Equal(0, code);
        Assert.Contains("No se suministraron parámetros", output);
        var log = Assert.Single(Logs("IntegradorPRITELOR", "error_"));
        Assert.Contains("No se suministraron parámetros para ejecutar la tarea de integración", File.ReadAllText(log));
    }

    [Fact]
    public void C1_unknown_profile_writes_the_profile_error_log_and_returns()
    {
        // An unknown profile with a valid-looking operation: the log folder still takes the name
        // given, IntegradorNada.
        var (code, output) = Run(null, "Nada", "IntegrarCatalogos");
        Assert.Equal(0, code);
        var log = Assert.Single(Logs("IntegradorNada", "IntegradorErrorPerfil_"));
        Assert.Contains("El perfil de integración suministrado 'Nada' no es un perfil válido", File.ReadAllText(log));
        Assert.Contains("no es un perfil válido", output);
    }

    [Fact]
    public void C1_missing_operation_writes_the_parameter_error_log_and_returns()
    {
        // A valid profile with no operation; the check that no .db file exists shows the run
        // stopped before touching data.
        var (code, _) = Run(null, "Vision");
        Assert.Equal(0, code);
        var log = Assert.Single(Logs("IntegradorVision", "IntegradorErrorParametros_"));
        Assert.Contains("El parámetro 'operacion' no se suministró", File.ReadAllText(log));
        Assert.Empty(Directory.GetFiles(_work, "*.db")); // returned before opening any database
    }

    // ---- C3 -------------------------------------------------------------------------------------------

    [Fact]
    public async Task C3_dynamics_ax_master_data_calls_the_query_service_at_the_configured_address()
    {
        // Port 0 lets the system pick a free port. All three service addresses in the copied
        // settings point at that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var services = $"net.tcp://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/DynamicsAx/Services/";
        Settings(new()
        {
            ["DynamicsAX:QueryService"] = services + "QueryService",
            ["DynamicsAX:SMAServiceOrderQService"] = services + "SMAServiceOrderQService",
            ["DynamicsAX:SRFSMAOrderServices"] = services + "SRFSMAOrderServices",
        });
        // Accepts the first connection and returns its first read as text. The listener never
        // answers, so the test asserts only the exit code and the address the console sent.
        var received = Task.Run(async () =>
        {
            using var client = await listener.AcceptTcpClientAsync();
            var buffer = new byte[4096];
            return Encoding.UTF8.GetString(buffer, 0, await client.GetStream().ReadAsync(buffer)); // the net.tcp preamble names the address called
        });

        var (code, output) = Run(null, "DynamicsAX2012R3", "IntegrarCatalogos");

        // Stopping the listener ends a pending accept with an exception. A console that never
        // connected therefore fails the await below instead of hanging.
        listener.Stop();
        Assert.Equal(0, code);
        Assert.Contains(services + "QueryService", await received);
    }

    // ---- C5 / C7 --------------------------------------------------------------------------------------

    /// <summary>One record of each Vision flat file (pipe-delimited, FileHelpers layouts of 022's vision_* classes).</summary>
    private string WriteVisionFiles()
    {
        // The trailing separator lets each file name be appended directly; the same string is
        // passed to the console as its folder argument.
        var dir = Path.Combine(_work, "vision") + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        File.WriteAllText(dir + "FADTAB.TXT", "Z01|NORTE\r\n");
        File.WriteAllText(dir + "TIDTIPOS.TXT", "IM|19|IVA 19|19\r\n");
        // Fields six to eight of this record (1500, 1400, 1300) are the three list prices that C5
        // expects with tax added.
        File.WriteAllText(dir + "SALDOS2.TXT",
            "A001|SKU1|ARROZ 500G|10|7701234567890|1500|1400|1300|0|0|0|0|0|0|0|19|0|0|||0|0|5|||N|M01|MARCA UNO|\r\n");
        File.WriteAllText(dir + "TIDSUS.TXT", "A001|A001|A002|ARROZ SUSTITUTO|1500|1400\r\n");
        File.WriteAllText(dir + "FADCLI.TXT", "C001|TIENDA LA ESQUINA|CALLE 1|3001234567|500000|1|V01|Z01|30|A||ANTIOQUIA|MEDELLIN|CONTADO|CC|0\r\n");
        File.WriteAllText(dir + "CADMAE2.TXT", "C001|F-100|2026-11-01|2026-12-01|119000|100000|19000|V01|VENDEDOR UNO|0|0|0|0|0|0|0|0\r\n");
        File.WriteAllText(dir + "VEDVEN.TXT", "V01|VENDEDOR UNO|1234\r\n");
        return dir;
    }

    [Fact]
    public void C5_vision_catalogues_read_the_flat_files_into_the_erp_database()
    {
        var folder = WriteVisionFiles();
        using (var seed = Uow("erp_weldario.db"))
        {
            // the article of the file's SKU and its tax rate, so its list prices join
            seed.DC.tariva.Add(new tariva { codigo = "19", nombre = "IVA 19", piva = 19m });
            // The article's id equals SALDOS2's second field, SKU1, so the prices read for that
            // SKU attach to it; its tax rate 19 carries the piva used for the prices.
            seed.ArticuloRepo.Add(new articulo { id = "SKU1", codigo = "SKU1", detalle = "ARROZ 500G", nombre = "ARROZ 500G", tarivaID = "19" });
            seed.SaveChanges();
        }
        // Releases the file held by the seeding connection's pool before the console process opens
        // it.
        SqliteConnection.ClearAllPools();
        // The fourth argument is the flat-file folder; the fifth is passed but not checked by this
        // test.
        var (code, output) = Run(null, "Vision", "IntegrarCatalogos", folder, "x");
        Assert.Equal(0, code);
        using var uow = Uow("erp_weldario.db");
        var zona = uow.DC.zona.SingleOrDefault(z => z.codigo == "Z01");
        // When the zone is missing, the message carries the console output and every logerror.txt
        // found under _work.
        Assert.True(zona != null, output + string.Join("\n", Directory.GetFiles(_work, "*logerror.txt", SearchOption.AllDirectories).Select(File.ReadAllText)));
        Assert.Equal("NORTE", zona.nombre);
        // lists 1-3 of SALDOS2 (1500, 1400, 1300 before tax), with the 19% tax added
        var precios = uow.DC.precio.Where(p => p.articuloID == "SKU1").OrderBy(p => p.listprecioID).Select(p => new { p.listprecioID, p.valor }).ToList();
        Assert.True(precios.Count == 3, string.Join("\n", Logs("IntegradorVision", "").Select(File.ReadAllText)));
        // Worked numbers: 1500 × 1.19 = 1785, 1400 × 1.19 = 1666 and 1300 × 1.19 = 1547, in list
        // order 1, 2, 3.
        Assert.Equal(new (string, decimal?)[] { ("1", 1785m), ("2", 1666m), ("3", 1547m) }, precios.Select(p => (p.listprecioID, p.valor)));
    }

    [Fact]
    public void C7_oceanic_catalogues_go_to_the_ERPContextPruebaWeldaRio_database()
    {
        var folder = WriteVisionFiles();
        // Same files and arguments as C5; only the profile differs. The profile alone chooses the
        // database file, so C5's file must never appear while the zone is read from the other one.
        var (code, _) = Run(null, "Oceanic", "IntegrarCatalogos", folder, "x");
        Assert.Equal(0, code);
        Assert.False(File.Exists(Path.Combine(_work, "erp_weldario.db")));
        using var uow = Uow("erp_prueba_weldario.db");
        Assert.Equal("NORTE", uow.DC.zona.Single(z => z.codigo == "Z01").nombre);
    }

    // ---- C6 -------------------------------------------------------------------------------------------

    [Fact]
    public async Task C6_vision_documents_write_the_received_order_and_receipt_to_PEDIDOS_and_RECAUDOS_files()
    {
        // The creation time; its day as yyyyMMdd appears in both expected file names.
        var logfecreo = new DateTime(2026, 12, 10, 9, 30, 0);
        using (var uow = Uow("erp_weldario.db"))
        {
            uow.DC.empresa.Add(new empresa { id = 1 }); // the company the order belongs to
            var settings = new SpecialCompanySettings(uow, null); // who gets the report of each file's mark-as-sent (raw T-SQL, fails on SQLite)
            settings.CorreosNotificacionIntegracion.Value = "ops@weldario.example";
            settings.CorreosNotificacionIntegracion.Save(false);
            settings.CorreoNotificacionesEmpresa.Value = "erp@weldario.example";
            settings.CorreoNotificacionesEmpresa.Save(false);
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo });
            uow.TerceroRepo.Add(new tercero { id = "C001", nombre = "TIENDA LA ESQUINA" });
            // Salesman V01's representative is 07, and that code is part of both expected file
            // names.
            uow.TerceroRepo.Add(new tercero { id = "07", nombre = "REPRESENTANTE SIETE", esrepvend = true });
            uow.TerceroRepo.Add(new tercero { id = "V01", nombre = "VENDEDOR UNO", repvendID = "07" });
            // stored as Vision's catalogue run stores it: codigo the SKU, codigo2 Vision's code, detalle the name
            uow.ArticuloRepo.Add(new articulo { id = "A001", codigo = "SKU1", codigo2 = "A001", detalle = "ARROZ 500G", nombre = "ARROZ 500G" });
            var doc = new documento
            {
                empresaID = 1, tipo = "PE", tipodocID = "PE", numero = "0000000123", fecha = logfecreo.Date, logfecreo = logfecreo,
                terceroID = "C001", terceroID1 = "C001", vendedorID = "V01", observac = "Entregar en la mañana",
                estadofludoc = EstadosFludoc.RecibidoEnServidor.Codigo, revisado = null,
            };
            // One line: 2 × 1500 = 3000.
            doc.itarts.Add(new itart { articuloID = "A001", cantidad = 2m, vrunit = 1500m, vrprecio = 1500m, vrtotal = 3000m, orden = 1 });
            uow.DocumentoRepo.Add(doc);
            // a receipt of the same salesman paying an invoice: its receivable and cash accounts are typed in ctas
            uow.TipoDocRepo.Add(new tipodoc { codigo = "RC", nombre = "Recibo", clasedoc = ClasesComprobante.ReciboDeCaja.Codigo });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "FV", nombre = "Factura", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            uow.DC.cuenta.AddRange(new cuenta { codigo = "130505", nombre = "CLIENTES" }, new cuenta { codigo = "110505", nombre = "CAJA" });
            uow.DC.ctas.Add(new ctas { cuentaID = "130505", tipocuentaEnum = TipoCuentaEnum.CuentaPorCobrar.ToString() });
            uow.DC.ctas.Add(new ctas { cuentaID = "110505", tipocuentaEnum = TipoCuentaEnum.CajasBancos.ToString() });
            // The invoice being paid. The receipt line points at it through documentorela, and FV
            // followed by its number is what the receipts file must show.
            var factura = new documento { empresaID = 1, tipo = "FV", numero = "0000000100", fecha = logfecreo.Date, terceroID = "C001", terceroID1 = "C001" };
            var recibo = new documento
            {
                empresaID = 1, tipo = "RC", tipodocID = "RC", numero = "0000000456", fecha = logfecreo.Date, logfecreo = logfecreo,
                terceroID = "C001", terceroID1 = "C001", cobradorID = "V01", estadofludoc = EstadosFludoc.RecibidoEnServidor.Codigo,
            };
            // 50000 is credited to the receivable account and the same amount debited to cash, so
            // the receipt balances.
            recibo.itcontabs.Add(new itcontab { cuentaID = "130505", credito = 50000m, documentorela = factura, detalle = "Abono factura" });
            recibo.itcontabs.Add(new itcontab { cuentaID = "110505", debito = 50000m, detalle = "Caja" });
            uow.DocumentoRepo.Add(factura);
            uow.DocumentoRepo.Add(recibo);
            uow.SaveChanges();
        }
        SqliteConnection.ClearAllPools();
        // Ends with a separator because the expected file paths below are built by concatenation.
        var outFolder = Path.Combine(_work, "entrega") + Path.DirectorySeparatorChar;

        // Mail sent during the run goes to this host on a free port, which stores it under
        // _work/correos. The same key SG.prueba is handed to the console through the environment.
        await using var sendGrid = await SendGridApiHost.StartAsync(Path.Combine(_work, "correos"), 0, "SG.prueba");
        // The last argument is the folder the PEDIDOS_ and RECAUDOS_ files are expected in.
        var (code, output) = Run(new() { ["SENDGRID_API_KEY"] = "SG.prueba", ["SENDGRID_API_HOST"] = sendGrid.BaseUrl }, "Vision", "IntegrarDocumentos", "northfield", outFolder);

        Assert.Equal(0, code);
        // Expected name: PEDIDOS_, then the creation day as yyyyMMdd, then _PED, then the
        // representative code 07, then the order number 0000000123 cut to its last seven digits,
        // 0000123.
        var file = outFolder + "PEDIDOS_20261210_PED07" + "0000123" + ".txt";
        Assert.True(File.Exists(file), output + string.Join(",", Directory.Exists(outFolder) ? Directory.GetFiles(outFolder) : Array.Empty<string>())
            + string.Join("\n", Logs("IntegradorVision", "").Select(f => f + ":\n" + File.ReadAllText(f))));
        var line = File.ReadAllText(file);
        Assert.Contains("A001", line); // Vision's article code
        Assert.Contains("ARROZ 500G", line);
        // For receipts the prefix is RC07, and the number 0000000456 keeps its last eight digits,
        // 00000456.
        var recaudos = outFolder + "RECAUDOS_20261210_RC07" + "00000456" + ".txt";
        Assert.True(File.Exists(recaudos), string.Join("\n", Logs("IntegradorVision", "").Select(File.ReadAllText)));
        Assert.Contains("FV0000000100", File.ReadAllText(recaudos)); // the invoice paid
    }

    [Fact]
    public async Task C6_vision_receipt_lines_carry_the_net_paid_amount_and_stay_one_record_each()
    {
        var logfecreo = new DateTime(2026, 12, 10, 9, 30, 0);
        using (var uow = Uow("erp_weldario.db"))
        {
            uow.DC.empresa.Add(new empresa { id = 1 });
            var settings = new SpecialCompanySettings(uow, null); // who gets the report of the mark-as-sent (raw T-SQL, fails on SQLite)
            settings.CorreosNotificacionIntegracion.Value = "ops@weldario.example";
            settings.CorreosNotificacionIntegracion.Save(false);
            settings.CorreoNotificacionesEmpresa.Value = "erp@weldario.example";
            settings.CorreoNotificacionesEmpresa.Save(false);
            uow.TerceroRepo.Add(new tercero { id = "C001", nombre = "TIENDA LA ESQUINA" });
            uow.TerceroRepo.Add(new tercero { id = "07", nombre = "REPRESENTANTE SIETE", esrepvend = true });
            uow.TerceroRepo.Add(new tercero { id = "V01", nombre = "VENDEDOR UNO", repvendID = "07" });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "RC", nombre = "Recibo", clasedoc = ClasesComprobante.ReciboDeCaja.Codigo });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "FV", nombre = "Factura", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            // Each account is stored with its type in ctas: receivable, discounts applied,
            // withholding and cash.
            foreach (var (codigo, tipo) in new[] { ("130505", TipoCuentaEnum.CuentaPorCobrar), ("530535", TipoCuentaEnum.DescuentosAplicados), ("135515", TipoCuentaEnum.ReteFuente), ("110505", TipoCuentaEnum.CajasBancos) })
            {
                uow.DC.cuenta.Add(new cuenta { codigo = codigo, nombre = tipo.ToString() });
                uow.DC.ctas.Add(new ctas { cuentaID = codigo, tipocuentaEnum = tipo.ToString() });
            }
            var factura = new documento { empresaID = 1, tipo = "FV", numero = "0000000100", fecha = logfecreo.Date, terceroID = "C001", terceroID1 = "C001" };
            var recibo = new documento
            {
                empresaID = 1, tipo = "RC", tipodocID = "RC", numero = "0000000456", fecha = logfecreo.Date, logfecreo = logfecreo,
                terceroID = "C001", terceroID1 = "C001", cobradorID = "V01", estadofludoc = EstadosFludoc.RecibidoEnServidor.Codigo,
            };
            // 1000 paid on the invoice less a discount of 50 and a withholding of 25: 925 received in cash
            recibo.itcontabs.Add(new itcontab { cuentaID = "130505", credito = 1000m, documentorela = factura, detalle = "Abono factura\r\nsaldo pendiente" });
            recibo.itcontabs.Add(new itcontab { cuentaID = "530535", debito = 50m, documentorela = factura, detalle = "Descuento" });
            recibo.itcontabs.Add(new itcontab { cuentaID = "135515", debito = 25m, documentorela = factura, detalle = "Retefuente" });
            // The cash line holds the net amount. The credit of 1000 is matched by debits of 50 +
            // 25 + 925.
            recibo.itcontabs.Add(new itcontab { cuentaID = "110505", debito = 925m, detalle = "Caja" });
            uow.DocumentoRepo.Add(factura);
            uow.DocumentoRepo.Add(recibo);
            uow.SaveChanges();
        }
        SqliteConnection.ClearAllPools();
        var outFolder = Path.Combine(_work, "entrega") + Path.DirectorySeparatorChar;

        await using var sendGrid = await SendGridApiHost.StartAsync(Path.Combine(_work, "correos"), 0, "SG.prueba");
        var (code, _) = Run(new() { ["SENDGRID_API_KEY"] = "SG.prueba", ["SENDGRID_API_HOST"] = sendGrid.BaseUrl }, "Vision", "IntegrarDocumentos", "northfield", outFolder);

        Assert.Equal(0, code);
        // Same name pattern as in the first C6 test: RC, representative 07, then the number's last
        // eight digits.
        var lines = File.ReadAllLines(outFolder + "RECAUDOS_20261210_RC0700000456.txt");
        Assert.All(lines, line => Assert.Equal(15, line.Split(',').Length)); // the two-line detail stays inside its record
        Assert.Equal(925m, lines.Sum(line => decimal.Parse(line.Split(',')[11], System.Globalization.CultureInfo.InvariantCulture))); // MCVRPAGADO
    }

    // ---- C12 ------------------------------------------------------------------------------------------

    [Fact]
    public async Task C12_pellarel_orders_are_read_from_the_soap_service_and_the_log_is_mailed()
    {
        // The orders the SOAP host serves: one order with one award line and one cost centre.
        var ordersFile = Path.Combine(_work, "pedidos.json");
        File.WriteAllText(ordersFile, """
            [{"IDPedido": 5001, "Numero": "5001", "Fecha": "2026-12-01", "IDPrograma": 3, "PuntosRedimidos": 1200,
              "TipoDocTercero": "CC", "terceroID1": "1017000111", "NombrePersonaReclama": "ANA RUIZ",
              "ValorPunto": 10, "IdCuenta": 41,
              "lstPedidosPremiosLogistica": [{"IDPremio": 77, "Nombre": "TERMO", "Item": 1, "Cantidad": 1, "ArticuloID": "A001", "IdCatalogo": 12, "PuntosXUnidad": 1200, "PuntosRedimidos": 1200, "Numero": "1",
                "IdDireccion": 901, "Direccion": "CALLE 10 # 20-30", "CodCiudad": "05001", "Ciudad": "MEDELLIN", "ValorVentaEnDinero": 0}],
              "lstPedidosCentrosCosto": [{"Numero": "5001", "CodCentroCosto": "CC01", "NitCentroCosto": "900100200", "FactorDistribucion": 1}]}]
            """);
        // Started with the same user and password that the configuration below gives the console.
        await using var pellarel = await PellarelServiceHost.StartAsync(ordersFile, 0, "prueba", "secreto");
        var certFile = Path.Combine(_work, "pellarel.crt");
        // The host's certificate is exported as PEM so the console process can be told to trust it
        // through SSL_CERT_FILE.
        File.WriteAllText(certFile, pellarel.Certificate.ExportCertificatePem());
        await using var sendGrid = await SendGridApiHost.StartAsync(Path.Combine(_work, "correos"), 0, "SG.prueba");

        using (var uow = Uow("erp_cyrivik.db"))
        {
            var settings = new SpecialCompanySettings(uow, null);
            // The integration reads its connection (service address, user, password), programme 3
            // and the mail recipients from this single JSON setting.
            settings.ConfiguracionIntegracionPellarel.Value = JsonSerializer.Serialize(new
            {
                NombreConexion = "prueba", UriServicioweb = pellarel.ServiceUrl, Usuario = "prueba", Clave = "secreto",
                IdPrograma = 3, NotityEventToRecipients = new[] { new { Email = "ops@cyrivik.example", Name = "Ops" } },
            });
            settings.ConfiguracionIntegracionPellarel.Save();
            settings.CorreoNotificacionesEmpresa.Value = "erp@cyrivik.example";
            settings.CorreoNotificacionesEmpresa.Save();
            uow.CiudadRepo.Add(new ciudad { codigo = "001", nombre = "MEDELLIN" }); // the order's city (05001 less Pellarel's two-digit prefix)
            // the master data the ERP holds for the loyalty programme: its company, warehouse and order type, the award as an
            // article priced in the catalogue's price list, the programme, the party billed and the employee of the orders
            uow.DC.empresa.Add(new empresa { id = 1 });
            uow.DC.bodega.Add(new bodega { codigo = "01", nombre = "PRINCIPAL" });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PEF1", nombre = "Pedido redención", clasedoc = ClasesComprobante.Pedido.Codigo, bodegaID = "01", empresaID = 1 });
            uow.DC.tariva.Add(new tariva { codigo = "002", nombre = "EXCLUIDO" });
            uow.DC.grupoctas.Add(new grupoctas { id = "201", clase = ClaseGrupoCtas.MercanciasNoFabricadasEmpresa.Codigo });
            // Award 77 of the order is expected to become this article 00077, whose price row sits
            // in list 12, the order's catalogue id.
            uow.ArticuloRepo.Add(new articulo { id = "00077", codigo = "00077", detalle = "TERMO", nombre = "TERMO", tarivaID = "002", grupoctasID = "201", articulobase = new articulobase { codigo = "00077" } });
            uow.DC.listprecio.Add(new listprecio { codigo = "12", nombre = "CATALOGO 12" });
            uow.DC.precio.Add(new precio { articuloID = "00077", listprecioID = "12", empresaID = 1 });
            uow.DC.fpago.Add(new fpago { codigo = "001", detalle = "PUNTOS" });
            uow.DC.fideprograma.Add(new fideprograma { codigo = "3", nombre = "PUNTOS" });
            uow.TerceroRepo.Add(new tercero { id = "900100200", nombre = "HOTEL CENTRO" });
            uow.TerceroRepo.Add(new tercero { id = "900353867", nombre = "EMPLEADO PEDIDOS REDENCION" });
            uow.SaveChanges();
        }
        SqliteConnection.ClearAllPools();

        var (code, output) = Run(new()
        {
            ["SSL_CERT_FILE"] = certFile, // the client's Pellarel endpoint is HTTPS only: trust the stand-in's certificate
            ["SENDGRID_API_KEY"] = "SG.prueba",
            ["SENDGRID_API_HOST"] = sendGrid.BaseUrl,
        }, "Pellarel", "Pedidos", "cyrivik");

        Assert.Equal(0, code);
        // Exactly one SOAP call is expected, carrying the configured user and programme.
        var request = Assert.Single(pellarel.Requests);
        Assert.Contains("<Usuario>prueba</Usuario>", request);
        Assert.Contains("<IDPrograma>3</IDPrograma>", request);
        // Exactly one mail is expected: sent from the company notification address to the first
        // configured recipient.
        var mailFile = Assert.Single(sendGrid.MailFiles());
        using var mail = JsonDocument.Parse(File.ReadAllText(mailFile));
        Assert.Equal("erp@cyrivik.example", mail.RootElement.GetProperty("from").GetProperty("email").GetString());
        Assert.Equal("ops@cyrivik.example", mail.RootElement.GetProperty("personalizations")[0].GetProperty("to")[0].GetProperty("email").GetString());
        Assert.Contains("Integración 'Pedidos' Pellarel->PRITELOR", mail.RootElement.GetProperty("subject").GetString());
        var html = mail.RootElement.GetProperty("content")[0].GetProperty("value").GetString();
        Assert.Contains("Integración de Órdenes de Pedido con Pellarel iniciada", html);
        Assert.True(html.Contains("Pedidos: 1, ItemsPedidos: 1"), output + html); // the order read from the service reached the log
        // with the master data in place the order passes every check and is saved as a sales order (checked below)
        Assert.True(html.Contains("Convirtiendo pedido: 5001") && html.Contains("Importando nuevo pedido: 5001"), html);
        SqliteConnection.ClearAllPools();
        using var db = Uow("erp_cyrivik.db");
        // the claimant became a customer, and the delivery address a location of his
        var cliente = db.DC.tercero.Single(t => t.id == "1017000111");
        Assert.Equal("ANA RUIZ", cliente.nombre);
        Assert.Equal("001", cliente.ciudadID);
        var direccion = db.DC.direccionpostal.Single(d => d.codigoexterno == "901");
        Assert.Equal("CALLE 10 # 20-30", direccion.direccion);
        Assert.Contains(db.DC.terdircontactrela, r => r.tercerobaseID == cliente.tercerobaseID && r.dircontactbaseID == direccion.dircontactbaseID);
        var pedido = db.DC.documento.SingleOrDefault(d => d.tipodocID == "PEF1");
        Assert.True(pedido != null, html);
        Assert.Equal("1017000111", pedido.terceroID1);
        // Award 77 must arrive as article 00077 with quantity 1. An expression tree cannot contain
        // a tuple literal, so the anonymous type is read from the database first and turned into a
        // tuple in memory after AsEnumerable.
        Assert.Equal(("00077", 1m), db.DC.itart.Where(i => i.documentID == pedido.id).Select(i => new { i.articuloID, i.cantidad }).AsEnumerable().Select(i => (i.articuloID, i.cantidad)).Single());
    }

    // ---- C8 / C9 --------------------------------------------------------------------------------------

    /// <summary>Starts the WooCommerce stand-in on the shop data given and points the console's settings at it.</summary>
    private async Task<WooCommerceShopHost> Shop(string json)
    {
        // The JSON is the whole shop the host serves. The host is started with the consumer key
        // and secret that the settings below also give to the console.
        var file = Path.Combine(_work, "tienda.json");
        File.WriteAllText(file, json);
        var shop = await WooCommerceShopHost.StartAsync(file, 0, "ck_prueba", "cs_prueba");
        // Settings makes a private copy of the console, so each WooCommerce test runs against its
        // own shop address.
        Settings(new() { ["WooCommerce:Url"] = shop.ApiUrl, ["WooCommerce:ConsumerKey"] = "ck_prueba", ["WooCommerce:ConsumerSecret"] = "cs_prueba" });
        // The caller owns the host and disposes it with await using.
        return shop;
    }

    [Fact]
    public async Task C8_woocommerce_inventory_loads_the_shop_taxes()
    {
        // One standard tax with id 5 and the rate as the string 19.0000.
        await using var shop = await Shop("""
            {"taxes": [{"id": 5, "country": "CO", "state": "", "rate": "19.0000", "name": "IVA 19", "priority": 1,
                        "compound": false, "shipping": true, "order": 1, "class": "standard"}]}
            """);
        using (var uow = Uow("erp_cyrivik.db"))
        {
            var settings = new WoocommerceSettings(uow);
            // The four switches are stored before the run. Tax and group syncing are on, while
            // changes-only and the initial download from the shop are off.
            foreach (var (setting, value) in new[] { (settings.SoloCambios, false), (settings.SincronizarIva, true), (settings.SincronizarGrupos, true), (settings.DescargarDatosInicialesDesdeWC, false) })
            {
                setting.Value = value;
                setting.Save(false);
            }
            uow.DC.grupo.Add(new grupo { codigo = "G1", nombre = "ASEO" });
            uow.SaveChanges();
        }
        SqliteConnection.ClearAllPools();

        var (code, output) = Run(null, "Woocommerce", "Inventario", "ERPContext_cyrivik", "cyrivik");

        Assert.Equal(0, code);
        using var db = Uow("erp_cyrivik.db");
        // The shop's tax id 5 is expected in codigo_externo as text, and its rate string 19.0000
        // as piva 19.
        var iva = db.DC.tariva.SingleOrDefault(t => t.codigo_externo == "5");
        // On failure the message lists every request the shop host received.
        Assert.True(iva != null, output + string.Join("\n", shop.Requests));
        Assert.Equal(("IVA 19", 19m), (iva.nombre, iva.piva));
    }

    [Fact]
    public async Task C9_woocommerce_orders_become_customers_addresses_and_sales_orders()
    {
        // two orders of two customers, and a third whose line carries the SKU with a space (the code strips it)
        await using var shop = await Shop("""
            {"customers": [
               {"id": 71, "first_name": "LUISA", "last_name": "GOMEZ", "email": "luisa@example.com",
                "billing": {"first_name": "LUISA", "last_name": "GOMEZ", "address_1": "CALLE 5 # 10-20", "city": "Envigado", "country": "CO", "phone": "3001112233", "email": "luisa@example.com"},
                "shipping": {"first_name": "LUISA", "last_name": "GOMEZ", "address_1": "CALLE 5 # 10-20", "city": "Envigado", "country": "CO"}},
               {"id": 72, "first_name": "PEDRO", "last_name": "MESA", "email": "pedro@example.com",
                "billing": {"first_name": "PEDRO", "last_name": "MESA", "address_1": "CARRERA 7 # 1-2", "city": "Itagui", "country": "CO", "phone": "3004445566", "email": "pedro@example.com"},
                "shipping": {"first_name": "PEDRO", "last_name": "MESA", "address_1": "CARRERA 7 # 1-2", "city": "Itagui", "country": "CO"}}],
             "orders": [
               {"id": 9001, "status": "processing", "currency": "COP", "date_created": "2026-12-01T10:00:00", "customer_id": 71,
                "total": "3000.00", "total_tax": "0.00", "discount_total": "0.00", "shipping_total": "0.00", "payment_method_title": "Transferencia",
                "billing": {"first_name": "LUISA", "last_name": "GOMEZ", "address_1": "CALLE 5 # 10-20", "city": "Envigado", "country": "CO", "email": "luisa@example.com"},
                "shipping": {"first_name": "LUISA", "last_name": "GOMEZ", "address_1": "CALLE 5 # 10-20", "city": "Envigado", "country": "CO"},
                "line_items": [{"id": 1, "name": "ARROZ 500G", "product_id": 301, "variation_id": 0, "quantity": 2, "sku": "SKU1",
                                "subtotal": "3000.00", "subtotal_tax": "0.00", "total": "3000.00", "total_tax": "0.00", "price": 1500, "taxes": []}],
                "tax_lines": [], "shipping_lines": [], "fee_lines": [], "coupon_lines": []},
               {"id": 9002, "status": "processing", "currency": "COP", "date_created": "2026-12-01T11:00:00", "customer_id": 72,
                "total": "1500.00", "total_tax": "0.00", "discount_total": "0.00", "shipping_total": "0.00", "payment_method_title": "Transferencia",
                "billing": {"first_name": "PEDRO", "last_name": "MESA", "address_1": "CARRERA 7 # 1-2", "city": "Itagui", "country": "CO", "email": "pedro@example.com"},
                "shipping": {"first_name": "PEDRO", "last_name": "MESA", "address_1": "CARRERA 7 # 1-2", "city": "Itagui", "country": "CO"},
                "line_items": [{"id": 2, "name": "ARROZ 500G", "product_id": 301, "variation_id": 0, "quantity": 1, "sku": "SKU1",
                                "subtotal": "1500.00", "subtotal_tax": "0.00", "total": "1500.00", "total_tax": "0.00", "price": 1500, "taxes": []}],
                "tax_lines": [], "shipping_lines": [], "fee_lines": [], "coupon_lines": []},
               {"id": 9003, "status": "processing", "currency": "COP", "date_created": "2026-12-02T09:00:00", "customer_id": 71,
                "total": "1500.00", "total_tax": "0.00", "discount_total": "0.00", "shipping_total": "0.00", "payment_method_title": "Transferencia",
                "billing": {"first_name": "LUISA", "last_name": "GOMEZ", "address_1": "CALLE 5 # 10-20", "city": "Envigado", "country": "CO", "email": "luisa@example.com"},
                "shipping": {"first_name": "LUISA", "last_name": "GOMEZ", "address_1": "CALLE 5 # 10-20", "city": "Envigado", "country": "CO"},
                "line_items": [{"id": 3, "name": "ARROZ 500G", "product_id": 301, "variation_id": 0, "quantity": 1, "sku": "SKU 1",
                                "subtotal": "1500.00", "subtotal_tax": "0.00", "total": "1500.00", "total_tax": "0.00", "price": 1500, "taxes": []}],
                "tax_lines": [], "shipping_lines": [], "fee_lines": [], "coupon_lines": []}]}
            """);
        using (var uow = Uow("erp_cyrivik.db"))
        {
            var settings = new WoocommerceSettings(uow);
            // The order type PW, warehouse 01 and payment method 001 named in this setting are all
            // seeded below; a missing one would leave the orders without their master data.
            settings.ConfiguracionWoocommerce.Value = JsonSerializer.Serialize(new { TipodocID = "PW", BodegaID = "01", FPagoID = "001" });
            settings.ConfiguracionWoocommerce.Save(false);
            // the shop's master data in the ERP: company, warehouse, order type, the article of the SKU with its
            // tax rate, the price list new customers get and the payment method
            uow.DC.empresa.Add(new empresa { id = 1 });
            uow.DC.bodega.Add(new bodega { codigo = "01", nombre = "PRINCIPAL" });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PW", nombre = "Pedido tienda", clasedoc = ClasesComprobante.Pedido.Codigo, bodegaID = "01", empresaID = 1 });
            uow.DC.tariva.Add(new tariva { codigo = "002", nombre = "EXCLUIDO" });
            uow.DC.grupoctas.Add(new grupoctas { id = "201", clase = ClaseGrupoCtas.MercanciasNoFabricadasEmpresa.Codigo });
            uow.ArticuloRepo.Add(new articulo { id = "SKU1", codigo = "SKU1", detalle = "ARROZ 500G", nombre = "ARROZ 500G", tarivaID = "002", grupoctasID = "201", articulobase = new articulobase { codigo = "SKU1" } });
            uow.DC.listprecio.Add(new listprecio { codigo = "001", nombre = "LISTA BASE" });
            // 1500 in list 001, the same as each order line's price.
            uow.DC.precio.Add(new precio { articuloID = "SKU1", listprecioID = "001", empresaID = 1, valor = 1500m });
            uow.DC.fpago.Add(new fpago { codigo = "001", detalle = "Transferencia" });
            uow.SaveChanges();
        }
        SqliteConnection.ClearAllPools();

        var (code, output) = Run(null, "Woocommerce", "Pedidos", "ERPContext_cyrivik", "cyrivik");

        Assert.Equal(0, code);
        using var db = Uow("erp_cyrivik.db");
        // Ordered by external number so the three shop ids line up with the expected arrays.
        var pedidos = db.DC.documento.Where(d => d.tipodocID == "PW").OrderBy(d => d.numexterno).ToList();
        Assert.True(pedidos.Count == 3, output + string.Join("\n", Logs("IntegradorWoocommerce", "").Select(File.ReadAllText)));
        // Order 9003's SKU "SKU 1" must still match article SKU1, or there would be only two
        // documents.
        Assert.Equal(new[] { "9001", "9002", "9003" }, pedidos.Select(d => d.numexterno));
        // The shop's customer ids become the parties' ids: 71 twice, because orders 9001 and 9003
        // share a customer.
        Assert.Equal(new[] { "71", "72", "71" }, pedidos.Select(d => d.terceroID1));
        var linea = db.DC.itart.Single(i => i.documentID == pedidos[0].id);
        // Order 9001's line: quantity 2 at 1500 each, the 3000 of its total.
        Assert.Equal(("SKU1", 2m, 1500m), (linea.articuloID, linea.cantidadpres, linea.vrunit));
        // The shop customer's first and last name are expected in nombre and apellido1.
        var cliente = db.DC.tercero.Single(t => t.id == "71");
        Assert.Equal(("LUISA", "GOMEZ"), (cliente.nombre, cliente.apellido1));
        Assert.Contains(db.DC.cliente, c => c.id == "72");
        // The billing address is expected as address_1, then " -", then the city in capitals:
        // CALLE 5 # 10-20 -ENVIGADO.
        Assert.Equal("CALLE 5 # 10-20 -ENVIGADO", db.DC.documento.Where(d => d.id == pedidos[0].id).Select(d => d.direccionpostalcobro.direccion).Single());
    }
}
