/*
 * Exercises the ERP core library against a throwaway SQLite file per test. Company settings are
 * saved in paramconfig through one unit of work and read back through a fresh one. Document
 * builders are checked on line, VAT and payment totals. The file also covers the TripleDES helper,
 * custom rounding, and the datos extra JSON collection. A local HttpListener stands in as the
 * SendGrid host to capture the error-report e-mail.
 */
using System.Net;
using System.Text;
using ERP.Constants;
using ERP.Constants.DocumentFields;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.Data.Sqlite;
using SendGrid.Helpers.Mail;

namespace Program.Tests;

/// <summary>
/// ERP.Core on the SQLite stand-in of the ERP database: company settings kept in paramconfig,
/// document builder totals, TripleDES of setting values, datos extra, rounding, and the SendGrid
/// e-mail sent to a configurable API host.
/// </summary>
public class CoreTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own database
    /// file under the temp folder.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-core-{Guid.NewGuid():N}.db");

    /// <summary>
    /// Foreign keys are off so rows such as tipodoc or paramconfig can be inserted without seeding
    /// every parent table.
    /// </summary>
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    /// <summary>
    /// Each call opens a new context on the same file, so a second unit of work sees only what was
    /// committed, not entities cached by the first.
    /// </summary>
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));

    public void Dispose()
    {
        // Pooled connections can keep the file open, so the pools are cleared before the delete.
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    [Fact]
    public void Company_setting_saved_through_one_unit_of_work_is_read_back_by_another()
    {
        using (var uow = NewUnitOfWork())
        {
            var sales = new SalesCompanySettings(uow);
            Assert.Equal(100m, sales.PDtoMaxCliente.Value); // nothing stored: default
            // Each setting is changed through Value and written only when Save is called on it.
            sales.PDtoMaxCliente.Value = 12.5m;
            sales.PDtoMaxCliente.Save();
            sales.NoFacturarConCarteraVencida.Value = true;
            sales.NoFacturarConCarteraVencida.Save();
            var special = new SpecialCompanySettings(uow);
            special.ConfiguracionIntegracionSiesaUnoEnterprise.Value = "<ConfiguracionIntegracionSiesa/>";
            special.ConfiguracionIntegracionSiesaUnoEnterprise.Save();
            // saving again updates the same row
            sales.PDtoMaxCliente.Value = 15m;
            sales.PDtoMaxCliente.Save();
        }

        using (var uow = NewUnitOfWork())
        {
            var sales = new SalesCompanySettings(uow);
            // 15 rather than 12.5 shows that the second Save replaced the first value.
            Assert.Equal(15m, sales.PDtoMaxCliente.Value);
            Assert.True(sales.NoFacturarConCarteraVencida.Value);
            Assert.False(sales.BonificacionManual.Value);
            Assert.Equal("<ConfiguracionIntegracionSiesa/>", new SpecialCompanySettings(uow, null).ConfiguracionIntegracionSiesaUnoEnterprise.Value);
            // Exactly one paramconfig row with id PDtoMaxCliente proves the second save updated
            // the row instead of inserting another.
            Assert.Single(uow.GetRepository<paramconfig>().GetQuery().ToList(), p => Convert.ToString(EntityMapper.Get(p, "id")) == "PDtoMaxCliente");

            // the loaded values rebuild the settings without the database
            var json = sales.GetSerializedLoadedValues();
            // A null unit of work plus the deserialized dictionary must be enough to answer Value,
            // with no database access.
            var rebuilt = new SalesCompanySettings(null, CompanySettingsBase.DeserializeLoadedValues(json));
            Assert.Equal(15m, rebuilt.PDtoMaxCliente.Value);
        }
    }

    [Fact]
    public void Setting_without_value_nor_default_throws_and_omitting_defaults_hides_them()
    {
        using var uow = NewUnitOfWork();
        // This setting has neither a stored value nor a default, so reading it throws.
        Assert.Throws<InvalidOperationException>(() => new WoocommerceSettings(uow).SoloCambios.Value);
        // With omitirValorPredeterminado the default of 100 is ignored, so the unset value throws
        // as well.
        Assert.Throws<InvalidOperationException>(() => new SalesCompanySettings(uow, null, omitirValorPredeterminado: true).PDtoMaxCliente.Value);
        // A supplied dictionary of loaded values takes the place of the database, and the string
        // "1" reads as true.
        var dicc = new Dictionary<string, string> { ["SoloCambios"] = "1" };
        Assert.True(new WoocommerceSettings(uow, dicc).SoloCambios.Value);
    }

    [Fact]
    public void TripleDES_round_trip_with_the_callers_key_and_other_key_fails()
    {
        // The first argument is the key, and the same key must decrypt the ciphertext back to the
        // plain text.
        var cifrado = EncriptadorTripleDES.EncriptarTexto("clave-de-prueba", "S3cr3t@SQL");
        Assert.NotEqual("S3cr3t@SQL", cifrado);
        Assert.Equal("S3cr3t@SQL", EncriptadorTripleDES.DesencriptarTexto("clave-de-prueba", cifrado));
        string otro = null;
        // A wrong key may either throw CryptographicException or return garbage; in both cases
        // otro differs from the plain text, since it stays null when the call throws.
        try { otro = EncriptadorTripleDES.DesencriptarTexto("otra-clave", cifrado); }
        catch (System.Security.Cryptography.CryptographicException) { }
        Assert.NotEqual("S3cr3t@SQL", otro);
    }

    /// <summary>A builder of the base item logic only (the subclasses add their document rules).</summary>
    private sealed class ItemDocument : DocumentBuilderItartBase
    {
        /// <summary>
        /// Creates a new document of the given tipodoc, taking its number and bodega from the
        /// seeded row.
        /// </summary>
        public ItemDocument(IUnitOfWork uow, string tipodocID) : base(uow, tipodocID, "TEST-PC") { }
        /// <summary>
        /// The unused bool only selects the constructor that rebuilds a builder from a serialized
        /// document.
        /// </summary>
        public ItemDocument(IUnitOfWork uow, string serialized, bool _) : base(uow, serialized) { }
    }

    private static void SeedTipodoc(UnitOfWorkEF uow, bool preconiva)
    {
        // The document builder copies bodegaID B1 into the new document, and preconiva decides
        // whether item prices already include VAT.
        var tp = new tipodoc { codigo = "FV", nombre = "Factura", clasedoc = "FV", preconiva = preconiva, bodegaID = "B1" };
        // The consecutive 41 becomes the zero-padded document number 0000000041.
        EntityMapper.Set(tp, "consec", 41);
        uow.GetRepository<tipodoc>().Add(tp);
        // The EF payment form is fetched later when a payment line is added.
        uow.GetRepository<fpago>().Add(new fpago { codigo = "EF", detalle = "Efectivo" });
        uow.Save();
    }

    private static itart Item(ItemDocument d, decimal cant, decimal precio, decimal pdto, decimal piva)
    {
        // The fields are set before AddItartBase so the totals computed when the line is added use
        // these values.
        var it = d.CreateItart();
        it.cantidadpres = cant;
        it.vrprecio = precio;
        it.pdto = pdto;
        it.piva = piva;
        d.AddItartBase(it);
        return it;
    }

    [Fact]
    public void Document_builder_computes_item_and_document_totals_and_payment_difference()
    {
        using var uow = NewUnitOfWork();
        SeedTipodoc(uow, preconiva: false);
        var doc = new ItemDocument(uow, "FV");
        Assert.Equal("0000000041", doc.Documento.numero);
        Assert.Equal("B1", doc.Documento.bodegaID);

        var a = Item(doc, 2m, 1000m, 10m, 19m);   // base 1800, dto -200, iva 342
        var b = Item(doc, 3m, 500m, 0m, 0m);      // base 1500, exempt

        // Unit value 1000 less 10 percent is 900, and the discount over both units is 2 × 100 =
        // 200, stored as negative.
        Assert.Equal(900m, a.vrunit);
        Assert.Equal(-200m, a.vrdto);
        Assert.Equal(1800m, a.vrtotal);
        Assert.Equal(342m, a.vriva);
        Assert.Equal(2142m, a.vrtotalconiva);
        // Subtotal 1800 + 1500 = 3300. Only item a is taxed, so vrgravado is 1800, vrexcento is
        // 1500, and the total is 3300 + 342 = 3642.
        Assert.Equal(3300m, doc.Documento.vrsubtotal);
        Assert.Equal(342m, doc.Documento.vriva);
        Assert.Equal(1800m, doc.Documento.vrgravado);
        Assert.Equal(1500m, doc.Documento.vrexcento);
        Assert.Equal(3642m, doc.Documento.vrtotal);

        // The new quantity is set and then the horizontal calculation is run for that field, which
        // recomputes item b and the document totals.
        doc.SetCantidadPres(4m, b);
        doc.CalculoHorzItart(b, ItartFields.cantidadpres, true);
        Assert.Equal(4m, b.cantidad);
        // Item b becomes 4 × 500 = 2000, so the total rises to 1800 + 342 + 2000 = 4142.
        Assert.Equal(4142m, doc.Documento.vrtotal);

        var pago = doc.AddItfpago(uow.GetRepository<fpago>().Get(f => f.codigo == "EF"), 4000m);
        // DiferenciaVrfpago is the document total minus the payments: 4142 − 4000 = 142.
        Assert.Equal(142m, doc.DiferenciaVrfpago);
        doc.SetVrfpago(4142m, pago);
        Assert.Equal(0m, doc.DiferenciaVrfpago);

        // Removing b drops the total to 2142.
        doc.RemoveItart(b);
        Assert.Equal(2142m, doc.Documento.vrtotal);
        Assert.Equal((2142m, 0m), (pago.vrfpago, doc.DiferenciaVrfpago)); // a lone payment follows the total
    }

    [Fact]
    public void Document_builder_with_vat_included_prices_splits_base_and_vat_and_survives_serialization()
    {
        using var uow = NewUnitOfWork();
        SeedTipodoc(uow, preconiva: true);
        var doc = new ItemDocument(uow, "FV");
        // With VAT-included prices the base is 1190 / 1.19 = 1000 and the VAT is 190, so the
        // document total stays 1190.
        var it = Item(doc, 1m, 1190m, 0m, 19m);
        Assert.Equal(1000m, it.vrtotal);
        Assert.Equal(190m, it.vriva);
        Assert.Equal(1190m, doc.Documento.vrtotal);

        // Rebuilding from Serialize must restore the lines, the totals and the tipodoc, which is
        // reloaded by code.
        var copy = new ItemDocument(uow, doc.Serialize(), true);
        Assert.Single(copy.Itarts);
        Assert.Equal(1190m, copy.Documento.vrtotal);
        Assert.Equal("FV", copy.TipDoc.codigo);
    }

    [Fact]
    public void Rounding_formulas_round_to_multiples_and_decimals_keeping_the_sign()
    {
        // Rounding 123 to a multiple of 50 goes up to 150 with Redondmult_mas and down to 100 with
        // Redondmult_menos.
        Assert.Equal(150m, MatheUtility.RoundCustom(123m, 50, FormulasRedondeo.Redondmult_mas.Codigo));
        Assert.Equal(100m, MatheUtility.RoundCustom(123m, 50, FormulasRedondeo.Redondmult_menos.Codigo));
        // Negative values round away from zero: −15 to a multiple of 10 gives −20.
        Assert.Equal(-20m, MatheUtility.RoundCustom(-15m, 10, FormulasRedondeo.Redondmult_mas.Codigo));
        // With Redondear_mas the second argument is a number of decimals: 12.345 becomes 12.35.
        Assert.Equal(12.35m, MatheUtility.RoundCustom(12.345m, 2, FormulasRedondeo.Redondear_mas.Codigo));
        // A multiple of 0 leaves the value unchanged.
        Assert.Equal(7m, MatheUtility.RoundCustom(7m, 0, FormulasRedondeo.Redondmult.Codigo));
    }

    [Fact]
    public void Datos_extra_collection_keeps_one_object_per_type_and_process_parameters_come_back_typed()
    {
        // A null collection starts a new one, and adding an object of a type already present
        // replaces it.
        var json = DatosExtraHelper.AddObjectToCollection(new TerceroFiscales { AgenteRetenedorIca = true }, null);
        json = DatosExtraHelper.AddObjectToCollection(new PedidoVentaCyrivikDatosExtra { IdPrograma = 7 }, json);
        json = DatosExtraHelper.AddObjectToCollection(new TerceroFiscales { AgenteRetenedorIca = false }, json);
        // Three adds but two types, so two objects remain, and the TerceroFiscales kept is the
        // last one (false).
        Assert.Equal(2, DatosExtraHelper.GetObjectsFromJSON(json).Count);
        Assert.False(json.FindObject<TerceroFiscales>().AgenteRetenedorIca);
        Assert.Equal(7, DatosExtraHelper.FindObject<PedidoVentaCyrivikDatosExtra>(json).IdPrograma);
        // A type never added yields null rather than an exception.
        Assert.Null(DatosExtraHelper.FindObject<PedidoVentaValemasDatosExtra>(json));

        var config = new ConfiguracionProcesoOrdenCompra { DocumentoID = 5, NuevoEstadoc = 3 };
        // The JSON carries the type id, so GetObjectFromJson returns the concrete
        // ConfiguracionProcesoOrdenCompra with its fields.
        var back = DatosExtraHelper.GetObjectFromJson(DatosExtraHelper.GetJson(config));
        var typed = Assert.IsType<ConfiguracionProcesoOrdenCompra>(back);
        Assert.Equal(TipoDatosExtra.ConfiguracionProcesoOrdenCompra, typed.TipoId);
        Assert.Equal(5, typed.DocumentoID);
    }

    [Fact]
    public async Task Integration_error_report_is_posted_to_the_configured_SendGrid_host()
    {
        int port;
        // Binding a TcpListener to port 0 lets the OS pick a free port; the listener is stopped so
        // HttpListener can take the port.
        using (var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0)) { l.Start(); port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); }
        using var http = new HttpListener();
        http.Prefixes.Add($"http://localhost:{port}/");
        http.Start();
        // Handles exactly one request in the background, answers 202, and returns the path,
        // Authorization header and body for the asserts.
        var received = Task.Run(async () =>
        {
            var ctx = await http.GetContextAsync();
            string body;
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = await r.ReadToEndAsync();
            var auth = ctx.Request.Headers["Authorization"];
            var path = ctx.Request.Url.AbsolutePath;
            ctx.Response.StatusCode = 202;
            ctx.Response.Close();
            return (path, auth, body);
        });

        // ApiKey and ApiHost are static, so they point the service at the local listener for this
        // call only.
        BaseEmailService.ApiKey = "SG.test-key";
        BaseEmailService.ApiHost = $"http://localhost:{port}";
        try
        {
            var response = await new BaseEmailService().ReportIntegrationError(
                new EmailAddress("erp@empresa.example", "ERP"), "empresa_db", "<p>fallo X</p>",
                new Dictionary<string, string> { ["ana@integracion.example"] = "Ana" }, "Error Integración");
            Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
        }
        finally
        {
            // Both statics are cleared even on failure, so later tests do not send to a dead port.
            BaseEmailService.ApiKey = null;
            BaseEmailService.ApiHost = null;
        }

        // Awaiting the listener task after the call guarantees the request was captured before the
        // asserts run.
        var (path, auth, body) = await received;
        Assert.EndsWith("/mail/send", path);
        Assert.Equal("Bearer SG.test-key", auth);
        Assert.Contains("ana@integracion.example", body);
        Assert.Contains("erp@empresa.example", body);
        // Only the prefix of the subject is checked, since the accented character may be escaped
        // in the JSON body.
        Assert.Contains("Error Integraci", body);
        Assert.Contains("fallo X", body);
        Assert.Contains("empresa_db", body);
    }
}
