// Stand-in for the WooCommerceNET library (RestAPI, not served by any registry): the REST client that part 022
// calls, talking JSON over HTTP to the shop's WooCommerce REST API (for example https://shop/wp-json/wc/v3/).
// Over https the consumer key and secret go in a Basic authorization header; over plain http requests are signed
// with OAuth 1.0a (HMAC-SHA256), as WooCommerce requires. JSON goes through Newtonsoft.Json.
using System.Globalization;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace WooCommerceNET
{
    /// <summary>HTTP verb of a REST request.</summary>
    public enum RequestMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH,
        HEAD,
    }

    /// <summary>Error answered by the shop (non-success status), with the body it sent.</summary>
    public class WooCommerceException : Exception
    {
        public int StatusCode { get; }
        public string ResponseBody { get; }

        public WooCommerceException(int statusCode, string responseBody)
            : base($"WooCommerce REST API error {statusCode}: {responseBody}")
        {
            StatusCode = statusCode;
            ResponseBody = responseBody;
        }
    }

    /// <summary>Client of the WooCommerce REST API at one base url with one consumer key/secret.</summary>
    public class RestAPI
    {
        private static readonly HttpClient SharedClient = new HttpClient();

        /// <summary>Base url, always ending with '/', e.g. https://shop.example/wp-json/wc/v3/.</summary>
        public string Url { get; }
        public string Key { get; }
        public string Secret { get; }
        /// <summary>True when the key/secret travel in an Authorization header (https); false signs with OAuth 1.0a.</summary>
        public bool AuthorizedHeader { get; }
        public bool IsSsl => Url.StartsWith("https", StringComparison.OrdinalIgnoreCase);
        public HttpClient HttpClient { get; set; }

        /// <summary>JSON settings: nulls are not sent (so an update changes only the fields set), decimals go as text.</summary>
        public JsonSerializerSettings JsonSettings { get; } = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Converters = { new DecimalAsStringConverter() },
            DateParseHandling = DateParseHandling.DateTime,
            Culture = CultureInfo.InvariantCulture,
        };

        public RestAPI(string url, string key, string secret, bool authorizedHeader = true)
        {
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentNullException(nameof(url));
            Url = url.EndsWith("/") ? url : url + "/";
            Key = key;
            Secret = secret;
            AuthorizedHeader = authorizedHeader && IsSsl;
        }

        /// <summary>
        /// Sends one request to endpoint (relative to Url, e.g. "products/12") with the query parameters in parms;
        /// requestBody is sent as JSON unless it is a string (sent as is; an empty string sends no body).
        /// Returns the response text; a non-success status throws WooCommerceException.
        /// </summary>
        public async Task<string> SendHttpClientRequest<T>(string endpoint, RequestMethod method, T requestBody, Dictionary<string, string> parms = null)
        {
            var query = new SortedDictionary<string, string>(StringComparer.Ordinal);
            if (parms != null)
                foreach (var p in parms)
                    if (p.Value != null) query[p.Key] = p.Value;

            string address = Url + endpoint.TrimStart('/');
            if (!AuthorizedHeader)
            {
                foreach (var o in OAuthParameters(method.ToString(), address, query)) query[o.Key] = o.Value;
            }
            if (query.Count > 0)
                address += "?" + string.Join("&", query.Select(q => Escape(q.Key) + "=" + Escape(q.Value)));

            using var request = new HttpRequestMessage(new HttpMethod(method.ToString()), address);
            if (AuthorizedHeader)
            {
                string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(Key + ":" + Secret));
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", token);
            }
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            string body = requestBody is string s ? s : (requestBody == null ? null : SerializeJSon(requestBody));
            if (!string.IsNullOrEmpty(body) && method != RequestMethod.GET && method != RequestMethod.HEAD)
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");

            using var response = await (HttpClient ?? SharedClient).SendAsync(request).ConfigureAwait(false);
            string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw new WooCommerceException((int)response.StatusCode, text);
            return text;
        }

        public async Task<string> GetRestful(string endpoint, Dictionary<string, string> parms = null) =>
            await SendHttpClientRequest(endpoint, RequestMethod.GET, string.Empty, parms);

        public async Task<string> PostRestful(string endpoint, object jsonObject, Dictionary<string, string> parms = null) =>
            await SendHttpClientRequest(endpoint, RequestMethod.POST, jsonObject, parms);

        public async Task<string> PutRestful(string endpoint, object jsonObject, Dictionary<string, string> parms = null) =>
            await SendHttpClientRequest(endpoint, RequestMethod.PUT, jsonObject, parms);

        public async Task<string> DeleteRestful(string endpoint, Dictionary<string, string> parms = null) =>
            await SendHttpClientRequest(endpoint, RequestMethod.DELETE, string.Empty, parms);

        public string SerializeJSon<T>(T t) => JsonConvert.SerializeObject(t, JsonSettings);

        public T DeserializeJSon<T>(string jsonString)
        {
            if (string.IsNullOrWhiteSpace(jsonString)) return default;
            // Some shops prepend a byte order mark or zero-width space to the reply.
            jsonString = jsonString.TrimStart('\uFEFF', '\u200B');
            return JsonConvert.DeserializeObject<T>(jsonString, JsonSettings);
        }

        private IEnumerable<KeyValuePair<string, string>> OAuthParameters(string method, string address, SortedDictionary<string, string> query)
        {
            var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                ["oauth_consumer_key"] = Key,
                ["oauth_nonce"] = Guid.NewGuid().ToString("N"),
                ["oauth_signature_method"] = "HMAC-SHA256",
                ["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
            };
            var all = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (var q in query) all[Escape(q.Key)] = Escape(q.Value);
            foreach (var o in oauth) all[Escape(o.Key)] = Escape(o.Value);
            string paramString = string.Join("&", all.Select(a => a.Key + "=" + a.Value));
            string baseString = method.ToUpperInvariant() + "&" + Escape(address) + "&" + Escape(paramString);
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Secret + "&"));
            oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(baseString)));
            return oauth;
        }

        private static string Escape(string value) => Uri.EscapeDataString(value ?? string.Empty);
    }

    /// <summary>
    /// WooCommerce sends and expects money, weights and rates as JSON strings ("12.50", sometimes ""):
    /// decimals are written as invariant text and read from text or numbers ("" reads as null/0).
    /// </summary>
    public class DecimalAsStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(decimal) || objectType == typeof(decimal?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            bool nullable = objectType == typeof(decimal?);
            if (reader.TokenType == JsonToken.Null) return nullable ? null : 0m;
            if (reader.TokenType == JsonToken.String)
            {
                string s = (string)reader.Value;
                if (string.IsNullOrWhiteSpace(s)) return nullable ? null : 0m;
                return decimal.Parse(s, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            return Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteValue(((decimal)value).ToString(CultureInfo.InvariantCulture));
        }
    }
}
