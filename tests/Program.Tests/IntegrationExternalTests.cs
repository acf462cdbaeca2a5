/*
 * Runs the ERP's outside-system integrations end to end on a temporary SQLite file per test
 * instance, with their web calls answered by an in-process HTTP listener on the loopback interface
 * that records every request it gets. Tests seed rows through one unit of work, run the
 * integration through a second and check stored state through a third, so assertions read what
 * reached the file rather than what a context still tracks. Integrations that send SQL Server
 * syntax run over a connection whose commands rewrite that syntax for SQLite, and stored-procedure
 * results come from tables the test fills first. Flat files, workbooks and sent copies go to
 * temporary or known paths that finally blocks remove, and changes to the current culture are
 * undone the same way.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration;
using ERP.Integration.Siesa;
using ERP.Integration.SiesaServiceReference;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.Dtos.Bancolombia.PagoNomina;
using ERP.Integration.Model.ExternalERPs;
using ERP.Integration.Model.ExternalERPs.PILAColombia;
using ERP.Integration.Dtos.PILAColombia;
using ERP.Integration.CentralesDeRiesgo.DataCredito;
using ERP.Integration.Model.ExternalERPs.SiigoPyme.SiigoPymeIntegration;
using ERP.Integration.Model.ExternalERPs.SiigoPyme;
using ERP.DAL.Core;
using Fennetix.Common.Synchronization;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Program.Tests;

/// <summary>
/// I2–I7: the outside-system integrations of 022 through their own code, on the SQLite stand-in of the ERP
/// database and, for the web services, against a local HTTP listener on 127.0.0.1 that stands in for the
/// remote service (each test checks what the part sent and what it did with the answer).
/// </summary>
public class IntegrationExternalTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance gives each test its own database file, because xUnit builds a fresh
    /// class instance for every test; Dispose removes the file afterwards.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-ext-{Guid.NewGuid():N}.db");

    /// <summary>
    /// Foreign keys are off, so tests can save rows whose parents are never added, such as a
    /// payment line naming a payment method that has no fpago row.
    /// </summary>
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    /// <summary>
    /// Each call gives a new context and unit of work on the same file; opening one per phase keeps
    /// the seeding context's tracked entities out of what the integration and the checks see.
    /// </summary>
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));

    public void Dispose()
    {
        // Microsoft.Data.Sqlite keeps pooled connections open after they are disposed, and they
        // hold the file; clearing the pools first lets the delete go through.
        SqliteConnection.ClearAllPools();
        // Tests that never open the database leave no file, hence the existence check.
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    /// <summary>
    /// SQLite connection that speaks the bits of SQL Server dialect the parts send: the "dbo." schema
    /// prefix is dropped, a stored procedure call (EXEC dbo.Name ...) reads the rows of the table
    /// proc_Name, which the test fills in the procedure's stead, CHANGE_TRACKING_CURRENT_VERSION()
    /// answers 1 and dbo.fnSplitTable(list, ',') splits the list through json_each.
    /// </summary>
    internal sealed class SqlServerDialectConnection : SqliteConnection
    {
        /// <summary>
        /// The function takes no arguments and returns 1 as a long; registering it in the
        /// constructor makes it part of this connection whenever it is opened.
        /// </summary>
        public SqlServerDialectConnection(string connectionString) : base(connectionString) => CreateFunction("CHANGE_TRACKING_CURRENT_VERSION", () => 1L);

        /// <summary>
        /// Every command created on this connection, including the ones Entity Framework creates,
        /// comes back as a DialectCommand, so its text always passes through Rewrite.
        /// </summary>
        public override SqliteCommand CreateCommand()
        {
            using var plain = base.CreateCommand(); // carries the connection's pending transaction
            // Microsoft.Data.Sqlite requires a command's Transaction to be the connection's open
            // transaction, so copying it from the plain command lets commands made inside a
            // transaction run; the timeout is carried over the same way.
            return new DialectCommand { Connection = this, CommandTimeout = plain.CommandTimeout, Transaction = plain.Transaction };
        }

        private sealed class DialectCommand : SqliteCommand
        {
            /// <summary>
            /// The setter stores the rewritten text and the getter returns it, so any code that
            /// reads CommandText back sees the SQLite form, not what it assigned.
            /// </summary>
            public override string CommandText
            {
                get => base.CommandText;
                set => base.CommandText = Rewrite(value);
            }
        }

        /// <summary>
        /// Order matters: a procedure call replaces the whole statement, and the split-function
        /// pattern includes the "dbo." prefix, so both must run before the prefix is stripped.
        /// </summary>
        private static string Rewrite(string sql)
        {
            // Null or empty text passes through unchanged, so clearing a command's text still
            // works.
            if (string.IsNullOrEmpty(sql)) return sql;
            // Only a call at the very start counts, and the arguments after the name are dropped:
            // "EXEC dbo.GetNomiOrdenPago @a, @b" becomes "SELECT * FROM proc_GetNomiOrdenPago", so
            // the table must already hold just the rows that call should answer.
            var exec = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*EXEC\s+dbo\.(\w+)");
            if (exec.Success) return $"SELECT * FROM proc_{exec.Groups[1].Value}";
            // The list argument must be written with no space before ',' and cannot itself contain
            // a comma. For a list parameter holding "a,b", the replacement builds the JSON text
            // ["a","b"] at run time, and json_each then yields one row per element, with the
            // element's text in a column named pvalor.
            sql = System.Text.RegularExpressions.Regex.Replace(sql, @"dbo\.fnSplitTable\(([^,]+),','\)", "(select value as pvalor from json_each('[\"' || replace($1, ',', '\",\"') || '\"]'))");
            // Runs last and removes each remaining "dbo." that starts a word, so "FROM
            // dbo.tercero" becomes "FROM tercero".
            return System.Text.RegularExpressions.Regex.Replace(sql, @"\bdbo\.", "");
        }
    }

    /// <summary>A context on the SQLite file through a SqlServerDialectConnection.</summary>
    internal static ERPContext DialectContext(string connectionString) =>
        new(new DbContextOptionsBuilder<ERPContext>().UseSqlite(new SqlServerDialectConnection(connectionString)).Options);

    /// <summary>
    /// EnsureCreated builds the schema from the model on a new file. Tables added later with raw
    /// SQL, such as proc_ tables or logprecio, stay in the file, so later dialect units of work on
    /// the same path see them.
    /// </summary>
    private UnitOfWorkEF NewDialectUnitOfWork()
    {
        var dc = DialectContext(ConnectionString);
        dc.Database.EnsureCreated();
        return UnitOfWorkEFFactory.Create(dc);
    }

    /// <summary>A request the local service received.</summary>
    internal sealed record Seen(string Method, string Path, string Body, string Authorization, string ContentType);

    /// <summary>HTTP listener on a free port of 127.0.0.1 answering with the given handler.</summary>
    internal sealed class LocalService : IDisposable
    {
        private readonly HttpListener _listener = new();
        /// <summary>
        /// Maps each recorded request to a status, content type and body text; it runs on the
        /// serving loop, after the request has been recorded.
        /// </summary>
        private readonly Func<Seen, (int Status, string ContentType, string Text)> _answer;
        /// <summary>
        /// Requests are appended in arrival order under a lock on the list itself; tests read it
        /// once the integration call has returned, for example to check that affiliates were
        /// fetched before referrals.
        /// </summary>
        public readonly List<Seen> Seen = new();
        /// <summary>
        /// Ends with a slash, which HttpListener requires of its prefixes and which lets tests
        /// append paths such as "WSUNOEE.asmx" directly.
        /// </summary>
        public string BaseUrl { get; }

        public LocalService(Func<Seen, (int, string, string)> answer)
        {
            _answer = answer;
            // Binding a TcpListener to port 0 makes the OS choose a free port; the listener is
            // stopped at once so HttpListener can claim that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            // The serving loop runs in the background and is not awaited; Dispose ends it.
            _ = Task.Run(ServeAsync);
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // Closing the listener makes the pending GetContextAsync throw, and this catch
                // turns that into the loop's exit; the IsListening check alone would not wake a
                // wait already in progress.
                try { ctx = await _listener.GetContextAsync(); }
                catch { return; }
                var req = ctx.Request;
                // The whole body is read as UTF-8 before answering, so the recorded request holds
                // exactly what was sent: a SOAP envelope, JSON, or empty text for a GET.
                var body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                // Only the path is kept, without the query string, so handlers can match on paths
                // such as "/wp-json/uap/affiliates".
                var seen = new Seen(req.HttpMethod, req.Url.AbsolutePath, body, req.Headers["Authorization"], req.ContentType);
                lock (Seen) Seen.Add(seen);
                var (status, type, text) = _answer(seen);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                var bytes = Encoding.UTF8.GetBytes(text);
                // The length comes from the UTF-8 byte count, not the string length, so accented
                // answers are not cut short.
                ctx.Response.ContentLength64 = bytes.Length;
                await ctx.Response.OutputStream.WriteAsync(bytes);
                // Closing the response completes the client's call; the loop then waits for the
                // next request.
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Closing the listener also ends ServeAsync through the exception it catches.
        /// </summary>
        public void Dispose() => _listener.Close();
    }

    /// <summary>A JSON text sent as a JSON string (the affiliate plugin wraps its JSON answers so).</summary>
    private static string AsJsonString(string json) => System.Text.Json.JsonSerializer.Serialize(json);

    [Fact]
    public async Task I3_affiliate_commissions_join_referrals_to_affiliates_read_with_basic_auth()
    {
        const string expectedAuth = "Basic YXBpOnMzY3JldA=="; // api:s3cret
        using var service = new LocalService(seen =>
        {
            // Any request without the expected header gets 401, so both listing calls must send
            // the configured user and password as basic credentials for the test to pass.
            if (seen.Authorization != expectedAuth) return (401, "text/plain", "");
            // Referral 101 names affiliate 99, which the affiliates listing lacks; every other
            // path gets 404.
            return seen.Path switch
            {
                "/wp-json/uap/affiliates" => (200, "application/json", AsJsonString(
                    "{\"7\":{\"uid\":\"7\",\"username\":\"ana\",\"name\":\"Ana Ruiz\",\"email\":\"ana@example.com\"}," +
                    "\"8\":{\"uid\":\"8\",\"username\":\"luis\",\"name\":\"Luis Gil\",\"email\":\"luis@example.com\"}}")),
                "/wp-json/uap/List-Referrals" => (200, "application/json", AsJsonString(
                    "[{\"id\":\"100\",\"affiliate_id\":\"7\",\"amount\":\"25000\",\"currency\":\"COP\",\"date\":\"2026-12-01 10:00:00\",\"status\":\"2\",\"reference\":\"ORD-9\"}," +
                    "{\"id\":\"101\",\"affiliate_id\":\"99\",\"amount\":\"1000\",\"currency\":\"COP\",\"date\":\"2026-12-02 10:00:00\",\"status\":\"2\"}]")),
                _ => (404, "text/plain", ""),
            };
        });

        using (var uow = NewUnitOfWork())
        {
            var settings = new UltimateAffiliateProSettings(uow, null, false);
            // The configuration is saved as JSON text in its own unit of work, so the model reads
            // it back from the file; the integration adds "/affiliates" and "/List-Referrals" to
            // the web-service root given here.
            settings.ConfiguracionIntegracionUltimateAffiliatePro.Value =
                $"{{\"Servicioweb\":\"{service.BaseUrl}wp-json/uap\",\"Usuario\":\"api\",\"Clave\":\"s3cret\",\"IntegracionHabilitada\":true}}";
            settings.ConfiguracionIntegracionUltimateAffiliatePro.Save();
        }

        using (var uow = NewUnitOfWork())
        {
            var model = new UltimateAffiliateProModel(uow, null);
            // The two account codes passed in come back on each commission as ctaDB and ctaCR.
            var commissions = await model.HttpCommunicationUltimateAffiliateProCommissions("51050505", "28050505");

            // the referral of an unknown affiliate (99) is dropped; the other carries its affiliate and the accounts
            var c = Assert.Single(commissions);
            Assert.Equal("100", c.referral_id);
            Assert.Equal("7", c.affiliate_id);
            Assert.Equal("Ana Ruiz", c.affiliate_name);
            Assert.Equal("ana@example.com", c.affiliate_email);
            Assert.Equal("25000", c.amount);
            Assert.Equal("ORD-9", c.reference);
            Assert.Equal("51050505", c.ctaDB);
            Assert.Equal("28050505", c.ctaCR);
            Assert.True(c.Sel);
        }
        // Each listing is fetched once, affiliates before referrals.
        Assert.Equal(new[] { "/wp-json/uap/affiliates", "/wp-json/uap/List-Referrals" }, service.Seen.Select(s => s.Path));
    }
    [Fact]
    public async Task I3_affiliates_become_customers_whatever_the_company()
    {
        // Only the affiliates listing answers, so the customer can come only from that call.
        using var service = new LocalService(seen => seen.Path == "/wp-json/uap/affiliates"
            ? (200, "application/json", AsJsonString("{\"7\":{\"uid\":\"7\",\"username\":\"ana\",\"name\":\"Ana Ruiz\"}}"))
            : (404, "text/plain", ""));
        using (var uow = NewUnitOfWork())
        {
            var settings = new UltimateAffiliateProSettings(uow, null, false);
            // Unlike the commissions test, this configuration has no IntegracionHabilitada entry,
            // and the handler checks no credentials.
            settings.ConfiguracionIntegracionUltimateAffiliatePro.Value = $"{{\"Servicioweb\":\"{service.BaseUrl}wp-json/uap\",\"Usuario\":\"api\",\"Clave\":\"k\"}}";
            settings.ConfiguracionIntegracionUltimateAffiliatePro.Save();
        }

        using (var uow = NewUnitOfWork())
        {
            // The model is built for a company name no other test uses; the affiliate's uid still
            // becomes the customer's id and its name becomes nombre.
            var model = new ERP.Integration.UltimateAffiliatePro.UltimateAffiliateProIntegrationModel(uow, null, "distribuidora");
            var cliente = Assert.Single(await model.GetCustomer(true, 0));
            Assert.Equal("7", cliente.id);
            Assert.Equal("Ana Ruiz", cliente.nombre);
        }
    }
    /// <summary>
    /// Answers only on "/WSUNOEE.asmx", with a SOAP 1.2 envelope whose ImportarXMLResponse carries
    /// printTipoError 0; the tests that use it expect the model to report success on this answer.
    /// </summary>
    private static LocalService SiesaService() => new LocalService(seen => seen.Path != "/WSUNOEE.asmx"
        ? (404, "text/plain", "")
        : (200, "application/soap+xml; charset=utf-8",
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\"><soap:Body>" +
            "<ImportarXMLResponse xmlns=\"http://tempuri.org/\"><printTipoError>0</printTipoError></ImportarXMLResponse></soap:Body></soap:Envelope>"));

    /// <summary>The lines (Linea) of the import XML the Siesa client sent in its SOAP call.</summary>
    private static List<string> SiesaLines(Seen call)
    {
        // The SOAP body's pvstrDatos element, in the tempuri namespace, holds the import document
        // as escaped text, so that text is parsed a second time to reach its Linea elements;
        // Single throws unless the call has exactly one such element.
        var datos = System.Xml.Linq.XDocument.Parse(call.Body).Descendants(System.Xml.Linq.XName.Get("pvstrDatos", "http://tempuri.org/")).Single().Value;
        return System.Xml.Linq.XDocument.Parse(datos).Descendants("Linea").Select(l => l.Value).ToList();
    }

    /// <summary>Copies of what was sent that the Siesa model leaves beside the user's application data (a Windows path there).</summary>
    private static void DeleteSiesaCopies()
    {
        var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // Searches the parent of the application-data folder with a pattern that starts with that
        // folder's own name and a backslash; on hosts whose separator is not a backslash, such a
        // path is a single file name in the parent folder.
        foreach (var f in Directory.GetFiles(Path.GetDirectoryName(appData), Path.GetFileName(appData) + "\\IntegradorSiesaBelleza*"))
            File.Delete(f);
    }

    [Fact]
    public async Task I2_siesa_order_sent_as_soap_import_with_its_lines_and_document_closed()
    {
        // Declared with using so the listener closes even when an assertion fails.
        using var service = SiesaService();
        using (var uow = NewUnitOfWork())
        {
            // The customer id has a branch suffix after the hyphen, and observa holds a JSON text
            // of movement codes; the assertions show that only "900123" reaches the order record.
            var cliente = new tercero { id = "900123-001", nombre = "Drogueria Central", condipagoID = "30D", observa = "{\"co_movto_fact\":\"001\",\"un_movto_fact\":\"02\"}" };
            cliente.tergrupos.Add(new tergrupo { id = 1, grupoterID = "20", terceroID = "900123-001" }); // traditional channel
            uow.DC.Add(cliente);
            // The article's cost centre CC1 is expected in the item record.
            uow.DC.Add(new articulo { id = "A1", codigo = "A1", detalle = "Shampoo 400ml", ccostoID = "CC1" });
            uow.DC.Add(new fpago { codigo = "CR", detalle = "CREDITO" });
            // The document starts as Validado and is checked as Cerrado after the send.
            var doc = new documento
            {
                id = 2, tipo = "PV1", numero = "0000000077", fecha = new DateTime(2026, 12, 1), logfecreo = new DateTime(2026, 12, 1), fechaentrega = new DateTime(2026, 12, 4),
                terceroID = "900123-001", terceroID1 = "900123-001", vendedorID = "V01", repvendID = "V01", observac = "entregar\nen bodega",
                estado = (int)ERP.Constants.EstadoDocumento.Validado,
            };
            doc.itfpagos.Add(new itfpago { id = 3, fpagoID = "CR", documentID = 2 });
            doc.itarts.Add(new itart { id = 4, documentID = 2, articuloID = "A1", bodegaID = "B01", listprecioID = "L1", presentacion = "UND", cantidadpres = 12m, detalle = "Shampoo 400ml" });
            uow.DC.Add(doc);
            // Saved as one graph, so the document, its payment row and its item row reach the file
            // together.
            await uow.DC.SaveChangesAsync();
        }

        // Declared outside the try so the finally can delete the sent copies before any assertion
        // runs, even when the send throws.
        Tuple<bool, string> result;
        try
        {
            using var uow = NewUnitOfWork();
            var config = new ConfiguracionIntegracionSiesa { Servicioweb = service.BaseUrl + "WSUNOEE.asmx", NombreConexion = "UNOEE", IdCia = "1", Usuario = "integra", Clave = "k" };
            // The SOAP client uses the endpoint configuration named "WSUNOEESoap12" with its
            // address replaced by the listener's, which is why the answer has to be a SOAP 1.2
            // envelope.
            var model = new SiesaIntegrationModel(uow, null, new WSUNOEESoapClient("WSUNOEESoap12", config.Servicioweb), config);
            result = await model.EnviarPedido(2);
        }
        finally
        {
            DeleteSiesaCopies();
        }

        // Item2 carries the model's message and is shown only when Item1 is false.
        Assert.True(result.Item1, result.Item2);
        // The whole order must go out in exactly one SOAP call.
        var lineas = SiesaLines(Assert.Single(service.Seen));
        // opening record, the order (type 430), one line per item (type 431), closing record
        Assert.Equal(4, lineas.Count);
        // The opening and closing records are compared whole; the order and item records are
        // checked only for the fields they contain, since padding fixes the rest.
        Assert.Equal("000000100000001001", lineas[0]);
        Assert.Contains("0430", lineas[1]);
        Assert.Contains("OVD", lineas[1]);                 // traditional-channel customer
        Assert.Contains("900123", lineas[1]);              // the third party without its branch
        // The document number 0000000077 appears as 77, without leading zeros, after the seller
        // id.
        Assert.Contains("V01-77", lineas[1]);              // seller-number reference
        Assert.Contains("30D", lineas[1]);                 // the customer's payment condition
        Assert.Contains("entregar en bodega", lineas[1]);  // notes on one line
        Assert.Contains("0431", lineas[2]);
        Assert.Contains("A1", lineas[2]);
        Assert.Contains("B01", lineas[2]);
        Assert.Contains("CC1", lineas[2]);                 // the article's cost centre
        Assert.Equal("000000499990001001", lineas[3]);

        using var check = NewUnitOfWork();
        // Read through a fresh unit of work with no tracking, so the state comes from the file.
        Assert.Equal((int)ERP.Constants.EstadoDocumento.Cerrado, check.DC.documento.AsNoTracking().Single(d => d.id == 2).estado);
    }

    [Fact]
    public async Task I2_siesa_receipt_sent_as_soap_import_and_document_closed_on_success()
    {
        using var service = SiesaService();
        var fecha = new DateTime(2026, 12, 1);
        using (var uow = NewUnitOfWork())
        {
            // This third party has no branch suffix, and its repvendID supplies the seller.
            uow.DC.Add(new tercero { id = "900123", nombre = "Cliente SAS", repvendID = "V01" });
            uow.DC.Add(new fpago { codigo = "EF", detalle = "EFECTIVO" });
            var doc = new documento
            {
                id = 1, tipo = "RC1", numero = "0000000045", fecha = fecha, fecha1 = fecha, terceroID = "900123", terceroID1 = "900123",
                cobradorID = "C01", repvendID = "V01", estado = (int)ERP.Constants.EstadoDocumento.Validado,
            };
            // One cash payment of 150000 is balanced by a debit to 110505005 and a credit to
            // 130505005; the payment gives record index 2, and the two accounting rows give
            // indexes 3 and 4.
            doc.itfpagos.Add(new itfpago { id = 1, fpagoID = "EF", vrfpago = 150000m, documentID = 1 });
            doc.itcontabs.Add(new itcontab { id = 1, cuentaID = "110505005", debito = 150000m, detalle = "Caja", documentID = 1 });
            doc.itcontabs.Add(new itcontab { id = 2, cuentaID = "130505005", credito = 150000m, detalle = "Abono factura", documentID = 1 });
            uow.DC.Add(doc);
            await uow.DC.SaveChangesAsync();
        }

        Tuple<bool, string> result;
        try
        {
            // A block-scoped unit of work is disposed before the finally block removes the files.
            using (var uow = NewUnitOfWork())
            {
                var config = new ConfiguracionIntegracionSiesa { Servicioweb = service.BaseUrl + "WSUNOEE.asmx", NombreConexion = "UNOEE", IdCia = "1", Usuario = "integra", Clave = "k" };
                var model = new SiesaIntegrationModel(uow, null, new WSUNOEESoapClient("WSUNOEESoap12", config.Servicioweb), config);
                result = await model.EnviarRecaudo(1);
            }
        }
        finally
        {
            // the part leaves a copy of what it sent beside the user's application data and an audit workbook
            DeleteSiesaCopies();
            // Looks in the working directory for names that begin with a Windows-style path; on
            // hosts whose separator is not a backslash, that whole path ends up as a single file
            // name there.
            foreach (var f in Directory.GetFiles(Directory.GetCurrentDirectory(), "C:\\Temporales\\SiesaRecaudo_*"))
                File.Delete(f);
        }

        Assert.True(result.Item1, result.Item2);
        var call = Assert.Single(service.Seen);
        // Under SOAP 1.2 the action travels as a parameter of the Content-Type header instead of a
        // SOAPAction header, so the test looks for it there.
        Assert.Contains("action=\"http://tempuri.org/ImportarXML\"", call.ContentType);
        var lineas = SiesaLines(call);
        // opening record, the receipt (type 357, RC 45), its cash-box payment, one receivable line per accounting row, closing record
        Assert.Equal(6, lineas.Count);
        Assert.Equal("000000100000001001", lineas[0]);
        // The receipt number 0000000045 reappears here zero-padded to eight digits after "RC ".
        Assert.StartsWith("00000020003570200199 RC 00000045", lineas[1]);
        Assert.StartsWith("0000003", lineas[2]);
        Assert.Contains("EF", lineas[2]);
        Assert.StartsWith("0000004", lineas[3]);
        Assert.Contains("110505  ", lineas[3]); // the auxiliary is the account's first six digits unless mapped
        Assert.Contains("13050505", lineas[4]);
        Assert.Equal("000000699990001001", lineas[5]);
        // The configured user name travels inside the import document itself, not in a SOAP
        // header.
        Assert.Contains("<Usuario>integra</Usuario>", System.Xml.Linq.XDocument.Parse(call.Body).Descendants(System.Xml.Linq.XName.Get("pvstrDatos", "http://tempuri.org/")).Single().Value);

        using (var uow = NewUnitOfWork())
        {
            var doc = uow.DC.documento.AsNoTracking().Single(d => d.id == 1);
            Assert.Equal((int)ERP.Constants.EstadoDocumento.Cerrado, doc.estado);
            // The send leaves exactly one flujodoc row for the receipt.
            Assert.Single(uow.DC.flujodoc.AsNoTracking().Where(f => f.documentID == 1).ToList());
        }
    }
    /// <summary>Width of a Siesa fixed-length record, as FileHelpers writes it.</summary>
    private static int SiesaWidth<T>() where T : class, new() => new FileHelpers.FileHelperEngine<T>().WriteString(new[] { new T() }).TrimEnd('\r', '\n').Length;

    [Fact]
    public async Task I2_siesa_order_typed_on_a_colombian_desktop_keeps_its_record_width_and_point_decimals()
    {
        // The culture is saved so the finally block can restore it; otherwise code that runs later
        // on this thread would format numbers with decimal commas.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        using var service = SiesaService();
        using (var uow = NewUnitOfWork())
        {
            // observa "{}" holds no movement codes, the article has no cost centre, and the CR
            // payment method has no fpago row, which the disabled foreign keys allow.
            uow.DC.Add(new tercero { id = "900123", nombre = "Drogueria Central", condipagoID = "30D", observa = "{}" });
            uow.DC.Add(new articulo { id = "A1", codigo = "A1", detalle = "Shampoo 400ml" });
            var doc = new documento
            {
                id = 2, tipo = "PV1", numero = "0000000077", fecha = new DateTime(2026, 12, 1), logfecreo = new DateTime(2026, 12, 1),
                terceroID = "900123", terceroID1 = "900123", vendedorID = "V01", repvendID = "V01", observac = "entregar\r\nen bodega",
            };
            doc.itfpagos.Add(new itfpago { id = 3, fpagoID = "CR", documentID = 2 });
            doc.itarts.Add(new itart { id = 4, documentID = 2, articuloID = "A1", bodegaID = "B01", presentacion = "UND", cantidadpres = 12m });
            uow.DC.Add(doc);
            await uow.DC.SaveChangesAsync();
        }

        try
        {
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-CO"); // decimal comma
            using var uow = NewUnitOfWork();
            var config = new ConfiguracionIntegracionSiesa { Servicioweb = service.BaseUrl + "WSUNOEE.asmx", NombreConexion = "UNOEE", IdCia = "1", Usuario = "integra", Clave = "k" };
            // The send runs while es-CO is current, so any decimal formatted with the current
            // culture would come out with a comma.
            var result = await new SiesaIntegrationModel(uow, null, new WSUNOEESoapClient("WSUNOEESoap12", config.Servicioweb), config).EnviarPedido(2);
            Assert.True(result.Item1, result.Item2);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
            DeleteSiesaCopies();
        }

        // Index 1 is the order record and index 2 the item record, after the opening record.
        var lineas = SiesaLines(Assert.Single(service.Seen));
        Assert.Equal(SiesaWidth<siesa_pedido>(), lineas[1].Length); // the notes' CRLF leaves no CR to be cut out of the record
        Assert.Contains("000000000000012.0000", lineas[2]);         // the quantity with a decimal point
    }

    [Fact]
    public async Task I2_siesa_receipt_typed_on_a_colombian_desktop_sends_point_decimals_full_width_and_the_bank_auxiliary()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        using var service = SiesaService();
        var fecha = new DateTime(2026, 12, 1);
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tercero { id = "900123", nombre = "Cliente SAS", repvendID = "V01" });
            // The payment method stands for a bank rather than cash, so its accounting row is a
            // bank account.
            uow.DC.Add(new fpago { codigo = "TB", detalle = "BANCOLOMBIA" });
            var doc = new documento
            {
                id = 1, tipo = "RC1", numero = "0000000045", fecha = fecha, fecha1 = fecha, terceroID = "900123", terceroID1 = "900123",
                cobradorID = "C01", repvendID = "V01", observac = "abono\r\nfactura 12", estado = (int)ERP.Constants.EstadoDocumento.Validado,
            };
            doc.itfpagos.Add(new itfpago { id = 1, fpagoID = "TB", vrfpago = 150000m, documentID = 1 });
            // Account 111005005 is expected to send "11100505" as its auxiliary, while the cash
            // account 110505005 in the other receipt test sends only its six-digit prefix.
            doc.itcontabs.Add(new itcontab { id = 1, cuentaID = "111005005", debito = 150000m, detalle = "Bancolombia", documentID = 1 });
            doc.itcontabs.Add(new itcontab { id = 2, cuentaID = "130505005", credito = 150000m, detalle = "Abono factura", documentID = 1 });
            uow.DC.Add(doc);
            await uow.DC.SaveChangesAsync();
        }

        try
        {
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-CO"); // decimal comma
            using var uow = NewUnitOfWork();
            var config = new ConfiguracionIntegracionSiesa { Servicioweb = service.BaseUrl + "WSUNOEE.asmx", NombreConexion = "UNOEE", IdCia = "1", Usuario = "integra", Clave = "k" };
            var result = await new SiesaIntegrationModel(uow, null, new WSUNOEESoapClient("WSUNOEESoap12", config.Servicioweb), config).EnviarRecaudo(1);
            Assert.True(result.Item1, result.Item2);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
            DeleteSiesaCopies();
            // Same cleanup as the first receipt test, in case the send wrote its audit file before
            // failing.
            foreach (var f in Directory.GetFiles(Directory.GetCurrentDirectory(), "C:\\Temporales\\SiesaRecaudo_*"))
                File.Delete(f);
        }

        var lineas = SiesaLines(Assert.Single(service.Seen));
        Assert.Equal(SiesaWidth<SiesaRecaudo>(), lineas[1].Length); // the notes' CRLF leaves no CR to be cut out of the record
        Assert.Contains("+000000000150000.0000", lineas[1]);        // the amount with a decimal point
        Assert.Contains("11100505", lineas[3]);                     // the bank account's own auxiliary, not its prefix 111005
    }

    /// <summary>
    /// Both receivable layouts are written straight through FileHelpers, with no database or
    /// service involved.
    /// </summary>
    [Fact]
    public void I2_siesa_receivable_records_carry_their_type_and_document_key_right_after_the_record_number()
    {
        // Only the record number, company, consecutive and auxiliary are set; every other field
        // keeps its default, so the fixed parts of the expected prefix come from the record
        // classes' own defaults.
        var v2 = new FileHelpers.FileHelperEngine<SiesaRecaudoCxcV2>().WriteString(new[] { new SiesaRecaudoCxcV2 { f_numero_reg = 4, f_cia = 1, F350_CONSEC_DOCTO = 45, F351_ID_AUXILIAR = "13050505" } });
        // After the seven-digit record number come the record type and the document key, then the
        // auxiliary; the two layouts differ in the record type, in the two two-digit fields after
        // it, and in which field carries the auxiliary.
        Assert.StartsWith("0000004" + "0351" + "01" + "01" + "001" + "99 " + "RC " + "00000045" + "13050505", v2);
        var v1 = new FileHelpers.FileHelperEngine<SiesaRecaudoCxc>().WriteString(new[] { new SiesaRecaudoCxc { f_numero_reg = 4, f_cia = 1, F350_CONSEC_DOCTO = 45, F353_ID_AUXILIAR_DOCTO_CRUCE = "13050505" } });
        Assert.StartsWith("0000004" + "0357" + "02" + "02" + "001" + "99 " + "RC " + "00000045" + "13050505", v1);
    }

    [Fact]
    public void I5_bancolombia_payroll_payment_file_has_the_header_and_a_264_character_line_per_payee()
    {
        // The dialect unit of work is needed because the generator calls the payment-order
        // procedure with EXEC, which Rewrite turns into a read of proc_GetNomiOrdenPago.
        using (var uow = NewDialectUnitOfWork())
        {
            // the rows the payroll payment-order procedure (GetNomiOrdenPago) gives for the period
            uow.DC.Database.ExecuteSqlRaw("CREATE TABLE proc_GetNomiOrdenPago (terceroID TEXT, nomter TEXT, claseid TEXT, bancoID TEXT, codigo TEXT, cuentabancaria TEXT, tipocuenta TEXT, totpagar NUMERIC, telefono TEXT, email TEXT)");
            // The first payee has accents and a comma in the name and cents in the amount; the
            // second has a whole amount and no phone or e-mail.
            uow.DC.Database.ExecuteSqlRaw("INSERT INTO proc_GetNomiOrdenPago VALUES ('79111222', 'José Núñez, Peña', 'C', '07', '1007', '40012345678', 'A', 1234567.55, '3001234567', 'jose@example.com')");
            uow.DC.Database.ExecuteSqlRaw("INSERT INTO proc_GetNomiOrdenPago VALUES ('52000111', 'Ana Gómez', 'C', '07', '1007', '40087654321', 'C', 800000, NULL, NULL)");
            // nothing to pay, and a payee without an account: both left out
            uow.DC.Database.ExecuteSqlRaw("INSERT INTO proc_GetNomiOrdenPago VALUES ('10000001', 'Sin Pago', 'C', '07', '1007', '400999', 'A', 0, NULL, NULL)");
            uow.DC.Database.ExecuteSqlRaw("INSERT INTO proc_GetNomiOrdenPago VALUES ('10000002', 'Sin Cuenta', 'C', '07', '1007', NULL, 'A', 5000, NULL, NULL)");
        }

        // The file name is unique per run, and the finally block deletes it whether or not the
        // assertions pass.
        var file = new FileInfo(Path.Combine(Path.GetTempPath(), $"pagos-{Guid.NewGuid():N}.txt"));
        try
        {
            using (var uow = NewDialectUnitOfWork())
            {
                // The trailing string arguments reappear in each detail line: "S" at position 72,
                // "37" at 73, the eight-digit date at 92 and "NOMINA DIC" at 100.
                var gen = new GenFlatFileBancolombia(uow, () => false, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), "01", "NOM", "07", null,
                    "S", "37", "20261215", "NOMINA DIC", "00000");
                // The header object supplies the count and the payer's ids but no total; the
                // generator computes the total from the detail rows.
                var encabezado = new PlanoBancolombiaEncabezadoResult
                {
                    IdPagador = "900123456", Descripcion = "NOMINA", FechaTransmision = "20261214", FechaAplicacionTransacciones = "20261215",
                    NumeroRegistros = 2, NumeroCuentaClientePagador = "10012345678",
                };
                // The zero-pay row and the row without an account are already filtered out here,
                // leaving 2.
                var detalle = gen.GetDatosParaPlanoBancolombia(encabezado);
                Assert.Equal(2, detalle.Count);
                // The file is written from the same generator and header; the checks below read it
                // back.
                gen.GeneratePlanoBancolombia(file, encabezado);
            }

            var lines = File.ReadAllLines(file.FullName);
            Assert.Equal(3, lines.Length);
            Assert.All(lines, l => Assert.Equal(264, l.Length));
            // header: record type 1, payer id right-aligned with zeros, the count of records, the paid total in the credits field
            Assert.StartsWith("1000000900123456", lines[0]);
            // NumeroRegistros 2 is zero-filled to six digits at position 63.
            Assert.Equal("000002", lines[0].Substring(63, 6));
            // Sum of the two payees: 1234567.55 + 800000 = 2034567.55, written in cents as
            // 203456755 and zero-filled to 17 digits.
            Assert.Equal("00000000203456755", lines[0].Substring(86, 17));

            // details in the order of the payment orders; fields at their fixed positions
            var jose = lines[1];
            // Offsets are zero-based, so the record type is the first character.
            Assert.Equal("6", jose.Substring(0, 1));
            Assert.Equal("79111222       ", jose.Substring(1, 15));
            Assert.Equal("Jose Nunez Pena".PadRight(30), jose.Substring(16, 30));   // accents and commas dropped
            Assert.Equal("000001007", jose.Substring(46, 9));                     // bank code right-aligned with zeros
            Assert.Equal("40012345678      ", jose.Substring(55, 17));
            Assert.Equal("S", jose.Substring(72, 1));                             // the payment place indicator given
            Assert.Equal("37", jose.Substring(73, 2));
            Assert.Equal("00000000123456755", jose.Substring(75, 17));            // amount with implied cents
            Assert.Equal("20261215", jose.Substring(92, 8));
            Assert.Equal("NOMINA DIC".PadRight(21), jose.Substring(100, 21));
            Assert.Equal("jose@example.com".PadRight(80), jose.Substring(142, 80));
            // The second detail keeps the procedure's row order; sorting by id would have put
            // 52000111 first.
            Assert.StartsWith("652000111       Ana Gomez", lines[2]);
            Assert.Equal("S", lines[2].Substring(72, 1));                         // the payment place indicator given, whatever the account type
            Assert.Equal("00000000080000000", lines[2].Substring(75, 17));        // a whole amount keeps its implied cents
        }
        finally
        {
            file.Delete();
        }
    }

    [Fact]
    public async Task I6_siigo_pyme_order_template_written_to_excel_and_orders_marked_sent()
    {
        var fecha = new DateTime(2026, 12, 3);
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tercero { id = "900123456", nombre = "Cliente SAS", ciudadID = "5001" });
            // The document type carries cost centre 2, and the article carries its own cost centre
            // 4.
            uow.DC.Add(new tipodoc { codigo = "21", ccostoID = "2" });
            uow.DC.Add(new fpago { codigo = "CR", detalle = "CREDITO 30 DIAS" });
            uow.DC.Add(new articulo { id = "AB000123", codigo = "AB000123", detalle = "Cafe molido 500g", lineaID = "3", grupoID = "01020045", ccostoID = "4" });
            var doc = new documento { id = 5, tipo = "21", numero = "0000000077", fecha = fecha, terceroID = "900123456", terceroID1 = "900123456", vendedorID = "12", observac = "urgente" };
            doc.itfpagos.Add(new itfpago { id = 1, fpagoID = "CR", documentID = 5 });
            uow.DC.Add(doc);
            // The item line is added on its own with documentID 5 rather than through the
            // document's collection.
            uow.DC.Add(new itart { id = 1, documentID = 5, articuloID = "AB000123", cantidad = 4m, vrunit = 2.5m, vrtotal = 0m, bodegaID = "1", factorpres = 1m });
            await uow.DC.SaveChangesAsync();
        }

        var ruta = Path.Combine(Path.GetTempPath(), $"siigo-{Guid.NewGuid():N}.xlsx");
        try
        {
            using (var uow = NewUnitOfWork())
                await new MovExtraContabGenClient(uow).ExportarBloqueDocumentos(new List<int> { 5 }, ruta);

            using var wb = new ClosedXML.Excel.XLWorkbook(ruta);
            var ws = wb.Worksheet("Docs");
            // Maps each header title to its column number so the checks don't depend on column
            // order; titles must match exactly, including accents and the double spaces inside
            // some of them.
            var header = ws.Row(1).CellsUsed().ToDictionary(c => c.GetString(), c => c.Address.ColumnNumber);
            // Reads from row 2, the first data row under the header.
            string Cell(string title) => ws.Cell(2, header[title]).GetString();
            Assert.Equal("Z", Cell("TIPO DE COMPROBANTE (OBLIGATORIO)"));
            Assert.Equal("21", Cell("CÓDIGO COMPROBANTE  (OBLIGATORIO)"));
            // Numero 0000000077 comes out as 77, and the third day of the month as 3.
            Assert.Equal("77", Cell("NÚMERO DE DOCUMENTO (OBLIGATORIO)"));
            Assert.Equal("2026", Cell("AÑO DEL DOCUMENTO"));
            Assert.Equal("3", Cell("Dia del documento"));
            Assert.Equal("900123456", Cell("NIT"));
            Assert.Equal("5001", Cell("CÓDIGO DE LA CIUDAD"));
            Assert.Equal("Cafe molido 500g", Cell("DESCRIPCIÓN DE LA SECUENCIA"));
            Assert.Equal("CREDITO 30 DIAS", Cell("FORMA DE PAGO"));
            // Group 01020045 ends in 0045 and item AB000123 in 000123; both come out without their
            // leading zeros.
            Assert.Equal("45", Cell("GRUPO PRODUCTO"));      // last four characters of the group
            Assert.Equal("123", Cell("CÓDIGO PRODUCTO"));    // last six characters of the item
            Assert.Equal("4", Cell("CANTIDAD"));
            // One item line gives one data row, so row 3 is empty.
            Assert.True(ws.Cell(3, 1).IsEmpty());

            using var check = NewUnitOfWork();
            // The export marks the document as sent to the external ERP in estadofludoc.
            Assert.Equal(ERP.Constants.EstadosFludoc.EnviadoAERPExterno.Codigo, check.DC.documento.AsNoTracking().Single(d => d.id == 5).estadofludoc);
        }
        finally
        {
            File.Delete(ruta);
        }
    }

    [Fact]
    public async Task I6_siigo_pyme_receipt_rows_cross_the_invoice_they_pay_and_the_receipt_is_marked_exported()
    {
        using (var uow = NewUnitOfWork())
        {
            // The accounts are seeded so the export can look them up; codes such as 130505 come
            // out zero-filled on the right to ten digits, as "1305050000".
            uow.DC.Add(new cuenta { codigo = "110505", nombre = "CAJA" });
            uow.DC.Add(new cuenta { codigo = "130505", nombre = "CLIENTES" });
            uow.DC.Add(new tercero { id = "900123456", nombre = "Cliente SAS", ciudadID = "5001" });
            uow.DC.Add(new tipodoc { codigo = "R1", ccostoID = "2" });
            // The invoice's payment row, number "1" with its own due date, is the instalment the
            // receipt's credit row points at through cuotadocr.
            var factura = new documento { id = 7, tipo = "F1", numero = "0000000100", fecha = new DateTime(2026, 11, 2), terceroID = "900123456", terceroID1 = "900123456" };
            factura.itfpagos.Add(new itfpago { id = 1, fpagoID = "CR", num = "1", fechaven = new DateTime(2026, 12, 2) });
            var recibo = new documento { id = 8, tipo = "R1", numero = "0000000045", fecha = new DateTime(2026, 12, 3), terceroID = "900123456", terceroID1 = "900123456", cobradorID = "12" };
            recibo.itfpagos.Add(new itfpago { id = 2, fpagoID = "EF", vrfpago = 50000m });
            uow.DC.AddRange(factura, recibo);
            await uow.DC.SaveChangesAsync();
            // The accounting rows are added once both documents are stored, linking to them by
            // documentID, itfpagoID 2 (the receipt's cash payment) and docrelaID 7 (the invoice).
            uow.DC.AddRange(
                new itcontab { documentID = 8, cuentaID = "110505", debito = 50000m, itfpagoID = 2, detalle = "Caja" },
                new itcontab { documentID = 8, cuentaID = "130505", credito = 50000m, docrelaID = 7, cuotadocr = "1", detalle = "Abono factura" });
            await uow.DC.SaveChangesAsync();
        }

        var ruta = Path.Combine(Path.GetTempPath(), $"siigo-{Guid.NewGuid():N}.xlsx");
        try
        {
            using (var uow = NewUnitOfWork())
                await new SiigoPymeIntegrationClient(uow).ExportarBloqueFacturas(new List<int> { 8 }, ruta, true);

            using var wb = new ClosedXML.Excel.XLWorkbook(ruta);
            var ws = wb.Worksheet("Docs");
            var header = ws.Row(5).CellsUsed().ToDictionary(c => c.GetString(), c => c.Address.ColumnNumber); // the receipts' header is row 5
            string Cell(int row, string title) => ws.Cell(row, header[title]).GetString();
            // the crossing row (no payment method) comes first and names the invoice and its instalment's due date
            Assert.Equal("1305050000", Cell(6, "CUENTA CONTABLE   (OBLIGATORIO)"));
            Assert.Equal("F-001", Cell(6, "TIPO Y COMPROBANTE CRUCE"));
            Assert.Equal("100", Cell(6, "NÚMERO DE DOCUMENTO CRUCE"));
            Assert.Equal(("2026", "12", "2"), (Cell(6, "AÑO VENCIMIENTO DE DOCUMENTO CRUCE"), Cell(6, "MES VENCIMIENTO DE DOCUMENTO CRUCE"), Cell(6, "DÍA VENCIMIENTO DE DOCUMENTO CRUCE")));
            // Row 7 is the cash debit, and row 8 is empty, so the receipt exports exactly two
            // rows.
            Assert.Equal("1105050000", Cell(7, "CUENTA CONTABLE   (OBLIGATORIO)"));
            Assert.True(ws.Cell(8, 1).IsEmpty());
            using var check = NewUnitOfWork();
            // This export changes estado, where the order export changed estadofludoc.
            Assert.Equal(18, check.DC.documento.AsNoTracking().Single(d => d.id == 8).estado);
        }
        finally
        {
            File.Delete(ruta);
        }
    }

    [Fact]
    public async Task I6_siigo_pyme_invoice_paid_in_cash_is_exported_without_a_crossing_document()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new cuenta { codigo = "110505", nombre = "CAJA" });
            uow.DC.Add(new cuenta { codigo = "413505", nombre = "VENTAS" });
            uow.DC.Add(new grupoctas { id = "G1", nombre = "Mercancia" });
            // Ties account group G1 to income account 413505, the account the invoice's credit row
            // uses.
            uow.DC.Add(new ctasingredev { id = 1, grupoctasID = "G1", ctaingreID = "413505" });
            // The article has no cost centre but belongs to group G1.
            uow.DC.Add(new articulo { id = "AB000123", codigo = "AB000123", detalle = "Cafe molido 500g", lineaID = "3", grupoID = "01020045", grupoctasID = "G1" }); // no cost centre
            uow.DC.Add(new fpago { codigo = "1", detalle = "EFECTIVO" });
            uow.DC.Add(new tercero { id = "900123456", nombre = "Cliente SAS" });
            // The document type is a sales invoice; its cash payment of 10000 is the one its debit
            // row names through itfpagoID.
            uow.DC.Add(new tipodoc { codigo = "F1", clasedoc = ERP.Constants.ClasesComprobante.FacturaDeVenta.Codigo });
            var doc = new documento { id = 9, tipo = "F1", numero = "0000000100", fecha = new DateTime(2026, 12, 3), terceroID = "900123456", terceroID1 = "900123456", vendedorID = "12" };
            doc.itfpagos.Add(new itfpago { id = 1, fpagoID = "1", vrfpago = 10000m });
            doc.itarts.Add(new itart { id = 1, articuloID = "AB000123", cantidad = 4m, vrtotal = 10000m, bodegaID = "1" });
            uow.DC.Add(doc);
            await uow.DC.SaveChangesAsync();
            // The debit to cash and the credit to income both equal the item line's 10000.
            uow.DC.AddRange(
                new itcontab { documentID = 9, cuentaID = "110505", debito = 10000m, itfpagoID = 1, detalle = "Caja" },
                new itcontab { documentID = 9, cuentaID = "413505", credito = 10000m, detalle = "Venta" });
            await uow.DC.SaveChangesAsync();
        }

        var ruta = Path.Combine(Path.GetTempPath(), $"siigo-{Guid.NewGuid():N}.xlsx");
        try
        {
            using (var uow = NewUnitOfWork())
                await new SiigoPymeIntegrationClient(uow).ExportarBloqueFacturas(new List<int> { 9 }, ruta, false);

            using var wb = new ClosedXML.Excel.XLWorkbook(ruta);
            var ws = wb.Worksheet("Docs");
            var header = ws.Row(5).CellsUsed().ToDictionary(c => c.GetString(), c => c.Address.ColumnNumber);
            // the income row, then the cash row, which crosses no document
            Assert.Equal("4135050000", ws.Cell(6, header["CUENTA CONTABLE   (OBLIGATORIO)"]).GetString());
            Assert.Equal("1105050000", ws.Cell(7, header["CUENTA CONTABLE   (OBLIGATORIO)"]).GetString());
            Assert.True(ws.Cell(8, 1).IsEmpty());
            using var check = NewUnitOfWork();
            // As with the receipt, the export leaves its mark in estado.
            Assert.Equal(18, check.DC.documento.AsNoTracking().Single(d => d.id == 9).estado);
        }
        finally
        {
            File.Delete(ruta);
        }
    }

    /// <summary>Remote side of the PridaRix staging loads: the rows it is given.</summary>
    private sealed class StagingSource : IntegrationModelBase
    {
        /// <summary>
        /// Held as object and cast to List&lt;TRemote&gt; on each request, so the list given must
        /// be of exactly the remote type the synchronizer asks for, or the cast throws.
        /// </summary>
        private readonly object _rows;
        public StagingSource(UnitOfWorkEF uow, object rows) : base(uow, null) { _rows = rows; }
        /// <summary>
        /// Ignores every argument, so the load receives the same rows whatever version, date or
        /// local entities it passes.
        /// </summary>
        public override Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
            => Task.FromResult((List<TRemote>)_rows);
    }

    private sealed class PriceStagingManager : IntegrationSynchronizationManagerBase
    {
        /// <summary>
        /// Sets the model before any synchronizer runs.
        /// </summary>
        public PriceStagingManager(UnitOfWorkEF uow, IntegrationModelBase model) : base(uow) { _IntegrationModel = model; }
        /// <summary>
        /// Registers a single synchronizer, so the test can take it with Assert.Single.
        /// </summary>
        protected override void InitializeSynchronizers() => Synchronizers.Add(new ERP.Integration.PridaRixIntegration.tmprecio_synchronizer());
        /// <summary>
        /// Skips all pre-sync checks, and version 1 matches what the dialect connection's
        /// change-tracking function returns.
        /// </summary>
        protected override Task<bool> ValidationsBeforeSynchronizing() => Task.FromResult(true);
        protected override Task<int> GetVersionSyncActual() => Task.FromResult(1);
    }

    [Fact]
    public async Task I7_pridarix_price_staging_load_replaces_the_staged_prices_and_clears_the_price_log()
    {
        using (var uow = NewDialectUnitOfWork())
        {
            // A staged price "OLD" and a price-log row exist before the load; the checks below
            // require the first to be replaced and the second to be gone.
            uow.tmprecioRepo.Add(new tmprecio { articuloID = "OLD", valor = 1m, valormiva = 1.19m });
            await uow.SaveAsync();
            // logprecio is not part of the model, so raw SQL creates it in the file.
            uow.DC.Database.ExecuteSqlRaw("CREATE TABLE logprecio (articuloID TEXT, valor NUMERIC)");
            uow.DC.Database.ExecuteSqlRaw("INSERT INTO logprecio VALUES ('A1', 900)");
        }

        using (var uow = NewDialectUnitOfWork())
        {
            var remote = new List<tmprecioTrack>
            {
                new() { articuloID = "A1", valor = 1000m, valormiva = 1190m },
                new() { articuloID = "A2", valor = 2000m, valormiva = 2380m },
            };
            // ChangesOnly false asks for a full load instead of changes since a version.
            var manager = new PriceStagingManager(uow, new StagingSource(uow, remote)) { ChangesOnly = false };
            await manager.SyncronizeAllSecuencialyAsync();
            var sync = Assert.Single(manager.Synchronizers);
            // The synchronizer's error, if any, becomes the failure message.
            Assert.True(sync.State == SyncState.Completed, sync.SyncError?.ToString());
        }

        using (var uow = NewDialectUnitOfWork())
        {
            // Ordered by articuloID so A1 and A2 compare in a fixed order.
            var rows = uow.tmprecioRepo.GetQuery().AsNoTracking().OrderBy(r => r.articuloID).ToList();
            Assert.Equal(new[] { "A1", "A2" }, rows.Select(r => r.articuloID));
            Assert.Equal(2380m, rows[1].valormiva);
            // SqlQueryRaw<long> reads a scalar from a column named Value, hence the alias on the
            // count.
            Assert.Equal(0L, uow.DC.Database.SqlQueryRaw<long>("SELECT COUNT(*) AS Value FROM logprecio").AsEnumerable().Single());
        }
    }
    [Fact]
    public async Task I4_pila_contribution_line_built_from_the_payroll_lines_of_the_month()
    {
        using (var uow = NewUnitOfWork())
        {
            // Built as one object graph: the contract links the employee and a position with its
            // risk class, and each payroll line points at the contract, concept and document, so
            // one SaveChanges stores them all.
            var riesgo = new riesgo { codigo = "1", nombre = "RIESGO CLASE 1 MINIMO" };
            var cargo = new cargo { codigo = "AUX", nombre = "Auxiliar", riesgoID = "1", riesgo = riesgo };
            var empleado = new tercero { id = "1020304050", claseid = "C", nombre = "José", apellido1 = "Pérez", apellido2 = "Núñez" };
            var contrato = new contrato
            {
                id = 1, terceroID = "1020304050", tercero1 = empleado, cargo = cargo, tipocotizante = "1", tipoliquidacion = "0", tipocontrato = "1",
                fechaini = new DateTime(2025, 1, 1), fechafin = new DateTime(2030, 12, 31),
            };
            conceptonomina Concepto(string codigo, string clase, string tipo) => new conceptonomina { codigo = codigo, nombre = codigo, clase = clase, tipo = tipo };
            var sal = Concepto("SAL", ERP.Constants.ClaseConceptoNomina.Salario.Codigo, ERP.Constants.TiposConceptoNomina.Devengado.Codigo);
            var salud = Concepto("SALUD", ERP.Constants.ClaseConceptoNomina.SaludTrabajador.Codigo, ERP.Constants.TiposConceptoNomina.Deducido.Codigo);
            var pens = Concepto("PENS", ERP.Constants.ClaseConceptoNomina.PensionTrabajador.Codigo, ERP.Constants.TiposConceptoNomina.Deducido.Codigo);
            var pense = Concepto("PENSE", ERP.Constants.ClaseConceptoNomina.PensionEmpleador.Codigo, ERP.Constants.TiposConceptoNomina.SeguridadSocial.Codigo);
            var ries = Concepto("ARL", ERP.Constants.ClaseConceptoNomina.RiesgosProfesionales.Codigo, ERP.Constants.TiposConceptoNomina.SeguridadSocial.Codigo);
            var caja = Concepto("CAJA", ERP.Constants.ClaseConceptoNomina.CajaCompensacion.Codigo, ERP.Constants.TiposConceptoNomina.ApropiacionParafiscal.Codigo);
            // The month-end payroll document that falls inside the generator's period.
            var doc = new documento { id = 10, tipo = "NOM", numero = "0000000001", fecha = new DateTime(2026, 11, 30) };
            int n = 0;
            itnomi Linea(conceptonomina c, decimal? dias, decimal @base, decimal? porcen, decimal valor) => new itnomi
            {
                id = ++n, documento = doc, contratoID = 1, contrato = contrato, terceroID = "1020304050", conceptoID = c.codigo, conceptonomina = c,
                salariobasico = 2000000m, dias = dias, @base = @base, porcen = porcen, valor = valor,
            };
            // Health and worker pension are 4% of 2,000,000, which is 80,000 each; employer
            // pension is 12%, 240,000; risks 0.522%, 10,440; and caja 4%, 80,000.
            uow.DC.AddRange(Linea(sal, 30m, 2000000m, null, 2000000m), Linea(salud, null, 2000000m, 4m, 80000m), Linea(pens, null, 2000000m, 4m, 80000m),
                Linea(pense, null, 2000000m, 12m, 240000m), Linea(ries, null, 2000000m, 0.522m, 10440m), Linea(caja, null, 2000000m, 4m, 80000m));
            // a line of another month is not part of the file
            var octubre = new documento { id = 11, tipo = "NOM", numero = "0000000002", fecha = new DateTime(2026, 10, 31) };
            // Its 1,800,000 salary would change the sums and the basic salary if the generator
            // counted it.
            uow.DC.Add(new itnomi { id = 50, documento = octubre, contratoID = 1, contrato = contrato, conceptoID = "SAL", conceptonomina = sal, salariobasico = 1800000m, dias = 30m, @base = 1800000m, valor = 1800000m });
            await uow.DC.SaveChangesAsync();
        }

        List<Plano_nomiaportes_detalles> detalle;
        using (var uow = NewUnitOfWork())
        {
            // The period covers only the month of the first document; "14-18 " is the value the
            // preview test passes as the risk administrator code.
            var gen = new PILAFlatFileGenerator(uow, () => false, new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), "NOM", false, "14-18 ", "01",
                new DateTime(2026, 12, 1), "01", "4711", "01", ERP.Constants.PeriocidadNominax.Mensual.Codigo);
            // Builds one detail row per contributor from the payroll lines in the period.
            detalle = gen.GetDatosParaPlanoAportes(ERP.Constants.PeriocidadNominax.Mensual.Codigo);
        }

        var row = Assert.Single(detalle);
        // Worked: the worker's 80,000 plus the employer's 240,000 give 320,000.
        Assert.Equal(320000, row.CotizacionObligatoriaPensiones);   // worker and employer pension lines
        Assert.Equal(80000, row.CotizacionObligatoriaSalud);
        // Written with FileHelpers and trimmed of its line ending, so the Substring offsets below
        // count from the first field.
        var line = new FileHelpers.FileHelperEngine<Plano_nomiaportes_detalles>().WriteString(detalle).TrimEnd('\r', '\n');
        Assert.Equal("00001", line.Substring(0, 5));                 // sequence
        Assert.Equal("02", line.Substring(5, 2));                    // detail record
        Assert.Equal("CC", line.Substring(7, 2));                    // identity card
        Assert.Equal("1020304050".PadRight(16), line.Substring(9, 16));
        Assert.Equal("01", line.Substring(25, 2));                   // dependent contributor
        Assert.Equal("Perez".PadRight(20), line.Substring(36, 20));  // accents dropped, ñ kept
        Assert.Equal("Nuñez".PadRight(30), line.Substring(56, 30));
        Assert.Equal("Jose".PadRight(20), line.Substring(86, 20));
        Assert.Equal("  ", line.Substring(136, 2));                  // neither hired nor retired in the month
        // Four two-digit fields, each 30.
        Assert.Equal("30303030", line.Substring(183, 8));            // days for pension, health, risks and caja
        Assert.Equal("002000000", line.Substring(191, 9));           // basic salary
        Assert.Equal("F", line.Substring(200, 1));                   // fixed salary
        // Four nine-digit fields, each 2,000,000 zero-filled.
        Assert.Equal("002000000002000000002000000002000000", line.Substring(201, 36)); // IBC pension, health, risks, caja
    }

    [Fact]
    public void I4_pila_worker_is_exonerated_only_when_the_company_is_and_the_health_base_is_at_most_ten_minimum_wages()
    {
        using (var uow = NewUnitOfWork())
        {
            // minimum wage of 2026: 1,300,000, so the worker's 2,000,000 is well under ten of them
            uow.DC.AddRange(new formula { id = 1, codigo = ERP.Constants.Varios.SMLV.Codigo, nombre = "SMLV" },
                new itformula { id = 1, formulaID = 1, año = 2026, expresion = "1300000", vigente = true });
            var contrato = new contrato
            {
                id = 1, terceroID = "1020304050", tercero1 = new tercero { id = "1020304050", claseid = "C", nombre = "Ana", apellido1 = "Ruiz" },
                cargo = new cargo { codigo = "AUX", nombre = "Auxiliar", riesgoID = "1", riesgo = new riesgo { codigo = "1", nombre = "RIESGO CLASE 1 MINIMO" } },
                tipocotizante = "1", tipoliquidacion = "0", tipocontrato = "1", fechaini = new DateTime(2025, 1, 1), fechafin = new DateTime(2030, 12, 31),
            };
            var doc = new documento { id = 10, tipo = "NOM", numero = "0000000001", fecha = new DateTime(2026, 11, 30) };
            var sal = new conceptonomina { codigo = "SAL", nombre = "SAL", clase = ERP.Constants.ClaseConceptoNomina.Salario.Codigo, tipo = ERP.Constants.TiposConceptoNomina.Devengado.Codigo };
            var salud = new conceptonomina { codigo = "SALUD", nombre = "SALUD", clase = ERP.Constants.ClaseConceptoNomina.SaludTrabajador.Codigo, tipo = ERP.Constants.TiposConceptoNomina.Deducido.Codigo };
            uow.DC.AddRange(
                new itnomi { id = 1, documento = doc, contratoID = 1, contrato = contrato, terceroID = "1020304050", conceptoID = "SAL", conceptonomina = sal, salariobasico = 2000000m, dias = 30m, @base = 2000000m, valor = 2000000m },
                new itnomi { id = 2, documento = doc, contratoID = 1, contrato = contrato, terceroID = "1020304050", conceptoID = "SALUD", conceptonomina = salud, salariobasico = 2000000m, @base = 2000000m, porcen = 4m, valor = 80000m });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            // a company that is not exonerated: its low-paid worker is not exonerated either
            var gen = new PILAFlatFileGenerator(uow, () => false, new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), "NOM", false, "14-18 ", "01",
                new DateTime(2026, 12, 1), "01", "4711", "01", ERP.Constants.PeriocidadNominax.Mensual.Codigo);
            // Ten times 1,300,000 is 13,000,000, above the 2,000,000 health base, so the base
            // condition holds and "N" shows that it is not enough alone.
            var row = Assert.Single(gen.GetDatosParaPlanoAportes(ERP.Constants.PeriocidadNominax.Mensual.Codigo));
            Assert.Equal("N", row.CotizanteExoneradoPagoAportesSaludSenaICBF);
        }
    }

    [Fact]
    public void I4_pila_preview_names_the_worker_s_health_fund_and_the_pension_fund_he_moves_to()
    {
        using (var uow = NewUnitOfWork())
        {
            // The fund third parties are found by their codigo, which the detail row below
            // carries.
            uow.DC.AddRange(new tercero { id = "1020304050", nombre = "Ana" },
                new tercero { id = "800251440", codigo = "EPS002", nombre = "SALUD TOTAL" },
                new tercero { id = "800224808", codigo = "230301", nombre = "PORVENIR" });
            // These rows tie the worker to a health fund and a pension fund.
            uow.DC.AddRange(new fondoempleado { id = 1, terceroID = "1020304050", fondoID = "800251440", tipo = "EPS" },
                new fondoempleado { id = 2, terceroID = "1020304050", fondoID = "800224808", tipo = "AFP" });
            uow.DC.SaveChanges();
        }

        // a context without lazy loading, as the desktop's (021 ERPEntitiesFactory) are
        using (var uow = UnitOfWorkEFFactory.Create(DCUtil.CrearOC(ConnectionString, false)))
        {
            var gen = new PILAFlatFileGenerator(uow, () => false, new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), "NOM", false, "14-18 ", "01",
                new DateTime(2026, 12, 1), "01", "4711", "01", ERP.Constants.PeriocidadNominax.Mensual.Codigo);
            // Takes detail rows and returns display rows, resolving the fund codes to the nombre
            // of the third party with that codigo.
            var row = Assert.Single(gen.GetPlanoVistaPrevia(new List<Plano_nomiaportes_detalles>
            {
                new() { TipoDocumento = "CC", NIdentificacionCotizante = "1020304050", CodigoEPSPerteneceAfiliado = "EPS002", CodigoAdministradoraFondosPensionesSeTraslada = "230301", CodigoAdministradorariesgosLaboralesAfiliado = "14-18 ",
                    TrasladoDesdeOtraEPS = " ", TrasladoAOtraEPS = "X", NDiasCotizadosSalud = 30, NHorasLaboradas = 240 },
            }));
            Assert.Equal("SALUD TOTAL", row.nomeps);
            Assert.Equal("PORVENIR", row.nomttap);
            Assert.Equal(("X", " "), (row.tae, row.tde)); // he leaves his health fund; he comes from none
            // The value comes from NDiasCotizadosSalud.
            Assert.Equal(30, row.cantdiaslab);             // days, not his 240 hours
        }
    }

    [Fact]
    public void I8_datacredito_record_starts_with_the_one_letter_id_type_and_the_zero_filled_id_number()
    {
        // One record written straight through FileHelpers, no database involved.
        var line = new FileHelpers.FileHelperEngine<Plano_datacredito>().WriteString(new[]
        {
            new Plano_datacredito { TipoIdentificacion = "C", NumeroIdentificacion = "79111222", NombreCompleto = "JOSE NUNEZ" },
        });
        Assert.Equal("C", line.Substring(0, 1));
        // 79111222 is zero-filled on the left to 11 digits.
        Assert.Equal("00079111222", line.Substring(1, 11));
        // The name sits in a 45-character field and is trimmed for comparison.
        Assert.Equal("JOSE NUNEZ", line.Substring(12, 45).Trim());
    }

    [Fact]
    public async Task Cafe_order_without_a_delivery_date_is_written_to_the_day_s_orders_file_and_marked_sent()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ERP.Constants.ClasesComprobante.Pedido.Codigo });
            uow.TerceroRepo.Add(new tercero { id = "C001", nombre = "TIENDA LA ESQUINA" });
            // The seller's repvendID "07" is what the line carries as its third field, not the
            // seller's id V01.
            uow.TerceroRepo.Add(new tercero { id = "V01", nombre = "VENDEDOR UNO", repvendID = "07" });
            uow.ArticuloRepo.Add(new articulo { id = "A001", codigo = "A001", detalle = "CAFE 500G" });
            var doc = new documento
            {
                id = 7, tipo = "PE", tipodocID = "PE", numero = "0000000123", fecha = new DateTime(2026, 12, 10), terceroID = "C001", terceroID1 = "C001",
                vendedorID = "V01", estadofludoc = ERP.Constants.EstadosFludoc.RecibidoEnServidor.Codigo, // no delivery date
            };
            // The item line has no id; it is stored through the document's collection.
            doc.itarts.Add(new itart { articuloID = "A001", cantidad = 2m, vrprecio = 1500m, vrtotal = 3000m, orden = 1 });
            uow.DocumentoRepo.Add(doc);
            await uow.DC.SaveChangesAsync();
        }

        // Ends with a separator because the model's output name is appended to the folder by plain
        // concatenation, as the read below does too.
        var folder = Path.Combine(Path.GetTempPath(), $"cafe-{Guid.NewGuid():N}") + Path.DirectorySeparatorChar;
        try
        {
            using (var uow = NewUnitOfWork())
            {
                // NewUnitOfWork is passed as a factory, so the model can open units of work of its
                // own on the same file.
                var model = new ERP.Integration.Cafe.CafeIntegrationDocumentModel(uow, NewUnitOfWork, folder);
                model.EnviarPedidosFormato1();
                Assert.False(model.AnyErrorOrValidationFailed);
            }

            // The file is named for the current day in yyyyMMdd form, which the test rebuilds the
            // same way.
            var line = Assert.Single(File.ReadAllLines(folder + "PEDIDOS_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.StartsWith("PE,0000000123,07,2026,12,10,F,30,0,0,0,", line); // the delivery year, month and day left at zero
            using var check = NewUnitOfWork();
            // Sending moves estadofludoc from received-on-server to sent-to-external-ERP.
            Assert.Equal(ERP.Constants.EstadosFludoc.EnviadoAERPExterno.Codigo, check.DC.documento.AsNoTracking().Single(d => d.id == 7).estadofludoc);
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Vision_rows_repeated_in_its_files_give_one_article_barcode_third_party_and_customer_each()
    {
        var folder = Path.Combine(Path.GetTempPath(), $"vision-{Guid.NewGuid():N}") + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(folder);
        try
        {
            // the same item on two lines of the stock file, and one customer with three receivables of one salesman
            File.WriteAllText(folder + "SALDOS2.TXT", string.Concat(Enumerable.Repeat(
                "A001|SKU1|ARROZ 500G|10|7701234567890|1500|1400|1300|0|0|0|0|0|0|0|19|0|0|||0|0|5|||N|M01|MARCA UNO|\r\n", 2)));
            // Three receivables of customer C009, each naming salesman V09.
            File.WriteAllText(folder + "CADMAE2.TXT",
                "C009|F-100|2026-11-01|2026-12-01|119000|100000|19000|V09|VENDEDOR NUEVE|0|0|0|0|0|0|0|0\r\n" +
                "C009|F-101|2026-11-02|2026-12-02|119000|100000|19000|V09|VENDEDOR NUEVE|0|0|0|0|0|0|0|0\r\n" +
                "C009|F-102|2026-11-03|2026-12-03|119000|100000|19000|V09|VENDEDOR NUEVE|0|0|0|0|0|0|0|0\r\n");
            // and a stored customer on two lines of the customers file, one per address
            File.WriteAllText(folder + "FADCLI.TXT",
                "C010|TIENDA CENTRO|CALLE 2|3009876543|800000|2|V09|Z01|30|A||ANTIOQUIA|MEDELLIN|CONTADO|CC|0\r\n" +
                "C010|TIENDA CENTRO|CARRERA 5|3009876543|800000|2|V09|Z01|30|A||ANTIOQUIA|MEDELLIN|CONTADO|CC|0\r\n");
            // The salesmen file exists but is empty.
            File.WriteAllText(folder + "VEDVEN.TXT", "");
            using (var uow = NewUnitOfWork())
            {
                // the line, account group and brand the item's code and brand name lead to
                uow.DC.linea.Add(new linea { codigo = "A00" });
                uow.DC.grupo.Add(new grupo { codigo = "A00101" });
                uow.DC.marca.Add(new marca { codigo = "M01", nombre = "MAR" });
                uow.TerceroRepo.Add(new tercero { id = "C010", nombre = "TIENDA CENTRO" });
                uow.SaveChanges();
            }

            using var run = NewUnitOfWork();
            // Built on the unit of work opened above, with NewUnitOfWork as a factory, a company
            // name and the folder holding the files.
            var model = new ERP.Integration.Vision.VisionIntegrationModel(run, NewUnitOfWork, "northfield", folder);
            // The file's first field becomes codigo2 and its second codigo; line A00 and group
            // A00101 are the seeded rows.
            var articulo = Assert.Single(model.GetArticulos(true, 0));
            Assert.Equal(("SKU1", "A001", "ARROZ 500G", "A00", "A00101", "M01"), (articulo.codigo, articulo.codigo2, articulo.detalle, articulo.lineaID, articulo.grupoctasID, articulo.marcaID));
            // The repeated receivables give C009 and V09 once each, in that order.
            Assert.Equal(new[] { "C009", "V09" }, model.GetTerceros(true, 0).Select(t => t.id));
            var codbar = Assert.Single(model.GetCodbar(true, 0));
            // The barcode is attached to the article's new codigo SKU1, not to A001.
            Assert.Equal(("SKU1", "7701234567890"), (codbar.articuloID, codbar.codbarra));
            var cliente = Assert.Single(model.GetClientes(true, 0));
            // The two address lines of C010 give a single customer with list price 2, zone Z01 and
            // credit limit 800000.
            Assert.Equal(("C010", "2", "Z01", 800000m), (cliente.id, cliente.listprecioID, cliente.zonaID, cliente.cupo));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Dynamics_ax_clients_sign_in_with_the_identity_the_console_configures()
    {
        // These are static properties, so their values stay set for every later use of the factory
        // in the run; the address points at port 1, but only the credentials are read, and
        // creating a WCF client opens no channel.
        ERP.Integration.DynamicsAX.AXClientFactory.QueryServiceAddress = "net.tcp://127.0.0.1:1/DynamicsAx/Services/QueryService";
        ERP.Integration.DynamicsAX.AXClientFactory.Domain = "CONTOSO";
        ERP.Integration.DynamicsAX.AXClientFactory.UserName = "axsync";
        ERP.Integration.DynamicsAX.AXClientFactory.Password = "p4ss";
        // The three arguments are passed as null; only the client's Windows credential is
        // inspected.
        var credential = ERP.Integration.DynamicsAX.AXClientFactory.GetQueryServiceClient(null, null, null).ClientCredentials.Windows.ClientCredential;
        Assert.Equal(("CONTOSO", "axsync", "p4ss"), (credential.Domain, credential.UserName, credential.Password));
    }

    [Fact]
    public void Dynamics_ax_parties_each_get_their_own_name_address_and_contacts()
    {
        // Builds a table from a spec such as "RECID:l,name": the part before ':' is the column
        // name, and the suffix picks long (l), int (i) or string otherwise.
        static System.Data.DataTable Table(System.Data.DataSet ds, string name, string columns, params object[][] rows)
        {
            var t = ds.Tables.Add(name);
            foreach (var c in columns.Split(','))
                t.Columns.Add(c.Split(':')[0], c.EndsWith(":l") ? typeof(long) : c.EndsWith(":i") ? typeof(int) : typeof(string));
            foreach (var r in rows) t.Rows.Add(r);
            return t;
        }
        var ds = new System.Data.DataSet();
        // Two parties, each pointing to its own address location and to the RECIDs of its phone,
        // e-mail and URL rows.
        Table(ds, "DirPartyTable.DirPartyTable", "RECID:l,name,PRIMARYADDRESSLOCATION:l,PRIMARYCONTACTPHONE:l,PRIMARYCONTACTEMAIL:l,PRIMARYCONTACTURL:l",
            new object[] { 1L, "Ana Ruiz", 11L, 21L, 31L, 41L }, new object[] { 2L, "Acme SAS", 12L, 22L, 32L, 42L });
        Table(ds, "CustTable", "RECID:l,PARTY:l,ACCOUNTNUM", new object[] { 101L, 1L, "C-1" }, new object[] { 102L, 2L, "C-2" });
        // Only party 1 has a person-name row.
        Table(ds, "DirPersonName", "PERSON:l,EFFECTIVESTATUS:i,FIRSTNAME,MIDDLENAME,LASTNAME", new object[] { 1L, 1, "Ana", null, "Ruiz" });
        Table(ds, "LogisticsPostalAddress_PrimaryAddress", "LOCATION:l,Address", new object[] { 11L, "Calle 1" }, new object[] { 12L, "Carrera 2" });
        // Phones are matched by RECID against PRIMARYCONTACTPHONE (21 gives 3001111), not by their
        // LOCATION values 51 and 52.
        Table(ds, "LogisticsElectronicAddress_PrimaryPhone", "RECID:l,LOCATION:l,locator", new object[] { 21L, 51L, "3001111" }, new object[] { 22L, 52L, "3002222" });
        Table(ds, "LogisticsElectronicAddress_PrimaryEmail", "RECID:l,LOCATION:l,locator", new object[] { 31L, 53L, "ana@example.com" }, new object[] { 32L, 54L, "info@acme.example" });
        Table(ds, "LogisticsElectronicAddress_PrimaryUrl", "RECID:l,LOCATION:l,locator", new object[] { 41L, 55L, "ana.example" }, new object[] { 42L, 56L, "acme.example" });

        using var uow = NewUnitOfWork();
        var model = new ERP.Integration.DynamicsAX.AXIntegrationModel(uow, null, "mov");
        // GetTerceroMap is private, so it is reached by reflection; a renamed method would leave
        // map null and the Invoke below would throw.
        var map = typeof(ERP.Integration.DynamicsAX.AXIntegrationModel).GetMethod("GetTerceroMap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The second argument is the suffix added to each id.
        var terceros = (List<terceroTrack>)map.Invoke(model, new object[] { ds, "C" });

        // Ids are the CustTable RECID plus the suffix: 101 becomes "101C".
        Assert.Equal(new[] { "101C", "102C" }, terceros.Select(t => t.id));
        // Ana has a person-name row, so she is not a legal person and her nombre is her FIRSTNAME.
        Assert.Equal(("Ana", false, "Calle 1", "3001111", "ana@example.com", "ana.example"), (terceros[0].nombre, terceros[0].perjuridic, terceros[0].direccion, terceros[0].telefono, terceros[0].email, terceros[0].sitioweb));
        // Acme has no person-name row, so it is a legal person named from the party table.
        Assert.Equal(("Acme SAS", true, "Carrera 2", "3002222", "info@acme.example", "acme.example"), (terceros[1].nombre, terceros[1].perjuridic, terceros[1].direccion, terceros[1].telefono, terceros[1].email, terceros[1].sitioweb));
    }
}
