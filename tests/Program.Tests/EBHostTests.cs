/*
 * Starts the real web host once for the whole test class against a throwaway SQLite file, then
 * drives each controller over HTTP. EBHostFixture builds the host with in-memory settings, starts
 * it on a free port and exposes an HttpClient bound to that address. Tests open their own
 * ServicesDbContext through Db(), either to seed rows before a request or to check what a request
 * wrote. Each test sends requests the controller accepts and one it rejects. All tests share one
 * host and one database file, so each test seeds rows under a series or key of its own and its
 * queries don't pick up another test's rows.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using ERP.DAL.SP01Context;
using ERP.DAL.SP01Context.Tables;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Program.Tests;

/// <summary>The 010 web host started on 127.0.0.1 with a SQLite services database in a temp file.</summary>
public sealed class EBHostFixture : IAsyncLifetime
{
    /// <summary>
    /// Registered under Security:ApiKeys:pruebas when the host is built. Requests that must pass
    /// the key check send it in the X-Api-Key header, and E5 shows the same endpoint without the
    /// header answering 401.
    /// </summary>
    public const string ApiKey = "clave-de-prueba";
    /// <summary>
    /// A new GUID per fixture instance gives every run its own file in the temp folder, and
    /// DisposeAsync deletes it.
    /// </summary>
    public string DbPath { get; } = Path.Combine(Path.GetTempPath(), $"eb-host-{Guid.NewGuid():N}.db");
    /// <summary>
    /// The host and Db() both use this string, so they read and write the same tables. With pooling
    /// off, a disposed connection is really closed rather than kept in a pool, so nothing holds the
    /// file open when DisposeAsync deletes it.
    /// </summary>
    public string ConnectionString => $"Data Source={DbPath};Pooling=False";
    public WebApplication App { get; private set; }
    public HttpClient Client { get; private set; }

    public async Task InitializeAsync()
    {
        // The callback adds settings on top of the host's own configuration. Port 0 in Urls lets
        // the server bind any free port. pruebas becomes the default environment, and both its
        // Services and DNET connection strings point at the temp file.
        App = ERP.EB.Host.ErpEbHost.Build(Array.Empty<string>(), c => c.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Urls"] = "http://127.0.0.1:0",
            ["Resources:DefaultAmbiente"] = "pruebas",
            ["Ambientes:pruebas:Services"] = ConnectionString,
            ["Ambientes:pruebas:DNET"] = ConnectionString,
            ["Security:ApiKeys:pruebas"] = ApiKey,
        }));
        // StartAsync has to finish before the address is read, because the chosen port is only
        // known once the server is listening.
        await App.StartAsync();
        // The address is read back from IServerAddressesFeature because the configured Urls value
        // still says port 0 and does not show the real port.
        var address = App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        Client = new HttpClient { BaseAddress = new Uri(address) };
    }

    /// <summary>
    /// Returns a new context on the host's file on every call. Tests wrap it in using so that
    /// seeding is saved before the request goes out and reads see what the request committed.
    /// </summary>
    public ServicesDbContext Db() => ServicesDbContext.Create(ConnectionString);

    /// <summary>
    /// The client is disposed first, and the host is stopped and disposed before the file is
    /// deleted. The null check covers a client that was never created.
    /// </summary>
    public async Task DisposeAsync()
    {
        Client?.Dispose();
        await App.StopAsync();
        await App.DisposeAsync();
        File.Delete(DbPath);
    }
}

// One request that goes through each controller of 010 and one its code rejects, through
// the started host.
public class EBHostTests : IClassFixture<EBHostFixture>
{
    private readonly EBHostFixture host;

    /// <summary>
    /// xUnit passes in the single fixture instance that every test of this class shares.
    /// </summary>
    public EBHostTests(EBHostFixture host)
    {
        this.host = host;
    }

    /// <summary>
    /// Uses System.Text.Json with default options, so property names leave with their C# casing
    /// (Serie, Folio). Responses are read back in camelCase further down.
    /// </summary>
    private static StringContent Json(object o) => new(JsonSerializer.Serialize(o), Encoding.UTF8, "application/json");

    [Fact]
    public async Task E4_EcomercioRest_advance_invoice_saved_invalid_one_unprocessable_and_mail_answer_relayed()
    {
        // The pruebas route segment names the environment whose connection strings the fixture
        // configured.
        var ok = await host.Client.PostAsync("api/EcomercioRest/pruebas/v2/facturaAnticipada",
            Json(new { Serie = "ANT", Folio = 41, Total = 250.75m, RFCReceptor = "XAXX010101000", IdUsuario = 9, Fecha = "2026-03-02T09:30:00" }));
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        // The answer text contains the series and folio joined by a hyphen, here ANT-41.
        Assert.Contains("ANT-41", await ok.Content.ReadAsStringAsync());
        // Reads through a separate context to confirm the row reached the file, with EsPosAnticipo
        // set and the total of 250.75 kept as it was sent.
        using (var db = host.Db())
        {
            var row = db.facturas_cabecero.Single(f => f.Serie == "ANT" && f.Folio == 41);
            Assert.True(row.EsPosAnticipo);
            Assert.Equal(250.75m, row.Total);
        }

        // Folio 0 and Total 0 with no RFC or user: the controller answers 422, and its message
        // names the Folio field.
        var bad = await host.Client.PostAsync("api/EcomercioRest/pruebas/v2/facturaAnticipada", Json(new { Serie = "ANT", Folio = 0, Total = 0 }));
        Assert.Equal((HttpStatusCode)422, bad.StatusCode);
        Assert.Contains("Folio", await bad.Content.ReadAsStringAsync());

        // the mail relay: the mail service's answer comes back to the caller as it was sent
        using var mail = new IntegrationExternalTests.LocalService(_ => (200, "application/json", "{\"enviado\":true}"));
        // The relay address is written into the live configuration after startup. The test depends
        // on the controller reading this key when the request arrives rather than only once at
        // startup.
        host.App.Configuration["Resources:EcomercioRestServiceEmail"] = mail.BaseUrl;
        // The last route segment, ventas, reappears in the path the mail service is called on:
        // /email-click/ventas.
        var sent = await host.Client.PostAsync("api/EcomercioRest/pruebas/correo-email/ventas", Json(new { Para = "a@b.example", Asunto = "Hola", Texto = "Texto" }));
        Assert.Equal("{\"enviado\":true}", await sent.Content.ReadAsStringAsync());
        // Assert.Single also proves that exactly one call reached the mail service.
        Assert.Equal("/email-click/ventas", Assert.Single(mail.Seen).Path);
    }

    [Fact]
    public async Task E5_FactorizajeMovimientos_search_with_key_and_refused_without()
    {
        using (var db = host.Db())
        {
            // Three rows under series FM: folios 1 and 3 belong to CLI1, but folio 3 is a
            // quotation; folio 2 belongs to CLI2.
            db.facturas_cabecero.AddRange(
                new facturas_cabecero { Serie = "FM", Folio = 1, Fecha = new DateTime(2026, 4, 1), RFCReceptor = "CLI1", Total = 10 },
                new facturas_cabecero { Serie = "FM", Folio = 2, Fecha = new DateTime(2026, 4, 2), RFCReceptor = "CLI2", Total = 20 },
                new facturas_cabecero { Serie = "FM", Folio = 3, Fecha = new DateTime(2026, 4, 3), RFCReceptor = "CLI1", Total = 30, EsCotizacion = true });
            db.SaveChanges();
        }
        // The filters travel as query parameters and the body is an empty JSON array. With
        // cRFCCliente=CLI1 only folio 1 comes back, because folio 3 is marked EsCotizacion and is
        // left out.
        var req = new HttpRequestMessage(HttpMethod.Post, "api/FactorizajeMovimientos/pruebas/ConsultarFacturas?cRFCEmisor=EMI&cSerie=FM&cRFCCliente=CLI1")
        { Content = Json(Array.Empty<object>()) };
        req.Headers.Add("X-Api-Key", EBHostFixture.ApiKey);
        var ok = await host.Client.SendAsync(req);
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        // The answer is a bare JSON array whose properties are in camelCase (folio).
        var rows = JsonDocument.Parse(await ok.Content.ReadAsStringAsync()).RootElement;
        Assert.Equal(1, rows.GetArrayLength());
        Assert.Equal(1, rows[0].GetProperty("folio").GetInt32());

        // The same search without the X-Api-Key header is refused with 401.
        var refused = await host.Client.PostAsync("api/FactorizajeMovimientos/pruebas/ConsultarFacturas?cRFCEmisor=EMI&cSerie=FM", Json(Array.Empty<object>()));
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);

        // The export of a table of the services database comes back as a CSV attachment.
        var export = new HttpRequestMessage(HttpMethod.Get, "api/FactorizajeMovimientos/pruebas/Exportar/Services/C1/FACTURAS/facturas_cabecero");
        export.Headers.Add("X-Api-Key", EBHostFixture.ApiKey);
        var csv = await host.Client.SendAsync(export);
        Assert.Equal(HttpStatusCode.OK, csv.StatusCode);
        Assert.Equal("text/csv", csv.Content.Headers.ContentType.MediaType);
        // Rows end in CRLF, and RemoveEmptyEntries drops the empty piece after the last
        // terminator, so lines[0] is the header row of column names.
        var lines = (await csv.Content.ReadAsStringAsync()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
        Assert.StartsWith("Id,Serie,Folio", lines[0]);
        // Looks for the series and folio as neighbouring fields, not at a fixed column, together
        // with CLI2 on the same line: the folio 2 row seeded above.
        Assert.Contains(lines, l => l.Contains(",FM,2,") && l.Contains("CLI2"));
    }

    [Fact]
    public async Task E6_FacturasCabecero_pos_advances_in_range_and_missing_series_rejected()
    {
        using (var db = host.Db())
        {
            // Only folio 5 is both a POS advance and dated inside the queried range. Folio 6 is in
            // the range but has EsPosAnticipo false, and folio 7 is an advance dated after the
            // range ends.
            db.facturas_cabecero.AddRange(
                new facturas_cabecero { Serie = "POS", Folio = 5, Fecha = new DateTime(2026, 6, 10, 15, 0, 0), EsPosAnticipo = true, IdUsuario = 4, Total = 5 },
                new facturas_cabecero { Serie = "POS", Folio = 6, Fecha = new DateTime(2026, 6, 11), EsPosAnticipo = false, IdUsuario = 4, Total = 6 },
                new facturas_cabecero { Serie = "POS", Folio = 7, Fecha = new DateTime(2026, 7, 1), EsPosAnticipo = true, IdUsuario = 4, Total = 7 });
            db.SaveChanges();
        }
        // The folio range 1 to 10 covers all three rows, so only the date range and the advance
        // flag decide which rows come back.
        var ok = await host.Client.GetAsync("api/FacturasCabecero/RecuperarFacturasPosAnticipo?cSerie=POS&folioInicial=1&folioFinal=10&fechaInicial=2026-06-01&fechaFinal=2026-06-30");
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        // The rows come wrapped in an object under facturas, not as a bare array.
        var facturas = JsonDocument.Parse(await ok.Content.ReadAsStringAsync()).RootElement.GetProperty("facturas");
        Assert.Equal(1, facturas.GetArrayLength());
        Assert.Equal(5, facturas[0].GetProperty("folio").GetInt32());

        // The same query without cSerie is rejected with 400.
        var bad = await host.Client.GetAsync("api/FacturasCabecero/RecuperarFacturasPosAnticipo?folioInicial=1&folioFinal=10&fechaInicial=2026-06-01&fechaFinal=2026-06-30");
        Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
    }

    [Fact]
    public async Task E7_GeneralConfigParams_saved_then_read_and_empty_content_rejected()
    {
        // The body holds one real parameter and one with an empty Campo. The save still answers
        // resultado true, and the read below looks only for DecimalesPrecio.
        var save = await host.Client.PostAsync("api/GeneralConfigParams/SaveParameters?cve_proceso=ITEMS&nivel=EMPRESA&cveCompany=C1&numSucursal=2&cveUser=u1",
            Json(new[] { new { Campo = "DecimalesPrecio", Valor = "4" }, new { Campo = "", Valor = "x" } }));
        Assert.Equal(HttpStatusCode.OK, save.StatusCode);
        Assert.True(JsonDocument.Parse(await save.Content.ReadAsStringAsync()).RootElement.GetProperty("resultado").GetBoolean());

        // cve_proceso is given in lower case (items) although it was saved as ITEMS, so the lookup
        // has to ignore case for the row to be found.
        var read = await host.Client.GetAsync("api/GeneralConfigParams/GetProcessCode?cve_proceso=items&nivel=EMPRESA");
        Assert.Equal(HttpStatusCode.OK, read.StatusCode);
        var rows = JsonDocument.Parse(await read.Content.ReadAsStringAsync()).RootElement;
        var row = rows.EnumerateArray().Single(r => r.GetProperty("campo").GetString() == "DecimalesPrecio");
        Assert.Equal("4", row.GetProperty("valor").GetString());
        // Each stored row also carries the company key that came in the save's query string.
        Assert.Equal("C1", row.GetProperty("cveCompany").GetString());

        // An empty array of parameters is answered with 400.
        var bad = await host.Client.PostAsync("api/GeneralConfigParams/SaveParameters?cve_proceso=ITEMS&nivel=EMPRESA&cveCompany=C1&numSucursal=2&cveUser=u1", Json(Array.Empty<object>()));
        Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
    }

    [Fact]
    public async Task E8_AutorizacionesItems_replaces_previous_with_its_items_and_components_and_unknown_previous_rejected()
    {
        int anterior;
        // Adds an active authorization directly and keeps its generated key, which the request
        // then names as the previous one.
        using (var db = host.Db())
        {
            var a = new autorizaciones_items { CveItem = "ART-1", Cantidad = 1, Activa = true };
            db.autorizaciones_items.Add(a);
            db.SaveChanges();
            anterior = a.IdAutorizacionItem;
        }
        // The previous id, the additional items and the components travel in the query string with
        // indexed names such as ItemAdicionales[0].CveItem, which model binding collects into
        // lists. Only the new header travels in the JSON body.
        var ok = await host.Client.PutAsync($"api/AutorizacionesItems/ModificarAutorizacionCompleta?IdAutorizacionItemAnt={anterior}" +
            "&ItemAdicionales[0].CveItem=ART-6&ItemAdicionales[0].Cantidad=2&Componentes[0].CveComponente=COMP-1&Componentes[0].Cantidad=4",
            Json(new { CveItem = "ART-1", Descripcion = "Ajuste", Cantidad = 3 }));
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        var nueva = JsonDocument.Parse(await ok.Content.ReadAsStringAsync()).RootElement.GetProperty("idAutorizacionItem").GetInt32();
        // The change creates a new row with a new key instead of editing the previous row.
        Assert.NotEqual(anterior, nueva);
        using (var db = host.Db())
        {
            // The previous row is deactivated, and the new row points back to it through
            // IdAutorizacionItemAnt. The item and component from the query string are stored under
            // the new key with quantities 2 and 4.
            Assert.False(db.autorizaciones_items.Single(t => t.IdAutorizacionItem == anterior).Activa);
            Assert.Equal(anterior, db.autorizaciones_items.Single(t => t.IdAutorizacionItem == nueva).IdAutorizacionItemAnt);
            Assert.Equal(2m, db.autorizaciones_items_adicionales.Single(t => t.IdAutorizacionItem == nueva && t.CveItem == "ART-6").Cantidad);
            Assert.Equal(4m, db.autorizaciones_items_componentes.Single(t => t.IdAutorizacionItem == nueva && t.CveComponente == "COMP-1").Cantidad);
        }

        // A previous id that has no row is refused with 400, and the message repeats that id.
        var bad = await host.Client.PutAsync("api/AutorizacionesItems/ModificarAutorizacionCompleta?IdAutorizacionItemAnt=987654", Json(new { CveItem = "ART-1", Cantidad = 3 }));
        Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
        Assert.Contains("987654", await bad.Content.ReadAsStringAsync());
    }
}
