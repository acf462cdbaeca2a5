/*
 * Tests the electronic-billing path against a SQLite file and a local HTTP service that answers a
 * fixed JSON body for each path it knows. xUnit builds a new instance for every test, so each test
 * gets its own file and its own service. Seed helpers write a company, customer, document type,
 * item, tax, payment form and sales document, or else a payroll settlement, through a
 * UnitOfWorkEF. Tests then read the document back through DocumentoRepo, call a transform or
 * sender directly, or send through InvoiceWsClient. After a send they check the JSON the service
 * received and the status written back to the file.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.EB.EDocuments;
using ERP.Entities;
using Fennetix.EDocuments.Constants;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;

namespace Program.Tests;

// The e-invoice sends from the ERP document on the SQLite stand-in: the repository reads the sales document with its
// party, lines, payments and taxes (ReadDocumentForElectronicBilling), the transforms turn it into the
// provider's document, the client sends it to a local listener standing in for the e-documents service,
// and the answer's status is written back to the document.
// One collection with EBEDocumentsTests: both point the shared BaseErpSecuredHttpModel.AuthorityUrls at their own listener.
[Collection("EB e-documents")]
public class EBTransformsTests : IDisposable
{
    private readonly IntegrationExternalTests.LocalService service;
    private readonly string baseUrl;
    /// <summary>
    /// The requests the service recorded. Tests read the list under lock (seen) because the service
    /// appends to it.
    /// </summary>
    private List<IntegrationExternalTests.Seen> seen => service.Seen;
    /// <summary>
    /// A new file per test instance, deleted in Dispose.
    /// </summary>
    private readonly string dbPath = Path.Combine(Path.GetTempPath(), $"eb-transforms-{Guid.NewGuid():N}.db");

    public EBTransformsTests()
    {
        // /connect/token returns a bearer token. Each send path returns a fixed Cufe,
        // EDocumentStatus, StatusMessage and ErrorMessages that the tests later find in the
        // database. Any other path gets 404 with an empty body.
        service = new IntegrationExternalTests.LocalService(request => request.Path switch
        {
            "/connect/token" => (200, "application/json", "{\"access_token\":\"tok-1\",\"token_type\":\"Bearer\",\"expires_in\":3600}"),
            "/api/Invoice/Dian/ReleaseInvoice" => (200, "application/json", "{\"Cufe\":\"cufe-fv-1001\",\"EDocumentStatus\":2,\"StatusMessage\":\"Emitida\",\"ErrorMessages\":[]}"),
            "/api/EPayroll/Dian/SendIndividualPayroll" => (200, "application/json", "{\"Cufe\":\"cune-15\",\"EDocumentStatus\":1,\"StatusMessage\":\"Nómina procesada\",\"ErrorMessages\":[\"Aviso NIE024\"]}"),
            "/api/Invoice/Dian/CreditNote" => (200, "application/json", "{\"Cufe\":\"cude-dv-7\",\"EDocumentStatus\":1,\"StatusMessage\":\"Procesada\",\"ErrorMessages\":[]}"),
            _ => (404, "application/json", ""),
        });
        baseUrl = service.BaseUrl;
    }

    public void Dispose()
    {
        service.Dispose();
        // Closes pooled SQLite connections, which would otherwise keep the file open and make the
        // delete fail.
        SqliteConnection.ClearAllPools();
        if (File.Exists(dbPath))
            File.Delete(dbPath);
    }

    /// <summary>
    /// Every call opens a new unit of work on the same file, so a later unit of work sees what an
    /// earlier one saved. Foreign Keys=False lets the seeds skip rows that other rows only refer
    /// to, such as the payroll frequency 5.
    /// </summary>
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False"));

    /// <summary>
    /// A company in Bogotá and a sales invoice FV 0000001001 to a legal-person customer (NIT 900123456-7),
    /// two units of rice at 50,000 with 19% VAT, paid in cash (credit: on 30 days' credit). complete false leaves the customer
    /// without e-mail and city; lines false leaves the invoice without its item line (its totals stay).
    /// </summary>
    private async Task<int> SeedSalesInvoice(UnitOfWorkEF uow, bool complete = true, bool credit = false, bool lines = true)
    {
        var dc = uow.DC;
        // The company's city 11001 matches the ciudad added next, and that city's dpto 11 supplies
        // the department name the repository returns.
        dc.Add(new empresa { id = 1, nombre = "Empresa Demo SAS", nit = "800.100.200-1", direccion = "Calle 1 # 2-3", telefono1 = "6011234567", ciudadID = "11001", regimen = ClasesRegimen.Comun.Codigo, email = "facturacion@empresa.example" });
        dc.Add(new dpto { codigo = "11", nombre = "Bogotá D.C.", paisID = "CO" });
        dc.Add(new ciudad { codigo = "11001", nombre = "Bogotá", dptoID = "11" });
        // Check digit 7 is kept as text, and perjuridic marks the customer as a legal person. With
        // complete false, both email and city stay null.
        dc.Add(new tercero
        {
            id = "900123456", nombre = "Cliente SAS", nombrec = "Cliente SAS", claseid = TiposIdTercero.Nit.Codigo, digver = "7", perjuridic = true,
            regimen = ClasesRegimen.Comun.Codigo, direccion = "Carrera 7 # 8-9", telefono = "3001234567",
            email = complete ? "compras@cliente.example" : null, ciudadID = complete ? "11001" : null,
        });
        // The document type supplies the resolution prefix SETP, the resolution number and range,
        // and the class that makes the document a sales invoice.
        dc.Add(new tipodoc { codigo = "FV", nombre = "Factura de venta", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo, prefijoresol = "SETP", resoldian = "18760000001", resoldesde = "1", resolhasta = "5000", fechresol = new DateTime(2024, 1, 1), fechresolhasta = new DateTime(2025, 12, 31), resolclaveelectro = "fc8eac422eba16e22ffd8c6f94b3f40a6e38162c" });
        dc.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz 500 g" });
        dc.Add(new tariva { codigo = "19", nombre = "IVA 19%", piva = 19m });
        // Cash sets both the form type and the payment type. The credit form leaves tipopago
        // unset.
        var forma = credit ? new fpago { codigo = "CR", detalle = "Crédito 30 días", tipo = (int)TipoFormaPago.Credito }
            : new fpago { codigo = "EF", detalle = "Efectivo", tipo = (int)TipoFormaPago.Efectivo, tipopago = (int)TipoPago.Efectivo };
        dc.Add(forma);
        // Header totals are stored as given, not summed from lines: 2 × 50,000 = 100,000 subtotal,
        // 19% of that is 19,000 VAT, 119,000 in total. That is why lines: false still leaves these
        // totals.
        var doc = new documento
        {
            tipo = "FV", tipodocID = "FV", numero = "0000001001", fecha = new DateTime(2024, 3, 1, 10, 30, 0), terceroID1 = "900123456", empresaID = 1,
            vrsubtotal = 100000m, vriva = 19000m, vrtotal = 119000m, observac = "Entrega en bodega",
        };
        if (lines)
            doc.itarts.Add(new itart { articuloID = "A1", cantidad = 2m, vrunit = 50000m, vrtotal = 100000m, piva = 19m, vriva = 19000m, tarivaID = "19", orden = 1 });
        // Both payment forms get the same line for the full 119,000, with a 30-day term and due
        // date. E2 reads the term back as Dias_Pago 30 for the credit case.
        doc.itfpagos.Add(new itfpago { fpagoID = forma.codigo, vrfpago = 119000m, orden = 1, plazo = 30, fechaven = new DateTime(2024, 3, 31) });
        dc.Add(doc);
        await uow.SaveAsync();
        // The key is generated on save, so it is only read after SaveAsync.
        return doc.id;
    }

    [Fact]
    public async Task E1_the_repository_reads_the_sales_document_with_party_lines_payments_and_taxes()
    {
        using var uow = NewUnitOfWork();
        int id = await SeedSalesInvoice(uow);

        // Returns one flat result that joins the document type, customer, city and department,
        // company, lines, payments and taxes.
        var r = await uow.DocumentoRepo.ReadDocumentForElectronicBilling(id);

        Assert.Equal(ClasesComprobante.FacturaDeVenta.Codigo, r.Clase);
        Assert.Equal("SETP", r.TipodocPrefijResol);
        Assert.Equal("18760000001", r.TipodocResol);
        Assert.Equal("900123456", r.TerceroID1);
        Assert.Equal(TiposIdTercero.Nit.Codigo, r.TerceroClaseID);
        Assert.Equal("Bogotá", r.TerceroNomCiudad);
        Assert.Equal("Bogotá D.C.", r.TerceroNomDpto);
        Assert.Equal("11001", r.EmpresaCodCiudad);
        var line = Assert.Single(r.ItartForElectronicBillingResult);
        // The item name comes from the articulo row, and VAT 19,000 is the line's stored value.
        Assert.Equal(("A1", "Arroz 500 g", 2m, 19000m), (line.ArticuloID, line.NomArticulo, line.Cantidad, line.VrIva));
        var payment = Assert.Single(r.ItFpagoForElectronicBillingResults);
        Assert.Equal(((int)TipoFormaPago.Efectivo, (int?)TipoPago.Efectivo, 119000m), (payment.tipo, payment.tipopago, payment.vrfpago));
        Assert.Equal(19000m, r.ImptoForElectronicBillingResult.VrIva);
        // A key with no document gives null rather than an exception.
        Assert.Null(await uow.DocumentoRepo.ReadDocumentForElectronicBilling(id + 100));
    }

    [Fact]
    public async Task E3_the_Obvifen_invoice_of_a_customer_without_email_carries_the_pre_tax_amount_as_tax_exclusive_total()
    {
        int id;
        // Seeding and reading in separate units of work makes the sender load everything from the
        // file, not from entities already tracked in memory.
        using (var seed = NewUnitOfWork())
            id = await SeedSalesInvoice(seed, complete: false, lines: false);
        using var uow = NewUnitOfWork();
#pragma warning disable CS0618 // InvoiceTemp is marked obsolete in the given code; it is still the Obvifen sender.
        // The model gets the service address, and the connection object is left with default
        // values.
        var sender = new ERP.EB.ObvifenIntegration.InvoiceTemp(uow, new ERP.EB.ObviFenModel(baseUrl), new ElectronicInvoicingConnection());
#pragma warning restore CS0618

        var invoice = await sender.GetDocument(id);

        Assert.Null(invoice.CustomerInformation.Email);
        // Without lines the totals still come from the header: 100,000 for both the line-extension
        // and the tax-exclusive amount, and 119,000 including VAT.
        Assert.Equal((100000m, 100000m, 119000m), (invoice.InvoiceTotal.LineExtensionAmount, invoice.InvoiceTotal.TaxExclusiveAmount, invoice.InvoiceTotal.TaxInclusiveAmount));
    }

    [Fact]
    public async Task E1_a_customer_without_city_or_email_is_refused_before_anything_is_built()
    {
        using var uow = NewUnitOfWork();
        int id = await SeedSalesInvoice(uow, complete: false);
        var transform = new InvoiceTransform(uow);

        var r = await uow.DocumentoRepo.ReadDocumentForElectronicBilling(id);
        // PreviousValidations gathers every problem into one message. The missing city and missing
        // email both appear, while the phone, which is seeded, does not.
        var ex = Assert.Throws<ApplicationException>(() => transform.PreviousValidations(r));

        Assert.Contains("no tiene una ciudad asignada", ex.Message);
        Assert.Contains("no tiene un email válido", ex.Message);
        Assert.DoesNotContain("teléfono", ex.Message);

        // Filling the two fields on the result in memory, without touching the database, lets the
        // same call return without throwing.
        r.TerceroCodCiudad = "11001";
        r.TerceroEmail = "compras@cliente.example";
        transform.PreviousValidations(r);
    }

    [Fact]
    public async Task E1_the_sales_invoice_goes_from_the_document_to_the_service_and_its_status_back()
    {
        // The static AuthorityUrls entry for Test is shared by every test, so it is pointed at
        // this instance's service before each send.
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        // TenantId 9 matches the tenant given to EDocumentsModel below.
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 9 };
        int id;
        using (var uow = NewUnitOfWork())
        {
            id = await SeedSalesInvoice(uow);
            // Has to come after the seed, because AttachDbo copies only the documento rows that
            // exist at that moment.
            AttachDbo(uow);
            var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 9), connection);

            // SendDocumentTmp reads the document, builds it, posts it to ReleaseInvoice and writes
            // the answer's Cufe and status back to the document.
            var response = await client.SendDocumentTmp(id);

            Assert.Equal("cufe-fv-1001", response.Cufe);
        }

        string body;
        // The body the service received on the release path.
        lock (seen) body = seen.Last(s => s.Path == "/api/Invoice/Dian/ReleaseInvoice").Body;
        var json = JObject.Parse(body);
        Assert.Equal("900123456", (string)json["CustomerInformation"]["Identification"]);
        // The check digit stored as text "7" goes out as a number.
        Assert.Equal(7, (int)json["CustomerInformation"]["DV"]);
        Assert.Equal("compras@cliente.example", (string)json["CustomerInformation"]["Email"]);
        // The number loses its leading zeros, so 0000001001 goes out as 1001. The prefix SETP from
        // the document type travels in its own field.
        Assert.Equal("1001", (string)json["InvoiceGeneralInformation"]["InvoiceNumber"]);
        Assert.Equal("SETP", (string)json["InvoiceGeneralInformation"]["InvoiceAuthorizationPrefix"]);
        // The currency is sent as COP even though no seeded row names a currency.
        Assert.Equal("COP", (string)json["InvoiceGeneralInformation"]["Currency"]);
        var item = Assert.Single((JArray)json["DocumentItems"]);
        Assert.Equal("A1", (string)item["ItemReference"]);
        Assert.Equal(2m, (decimal)item["Quantity"]);
        Assert.Equal(19000m, (decimal)item["TaxesInformation"][0]["TaxAmount"]);
        Assert.Equal(119000m, (decimal)json["InvoiceTotal"]["PayableAmount"]);
        // The cash payment goes out with means code 10.
        Assert.Equal("10", (string)json["PaymentMeans"][0]["PaymentMeansCode"]);
        Assert.Equal(id, (int)json["DocumentID"]);

        // A new context without tracking reads what the trigger copied back into main.documento.
        using var db = DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False");
        var doc = db.Set<documento>().AsNoTracking().Single(d => d.id == id);
        Assert.Equal("cufe-fv-1001", doc.cufe);
        // The stored status is compared with EDocumentStatus.ProcessedAndIssuedToAcquirer, and the
        // answer's StatusMessage is kept as a history row for the document.
        Assert.Equal((short)EDocumentStatus.ProcessedAndIssuedToAcquirer, doc.estadofe);
        Assert.Equal("Emitida", db.Set<itestadofe>().AsNoTracking().Single(h => h.documentID == id).observac);
    }

    /// <summary>SQL Server's schema dbo on the stand-in (see EBEDocumentsTests.ErpWithOneDocument).</summary>
    private static void AttachDbo(UnitOfWorkEF uow)
    {
        var db = uow.DC.Database;
        // The connection is opened and left open because an attached in-memory database and a TEMP
        // trigger exist only on that one connection. The client's later writes go through this
        // same context and so reach them.
        db.OpenConnection();
        db.ExecuteSqlRaw("ATTACH DATABASE ':memory:' AS dbo");
        // Mirrors only the columns that the status write-back updates.
        db.ExecuteSqlRaw("CREATE TABLE dbo.documento (id INTEGER PRIMARY KEY, cufe TEXT, estadofe INTEGER, fechavalidacionfe TEXT, ebdocumentid BLOB)");
        // Copies the rows present now, so a document added after this call has no row in
        // dbo.documento.
        db.ExecuteSqlRaw("INSERT INTO dbo.documento SELECT id, cufe, estadofe, fechavalidacionfe, ebdocumentid FROM main.documento");
        // Each update to dbo.documento is copied onto the same row of main.documento, where tests
        // read it after the unit of work is gone.
        db.ExecuteSqlRaw("CREATE TEMP TRIGGER dbo_documento_update AFTER UPDATE ON dbo.documento BEGIN " +
                         "UPDATE main.documento SET cufe = NEW.cufe, estadofe = NEW.estadofe, fechavalidacionfe = NEW.fechavalidacionfe, ebdocumentid = NEW.ebdocumentid WHERE id = NEW.id; END");
    }

    [Fact]
    public async Task E2_the_Oblelor_loader_writes_the_documents_plain_text_and_reports_a_failed_transport()
    {
        int id;
        using (var seed = NewUnitOfWork())
            id = await SeedSalesInvoice(seed, credit: true);
        using var uow = NewUnitOfWork();
        // The loader's binding is HTTPS only: a plain-HTTP address fails at the transport, after the
        // document's plain text has been built and written to the loader's log.
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl + "ws/cfd", UserName = "usuario", Password = "clave", NumberIdThird = "800100200", Ambiente = 1 };
        var loader = new ERP.EB.OblelorIntegration.DocumentLoader(uow, connection);
        // The loader's log path, rebuilt from the document type, number and key so the test can
        // read the file and then delete it.
        string log = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FactElectronicaLog\\" + $"FV0000001001-{id}-EBLOG.txt";
        try
        {
            // The transport error comes back wrapped: the outer message names the document, and
            // the inner message names the plain-text step.
            var ex = await Assert.ThrowsAsync<ApplicationException>(() => loader.SendDocument(id));

            Assert.Equal("Error procesando documento FV-0000001001", ex.Message);
            Assert.Equal("Error procesando texto plano en el web service del proveedor tecnológico", ex.InnerException.Message);
            var text = File.ReadAllText(log);
            Assert.Contains("-TEXTO PLANO-", text);
            // The document number appears without leading zeros as a pipe-delimited field.
            Assert.Contains("|1001|", text);
            Assert.Contains("900123456", text);
            Assert.Contains("Arroz 500 g", text);
            Assert.Contains("[@@CRLF]", text);
            // The 30-day credit invoice: the header's FormaPago 2 (credit), Dias_Pago 30 and Metodo_Pago ZZZ (mutual agreement).
            var header = text.Split("-TEXTO PLANO-")[1].Split("[@@CRLF]")[0].Split('|');
            Assert.Equal(("2", "30", "ZZZ"), (header[28], header[82], header[188]));
            using var db = DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False");
            // The failed send leaves the document's cufe null.
            Assert.Null(db.Set<documento>().AsNoTracking().Single(d => d.id == id).cufe);
        }
        finally
        {
            // Runs even when an assertion fails, because the log sits in the application-data
            // folder rather than the temp folder.
            File.Delete(log);
        }
    }

    [Fact]
    public async Task E2_the_Oblelor_loader_refuses_a_customer_without_city_or_email()
    {
        using var uow = NewUnitOfWork();
        int id = await SeedSalesInvoice(uow, complete: false);
        var loader = new ERP.EB.OblelorIntegration.DocumentLoader(uow, new ElectronicInvoicingConnection { UrlWebService = baseUrl + "ws/cfd" });

        // The validation problems arrive as the inner exception, wrapped the same way as the
        // transport error above.
        var ex = await Assert.ThrowsAsync<ApplicationException>(() => loader.SendDocument(id));

        Assert.Contains("no tiene una ciudad asignada", ex.InnerException.Message);
        Assert.Contains("no tiene un email válido", ex.InnerException.Message);
    }

    [Fact]
    public async Task E1_a_sales_return_goes_as_a_credit_note_on_the_invoice_it_returns()
    {
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 9 };
        int returnID;
        using (var uow = NewUnitOfWork())
        {
            int invoiceID = await SeedSalesInvoice(uow);
            var invoice = uow.DC.Set<documento>().Single(d => d.id == invoiceID);
            // The invoice gets a cufe before the return is sent, because the credit note carries
            // the cufe of the invoice it refers to.
            invoice.cufe = "cufe-fv-1001";
            uow.DC.Add(new tipodoc { codigo = "DV", nombre = "Devolución en venta", clasedoc = ClasesComprobante.DevolucionesEnVenta.Codigo, prefijoresol = "DV" });
            // The return points to the invoice through docrela1ID and returns one of the two
            // units: 50,000 + 9,500 VAT = 59,500.
            var ret = new documento
            {
                tipo = "DV", tipodocID = "DV", numero = "0000000007", fecha = new DateTime(2024, 3, 5), terceroID1 = "900123456", empresaID = 1, docrela1ID = invoiceID,
                vrsubtotal = 50000m, vriva = 9500m, vrtotal = 59500m, observac = "Producto averiado",
            };
            ret.itarts.Add(new itart { articuloID = "A1", cantidad = 1m, vrunit = 50000m, vrtotal = 50000m, piva = 19m, vriva = 9500m, tarivaID = "19", orden = 1 });
            uow.DC.Add(ret);
            await uow.SaveAsync();
            returnID = ret.id;
            // Attached after both documents are saved, so the return's row is copied into
            // dbo.documento as well.
            AttachDbo(uow);
            var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 9), connection);

            var response = await client.SendDocumentTmp(returnID);

            Assert.Equal("cude-dv-7", response.Cufe);
        }

        string body;
        lock (seen) body = seen.Last(s => s.Path == "/api/Invoice/Dian/CreditNote").Body;
        var json = JObject.Parse(body);
        // The note number loses its leading zeros (7), while the referenced invoice number keeps
        // its full form 0000001001.
        Assert.Equal("7", (string)json["NoteGeneralInformation"]["NoteNumber"]);
        Assert.Equal("cufe-fv-1001", (string)json["NoteGeneralInformation"]["CUFE"]);
        Assert.Equal("0000001001", (string)json["NoteGeneralInformation"]["DiscrepancyReferenceID"]);
        Assert.Equal((int)Fennetix.EDocuments.Constants.DianUbl.DocumentType.NotaCredito, (int)json["DocumentType"]);
        Assert.Equal(59500m, (decimal)json["InvoiceTotal"]["PayableAmount"]);
        using var db = DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False");
        // The answer's code is stored in the same cufe column that invoices use.
        Assert.Equal("cude-dv-7", db.Set<documento>().AsNoTracking().Single(d => d.id == returnID).cufe);
    }

    /// <summary>
    /// Without the EmitirDocumentosPOSComoElectronicos parameter, a POS document goes out as the
    /// POS equivalent document. With value S it goes out as an ordinary sales invoice with
    /// isEquivalentDocument false. Both cases post to ReleaseInvoice.
    /// </summary>
    [Theory]
    [InlineData(null, (int)Fennetix.EDocuments.Constants.DianUbl.DocumentType.EquivalentDocumentPOS, true)]
    [InlineData("S", (int)Fennetix.EDocuments.Constants.DianUbl.DocumentType.FacturaDeVenta, false)]
    public async Task E1_a_POS_invoice_goes_as_the_POS_equivalent_document_unless_the_company_emits_POS_as_electronic(string emitirPosComoElectronico, int documentType, bool equivalent)
    {
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 9 };
        using var uow = NewUnitOfWork();
        int invoiceID = await SeedSalesInvoice(uow);
        uow.DC.Add(new tipodoc { codigo = "FP", nombre = "Factura POS", clasedoc = ClasesComprobante.FacturaPOS.Codigo, prefijoresol = "POS", resoldian = "18760000009" });
        if (emitirPosComoElectronico != null)
            uow.DC.Add(new paramconfig { id = "EmitirDocumentosPOSComoElectronicos", valor = emitirPosComoElectronico });
        var pos = uow.DC.Set<documento>().Single(d => d.id == invoiceID);
        // Turns the seeded sales invoice into a POS document by changing only its type, so its
        // lines, totals and customer stay as seeded.
        pos.tipo = pos.tipodocID = "FP";
        await uow.SaveAsync();
        AttachDbo(uow);
        var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 9), connection);

        await client.SendDocumentTmp(invoiceID);

        string body;
        lock (seen) body = seen.Last(s => s.Path == "/api/Invoice/Dian/ReleaseInvoice").Body;
        var json = JObject.Parse(body);
        Assert.Equal(documentType, (int)json["DocumentType"]);
        Assert.Equal(equivalent, (bool)json["isEquivalentDocument"]);
        // The prefix now comes from the POS document type, not from the sales one.
        Assert.Equal("POS", (string)json["InvoiceGeneralInformation"]["InvoiceAuthorizationPrefix"]);
    }

    [Fact]
    public async Task E1_a_payroll_settlement_goes_from_the_contract_to_the_service_and_its_status_back()
    {
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        var connection = new ElectronicInvoicingConnection { UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 9 };
        int documentID, docNomiContratoID;
        using (var uow = NewUnitOfWork())
        {
            (documentID, docNomiContratoID) = await SeedPayrollSettlement(uow);

            // The payroll status is written through the th schema, so docnomicontrato is mirrored
            // there with only cune and estadone, and a trigger copies updates into main.
            var db = uow.DC.Database;
            db.OpenConnection();
            // SQL Server's schema th on the stand-in, as dbo in AttachDbo.
            db.ExecuteSqlRaw("ATTACH DATABASE ':memory:' AS th");
            db.ExecuteSqlRaw("CREATE TABLE th.docnomicontrato (id INTEGER PRIMARY KEY, cune TEXT, estadone INTEGER)");
            db.ExecuteSqlRaw("INSERT INTO th.docnomicontrato SELECT id, cune, estadone FROM main.docnomicontrato");
            db.ExecuteSqlRaw("CREATE TEMP TRIGGER th_docnomicontrato_update AFTER UPDATE ON th.docnomicontrato BEGIN " +
                             "UPDATE main.docnomicontrato SET cune = NEW.cune, estadone = NEW.estadone WHERE id = NEW.id; END");
            var client = new InvoiceWsClient(uow, new EDocumentsModel(baseUrl, ApplicationEnvironment.Test, 9), connection);

            // Sends the settlement of one contract with the given subtype. The fixed answer has
            // status 1, a status message and one error message.
            var response = await client.SendPayrollDocument(docNomiContratoID, SubTiposNomina.LiquidacionPeriodica.Codigo);

            Assert.Equal("cune-15", response.Cufe);
        }

        string body;
        lock (seen) body = seen.Last(s => s.Path == "/api/EPayroll/Dian/SendIndividualPayroll").Body;
        var json = JObject.Parse(body);
        Assert.Equal(documentID, (int)json["DocumentID"]);
        // 2,000,000 salary accrued, 80,000 health deducted, 2,000,000 − 80,000 = 1,920,000 for the
        // document.
        Assert.Equal(2000000m, (decimal)json["TotalAccrued"]);
        Assert.Equal(80000m, (decimal)json["TotalDeductions"]);
        Assert.Equal(1920000m, (decimal)json["TotalDocument"]);
        // Both identification numbers go out as numbers rather than text.
        Assert.Equal(1020304050m, (decimal)json["PayrollWorker"]["IdentificationNumber"]);
        Assert.Equal(800100200m, (decimal)json["PayRollEmployer"]["IdentificationNumber"]);
        // The 0.04 stored on the health line goes out as a percentage of 4.
        Assert.Equal(4m, (decimal)json["Deductions"]["PayRollHealthDeduc"]["Percentage"]);
        // No seeded row holds the prefix A, so the transform supplies it.
        Assert.Equal("A", (string)json["PayRollSequenceNumber"]["Prefix"]);

        using var check = DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False");
        var row = check.Set<docnomicontrato>().AsNoTracking().Single(x => x.id == docNomiContratoID);
        // The stored status is compared with EDocumentStatus.SuccessfullyProcessed.
        Assert.Equal(("cune-15", (int)EDocumentStatus.SuccessfullyProcessed), (row.cune, row.estadone));
        // One history row for the status message and one for each error message, in insertion
        // order. Each row ends with a comma, a space and its message, and the first row starts
        // with A-.
        var history = check.Set<itestadofe>().AsNoTracking().Where(h => h.docnomicontratoID == docNomiContratoID).OrderBy(h => h.id).Select(h => h.observac).ToList();
        Assert.Equal(2, history.Count);
        Assert.EndsWith(", Nómina procesada", history[0]);
        Assert.EndsWith(", Aviso NIE024", history[1]);
        Assert.StartsWith("A-", history[0]);
    }

    /// <summary>
    /// A company, the March 2024 payroll NM 0000000015 (periodic settlement) and the settlement of contract 21 (Ana Gómez,
    /// CC 1020304050): salary 2,000,000 and health deduction 80,000 (4%). benefit adds a non-base-salary benefit item of 150,000.
    /// </summary>
    private static async Task<(int documentID, int docNomiContratoID)> SeedPayrollSettlement(UnitOfWorkEF uow, bool benefit = false)
    {
        var dc = uow.DC;
        dc.Add(new empresa { id = 1, nombre = "Empresa Demo SAS", nit = "800100200", digver = "1", direccion = "Calle 1 # 2-3", ciudadID = "11001" });
        dc.Add(new tipodoc { codigo = "NM", nombre = "Nómina", clasedoc = ClasesComprobante.Nomina.Codigo, subtipodoc = SubTiposNomina.LiquidacionPeriodica.Codigo });
        dc.Add(new periodonomi { id = 3, fechainicio = new DateTime(2024, 3, 1), fechafin = new DateTime(2024, 3, 31), periocidadnominaID = 5 });
        dc.Add(new tercero { id = "1020304050", nombre = "Ana", apellido1 = "Gómez", claseid = TiposIdTercero.CedulaCiudadania.Codigo, email = "ana@empresa.example", direccion = "Calle 5", ciudadID = "11001" });
        dc.Add(new contrato { id = 21, terceroID = "1020304050", fechaini = new DateTime(2023, 1, 1), fechafin = new DateTime(2030, 12, 31), tipocontrato = "0", tipocotizante = "01", subtipocotizante = "00" });
        dc.Add(new conceptonomina { codigo = "SAL", nombre = "Salario", clase = ClaseConceptoNomina.Salario.Codigo, tipo = TiposConceptoNomina.Devengado.Codigo });
        dc.Add(new conceptonomina { codigo = "EPS", nombre = "Salud", clase = ClaseConceptoNomina.SaludTrabajador.Codigo, tipo = TiposConceptoNomina.Deducido.Codigo });
        var nomina = new documento { tipo = "NM", tipodocID = "NM", numero = "0000000015", fecha = new DateTime(2024, 3, 31), empresaID = 1, periodonomiID = 3 };
        dc.Add(nomina);
        // The payroll document is saved first so that its generated key can be used by the itnomi
        // lines and the docnomicontrato row.
        await uow.SaveAsync();
        dc.Add(new itnomi { documentID = nomina.id, contratoID = 21, conceptoID = "SAL", valor = 2000000m, salariobasico = 2000000m, horasturnolaboral = 8m, canthoraslab = 240m });
        // porcen 0.04 × 2,000,000 base = the 80,000 health deduction.
        dc.Add(new itnomi { documentID = nomina.id, contratoID = 21, conceptoID = "EPS", valor = 80000m, porcen = 0.04m, salariobasico = 2000000m, horasturnolaboral = 8m });
        if (benefit)
        {
            dc.Add(new conceptonomina { codigo = "BEN", nombre = "Plan de bienestar", clase = ClaseConceptoNomina.OtrosNOOriginadosRelacionLaboral.Codigo, tipo = TiposConceptoNomina.BeneficioNoBaseSalarial.Codigo });
            dc.Add(new itnomi { documentID = nomina.id, contratoID = 21, conceptoID = "BEN", valor = 150000m, salariobasico = 2000000m, horasturnolaboral = 8m });
        }
        // Ties the contract to the payroll document. Its key is what SendPayrollDocument and
        // MapToPayRollDocument take.
        var dnc = new docnomicontrato { contratoID = 21, documentID = nomina.id };
        dc.Add(dnc);
        await uow.SaveAsync();
        return (nomina.id, dnc.id);
    }

    [Fact]
    public async Task E1_a_non_base_salary_benefit_item_is_listed_among_the_other_concepts_it_is_totalled_with()
    {
        int docNomiContratoID;
        using (var seed = NewUnitOfWork())
            (_, docNomiContratoID) = await SeedPayrollSettlement(seed, benefit: true);
        using var uow = NewUnitOfWork();

        // MapToPayRollDocument returns a collection, and one contract's settlement gives exactly
        // one document.
        var payroll = Assert.Single(await new PayRollTransform(uow).MapToPayRollDocument(docNomiContratoID, SubTiposNomina.LiquidacionPeriodica.Codigo));

        // 2,000,000 salary + 150,000 benefit = 2,150,000 accrued.
        Assert.Equal(2150000m, payroll.TotalAccrued);
        var other = Assert.Single(payroll.Accruals.PayRollAnotherConcept);
        // The benefit is listed among the other concepts as a non-salary payment of 150,000, with
        // a salary payment of 0.
        Assert.Equal(("Plan de bienestar", 0m, 150000m), (other.ConceptDescription, other.SalaryPayment, other.NonSalaryPayment));
    }
}
