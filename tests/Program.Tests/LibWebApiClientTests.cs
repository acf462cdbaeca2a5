/*
 * Runs a small HTTP server on a free loopback port and points two JSON clients at it, checking
 * that objects go out and come back as JSON and that error replies surface as exceptions. The
 * constructor starts the listener and a background loop that answers each request from a fixed
 * table of method and path. Each test builds a client on the base URL, and Dispose closes the
 * listener, which ends the loop. The newer client is expected to raise ServiceException with the
 * status and parsed problem details; the older one raises HttpRequestException whose error body
 * can still be read.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Fennetix.Common.WebApi.Client;
using Fennetix.Common.WebApi.Client.Exceptions;

namespace Program.Tests;

// HttpModelBase (002) against a local HTTP listener on 127.0.0.1: JSON in and out, and failed
// replies turned into ServiceException.
public class LibWebApiClientTests : IDisposable
{
    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    private readonly HttpListener _listener = new();
    private readonly string _baseUrl;

    public LibWebApiClientTests()
    {
        // Binding a TcpListener to port 0 lets the OS pick an unused port; the probe is stopped
        // again so HttpListener can register that port in its prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // HttpListener prefixes must end with a slash, and the clients resolve relative paths such
        // as api/items/7 against this base.
        _baseUrl = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(_baseUrl);
        _listener.Start();
        // The loop is not awaited, so the constructor returns while requests are answered in the
        // background.
        _ = Task.Run(ServeAsync);
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            // Once Dispose closes the listener, the pending GetContextAsync throws and the loop
            // leaves through this catch.
            try { ctx = await _listener.GetContextAsync(); }
            catch { return; }

            var req = ctx.Request;
            // The body is read before matching because the POST echo and the DELETE guard both
            // depend on it.
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            // The POST reply only gets Id 8 when the posted JSON contains "Id":0 exactly, which
            // GetAndPostCarryJson relies on.
            var (status, type, text) = (req.HttpMethod, req.Url.AbsolutePath) switch
            {
                ("GET", "/api/items/7") => (200, "application/json", "{\"Id\":7,\"Name\":\"Café\"}"),
                // Echoes the posted item back with the id the server gives it.
                ("POST", "/api/items") => (200, "application/json", body.Replace("\"Id\":0", "\"Id\":8")),
                // A delete is only accepted with the item sent in its body.
                ("DELETE", "/api/items/8") when body.Contains("\"Id\":8") => (200, "application/json", ""),
                ("GET" or "POST", "/api/invalid") => (400, "application/problem+json",
                    "{\"title\":\"Validation\",\"status\":400,\"errors\":{\"Name\":[\"Requerido\",\"Muy corto\"]}}"),
                _ => (404, "text/plain", ""),
            };
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            var bytes = Encoding.UTF8.GetBytes(text);
            // A fixed length is sent instead of chunked encoding, so an empty body is an explicit
            // zero-length reply.
            ctx.Response.ContentLength64 = bytes.Length;
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();

    [Fact]
    public async Task GetAndPostCarryJson()
    {
        var client = new HttpModelBase(_baseUrl);

        var item = await client.GetAsync<Item>("api/items/7");
        Assert.Equal(7, item.Id);
        Assert.Equal("Café", item.Name);

        var created = await client.PostAsync<Item>("api/items", new Item { Name = "Té" });
        Assert.Equal(8, created.Id);
        Assert.Equal("Té", created.Name);
    }

    [Fact]
    public async Task DeleteSendsItsContentAsJson()
    {
        var client = new HttpModelBase(_baseUrl);

        await client.DeleteAsync("api/items/8", new Item { Id = 8, Name = "Té" });
    }

    [Fact]
    public async Task ErrorStatusBecomesServiceException()
    {
        var client = new HttpModelBase(_baseUrl);

        // The problem body is expected to become one detail per message under errors, each
        // carrying the field name Name as its Code.
        var invalid = await Assert.ThrowsAsync<ServiceException>(() => client.GetAsync<Item>("api/invalid"));
        Assert.Equal(HttpStatusCode.BadRequest, invalid.StatusCode);
        Assert.Equal("400 BadRequest", invalid.Error.Code);
        Assert.Equal(new[] { "Requerido", "Muy corto" }, invalid.Error.Details.Select(d => d.Message));
        Assert.All(invalid.Error.Details, d => Assert.Equal("Name", d.Code));
        Assert.Contains("Muy corto", invalid.Message);

        // The 404 has an empty plain-text body, so the expected message is built from the relative
        // path alone.
        var missing = await Assert.ThrowsAsync<ServiceException>(() => client.GetAsync<Item>("api/missing"));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        Assert.Equal("404 NotFound", missing.Error.Code);
        Assert.Equal("Not found: api/missing", missing.Error.Message);
    }

    [Fact]
    public async Task OlderServicesClientPostsJsonAndKeepsTheErrorBody()
    {
        var client = new Fennetix.Common.Services.Client.HttpModelBase(_baseUrl);

        var created = await client.PostAsync<Item>("api/items", new Item { Name = "Té" });
        Assert.Equal(8, created.Id);

        var ex = await Assert.ThrowsAsync<HttpRequestException>(() => client.PostAsync<Item>("api/invalid", new Item()));
        Assert.Contains("Muy corto", Fennetix.Common.Services.Client.HttpModelBase.GetExceptionResponseContent(ex));
    }

    [Fact]
    public void OlderServicesClientDeleteSendsItsContentAndPutAndDeleteFailOnAnErrorStatus()
    {
        var client = new Fennetix.Common.Services.Client.HttpModelBase(_baseUrl);

        // The server answers 404 to any PUT or DELETE.
        Assert.Throws<HttpRequestException>(() => client.Put("api/items/8", new Item { Id = 8, Name = "Té" }));
        // With null content no item is sent, the DELETE guard fails and the server falls through
        // to 404.
        Assert.Throws<HttpRequestException>(() => client.Delete("api/items/8", null));
        // A delete that sends the item in its body, as the server asks, goes through.
        client.Delete("api/items/8", new Item { Id = 8, Name = "Té" });
    }
}
