// Stand-in for the Pellarel loyalty SOAP service (pedidos.asmx, an outside server). It answers the one operation
// 022's client GalnoLio.PedidosSoapClient calls, PedidosMarcarVigentesparaOrdenarLogisticaToList (SOAP 1.2 as the
// client's PedidosSoap12 endpoint sends it, or SOAP 1.1), with the orders of a JSON file read on every call. Any
// other operation gets a SOAP fault. The client's endpoints are HTTPS only, so the stand-in serves HTTPS with a
// self-signed certificate for 127.0.0.1/localhost; it binds to 127.0.0.1 only.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PellarelService
{
    public sealed class PellarelServiceHost : IAsyncDisposable
    {
        const string Soap12 = "http://www.w3.org/2003/05/soap-envelope";
        const string Soap11 = "http://schemas.xmlsoap.org/soap/envelope/";
        const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";

        readonly WebApplication app;

        /// <summary>Orders file: a JSON array of orders (PedidosLogisticaEntity field names), or an object with lstPedidos / lstErrores.</summary>
        public string OrdersFile { get; }
        /// <summary>When set, a request with another Usuario/Password gets an ErrorWS and no orders.</summary>
        public string User { get; }
        public string Password { get; }
        /// <summary>The certificate served (public part; add it to the client's trusted roots).</summary>
        public X509Certificate2 Certificate { get; }
        /// <summary>Base address, e.g. https://127.0.0.1:5443; the service answers on any path under it.</summary>
        public string BaseUrl { get; private set; }
        /// <summary>Address to configure as UriServicioweb.</summary>
        public string ServiceUrl => BaseUrl + "/PELLAREL/WebServices/pedidos.asmx";
        /// <summary>Request bodies received, in order (for inspection).</summary>
        public List<string> Requests { get; } = new();

        PellarelServiceHost(WebApplication app, string ordersFile, string user, string password, X509Certificate2 certificate)
        {
            this.app = app;
            OrdersFile = ordersFile;
            User = user;
            Password = password;
            Certificate = certificate;
        }

        /// <summary>Starts the service on 127.0.0.1:port (0 picks a free port).</summary>
        public static async Task<PellarelServiceHost> StartAsync(string ordersFile, int port = 0, string user = null, string password = null, X509Certificate2 certificate = null)
        {
            certificate ??= CreateCertificate();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l => l.UseHttps(certificate)));
            var app = builder.Build();
            var host = new PellarelServiceHost(app, ordersFile, user, password, certificate);
            app.Run(host.HandleAsync);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            host.BaseUrl = address.Replace("[::1]", "127.0.0.1").TrimEnd('/');
            return host;
        }

        /// <summary>Self-signed server certificate for 127.0.0.1 and localhost, valid for a year.</summary>
        public static X509Certificate2 CreateCertificate()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=Pellarel stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddIpAddress(IPAddress.Loopback);
            san.AddDnsName("localhost");
            request.CertificateExtensions.Add(san.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            using var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
        }

        /// <summary>Adds the certificate to the current user's trusted roots (on Linux: ~/.dotnet/corefx/cryptography/x509stores/root).</summary>
        public static void TrustCertificate(X509Certificate2 certificate)
        {
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(X509CertificateLoader.LoadCertificate(certificate.Export(X509ContentType.Cert)));
        }

        /// <summary>Removes a certificate added by <see cref="TrustCertificate"/>.</summary>
        public static void UntrustCertificate(X509Certificate2 certificate)
        {
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            foreach (var c in store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false))
                store.Remove(c);
        }

        async Task HandleAsync(HttpContext context)
        {
            if (!HttpMethods.IsPost(context.Request.Method))
            {
                context.Response.StatusCode = StatusCodes.Status405MethodNotAllowed;
                return;
            }
            string body;
            using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            lock (Requests) Requests.Add(body);

            string envelopeNs = Soap12;
            string answer;
            try
            {
                var doc = XDocument.Parse(body);
                envelopeNs = doc.Root?.Name.NamespaceName == Soap11 ? Soap11 : Soap12;
                var operation = doc.Root?.Element(XName.Get("Body", envelopeNs))?.Elements().FirstOrDefault();
                if (operation == null || operation.Name != XName.Get(PedidosContract.Operation, PedidosContract.Namespace))
                    answer = Fault(envelopeNs, true, $"El servicio de prueba no atiende la operación '{operation?.Name.LocalName}'.");
                else
                    answer = Envelope(envelopeNs, w => WriteOrdersResponse(w, operation));
            }
            catch (Exception ex) when (ex is XmlException || ex is JsonException || ex is IOException || ex is FormatException)
            {
                answer = Fault(envelopeNs, false, ex.Message);
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
            }
            if (answer.Contains(":Fault>")) context.Response.StatusCode = StatusCodes.Status500InternalServerError;
            context.Response.ContentType = (envelopeNs == Soap12 ? "application/soap+xml" : "text/xml") + "; charset=utf-8";
            await context.Response.WriteAsync(answer, new UTF8Encoding(false));
        }

        void WriteOrdersResponse(XmlWriter w, XElement request)
        {
            string Arg(string name) => request.Element(XName.Get(name, PedidosContract.Namespace))?.Value;
            JsonElement container;
            if (User != null && (Arg("Usuario") != User || Arg("Password") != Password))
                container = JsonDocument.Parse("{\"lstErrores\":[{\"IDCodigo\":1,\"Mensaje\":\"Usuario o clave no válidos\"}]}").RootElement;
            else
            {
                var root = JsonDocument.Parse(File.ReadAllText(OrdersFile)).RootElement;
                container = root.ValueKind == JsonValueKind.Array
                    ? JsonDocument.Parse("{\"lstPedidos\":" + root.GetRawText() + "}").RootElement
                    : root;
            }
            w.WriteStartElement(PedidosContract.Operation + "Response", PedidosContract.Namespace);
            w.WriteStartElement(PedidosContract.Operation + "Result", PedidosContract.Namespace);
            WriteMembers(w, "PedidosLogisticaContenedorEntity", container);
            w.WriteEndElement();
            w.WriteEndElement();
        }

        static void WriteMembers(XmlWriter w, string contract, JsonElement value)
        {
            foreach (var member in PedidosContract.Contracts[contract])
            {
                JsonElement v = default;
                bool has = value.ValueKind == JsonValueKind.Object && TryGet(value, member.Name, out v) && v.ValueKind != JsonValueKind.Null;
                if (!has && !member.Required) continue;
                w.WriteStartElement(member.Name, PedidosContract.Namespace);
                if (!has)
                {
                    if (member.Kind == MemberKind.NullableInt) w.WriteAttributeString("nil", XsiNs, "true");
                    else w.WriteString(member.Kind == MemberKind.DateTime ? "0001-01-01T00:00:00" : "0");
                }
                else if (member.Kind == MemberKind.Array)
                {
                    foreach (var item in v.EnumerateArray())
                    {
                        w.WriteStartElement(member.ItemContract, PedidosContract.Namespace);
                        WriteMembers(w, member.ItemContract, item);
                        w.WriteEndElement();
                    }
                }
                else
                    w.WriteString(Scalar(member.Kind, v));
                w.WriteEndElement();
            }
        }

        static bool TryGet(JsonElement obj, string name, out JsonElement value)
        {
            if (obj.TryGetProperty(name, out value)) return true;
            foreach (var p in obj.EnumerateObject())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) { value = p.Value; return true; }
            return false;
        }

        static string Scalar(MemberKind kind, JsonElement v)
        {
            string text = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            switch (kind)
            {
                case MemberKind.Text: return text;
                case MemberKind.DateTime:
                    return XmlConvert.ToString(DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind), XmlDateTimeSerializationMode.RoundtripKind);
                case MemberKind.Double: return XmlConvert.ToString(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
                default: return XmlConvert.ToString(long.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        static string Envelope(string ns, Action<XmlWriter> writeBody)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("s", "Envelope", ns);
                w.WriteAttributeString("xmlns", "i", null, XsiNs);
                w.WriteStartElement("s", "Body", ns);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        static string Fault(string ns, bool senderFault, string message) => Envelope(ns, w =>
        {
            w.WriteStartElement("s", "Fault", ns);
            if (ns == Soap12)
            {
                w.WriteStartElement("s", "Code", ns);
                w.WriteElementString("s", "Value", ns, senderFault ? "s:Sender" : "s:Receiver");
                w.WriteEndElement();
                w.WriteStartElement("s", "Reason", ns);
                w.WriteStartElement("s", "Text", ns);
                w.WriteAttributeString("xml", "lang", null, "es");
                w.WriteString(message);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            else
            {
                w.WriteElementString("faultcode", senderFault ? "s:Client" : "s:Server");
                w.WriteElementString("faultstring", message);
            }
            w.WriteEndElement();
        });

        /// <summary>Completes when the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }
}
