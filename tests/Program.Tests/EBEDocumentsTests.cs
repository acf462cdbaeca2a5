/*
 * Runs an HTTP listener on a free loopback port, and a background loop records every request into
 * a shared list and answers it with a fixed reply picked by method and path. Each test points a
 * client at that listener, calls it, and then checks what was recorded with Last and what the
 * client returned. Tests that write to the ERP database build it with ErpWithOneDocument and check
 * the result afterwards through a new context from Reader. The static AuthorityUrls entry is set
 * before a model is built, so token requests also reach the listener. Dispose closes the listener,
 * which ends the loop, and deletes the database file.
 */
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using ERP.EB;
using ERP.EB.EDocuments;
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Constants.DianPayRoll;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.EDocuments.Entities.Client.DianPayRoll;
using Newtonsoft.Json.Linq;

namespace Program.Tests;

using Invoice = Fennetix.EDocuments.Entities.Client.Invoice;

// The e-invoice clients of 010 against a local HTTP listener on 127.0.0.1 that stands in
// for the providers (token server, e-documents API, Obvifen API, IxmeRel SOAP service). Each test
// checks what the client sent (JSON, headers, SOAP text) and what it read back.
// One collection with EBTransformsTests: both point the shared BaseErpSecuredHttpModel.AuthorityUrls at their own listener.
[Collection("EB e-documents")]
public class EBEDocumentsTests : IDisposable
{
    /// <summary>
    /// One recorded request. A header the client did not send is stored as null, so a test can
    /// check that it is absent as well as check its value.
    /// </summary>
    private sealed record Seen(string Method, string PathAndQuery, string Body, string Authorization, string Tenant, string SoapAction);

    /// <summary>
    /// Started in the constructor and closed in Dispose. Closing it makes the pending
    /// GetContextAsync throw, and that is how ServeAsync stops.
    /// </summary>
    private readonly HttpListener listener = new();
    private readonly string baseUrl;
    /// <summary>
    /// Written by the background loop and read by the test thread, so every access takes a lock on
    /// the list itself.
    /// </summary>
    private readonly List<Seen> seen = new();

    public EBEDocumentsTests()
    {
        // Binding port 0 makes the OS choose a free port. The probe is stopped straight away so
        // that HttpListener can take the same port for its prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        baseUrl = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        // The loop is started without being awaited and runs until Dispose closes the listener.
        // Any request a test sends before then gets an answer.
        _ = Task.Run(ServeAsync);
    }

    /// <summary>
    /// Handles one request at a time: read the body, record it, pick a reply and write it. A second
    /// request waits until the first reply is closed.
    /// </summary>
    private async Task ServeAsync()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            // GetContextAsync throws once the listener is closed, so the catch is the normal way
            // out of the loop and not an error path.
            try { ctx = await listener.GetContextAsync(); }
            catch { return; }
            var req = ctx.Request;
            // The whole body is read before the reply is chosen, because the FixAllDocumentStates
            // reply copies the first element of the posted JSON array.
            var body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            // The request is recorded before the reply is written, so it is already in the list by
            // the time the client's await finishes.
            lock (seen)
                seen.Add(new Seen(req.HttpMethod, req.Url.PathAndQuery, body, req.Headers["Authorization"], req.Headers["TenantId"], req.Headers["SOAPAction"]));
            // Matches on AbsolutePath, which has no query string. Replies that depend on the query
            // inspect Url.Query themselves: number=1001 is found and any other number is not, and
            // IDNumber=900123456 is accepted and any other gets a 500. Any unlisted method and
            // path gets a 404 with an empty body.
            var (status, type, text) = (req.HttpMethod, req.Url.AbsolutePath) switch
            {
                // The status check answers for the first code posted, and for a code nobody sent.
                ("POST", "/api/Invoice/Dian/FixAllDocumentStates") => (200, "application/json",
                    "[{\"Cufe\":\"" + (string)JArray.Parse(body)[0] + "\",\"EDocumentStatus\":4,\"StatusMessage\":\"Aceptada\"},{\"Cufe\":\"cufe-ajeno\",\"EDocumentStatus\":5,\"StatusMessage\":\"Rechazada\"}]"),
                ("GET", "/api/Invoice/Dian/SearchDocumentToUpdateStatus") => (200, "application/json",
                    req.Url.Query.Contains("number=1001") ? "{\"Cufe\":\"cufe-hallado\",\"EDocumentStatus\":2,\"StatusMessage\":\"Emitida\"}" : "{\"Cufe\":null,\"EDocumentStatus\":0,\"StatusMessage\":\"No existe\"}"),
                ("POST", "/connect/token") => (200, "application/json", "{\"access_token\":\"tok-123\",\"token_type\":\"Bearer\",\"expires_in\":3600}"),
                ("POST", "/api/Invoice/Dian/ReleaseInvoice") => (200, "application/json",
                    "{\"Cufe\":\"cufe-abc\",\"EDocumentStatus\":1,\"StatusMessage\":\"Procesado\",\"IsSuccessful\":true,\"ErrorMessages\":[]}"),
                ("POST", "/api/Invoice/Dian/CreditNote") => (200, "application/json",
                    "{\"Cufe\":\"cude-nc-9\",\"EDocumentStatus\":45,\"StatusMessage\":\"Rechazada por la DIAN\",\"ErrorMessages\":[\"FAD06: numero\",null]}"),
                ("POST", "/api/EPayroll/Dian/SendIndividualAdjustReplacePayroll") => (200, "application/json",
                    "{\"Cufe\":\"cune-xyz\",\"EDocumentStatus\":45,\"StatusMessage\":\"Rechazado\",\"ErrorMessages\":[\"Regla 90\"]}"),
                ("POST", "/api/login") => (200, "application/json", "\"obv-tok\""),
                ("POST", "/api/insertnote") => req.Url.Query.Contains("IDNumber=900123456")
                    ? (200, "application/json", "{\"DocumentId\":\"0b7e5a10-0000-4000-8000-000000000091\"}")
                    : (500, "application/json", "{\"Message\":\"Emisor desconocido\"}"),
                ("POST", "/api/InsertInvoice") => (200, "application/json", "{\"DocumentId\":\"6f1c2a4e-0000-4000-8000-000000000042\"}"),
                ("GET", "/api/GetDummyNote") => (200, "application/json", "{\"NoteGeneralInformation\":{\"NotePrefix\":\"NC\",\"NoteNumber\":\"7\"}}"),
                ("POST", "/ws/cfd") => (200, "text/xml; charset=utf-8",
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<procesarTextoPlanoResponse xmlns=\"http://edixcfdisecure.oblelor.com/\"><procesarTextoPlanoResult>&lt;Resultado&gt;&lt;UUID&gt;uuid-77&lt;/UUID&gt;&lt;/Resultado&gt;</procesarTextoPlanoResult></procesarTextoPlanoResponse>" +
                    "</soap:Body></soap:Envelope>"),
                _ => (404, "text/plain", ""),
            };
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            var bytes = Encoding.UTF8.GetBytes(text);
            // Setting the length before writing sends the reply with a Content-Length header
            // instead of chunked. Close then ends the exchange.
            ctx.Response.ContentLength64 = bytes.Length;
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    /// <summary>
    /// A new file name for each test. xUnit builds one class instance per test, so tests never
    /// share a database.
    /// </summary>
    private readonly string dbPath = Path.Combine(Path.GetTempPath(), $"eb-edocs-{Guid.NewGuid():N}.db");

    public void Dispose()
    {
        listener.Close();
        // Pooled SQLite connections keep the file open. Clearing the pools lets File.Delete
        // succeed.
        SqliteConnection.ClearAllPools();
        if (File.Exists(dbPath))
            File.Delete(dbPath);
    }

    /// <summary>
    /// A unit of work on the SQLite stand-in of the ERP database, with one sales document. The clients'
    /// given UPDATE statements name SQL Server's schema dbo ("dbo.documento"): on the stand-in, dbo is an
    /// attached in-memory database whose documento rows mirror the documents' ids and pass every update
    /// on to the ERP table (a temporary trigger), so the statements run unchanged.
    /// </summary>
    private async Task<(UnitOfWorkEF uow, int documentID)> ErpWithOneDocument()
    {
        // Foreign-key checks are turned off in the connection string.
        var uow = UnitOfWorkEFFactory.Create(DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False"));
        uow.TipoDocRepo.Add(new tipodoc { codigo = "FV", nombre = "Factura de venta", clasedoc = "FV" });
        uow.TerceroRepo.Add(new tercero { id = "900123456", nombre = "Cliente SAS" });
        var doc = new documento { tipo = "FV", tipodocID = "FV", numero = "0000001001", fecha = new DateTime(2024, 3, 1), terceroID1 = "900123456" };
        uow.DocumentoRepo.Add(doc);
        // Saving first gives the document its generated id, and main.documento then has the row
        // that gets copied into dbo.
        await uow.SaveAsync();
        var db = uow.DC.Database;
        // ATTACH and TEMP triggers only live on the connection that created them. Keeping this
        // connection open stops EF Core from closing it between commands, which would drop both.
        db.OpenConnection();
        db.ExecuteSqlRaw("ATTACH DATABASE ':memory:' AS dbo");
        db.ExecuteSqlRaw("CREATE TABLE dbo.documento (id INTEGER PRIMARY KEY, cufe TEXT, estadofe INTEGER, fechavalidacionfe TEXT, ebdocumentid BLOB)");
        // Copies the rows present at this moment, so dbo.documento holds only the one document. A
        // row added later through the unit of work would not be in dbo.
        db.ExecuteSqlRaw("INSERT INTO dbo.documento SELECT id, cufe, estadofe, fechavalidacionfe, ebdocumentid FROM main.documento");
        // AFTER UPDATE copies the new values to main.documento by id. An UPDATE on dbo that
        // matches no id changes nothing in main.
        db.ExecuteSqlRaw("CREATE TEMP TRIGGER dbo_documento_update AFTER UPDATE ON dbo.documento BEGIN " +
                         "UPDATE main.documento SET cufe = NEW.cufe, estadofe = NEW.estadofe, fechavalidacionfe = NEW.fechavalidacionfe, ebdocumentid = NEW.ebdocumentid WHERE id = NEW.id; END");
        return (uow, doc.id);
    }

    /// <summary>
    /// A new context on its own connection. It sees main but not the attached dbo, so assertions
    /// read what actually reached the ERP table.
    /// </summary>
    private ERPContext Reader() => DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False");

    /// <summary>
    /// Returns the most recent request whose path and query start with the given prefix.
    /// Enumerable.Last throws InvalidOperationException if no request matched, and that fails the
    /// test.
    /// </summary>
    private Seen Last(string path) { lock (seen) return seen.Last(s => s.PathAndQuery.StartsWith(path)); }

    [Fact]
    public async Task E1_invoice_sent_with_token_and_tenant_and_its_status_read_back()
    {
        // Set before the model is built, so the token request goes to the listener's
        // /connect/token.
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var model = new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 77);
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 77 };
        var invoice = new Invoice
        {
            CustomerInformation = new CustomerInformation { Identification = "900123456", Dv = 7, RegistrationName = "Cliente SAS", IdentificationType = IdentificationType.NIT },
            InvoiceGeneralInformation = new Invoicegeneralinformation { InvoiceNumber = "1001", Currency = "COP" },
            InvoiceTotal = new Invoicetotal { PayableAmount = 119000m },
        };

        var response = await model.SendIndividualFactus(invoice, connection, "EnviarSetTestData");

        Assert.Equal("cufe-abc", response.Cufe);
        Assert.Equal(EDocumentStatus.SuccessfullyProcessed, response.EDocumentStatus);
        var sent = Last("/api/Invoice/Dian/ReleaseInvoice");
        Assert.Contains("actionCommand=EnviarSetTestData", sent.PathAndQuery);
        // The bearer value is the access_token from the listener's token reply, which shows the
        // token was fetched and then attached to this call.
        Assert.Equal("Bearer tok-123", sent.Authorization);
        Assert.Equal("77", sent.Tenant);
        var json = JObject.Parse(sent.Body);
        Assert.Equal("900123456", (string)json["CustomerInformation"]["Identification"]);
        Assert.Equal("1001", (string)json["InvoiceGeneralInformation"]["InvoiceNumber"]);
        Assert.Equal(119000m, (decimal)json["InvoiceTotal"]["PayableAmount"]);
        var token = Last("/connect/token");
        // The token request is a form-encoded client_credentials grant, so the test checks the
        // body text instead of parsing JSON.
        Assert.Contains("grant_type=client_credentials", token.Body);
        Assert.Contains("scope=EDocumentsWebApi.write", token.Body);
    }

    [Fact]
    public async Task E1_payroll_adjustment_goes_to_the_replace_endpoint_and_rejection_is_read()
    {
        // This test uses the Production entry of the shared map, while most other tests here set
        // the Test entry.
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Production] = baseUrl;
        var model = new EDocumentsModel(baseUrl, ApplicationEnvironment.Production, 5);
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Production, TenantId = 5 };
        // Type IndividualPayrollAdjustment with note type Replace is what sends this document to
        // the SendIndividualAdjustReplacePayroll path. The reply there has status 45, which the
        // test expects to read back as a rejection.
        var payroll = new PayRollDocument
        {
            PayRollType = PayRollTypeXML.IndividualPayrollAdjustment,
            NoteType = PayrollAdjustmentTypeAccountingNote.Replace,
            DocumentID = 314,
            TotalDocument = 2500000m,
        };

        var response = await model.SendIndividualPayRoll(payroll, connection);

        Assert.Equal("cune-xyz", response.Cufe);
        Assert.Equal(EDocumentStatus.DocumentRejectedByFiscalAuthority, response.EDocumentStatus);
        Assert.Equal(new[] { "Regla 90" }, response.ErrorMessages);
        var json = JObject.Parse(Last("/api/EPayroll/Dian/SendIndividualAdjustReplacePayroll").Body);
        Assert.Equal(314, (int)json["DocumentID"]);
        Assert.Equal(2500000m, (decimal)json["TotalDocument"]);

        // A payroll with no type has no endpoint and is refused before anything is sent.
        await Assert.ThrowsAsync<InvalidOperationException>(() => model.SendIndividualPayRoll(new PayRollDocument(), connection));
    }

    [Fact]
    public void E2_plain_text_goes_through_the_IxmeRel_SOAP_client_and_the_signed_xml_comes_back()
    {
        // A WCF client over BasicHttpBinding, which is SOAP 1.1. It sends a SOAPAction header and
        // a text/xml body, and both are recorded by the listener.
        var client = new IxmeRel.WSCFDBuilderPlusSoapClient(new BasicHttpBinding(), new EndpointAddress(baseUrl + "ws/cfd"));
        // "[@@CRLF]" is used as the record separator inside the plain text instead of real line
        // breaks.
        var text = "~01|1001|Cliente SAS[@@CRLF]¬ITEM|1|Producto[@@CRLF]";

        var xml = client.procesarTextoPlano("usuario", "clave", "900123456", text);

        // The reply carries the XML entity-escaped inside procesarTextoPlanoResult. The client
        // returns it as plain XML text.
        Assert.Equal("<Resultado><UUID>uuid-77</UUID></Resultado>", xml);
        var sent = Last("/ws/cfd");
        Assert.Contains("procesarTextoPlano", sent.SoapAction);
        // SecurityElement.Escape produces the same escaping the SOAP body applies to the text, so
        // the sent text must appear unchanged apart from that escaping.
        Assert.Contains("<textoPlano>" + System.Security.SecurityElement.Escape(text) + "</textoPlano>", sent.Body);
        Assert.Contains("<id>900123456</id>", sent.Body);
    }

    [Fact]
    public void E2_tax_records_are_written_pipe_delimited_with_point_decimals_as_the_provider_reads_them()
    {
        var engine = new FileHelpers.FileHelperEngine<ERP.EB.OblelorIntegration.Impuestos>();
        // Makes each written record end with the marker instead of a line break.
        engine.NewLineForWrite = "[@@CRLF]";
        var text = engine.WriteString(new[]
        {
            new ERP.EB.OblelorIntegration.Impuestos
            {
                Impuesto_TipoImpuesto = "01", Impuesto_Descripcion = "IVA", Impuesto_Monto_Importe = 19000.50m,
                Impuesto_UnitCode = "94", Impuesto_TaxableAmount = 100002.63m, Impuesto_Monto_TaxTotal = 19000.50m,
            }
        });

        // Removing the marker before splitting leaves only field values. The test checks fields 0,
        // 1, 2, 5 and 7, and the decimals must come out with a point, for example 100002.63, and
        // keep two places, as in 19000.50.
        var fields = text.Replace("[@@CRLF]", "").Split('|');
        Assert.Equal("01", fields[0]);
        Assert.Equal("IVA", fields[1]);
        Assert.Equal("19000.50", fields[2]);
        Assert.Equal("94", fields[5]);
        Assert.Equal("100002.63", fields[7]);
        Assert.EndsWith("[@@CRLF]", text);
    }

    [Fact]
    public async Task E3_Obvifen_login_then_invoice_insertion_with_its_token_and_document_id_read()
    {
        var model = new ObviFenModel(baseUrl);
        // The login reply is a JSON string literal. The model stores it without quotes.
        await model.LoginAndSetAutorization("ana", "s&cret");
        Assert.Equal("obv-tok", model.AuthorizationToken);
        // The credentials travel in the query string, URL-encoded, so "s&cret" becomes "s%26cret".
        Assert.Contains("username=ana&password=s%26cret", Last("/api/login").PathAndQuery);
        // The invoice call after this second login must still carry a valid token.
        await model.LoginAndSetAutorization("ana", "s&cret");        // a second login on the same model, as a token refresh

        var invoice = new Invoice
        {
            CustomerInformation = new CustomerInformation { Identification = "800200300", RegistrationName = "Comprador" },
            InvoiceGeneralInformation = new Invoicegeneralinformation { PreinvoiceNumber = "42", Currency = "COP" },
        };
        var response = await model.InvoiceInsertion(invoice, 31, "900123456");

        Assert.Equal(Guid.Parse("6f1c2a4e-0000-4000-8000-000000000042"), response.DocumentId);
        var sent = Last("/api/InsertInvoice");
        Assert.Equal("/api/InsertInvoice?SchemaID=31&IDNumber=900123456", sent.PathAndQuery);
        // The Authorization header is a fixed scheme word followed by the token from login.
        Assert.Equal("misfacturas obv-tok", sent.Authorization);
        var json = JObject.Parse(sent.Body);
        Assert.Equal("42", (string)json["InvoiceGeneralInformation"]["PreinvoiceNumber"]);
        Assert.Equal("800200300", (string)json["CustomerInformation"]["Identification"]);
    }

    [Fact]
    public async Task E3_Obvifen_dummy_note_read_from_the_note_endpoint()
    {
        // No login happens before this call, and the reply is still read.
        var note = await new ObviFenModel(baseUrl).GetDummyNote(31, "900123456");

        Assert.Equal("7", note.NoteGeneralInformation.NoteNumber);
        Assert.Equal("/api/GetDummyNote?SchemaID=31&IDNumber=900123456", Last("/api/GetDummyNote").PathAndQuery);
    }

    [Fact]
    public async Task E1_InvoiceWsClient_sends_the_invoice_and_writes_the_status_back_to_the_document()
    {
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 77 };
        // The tuple is split so the unit of work can be disposed in its own using block before the
        // database is read from a separate connection.
        var (uow, documentID) = await ErpWithOneDocument();
        using (uow)
        {
            var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 77), connection);
            var invoice = new Invoice
            {
                DocumentID = documentID,
                CustomerInformation = new CustomerInformation { Identification = "900123456", Dv = 7, RegistrationName = "Cliente SAS", IdentificationType = IdentificationType.NIT },
                InvoiceGeneralInformation = new Invoicegeneralinformation { InvoiceNumber = "1001", Currency = "COP" },
                InvoiceTotal = new Invoicetotal { PayableAmount = 119000m },
            };

            // Sends the invoice and then writes the reply's code and status to the document
            // through the dbo statement, and the trigger copies that to main.
            var response = await client.SendDocumentTmp(invoice, documentID);

            Assert.Equal("cufe-abc", response.Cufe);
            var json = JObject.Parse(Last("/api/Invoice/Dian/ReleaseInvoice").Body);
            Assert.Equal(documentID, (int)json["DocumentID"]);
            Assert.Equal("1001", (string)json["InvoiceGeneralInformation"]["InvoiceNumber"]);
        }

        using var db = Reader();
        var doc = db.Set<documento>().AsNoTracking().Single(d => d.id == documentID);
        Assert.Equal("cufe-abc", doc.cufe);
        Assert.Equal((short)EDocumentStatus.SuccessfullyProcessed, doc.estadofe);
        var history = db.Set<itestadofe>().AsNoTracking().Where(h => h.documentID == documentID).ToList();
        // One history row whose note is the reply's StatusMessage.
        Assert.Equal("Procesado", Assert.Single(history).observac);
        Assert.Equal((short)EDocumentStatus.SuccessfullyProcessed, history[0].estadofe);
    }

    [Fact]
    public async Task E1_a_rejected_credit_note_leaves_its_status_and_one_history_row_per_error()
    {
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 3 };
        var (uow, documentID) = await ErpWithOneDocument();
        using (uow)
        {
            var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 3), connection);
            var note = new Note
            {
                CustomerInformation = new CustomerInformation { Identification = "900123456" },
                NoteGeneralInformation = new NoteGeneralInformation { NoteNumber = "12", CUFE = "cufe-abc", Currency = "COP" },
            };

            // The note carries the invoice's code in its CUFE field. The reply returns its own
            // code, and that code replaces the document's cufe.
            var response = await client.SendDocumentTmp(note, documentID);

            Assert.Equal(EDocumentStatus.DocumentRejectedByFiscalAuthority, response.EDocumentStatus);
            var json = JObject.Parse(Last("/api/Invoice/Dian/CreditNote").Body);
            Assert.Equal("cufe-abc", (string)json["NoteGeneralInformation"]["CUFE"]);
            // The tenant header comes from the model's TenantId, which is 3 here.
            Assert.Equal("3", Last("/api/Invoice/Dian/CreditNote").Tenant);
        }

        using var db = Reader();
        var doc = db.Set<documento>().AsNoTracking().Single(d => d.id == documentID);
        Assert.Equal("cude-nc-9", doc.cufe);
        Assert.Equal((short)EDocumentStatus.DocumentRejectedByFiscalAuthority, doc.estadofe);
        var history = db.Set<itestadofe>().AsNoTracking().Where(h => h.documentID == documentID).OrderBy(h => h.id).Select(h => h.observac).ToList();
        // The first row is the StatusMessage, then one row per error in the reply's order. The
        // null error is stored as an empty string. Ordering by id keeps the rows in insertion
        // order.
        Assert.Equal(new[] { "Rechazada por la DIAN", "FAD06: numero", "" }, history);
    }

    [Fact]
    public async Task E1_a_failed_sending_is_reported_and_writes_nothing_to_the_document()
    {
        // The e-documents service does not answer (nothing listens on port 1).
        var connection = new ElectronicInvoicingConnection { UrlWebService = "http://127.0.0.1:1/", Ambiente = (short)ApplicationEnvironment.Test, TenantId = 1 };
        // Token requests still go to the listener, so only the document call fails, with its
        // connection refused on port 1.
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var (uow, documentID) = await ErpWithOneDocument();
        using (uow)
        {
            var client = new InvoiceWsClient(uow, new EDocumentsModel("http://127.0.0.1:1/", ApplicationEnvironment.Test, 1), connection);
            // ThrowsAsync demands the exact type Exception, not a subclass, so the client is
            // expected to wrap the transport error in a plain Exception.
            var ex = await Assert.ThrowsAsync<Exception>(() => client.SendDocumentTmp(new Invoice { InvoiceGeneralInformation = new Invoicegeneralinformation { Currency = "COP" } }, documentID));
            Assert.StartsWith("Error al generar la factura electrónica", ex.Message);
        }

        using var db = Reader();
        // The cufe stays null and there are no history rows, because nothing is written when the
        // send fails.
        Assert.Null(db.Set<documento>().AsNoTracking().Single(d => d.id == documentID).cufe);
        Assert.Empty(db.Set<itestadofe>().AsNoTracking().Where(h => h.documentID == documentID));
    }

    [Fact]
    public async Task E3_InvoiceTemp_logs_in_inserts_the_invoice_and_keeps_the_Obvifen_id_and_state_on_the_document()
    {
        // This connection has no tenant or environment. The sender logs in with UserName and
        // Password, and NumberIdThird becomes the IDNumber in the insertion query.
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, UserName = "ana", Password = "s&cret", NumberIdThird = "900123456" };
        var (uow, documentID) = await ErpWithOneDocument();
        using (uow)
        {
#pragma warning disable CS0618 // InvoiceTemp is marked obsolete in the given code; it is still the Obvifen sender.
            var sender = new ERP.EB.ObvifenIntegration.InvoiceTemp(uow, new ObviFenModel(baseUrl), connection);
#pragma warning restore CS0618
            var invoice = new Invoice
            {
                CustomerInformation = new CustomerInformation { Identification = "900123456", RegistrationName = "Cliente SAS" },
                InvoiceGeneralInformation = new Invoicegeneralinformation { PreinvoiceNumber = "1001", Currency = "COP" },
                InvoiceTotal = new Invoicetotal { PayableAmount = 119000m },
            };

            await sender.SendDocument(invoice, documentID);

            Assert.Contains("username=ana&password=s%26cret", Last("/api/login").PathAndQuery);
            var sent = Last("/api/InsertInvoice");
            // SchemaID=31 is not in the connection. The test expects the sender to supply it.
            Assert.Equal("/api/InsertInvoice?SchemaID=31&IDNumber=900123456", sent.PathAndQuery);
            Assert.Equal("misfacturas obv-tok", sent.Authorization);
            Assert.Equal("1001", (string)JObject.Parse(sent.Body)["InvoiceGeneralInformation"]["PreinvoiceNumber"]);
        }

        using var db = Reader();
        var doc = db.Set<documento>().AsNoTracking().Single(d => d.id == documentID);
        // The document id from the InsertInvoice reply is kept on the document as ebdocumentid,
        // together with the EnProceso state and one history row in that state.
        Assert.Equal(Guid.Parse("6f1c2a4e-0000-4000-8000-000000000042"), doc.ebdocumentid);
        Assert.Equal((short)EstadoDocumentoFE.EnProceso, doc.estadofe);
        Assert.Equal((short)EstadoDocumentoFE.EnProceso, db.Set<itestadofe>().AsNoTracking().Single(h => h.documentID == documentID).estadofe);
    }

    [Fact]
    public async Task E1_the_status_check_writes_the_answer_back_to_the_matching_document_only()
    {
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 4 };
        var (uow, documentID) = await ErpWithOneDocument();
        using (uow)
        {
            var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 4), connection);
            // The first entry matches the ERP document. The second has an id with no row, and the
            // listener never answers its code.
            var sent = new List<ERP.Entities.Results.Document.DocumentElectronicBillingResult>
            {
                new() { Id = documentID, Cufe = "cufe-propio" },
                new() { Id = documentID + 1000, Cufe = "cufe-sin-respuesta" },
            };

            // Both codes are posted in one request. The reply answers the first code plus a code
            // that was never sent, and the method returns 2 responses.
            var responses = await client.CheckAndUpdateStatus(sent, isPayroll: false);

            Assert.Equal(2, responses.Count);
            Assert.Equal(new[] { "cufe-propio", "cufe-sin-respuesta" }, JArray.Parse(Last("/api/Invoice/Dian/FixAllDocumentStates").Body).Select(t => (string)t));
        }

        using var db = Reader();
        var doc = db.Set<documento>().AsNoTracking().Single(d => d.id == documentID);
        Assert.Equal("cufe-propio", doc.cufe);
        Assert.Equal((short)EDocumentStatus.DocumentAcceptedByAcquirer, doc.estadofe);
        // Only one history row is written, for the document whose code matched. The answer for the
        // unsent code writes nothing.
        Assert.Equal(new[] { "Aceptada" }, db.Set<itestadofe>().AsNoTracking().Select(h => h.observac).ToArray());
    }

    [Fact]
    public async Task E1_a_status_search_writes_a_found_code_back_and_reports_a_missing_one()
    {
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 4 };
        var (uow, documentID) = await ErpWithOneDocument();
        using (uow)
        {
            var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 4), connection);

            // Prefix and number go into the query. Number 999 gets a null code and status 0, which
            // the client reports as false, NotSent and the service's message.
            var missing = await client.UpdateDocumentStatus(documentID, "SETP", 999);
            Assert.Equal((false, EDocumentStatus.NotSent, "No existe"), (missing.Item1, missing.Item2, missing.Item3));
            Assert.Equal("/api/Invoice/Dian/SearchDocumentToUpdateStatus?prefix=SETP&number=999", Last("/api/Invoice/Dian/SearchDocumentToUpdateStatus").PathAndQuery);

            // Number 1001 gets a code. The client returns true with the status and writes the code
            // to the document.
            var found = await client.UpdateDocumentStatus(documentID, "SETP", 1001);
            Assert.Equal((true, EDocumentStatus.ProcessedAndIssuedToAcquirer), (found.Item1, found.Item2));
        }

        using var db = Reader();
        var doc = db.Set<documento>().AsNoTracking().Single(d => d.id == documentID);
        Assert.Equal("cufe-hallado", doc.cufe);
        // A single history row shows that the failed search before it wrote none.
        Assert.Equal("Emitida", db.Set<itestadofe>().AsNoTracking().Single(h => h.documentID == documentID).observac);
    }

    [Fact]
    public async Task E3_NoteTemp_inserts_the_credit_note_as_type_91_and_a_refused_insertion_writes_nothing()
    {
        var (uow, documentID) = await ErpWithOneDocument();
        using (uow)
        {
#pragma warning disable CS0618 // NoteTemp is marked obsolete in the given code; it is still the Obvifen note sender.
            var sender = new ERP.EB.ObvifenIntegration.NoteTemp(uow, new ObviFenModel(baseUrl),
                new ElectronicInvoicingConnection { UrlWebService = baseUrl, UserName = "ana", Password = "x", NumberIdThird = "900123456" });
            // NumberIdThird "111" makes the listener answer insertnote with a 500, which this
            // sender is expected to raise as an exception.
            var refused = new ERP.EB.ObvifenIntegration.NoteTemp(uow, new ObviFenModel(baseUrl),
                new ElectronicInvoicingConnection { UrlWebService = baseUrl, UserName = "ana", Password = "x", NumberIdThird = "111" });
#pragma warning restore CS0618
            var note = new Note { NoteGeneralInformation = new NoteGeneralInformation { NoteNumber = "7", CUFE = "cufe-abc", Currency = "COP" } };

            // ThrowsAnyAsync accepts any exception type, because only the failure matters here.
            await Assert.ThrowsAnyAsync<Exception>(() => refused.SendDocument(note, documentID));
            using (var db = Reader())
                Assert.Null(db.Set<documento>().AsNoTracking().Single(d => d.id == documentID).ebdocumentid);

            await sender.SendDocument(note, documentID);

            // The prefix includes IDNumber=900123456 so that it picks the accepted request and not
            // the refused one sent earlier.
            var sent = Last("/api/insertnote?SchemaID=31&IDNumber=900123456");
            Assert.EndsWith("&NoteType=91", sent.PathAndQuery);
            Assert.Equal("cufe-abc", (string)JObject.Parse(sent.Body)["NoteGeneralInformation"]["CUFE"]);
        }

        using var check = Reader();
        var doc = check.Set<documento>().AsNoTracking().Single(d => d.id == documentID);
        // The id from the insertnote reply is kept on the document, which is left in the EnProceso
        // state.
        Assert.Equal(Guid.Parse("0b7e5a10-0000-4000-8000-000000000091"), doc.ebdocumentid);
        Assert.Equal((short)EstadoDocumentoFE.EnProceso, doc.estadofe);
    }
}
