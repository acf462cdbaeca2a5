/*
 * Tests that the electronic-billing view model finds only the posted, still unsent electronic
 * sales invoice in a file-backed SQLite database. It sends that invoice to a local HTTP listener
 * and records the answer's CUFE, status and message on the document, its state history and the
 * transaction log. The constructor starts the listener. The seed helper fills the database and
 * copies the document table into an attached schema named dbo, whose trigger carries updates back
 * to main. Dispose stops the listener, clears the SQLite pools and deletes the file. The test
 * points the shared authority URL table at the listener before it builds the view model.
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
using ERP.Entities.Results.Document;
using Fennetix.EDocuments.Constants;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pritetra.WelneDor.ViewModels;

namespace Program.Tests;

// 021's DocumentManagerElectronicBillingViewModel loads the documents waiting to be sent from the tables into its
// grid (GetEletronicDocumentsByStateResults) and sends the selected documents of its grid to the
// e-documents service (a local listener on 127.0.0.1, as in EBEDocumentsTests/EBTransformsTests) on the
// SQLite stand-in of the ERP database, and the answer's state is written back to the document.
// One collection with the EB tests: all point the shared BaseErpSecuredHttpModel.AuthorityUrls at their own listener.
[Collection("EB e-documents")]
public class WelneDorElectronicBillingTests : IDisposable
{
    /// <summary>
    /// The listener records every request it receives in Seen; the test reads that list only inside
    /// a lock on it.
    /// </summary>
    private readonly IntegrationExternalTests.LocalService service;
    private readonly string baseUrl;
    /// <summary>
    /// An expression-bodied property, so every read returns the listener's own list rather than one
    /// captured at construction.
    /// </summary>
    private List<IntegrationExternalTests.Seen> seen => service.Seen;
    /// <summary>
    /// A new file name for each test instance, so runs never share a database; Dispose deletes it.
    /// </summary>
    private readonly string dbPath = Path.Combine(Path.GetTempPath(), $"welnedor-eb-{Guid.NewGuid():N}.db");

    public WelneDorElectronicBillingTests()
    {
        // Routes by path only. The token path returns a bearer token, and the release-invoice path
        // returns the CUFE, status 2 and message that the test later finds on the document. Any
        // other path gets a 404 with an empty body.
        service = new IntegrationExternalTests.LocalService(request => request.Path switch
        {
            "/connect/token" => (200, "application/json", "{\"access_token\":\"tok-1\",\"token_type\":\"Bearer\",\"expires_in\":3600}"),
            "/api/Invoice/Dian/ReleaseInvoice" => (200, "application/json", "{\"Cufe\":\"cufe-vm-1001\",\"EDocumentStatus\":2,\"StatusMessage\":\"Emitida\",\"ErrorMessages\":[]}"),
            _ => (404, "application/json", ""),
        });
        baseUrl = service.BaseUrl;
    }

    public void Dispose()
    {
        service.Dispose();
        // Clears pooled connections first so that no pooled connection still holds the file open
        // when it is deleted.
        SqliteConnection.ClearAllPools();
        if (File.Exists(dbPath))
            File.Delete(dbPath);
    }

    /// <summary>
    /// The company (its e-invoicing connection pointing at the listener) and a posted sales invoice
    /// FV 0000001001, as EBTransformsTests seeds it; then SQL Server's schema dbo as in
    /// EBEDocumentsTests.ErpWithOneDocument, here with the row version the view model's lock checks.
    /// </summary>
    private async Task<int> SeedPostedSalesInvoice(UnitOfWorkEF uow)
    {
        var dc = uow.DC;
        // The connection settings are stored as JSON on the company. Their URL is the listener's,
        // and the Test environment matches the AuthorityUrls entry the test sets.
        var connection = new ElectronicInvoicingConnection { TypePT = TipoProveedorPT.EDOCUMENTS, UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 9 };
        dc.Add(new empresa { id = 1, nombre = "Empresa Demo SAS", nit = "800.100.200-1", direccion = "Calle 1 # 2-3", telefono1 = "6011234567", ciudadID = "11001", regimen = ClasesRegimen.Comun.Codigo, email = "facturacion@empresa.example", conexfactuelectro = JsonConvert.SerializeObject(connection) });
        dc.Add(new dpto { codigo = "11", nombre = "Bogotá D.C.", paisID = "CO" });
        dc.Add(new ciudad { codigo = "11001", nombre = "Bogotá", dptoID = "11" });
        dc.Add(new tercero
        {
            id = "900123456", nombre = "Cliente SAS", nombrec = "Cliente SAS", claseid = TiposIdTercero.Nit.Codigo, digver = "7", perjuridic = true,
            regimen = ClasesRegimen.Comun.Codigo, direccion = "Carrera 7 # 8-9", telefono = "3001234567", email = "compras@cliente.example", ciudadID = "11001",
        });
        // An electronic sales-invoice type whose resolution range from 1 to 5000 takes in the
        // invoice number 1001 seeded below.
        dc.Add(new tipodoc { codigo = "FV", nombre = "Factura de venta", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo, eselectronica = true, prefijoresol = "SETP", resoldian = "18760000001", resoldesde = "1", resolhasta = "5000", fechresol = new DateTime(2024, 1, 1), fechresolhasta = new DateTime(2025, 12, 31), resolclaveelectro = "fc8eac422eba16e22ffd8c6f94b3f40a6e38162c" });
        dc.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz 500 g" });
        dc.Add(new tariva { codigo = "19", nombre = "IVA 19%", piva = 19m });
        dc.Add(new fpago { codigo = "EF", detalle = "Efectivo", tipo = (int)TipoFormaPago.Efectivo, tipopago = (int)TipoPago.Efectivo });
        // The amounts agree throughout: 2 × 50000 = 100000 subtotal, 19% of it is 19000, and the
        // total of 119000 equals the single cash payment and the grid's VrTotal. The row version's
        // last two bytes, 07 and D1, appear in the grid as the hex string 00000000000007D1.
        var doc = new documento
        {
            tipo = "FV", tipodocID = "FV", numero = "0000001001", fecha = new DateTime(2024, 3, 1, 10, 30, 0), terceroID1 = "900123456", empresaID = 1,
            vrsubtotal = 100000m, vriva = 19000m, vrtotal = 119000m, imputado = true, versionfila = new byte[] { 0, 0, 0, 0, 0, 0, 0x07, 0xD1 },
        };
        doc.itarts.Add(new itart { articuloID = "A1", cantidad = 2m, vrunit = 50000m, vrtotal = 100000m, piva = 19m, vriva = 19000m, tarivaID = "19", orden = 1 });
        doc.itfpagos.Add(new itfpago { fpagoID = "EF", vrfpago = 119000m, orden = 1, plazo = 30, fechaven = new DateTime(2024, 3, 31) });
        dc.Add(doc);
        // Not for the grid: an invoice already accepted (another state) and one of a paper invoice type (not electronic).
        dc.Add(new tipodoc { codigo = "FM", nombre = "Factura manual", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo, eselectronica = false });
        // Already carries an accepted electronic state, so the grid's state filter leaves it out.
        dc.Add(new documento { tipo = "FV", tipodocID = "FV", numero = "0000001000", fecha = new DateTime(2024, 2, 28), terceroID1 = "900123456", empresaID = 1, vrtotal = 5000m, imputado = true, estadofe = (short)EstadoDocumentoFE.AceptadoPD });
        // Its FM type has eselectronica false, so this posted invoice is not loaded either.
        dc.Add(new documento { tipo = "FM", tipodocID = "FM", numero = "0000000077", fecha = new DateTime(2024, 2, 29), terceroID1 = "900123456", empresaID = 1, vrtotal = 7000m, imputado = true });
        await uow.SaveAsync();

        // Opens the connection and keeps it open, because an attached ':memory:' database and a
        // TEMP trigger exist only on the connection that created them; closing it would drop both.
        var db = dc.Database;
        db.OpenConnection();
        db.ExecuteSqlRaw("ATTACH DATABASE ':memory:' AS dbo");
        db.ExecuteSqlRaw("CREATE TABLE dbo.documento (id INTEGER PRIMARY KEY, cufe TEXT, estadofe INTEGER, fechavalidacionfe TEXT, ebdocumentid BLOB, versionfila BLOB)");
        // A one-time copy of the rows: later changes to main.documento are not mirrored into dbo,
        // only the reverse through the trigger.
        db.ExecuteSqlRaw("INSERT INTO dbo.documento SELECT id, cufe, estadofe, fechavalidacionfe, ebdocumentid, versionfila FROM main.documento");
        // Updates made to dbo.documento are copied by id to main.documento, so a fresh context on
        // the file sees the state the view model wrote. The row version column is not copied back.
        db.ExecuteSqlRaw("CREATE TEMP TRIGGER dbo_documento_update AFTER UPDATE ON dbo.documento BEGIN " +
                         "UPDATE main.documento SET cufe = NEW.cufe, estadofe = NEW.estadofe, fechavalidacionfe = NEW.fechavalidacionfe, ebdocumentid = NEW.ebdocumentid WHERE id = NEW.id; END");
        return doc.id;
    }

    [Fact]
    public async Task W19_send_posts_the_selected_invoice_and_writes_its_electronic_state_back()
    {
        // AuthorityUrls is a shared static table, which is why these tests run in one collection
        // and never in parallel with the other EB tests.
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;
        int id;
        // Records each (done, percent) callback in order, so the exact sequence can be asserted
        // after the send.
        var progress = new List<(int, int)>();
        using (var uow = UnitOfWorkEFFactory.Create(DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False")))
        {
            id = await SeedPostedSalesInvoice(uow);
            // The view model works on this unit of work, so the dbo schema and trigger created by
            // the seed stay available to it.
            var vm = new DocumentManagerElectronicBillingViewModel(uow, (done, percent) => progress.Add((done, percent)), ElectronicModule.ElectronicInvoice)
            {
                // With this state filter and a selector that accepts every row, only invoice 1001
                // reaches the grid.
                FilteredState = new[] { EstadoDocumentoFE.Cargado_Exitoso },
                IsNotFilterSelector = _ => true,
            };
            // The grid loads the documents waiting to be sent (its loading leaves them unselected); the user then selects all.
            await vm.LoadAllDocumentsResults(null);
            var row = Assert.Single(vm.DocumentsElectroBillingResults);
            // Checks that the grid row carries the seeded id, number, posted flag and the row
            // version that the lock check compares.
            Assert.Equal((id, "0000001001", true, "00000000000007D1"), (row.Id, row.Numero, row.Imputado, Convert.ToHexString(row.versionfila)));
            Assert.Equal(("900123456", "Cliente SAS", 119000m), (row.TerceroID1, row.NomTercero, row.VrTotal));
            // Loading leaves rows unselected, so without this step the send would have nothing to
            // post.
            vm.SelectAllVisibleDocs();

            await vm.SendUpdateAll("send");

            Assert.Null(row.ProcessException);
            Assert.Equal(EDocumentStatus.ProcessedAndIssuedToAcquirer, row.EstadoDocFE);
            Assert.Equal("Proceso completado 100%", vm.StatusMessage);
            // The progress callback ran exactly twice, first (1, 100) and then (0, 100).
            Assert.Equal(new[] { (1, 100), (0, 100) }, progress);

            // a second send without reloading is refused, and the grid can still be reloaded after it
            await Assert.ThrowsAsync<ERP.Core.Exceptions.ValidationException>(() => vm.SendUpdateAll("send"));
            // Reloading after the refused second send leaves the view model no longer dirty.
            await vm.LoadAllDocumentsResults(null);
            Assert.False(vm.IsDirty);
        }

        string body;
        // Takes the body of the last release-invoice request while holding the lock on the
        // listener's list.
        lock (seen) body = seen.Last(s => s.Path == "/api/Invoice/Dian/ReleaseInvoice").Body;
        var json = JObject.Parse(body);
        // The payload's DocumentID is the database id, and InvoiceNumber is the number 0000001001
        // without its leading zeros.
        Assert.Equal(id, (int)json["DocumentID"]);
        Assert.Equal("1001", (string)json["InvoiceGeneralInformation"]["InvoiceNumber"]);
        Assert.Equal(119000m, (decimal)json["InvoiceTotal"]["PayableAmount"]);

        // A fresh context on the same file reads main.documento, which received the service's
        // answer through the temporary trigger.
        using var db = DCUtil.CreateOC2($"Data Source={dbPath};Foreign Keys=False");
        var doc = db.Set<documento>().AsNoTracking().Single(d => d.id == id);
        Assert.Equal("cufe-vm-1001", doc.cufe);
        Assert.Equal((short)EDocumentStatus.ProcessedAndIssuedToAcquirer, doc.estadofe);
        // The service's StatusMessage is stored as the observation of the document's state-history
        // row.
        Assert.Equal("Emitida", db.Set<itestadofe>().AsNoTracking().Single(h => h.documentID == id).observac);
        var log = db.Set<logtransac>().AsNoTracking().Single();
        // Exactly one log row was written, for the electronic-invoice issue, with the invoice's
        // type and number; its observation starts with the CUFE.
        Assert.Equal((TipoOperacionLog.EmisionFacturaElectronica.Codigo, "FV", "0000001001"), (log.tipooper, log.tipo, log.numero));
        Assert.StartsWith("cufe-vm-1001", log.observa);
    }
}
