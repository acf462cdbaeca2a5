// Stand-in for a WooCommerce shop's REST API (wp-json/wc/v3, an outside server), serving only the resources 022's
// WooCommerceIntegrationModel calls: taxes, products/categories, products, products/attributes and their terms
// (products/attributes/{id}/terms), orders and customers. The shop's data is a JSON file, read once on start: an
// object whose keys are those resource paths, each an array of records in WooCommerce's field names, for example
// {"taxes": [...], "orders": [...], "customers": [...], "products/attributes/1/terms": [...]}; a missing key is an
// empty resource. GET lists a resource (per_page, default 10, with offset or page; the filters status, include and
// sku) or reads one record by id; POST creates (the next free id); PUT/PATCH/POST on {id} merges the fields sent
// into the record; POST/PUT on batch does create/update/delete as WooCommerce does; DELETE removes. What is
// received is kept (in memory) and served afterwards. Any other path gets WooCommerce's rest_no_route 404. With a
// key set, a request must carry it (Basic "key:secret" on https, or oauth_consumer_key on http as the client signs
// it; the signature itself is not checked). Binds to 127.0.0.1 only, plain HTTP.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace WooCommerceShop
{
    public sealed class WooCommerceShopHost : IAsyncDisposable
    {
        static readonly Regex Route = new(@"^(taxes|products/categories|products/attributes/\d+/terms|products/attributes|products|orders|customers)(?:/(batch|\d+))?/?$");

        readonly WebApplication app;
        readonly JsonObject shop;
        readonly object gate = new();

        /// <summary>Consumer key and secret the requests must carry; a null key accepts any.</summary>
        public string Key { get; }
        public string Secret { get; }
        /// <summary>Base address, e.g. http://127.0.0.1:5081.</summary>
        public string BaseUrl { get; private set; }
        /// <summary>Address to configure as WooCommerce:Url.</summary>
        public string ApiUrl => BaseUrl + "/wp-json/wc/v3/";
        /// <summary>Requests received, in order, as "METHOD path body" (for inspection).</summary>
        public List<string> Requests { get; } = new();

        WooCommerceShopHost(WebApplication app, JsonObject shop, string key, string secret)
        {
            this.app = app;
            this.shop = shop;
            Key = key;
            Secret = secret;
        }

        /// <summary>Starts the shop on 127.0.0.1:port (0 picks a free port) with the data of shopFile.</summary>
        public static async Task<WooCommerceShopHost> StartAsync(string shopFile, int port = 0, string key = null, string secret = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            var host = new WooCommerceShopHost(app, JsonNode.Parse(File.ReadAllText(shopFile)).AsObject(), key, secret);
            app.Map("/wp-json/wc/v3/{**path}", async context => await (await host.HandleAsync(context)).ExecuteAsync(context));
            await app.StartAsync();
            host.BaseUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
            return host;
        }

        /// <summary>The records of one resource as they stand now (a copy), e.g. Records("products/categories").</summary>
        public JsonArray Records(string resource)
        {
            lock (gate) return (JsonArray)Collection(resource).DeepClone();
        }

        async Task<IResult> HandleAsync(HttpContext context)
        {
            string path = (string)context.Request.RouteValues["path"] ?? "";
            string method = context.Request.Method;
            string body;
            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            lock (gate) Requests.Add($"{method} {path} {body}".TrimEnd());

            if (Key != null && !Authorized(context.Request))
                return Error(401, "woocommerce_rest_cannot_view", "Lo siento, no puedes listar los recursos.");
            var match = Route.Match(path);
            if (!match.Success)
                return Error(404, "rest_no_route", "No se ha encontrado ninguna ruta que coincida con la URL y el método de la solicitud.");
            string resource = match.Groups[1].Value, member = match.Groups[2].Value;
            JsonNode sent = null;
            if (body.Length > 0)
            {
                try { sent = JsonNode.Parse(body); }
                catch (System.Text.Json.JsonException) { return Error(400, "rest_invalid_json", "Se pasó un cuerpo JSON no válido."); }
            }

            lock (gate)
            {
                var records = Collection(resource);
                if (member == "batch" && (method == "POST" || method == "PUT" || method == "PATCH"))
                    return Results.Json(Batch(records, sent as JsonObject ?? new JsonObject()));
                if (member == "" && method == "GET")
                    return List(context, records);
                if (member == "" && method == "POST")
                {
                    if (sent is not JsonObject created) return Error(400, "rest_invalid_json", "Se esperaba un objeto JSON.");
                    return Results.Json(Create(records, created), statusCode: 201);
                }
                if (member == "" || member == "batch")
                    return Error(404, "rest_no_route", "No se ha encontrado ninguna ruta que coincida con la URL y el método de la solicitud.");
                var record = Find(records, int.Parse(member));
                if (record == null)
                    return Error(404, "woocommerce_rest_invalid_id", "ID no válido.");
                switch (method)
                {
                    case "GET":
                        return Results.Json(record.DeepClone());
                    case "PUT":
                    case "PATCH":
                    case "POST":
                        Merge(record, sent as JsonObject ?? new JsonObject());
                        return Results.Json(record.DeepClone());
                    case "DELETE":
                        records.Remove(record);
                        return Results.Json(record);
                    default:
                        return Error(404, "rest_no_route", "No se ha encontrado ninguna ruta que coincida con la URL y el método de la solicitud.");
                }
            }
        }

        bool Authorized(HttpRequest request)
        {
            string auth = request.Headers.Authorization.ToString();
            if (auth.StartsWith("Basic ", StringComparison.Ordinal))
                return Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))) == Key + ":" + Secret;
            return request.Query["oauth_consumer_key"] == Key;
        }

        JsonArray Collection(string resource)
        {
            if (shop[resource] is not JsonArray records)
                shop[resource] = records = new JsonArray();
            return records;
        }

        static JsonObject Find(JsonArray records, int id) =>
            records.OfType<JsonObject>().FirstOrDefault(r => (int?)r["id"] == id);

        static IResult List(HttpContext context, JsonArray records)
        {
            var q = context.Request.Query;
            IEnumerable<JsonObject> rows = records.OfType<JsonObject>();
            if (q["status"] is { Count: > 0 } status && status != "any")
                rows = rows.Where(r => r["status"]?.ToString() == status);
            if (q["include"] is { Count: > 0 } include)
            {
                var ids = include.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToHashSet();
                rows = rows.Where(r => (int?)r["id"] is int id && ids.Contains(id));
            }
            if (q["sku"] is { Count: > 0 } sku)
                rows = rows.Where(r => r["sku"]?.ToString() == sku);
            var all = rows.ToList();
            int perPage = int.TryParse(q["per_page"], out var pp) ? pp : 10;
            int offset = int.TryParse(q["offset"], out var o) ? o : ((int.TryParse(q["page"], out var page) ? page : 1) - 1) * perPage;
            context.Response.Headers["X-WP-Total"] = all.Count.ToString();
            context.Response.Headers["X-WP-TotalPages"] = ((all.Count + perPage - 1) / Math.Max(perPage, 1)).ToString();
            return Results.Json(new JsonArray(all.Skip(offset).Take(perPage).Select(r => r.DeepClone()).ToArray()));
        }

        static JsonObject Create(JsonArray records, JsonObject sent)
        {
            var record = (JsonObject)sent.DeepClone();
            record["id"] = records.OfType<JsonObject>().Select(r => (int?)r["id"] ?? 0).DefaultIfEmpty(0).Max() + 1;
            records.Add(record);
            return (JsonObject)record.DeepClone();
        }

        static void Merge(JsonObject record, JsonObject sent)
        {
            foreach (var field in sent.Where(f => f.Key != "id").ToList())
                record[field.Key] = field.Value?.DeepClone();
        }

        static JsonObject Batch(JsonArray records, JsonObject sent)
        {
            var answer = new JsonObject();
            if (sent["create"] is JsonArray create)
                answer["create"] = new JsonArray(create.OfType<JsonObject>().Select(c => (JsonNode)Create(records, c)).ToArray());
            if (sent["update"] is JsonArray update)
                answer["update"] = new JsonArray(update.OfType<JsonObject>().Select(u =>
                {
                    var record = (int?)u["id"] is int id ? Find(records, id) : null;
                    if (record == null) return (JsonNode)ErrorBody(u["id"]?.DeepClone(), "woocommerce_rest_invalid_id", "ID no válido.");
                    Merge(record, u);
                    return record.DeepClone();
                }).ToArray());
            if (sent["delete"] is JsonArray delete)
                answer["delete"] = new JsonArray(delete.Select(d =>
                {
                    var record = (int?)d is int id ? Find(records, id) : null;
                    if (record == null) return (JsonNode)ErrorBody(d?.DeepClone(), "woocommerce_rest_invalid_id", "ID no válido.");
                    records.Remove(record);
                    return record;
                }).ToArray());
            return answer;
        }

        static JsonObject ErrorBody(JsonNode id, string code, string message) =>
            new() { ["id"] = id, ["error"] = new JsonObject { ["code"] = code, ["message"] = message, ["data"] = new JsonObject { ["status"] = 400 } } };

        static IResult Error(int status, string code, string message) =>
            Results.Json(new { code, message, data = new { status } }, statusCode: status);

        /// <summary>Completes when the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }
}
