// Stand-in for the SendGrid v3 mail API (an outside server): POST /v3/mail/send takes the JSON mail the SendGrid
// client sends and writes it, as received, to a file of its own in the given folder, answering 202 Accepted as
// SendGrid does. With an API key set, a request without "Authorization: Bearer <key>" gets 401; a body that is
// not a JSON object with personalizations, from and subject or content gets 400 (SendGrid's error shape).
// Binds to 127.0.0.1 only; plain HTTP (the client takes the host as given, e.g. http://127.0.0.1:5055).
using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace SendGridApi
{
    public sealed class SendGridApiHost : IAsyncDisposable
    {
        readonly WebApplication app;
        int count;

        /// <summary>Folder the mails go to (created when missing).</summary>
        public string MailFolder { get; }
        /// <summary>Key the requests must carry; null accepts any.</summary>
        public string ApiKey { get; }
        /// <summary>Base address for SENDGRID_API_HOST / the console's SendGrid:ApiHost, e.g. http://127.0.0.1:5055.</summary>
        public string BaseUrl { get; private set; }

        SendGridApiHost(WebApplication app, string mailFolder, string apiKey)
        {
            this.app = app;
            MailFolder = mailFolder;
            ApiKey = apiKey;
        }

        /// <summary>Starts the API on 127.0.0.1:port (0 picks a free port).</summary>
        public static async Task<SendGridApiHost> StartAsync(string mailFolder, int port = 0, string apiKey = null)
        {
            Directory.CreateDirectory(mailFolder);
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            var host = new SendGridApiHost(app, mailFolder, apiKey);
            app.MapPost("/v3/mail/send", async context => await (await host.SendAsync(context)).ExecuteAsync(context));
            await app.StartAsync();
            host.BaseUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
            return host;
        }

        /// <summary>Files written so far, oldest first.</summary>
        public string[] MailFiles() => Directory.GetFiles(MailFolder, "mail_*.json").OrderBy(f => f, StringComparer.Ordinal).ToArray();

        async Task<IResult> SendAsync(HttpContext context)
        {
            if (ApiKey != null && context.Request.Headers.Authorization.ToString() != "Bearer " + ApiKey)
                return Error(StatusCodes.Status401Unauthorized, "The provided authorization grant is invalid, expired, or revoked", null);
            string body;
            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            try
            {
                using var doc = JsonDocument.Parse(body);
                var root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Object)
                    return Error(StatusCodes.Status400BadRequest, "Bad Request", null);
                if (!root.TryGetProperty("personalizations", out var p) || p.ValueKind != JsonValueKind.Array || p.GetArrayLength() == 0)
                    return Error(StatusCodes.Status400BadRequest, "The personalization block is required.", "personalizations");
                if (!root.TryGetProperty("from", out var from) || !from.TryGetProperty("email", out _))
                    return Error(StatusCodes.Status400BadRequest, "The from object must be provided for every email send.", "from");
                bool hasSubject = root.TryGetProperty("subject", out _) || p.EnumerateArray().All(x => x.TryGetProperty("subject", out _));
                if (!hasSubject)
                    return Error(StatusCodes.Status400BadRequest, "The subject is required.", "subject");
            }
            catch (JsonException)
            {
                return Error(StatusCodes.Status400BadRequest, "Bad Request", null);
            }
            var n = Interlocked.Increment(ref count);
            var id = Guid.NewGuid().ToString("N");
            await File.WriteAllTextAsync(Path.Combine(MailFolder, $"mail_{DateTime.UtcNow:yyyyMMdd_HHmmss_fff}_{n:D4}.json"), body, new UTF8Encoding(false));
            context.Response.Headers["X-Message-Id"] = id;
            return Results.StatusCode(StatusCodes.Status202Accepted);
        }

        static IResult Error(int status, string message, string field) =>
            Results.Json(new { errors = new[] { new { message, field, help = (string)null } } }, statusCode: status);

        /// <summary>Completes when the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }
}
