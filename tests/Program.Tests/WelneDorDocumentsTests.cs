using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Taxes;
using Fennetix.Common.Data.Core.Repositories;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor;
using Pritetra.WelneDor.PlanosRegistroControl;
using Pritetra.WelneDor.ViewModels;

namespace Program.Tests;

/// <summary>
/// Part 021 (Pritetra.WelneDor): documents saved, posted, costed and
/// queued through 021's own classes on the SQLite stand-in of the ERP database. Where a job reaches a
/// stored procedure or T-SQL that SQLite cannot run, the test follows the job up to that point and says
/// so in its name.
/// </summary>
public class WelneDorDocumentsTests : IDisposable
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-welnedor-{Guid.NewGuid():N}.db");

    // Foreign keys are not enforced: the tests seed only the rows the jobs read.
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    public WelneDorDocumentsTests()
    {
        ERPApplication.Start(ConnectionString, "tester");
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    private UnitOfWorkEF NewUnitOfWork()
    {
        var dc = DCUtil.CreateOC2(ConnectionString);
        dc.SetConfigAppDataAccess(new ConfigAppDataAccess { CurrentUser = "tester", CurrentTransactionEnterpriseID = 1 });
        return new UnitOfWorkEF(dc, NewUnitOfWork);
    }

    private static void SeedCompany(UnitOfWorkEF uow)
    {
        uow.DC.empresa.Add(new empresa { id = 1, nit = "900123456", tipocalcdtofin = 1, plazomaxcobrocgn = 30 });
        uow.DC.areadatos.Add(new areadatos { id = 1, codigo = "01", nombre = "Principal", empresaID = 1 });
        uow.DC.SaveChanges();
    }

    private static tipodoc SalesInvoiceType(bool manualNumbering) => new tipodoc
    {
        codigo = "FV",
        nombre = "Factura de venta",
        clasedoc = ClasesComprobante.FacturaDeVenta.Codigo,
        consec = 7,
        consecman = manualNumbering,
        eselectronica = false,
        empresaID = 1,
        areadatosID = 1,
    };

    /// <summary>The company, the manually numbered sales invoice type (saved) and a new invoice of it added to the unit of work.</summary>
    private static documento AddManualSalesInvoice(UnitOfWorkEF uow, string numero)
    {
        SeedCompany(uow);
        var tipo = SalesInvoiceType(manualNumbering: true);
        uow.DC.tipodoc.Add(tipo);
        uow.DC.SaveChanges();
        var doc = NewSalesInvoice(tipo, numero);
        uow.DC.documento.Add(doc);
        return doc;
    }

    private static documento NewSalesInvoice(tipodoc tipo, string numero) => new documento
    {
        tipo = tipo.codigo,
        tipodocID = tipo.codigo,
        numero = numero,
        fecha = new DateTime(2026, 3, 10),
        terceroID1 = "C1",
        empresaID = 1,
        areadatosID = 1,
        vrtotal = 2380m,
    };

    // A sales invoice saved through DocSaveManager keeps the number it was given (manual
    // numbering), becomes active and pending, is logged, and its processing job is queued with it.
    [Fact]
    public async Task W2_sales_invoice_saved_with_manual_number_is_active_logged_and_queued_for_processing()
    {
        int id;
        using (var uow = NewUnitOfWork())
        {
            SeedCompany(uow);
            var tipo = SalesInvoiceType(manualNumbering: true);
            uow.DC.tipodoc.Add(tipo);
            uow.DC.SaveChanges();
            var doc = NewSalesInvoice(tipo, "0000000042");
            doc.itarts.Add(new itart { articuloID = "A1", cantidad = 2m, vrunit = 1000m, vrtotal = 2000m, orden = 1 });
            uow.DC.documento.Add(doc);

            Assert.True(await new DocSaveManager(uow, doc).SaveDocumentAsync(EsNuevoDoc: true));
            id = doc.id;
            Assert.NotEqual(0, id);
        }

        using (var uow = NewUnitOfWork())
        {
            var doc = uow.DC.documento.Include(d => d.itarts).Single(d => d.id == id);
            Assert.Equal("0000000042", doc.numero);
            Assert.Equal((int)EstadoDocumento.Activo, doc.estado);
            Assert.Equal(0, doc.estadoproceso);
            var line = Assert.Single(doc.itarts);
            Assert.Equal((short)1, line.estado);           // a new line starts active
            Assert.Equal(7m, uow.DC.tipodoc.Single().consec); // manual numbering leaves the counter alone

            var log = Assert.Single(uow.DC.logtransac.ToList());
            Assert.Equal(TipoOperacionLog.Creacion.Codigo, log.tipooper);
            Assert.Equal("FV", log.tipo);
            Assert.Equal("0000000042", log.numero);

            var job = Assert.Single(uow.DC.proceso.ToList());
            Assert.Equal(0, job.estado);
            var config = Assert.IsAssignableFrom<ConfiguracionProcesoDocumentoBase>(DatosExtraHelper.GetObjectFromJson(job.parametros));
            Assert.Equal(id, config.DocumentoID);
            Assert.Equal("0000000042", config.NumeroDoc);
        }
    }

    // Automatic numbering increments the type's counter with T-SQL (`consec += 1`) inside the
    // save's transaction; on SQLite that statement fails, and nothing of the document is stored.
    [Fact]
    public async Task W2_sales_invoice_with_automatic_number_reaches_the_TSQL_counter_update_and_rolls_back()
    {
        using (var uow = NewUnitOfWork())
        {
            SeedCompany(uow);
            var tipo = SalesInvoiceType(manualNumbering: false);
            uow.DC.tipodoc.Add(tipo);
            uow.DC.SaveChanges();
            var doc = NewSalesInvoice(tipo, "0000000007");
            uow.DC.documento.Add(doc);

            await Assert.ThrowsAnyAsync<Exception>(() => new DocSaveManager(uow, doc).SaveDocumentAsync(EsNuevoDoc: true));
            // what comes before the counter update ran: the invoice became active and pending
            Assert.Equal((int)EstadoDocumento.Activo, doc.estado);
            Assert.Equal(0, doc.estadoproceso);
        }

        using (var uow = NewUnitOfWork())
        {
            Assert.Empty(uow.DC.documento.ToList());
            Assert.Empty(uow.DC.proceso.ToList());
            Assert.Equal(7m, uow.DC.tipodoc.Single().consec);
        }
    }

    // A before-save SQL command given without a parameter array runs inside the save, as the
    // after-save one does; the document is stored with it.
    [Fact]
    public async Task W2_sales_invoice_saved_with_a_before_save_SQL_command_without_parameters_runs_it()
    {
        int id;
        using (var uow = NewUnitOfWork())
        {
            var doc = AddManualSalesInvoice(uow, "0000000044");
            var sql = new ConfiguracionComandoSQL { SentenciaSQL = "UPDATE tipodoc SET nombre = 'Factura revisada' WHERE codigo = 'FV'", SentenciaSQLEjecutarAntesDeGuardar = true };

            Assert.True(await new DocSaveManager(uow, doc).SaveDocumentAsync(EsNuevoDoc: true, taskCommandParameter: sql));
            id = doc.id;
        }

        using (var uow = NewUnitOfWork())
        {
            Assert.Equal("0000000044", uow.DC.documento.Single(d => d.id == id).numero);
            Assert.Equal("Factura revisada", uow.DC.tipodoc.Single().nombre);
        }
    }

    // The task manager reads the queue (pending tasks, then the queued document) from the tables
    // and hands the document job to its executor, which claims it with T-SQL against dbo.proceso; on
    // SQLite the claim fails and the job stays pending (estado 0) instead of being half processed.
    [Fact]
    public async Task W1_queued_document_job_run_stops_at_the_TSQL_claim_and_the_job_stays_pending()
    {
        int jobId;
        using (var uow = NewUnitOfWork())
        {
            var doc = AddManualSalesInvoice(uow, "0000000043");
            await new DocSaveManager(uow, doc).SaveDocumentAsync(EsNuevoDoc: true);
            jobId = uow.DC.proceso.Single().id;
        }

        var manager = new ProcessTaskManager(NewUnitOfWork);
        var error = await Assert.ThrowsAnyAsync<Exception>(() => manager.LoadTasksSchedulers());
        Assert.Contains("dbo.proceso", error.Message);
        var task = Assert.Single(manager.tareasprogramadasResults);
        Assert.Equal(jobId, task.id);
        Assert.EndsWith("FV-0000000043", task.tarea);

        using (var uow = NewUnitOfWork())
        {
            Assert.Equal(0, uow.DC.proceso.Single(p => p.id == jobId).estado);
            Assert.Equal(0, uow.DC.documento.Single().estadoproceso);
        }
    }

    // The remission step of a queued document that has no delivery note yet claims the task (the T-SQL claim
    // through a connection that reads dbo.proceso as proceso) and completes it.
    [Fact]
    public async Task W1_remission_step_of_a_document_without_delivery_note_completes_its_task()
    {
        int docId;
        using (var uow = NewUnitOfWork())
        {
            var doc = AddManualSalesInvoice(uow, "0000000045");
            await new DocSaveManager(uow, doc).SaveDocumentAsync(EsNuevoDoc: true);
            docId = doc.id;
        }

        var dc = IntegrationExternalTests.DialectContext(ConnectionString);
        dc.SetConfigAppDataAccess(new ConfigAppDataAccess { CurrentUser = "tester", CurrentTransactionEnterpriseID = 1 });
        using (var uow = new UnitOfWorkEF(dc, NewUnitOfWork))
        {
            var manager = new ProcessTaskManager(uow, NewUnitOfWork);
            await manager.LoadTasksSchedulers(executePendingProcess: false);
            var docQueu = Assert.Single(await uow.DocumentoRepo.GetQueueDocuments(docId));
            var tarea = await manager.CreateRemission(Assert.Single(manager.tareasprogramadasResults), docQueu, new ConfiguracionProcesoRemision());
            Assert.Equal(1, tarea.estado);
        }

        using (var uow = NewUnitOfWork())
            Assert.Equal(1, uow.DC.proceso.Single().estado);
    }

    // Loading the queue again replaces the manager's trace listener instead of adding another
    // one, so the task log is not written to every earlier listener.
    [Fact]
    public async Task W1_loading_the_queue_twice_keeps_one_task_log_listener()
    {
        int Listeners() => System.Diagnostics.Trace.Listeners.OfType<LogTaskListener>().Count();
        var before = Listeners();
        var manager = new ProcessTaskManager(NewUnitOfWork);
        try
        {
            await manager.LoadTasksSchedulers(executePendingProcess: false);
            await manager.LoadTasksSchedulers(executePendingProcess: false);
            Assert.Equal(before + 1, Listeners());
        }
        finally
        {
            foreach (var l in System.Diagnostics.Trace.Listeners.OfType<LogTaskListener>().Skip(before).ToList())
                System.Diagnostics.Trace.Listeners.Remove(l);
        }
    }

    // contabUtil.Imputar posts a sales invoice read from the tables by the document repository
    // (GetDocumentForContabResult): payment, income, VAT, inventory and cost of sales; the saved lines
    // balance. A purchase (no subclass) posts its inventory and payable. The totals update that follows
    // is T-SQL (ISNULL) and fails on SQLite after the lines are stored.
    [Fact]
    public void W3_sales_invoice_and_purchase_posting_save_balanced_lines_before_the_TSQL_totals_update()
    {
        int id, compraID;
        using (var uow = NewUnitOfWork())
        {
            SeedCompany(uow);
            var tipo = SalesInvoiceType(manualNumbering: true);
            uow.DC.tipodoc.Add(tipo);
            uow.DC.grupoctas.Add(new grupoctas { id = "G1", nombre = "Mercancias", ctainventID = "143505", ctacostovenID = "613505" });
            uow.DC.ctasingredev.Add(new ctasingredev { id = 1, grupoctasID = "G1", tarivaID = "IVA19", ctaingreID = "413505", ctadevvenID = "417505" });
            uow.DC.tariva.Add(new tariva { codigo = "IVA19", nombre = "IVA 19", piva = 19m, ctaivaventaID = "240805", ctaivadevventaID = "240810" });
            uow.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz", tipo = TiposArticulo.Articulo.Codigo, grupoctasID = "G1", tarivaID = "IVA19" });
            uow.DC.fpago.Add(new fpago { codigo = "EF", detalle = "Efectivo", cuentaID = "110505", empresaID = 1 });
            uow.DC.SaveChanges();
            var doc = NewSalesInvoice(tipo, "0000000044");
            doc.inventariado = true;
            doc.estado = (int)EstadoDocumento.Activo;
            doc.itarts.Add(new itart { articuloID = "A1", orden = 1, areadatosID = 1, cantidad = 2m, vrunit = 1000m, tarivaID = "IVA19", piva = 19m,
                                       vrtotal = 2000m, vriva = 380m, vrcostototal = 1200m });
            doc.itfpagos.Add(new itfpago { fpagoID = "EF", orden = 1, vrfpago = 2380m });
            uow.DC.documento.Add(doc);
            uow.DC.tipodoc.Add(new tipodoc { codigo = "FC", nombre = "Compra", clasedoc = ClasesComprobante.Compras.Codigo, empresaID = 1, areadatosID = 1 });
            var compra = new documento { tipo = "FC", tipodocID = "FC", numero = "0000000001", fecha = new DateTime(2026, 3, 9), terceroID1 = "P1", empresaID = 1, areadatosID = 1,
                                         vrsubtotal = 1000m, vrtotal = 1000m, inventariado = true, estado = (int)EstadoDocumento.Activo };
            compra.itarts.Add(new itart { articuloID = "A1", orden = 1, areadatosID = 1, cantidad = 10m, vrunit = 100m, vrtotal = 1000m, vrcostototal = 1000m });
            compra.itfpagos.Add(new itfpago { fpagoID = "EF", orden = 1, vrfpago = 1000m });
            uow.DC.documento.Add(compra);
            uow.DC.SaveChanges();
            id = doc.id;
            compraID = compra.id;
        }

        using (var uow = NewUnitOfWork())
        {
            Assert.ThrowsAny<Exception>(() => contabUtil.Imputar(id, ClasesComprobante.FacturaDeVenta.Codigo, true, NewUnitOfWork, uow));
        }
        using (var uow = NewUnitOfWork())
        {
            var error = Assert.ThrowsAny<Exception>(() => contabUtil.Imputar(compraID, ClasesComprobante.Compras.Codigo, true, NewUnitOfWork, uow));
            Assert.IsNotType<NullReferenceException>(error);
        }

        using (var uow = NewUnitOfWork())
        {
            var lines = uow.DC.itcontab.Where(l => l.documentID == id).ToList();
            Assert.All(lines, l => Assert.True(l.auto));
            Assert.Equal(lines.Sum(l => l.debito), lines.Sum(l => l.credito));
            Assert.Equal(2380m, lines.Where(l => l.cuentaID == "110505").Sum(l => l.debito));
            Assert.Equal(2000m, lines.Where(l => l.cuentaID == "413505").Sum(l => l.credito));
            Assert.Equal(380m, lines.Where(l => l.cuentaID == "240805").Sum(l => l.credito));
            Assert.Equal(1200m, lines.Where(l => l.cuentaID == "613505").Sum(l => l.debito));
            Assert.Equal(1200m, lines.Where(l => l.cuentaID == "143505").Sum(l => l.credito));
            Assert.True(uow.DC.documento.Single(d => d.id == id).imputado);

            var compra = uow.DC.itcontab.Where(l => l.documentID == compraID).ToList();
            Assert.Equal(1000m, compra.Where(l => l.cuentaID == "143505").Sum(l => l.debito));
            Assert.Equal(1000m, compra.Where(l => l.cuentaID == "110505").Sum(l => l.credito));
        }
    }

    // An inventory exit note posts its cost out of inventory, the cost plus consumption tax to the
    // line's exit account, and the consumption tax to the account group's consumption-tax account;
    // the T-SQL totals update that follows fails on SQLite after the lines are stored.
    [Fact]
    public void W3_inventory_exit_note_posts_its_consumption_tax_to_the_groups_account_before_the_TSQL_totals_update()
    {
        int id;
        using (var uow = NewUnitOfWork())
        {
            SeedCompany(uow);
            uow.DC.tipodoc.Add(new tipodoc { codigo = "SI", nombre = "Salida", clasedoc = ClasesComprobante.SalidaDeInventarios.Codigo, empresaID = 1, areadatosID = 1 });
            uow.DC.grupoctas.Add(new grupoctas { id = "G1", nombre = "Licores", ctainventID = "143505", ctaipoconID = "246405" });
            uow.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Ron", tipo = TiposArticulo.Articulo.Codigo, grupoctasID = "G1" });
            var doc = new documento { tipo = "SI", tipodocID = "SI", numero = "0000000001", fecha = new DateTime(2026, 3, 10), terceroID1 = "C1", empresaID = 1, areadatosID = 1,
                                      vrsubtotal = 1000m, vrtotal = 1080m, inventariado = true, estado = (int)EstadoDocumento.Activo };
            doc.itarts.Add(new itart { articuloID = "A1", orden = 1, areadatosID = 1, cantidad = 5m, vrcostototal = 1000m, vrico = 80m, ctasalidaID = "529595" });
            uow.DC.documento.Add(doc);
            uow.DC.SaveChanges();
            id = doc.id;
        }

        using (var uow = NewUnitOfWork())
            Assert.ThrowsAny<Exception>(() => contabUtil.Imputar(id, ClasesComprobante.SalidaDeInventarios.Codigo, true, NewUnitOfWork, uow));

        using (var uow = NewUnitOfWork())
        {
            var lines = uow.DC.itcontab.Where(l => l.documentID == id).ToList();
            Assert.Equal(1000m, lines.Where(l => l.cuentaID == "143505").Sum(l => l.credito));
            Assert.Equal(1080m, lines.Where(l => l.cuentaID == "529595").Sum(l => l.debito));
            Assert.Equal(80m, Assert.Single(lines, l => l.cuentaID == "246405").credito);
            Assert.All(lines, l => Assert.False(string.IsNullOrEmpty(l.cuentaID)));
        }
    }

    // The item's movements (the procedure GetKardex reads them; given here) are costed at the
    // running average: a sale recorded at a wrong cost is revalued at the average of the purchases
    // before it, and the balances follow. Verification mode: nothing is written.
    [Fact]
    public void W4_sale_costed_at_the_running_average_of_the_purchases_from_the_kardex_rows()
    {
        using (var seed = NewUnitOfWork())
            SeedCompany(seed);
        using var uow = NewUnitOfWork();
        var rows = new List<Kardex_Result>
        {
            new() { documentID = 1, itemsID = 1, itcontabID = 1, tipo = "FC", numero = "1", articuloID = "A1", fecha = new DateTime(2026, 3, 1),
                    clasedoc = ClasesComprobante.Compras.Codigo, cantidad = 10m, cantentradaReal = 10m, cantsalidaReal = 0m, valores = 1000m },
            new() { documentID = 2, itemsID = 2, itcontabID = 2, tipo = "FC", numero = "2", articuloID = "A1", fecha = new DateTime(2026, 3, 2),
                    clasedoc = ClasesComprobante.Compras.Codigo, cantidad = 10m, cantentradaReal = 10m, cantsalidaReal = 0m, valores = 1400m },
            new() { documentID = 3, itemsID = 3, itcontabID = 3, tipo = "FV", numero = "3", articuloID = "A1", fecha = new DateTime(2026, 3, 3),
                    clasedoc = ClasesComprobante.FacturaDeVenta.Codigo, cantidad = -5m, cantentradaReal = 0m, cantsalidaReal = 5m, valores = -450m },
        };
        var costed = new List<string>();
        var costeo = new Costeo(uow.DC);
        costeo.ProcesaRegistro += e => costed.Add(e.NumeroDoc);

        costeo.Costear(rows, new DateTime(2026, 3, 1), new DateTime(2026, 3, 31), new List<Tuple<int, int?>>(), SoloVerificacion: true);

        Assert.Equal(new[] { "1", "2", "3" }, costed);
        var sale = rows[2];
        Assert.Equal(-600m, sale.valores);      // 5 units at the average 2400 / 20 = 120
        Assert.Equal(120m, sale.costoparcial);
        Assert.Equal(1800m, sale.saldocosto);   // 2400 - 600
        Assert.Equal(120m, sale.costopromedio); // 1800 / 15
        Assert.Equal(2400m, rows[1].saldocosto);
        Assert.Equal(1400m, rows[1].valores);    // a purchase keeps the cost it was entered with
        Assert.Equal(100m, rows[0].costoparcial);
    }

    // The balance recalculation starts at the earliest period whose balances are out of date; the
    // per-month recalculation itself is the stored procedure spContabSaldosCuentaProcesar.
    [Fact]
    public async Task W5_account_balances_start_at_the_oldest_outdated_period_before_the_balance_procedure()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedCompany(seed);
            seed.DC.periodos.Add(new periodos { ano = 2026, mes = 1, empresaID = 1, saldoactualizado = true });
            seed.DC.periodos.Add(new periodos { ano = 2026, mes = 3, empresaID = 1, saldoactualizado = false });
            seed.DC.periodos.Add(new periodos { ano = 2026, mes = 2, empresaID = 1, saldoactualizado = false });
            seed.DC.SaveChanges();
        }
        using var uow = NewUnitOfWork();
        var saldos = new ProcesaSaldos(uow.DC);
        var desde = saldos.GetFechaDesdeSugerida();
        Assert.Equal(new DateTime(2026, 2, 28), desde);

        var mensajes = new List<string>();
        saldos.ProgresoProceso += m => mensajes.Add(m);
        await Assert.ThrowsAnyAsync<Exception>(() => saldos.ActualizarSaldosCuenta(desde));
        Assert.Equal("Procesando saldos de cuentas", mensajes[0]);
        // the first month recalculated is the one of the date: February, from January's closing balance
        Assert.Contains(new DateTime(2026, 1, 31).ToString("dd MMM yyyy"), mensajes[1]);
        Assert.Contains(new DateTime(2026, 2, 28).ToString("dd MMM yyyy"), mensajes[1]);
    }

    // The exchange-rate difference of a foreign balance is the rate change times the foreign
    // amount; a balance without a previous rate gets none. (The voucher lines that follow classify the
    // balance's account with the procedure GetCtasPorTipo.)
    [Fact]
    public void W17_exchange_difference_of_a_foreign_balance_is_the_rate_change_times_the_foreign_amount()
    {
        using (var seed = NewUnitOfWork())
            SeedCompany(seed);
        using var uow = NewUnitOfWork();
        var diferencia = new DiferenciaEnCambio(uow);

        var cartera = new SaldosCXCP_TRM_Result { cuentaID = "130510", tdr = "FX", numdocr = "1", saldoextranjero = 1000m, tasacambiof = 4000m };
        Assert.Equal(50000m, diferencia.AjustarTasaCambio(4050m, cartera.saldoextranjero.Value, cartera));
        Assert.Equal(50000m, cartera.vrajuste);

        var baja = new SaldosCXCP_TRM_Result { cuentaID = "220510", saldoextranjero = 250m, tasacambiof = 4100m };
        Assert.Equal(-12500m, diferencia.AjustarTasaCambio(4050m, baja.saldoextranjero.Value, baja));

        var sinTasa = new SaldosCXCP_TRM_Result { cuentaID = "130510", saldoextranjero = 1000m };
        Assert.Equal(0m, diferencia.AjustarTasaCambio(4050m, 1000m, sinTasa));
        Assert.Equal(0m, sinTasa.vrajuste);
        Assert.Empty(diferencia.GetNewItcontabsAjuste(4050m, sinTasa));
    }

    // The verification screen lists the cash receipts received on the server in its window and not
    // yet verified (a verified or voided one is left out) and counts those still pending from before it.
    [Fact]
    public async Task W17_verifier_lists_the_pending_receipts_of_its_window_and_counts_the_older_ones()
    {
        using (var uow = NewUnitOfWork())
        {
            SeedCompany(uow);
            uow.DC.tipodoc.Add(new tipodoc { codigo = "RC", nombre = "Recibo de caja", clasedoc = ClasesComprobante.ReciboDeCaja.Codigo, empresaID = 1, areadatosID = 1 });
            documento Recibo(string numero, DateTime recibido, bool verificado = false, bool anulado = false) => new documento
            {
                tipo = "RC", numero = numero, fecha = recibido, logfecreo = recibido, empresaID = 1, areadatosID = 1, terceroID1 = "C1",
                estadofludoc = EstadosFludoc.RecibidoEnServidor.Codigo, sincronizado = verificado, anulado = anulado,
            };
            uow.DC.documento.AddRange(Recibo("1", new DateTime(2026, 3, 10, 9, 0, 0)), Recibo("2", new DateTime(2026, 3, 10, 10, 0, 0), verificado: true),
                Recibo("3", new DateTime(2026, 3, 10, 11, 0, 0), anulado: true), Recibo("4", new DateTime(2026, 3, 2)));
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var verifier = new VerificaDocsViewModel(uow, NewUnitOfWork) { FechaIni = new DateTime(2026, 3, 10), FechaFin = new DateTime(2026, 3, 10) };
            await verifier.CargarDatosInMemory();

            var recibo = Assert.Single(verifier.Recaudos);
            Assert.Equal("1", recibo.numero);
            Assert.Equal(ClasesComprobante.ReciboDeCaja.Codigo, recibo.clasedoc);
            Assert.Equal(1, verifier.RecibosAnterioresPendientes);
        }
    }

    // A POS invoice entered with DocVenta: the type's next number, each line's value and VAT, and
    // the document's subtotal, VAT and total follow the lines. (A new
    // invoice of class FacturaDeVenta asks empresaUtil.miRETECREE for its CREE rate, which 021 keeps as a
    // retired method that always throws.)
    [Fact]
    public void W16_pos_invoice_entered_with_DocVenta_totals_its_lines_and_their_vat()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedCompany(seed);
            seed.DC.tipodoc.Add(new tipodoc { codigo = "FP", nombre = "Factura POS", clasedoc = ClasesComprobante.FacturaPOS.Codigo, consec = 7, empresaID = 1, areadatosID = 1 });
            seed.DC.tariva.Add(new tariva { codigo = "IVA19", piva = 19m });
            seed.DC.tercero.Add(new tercero { id = "C1", nombre = "Cliente" });
            seed.DC.articulo.Add(new articulo { id = "S1", codigo = "S1", nombre = "Instalacion", tarivaID = "IVA19", nombrepres = "UND", tipo = TiposArticulo.Servicio.Codigo });
            seed.DC.articulo.Add(new articulo { id = "S2", codigo = "S2", nombre = "Soporte", tarivaID = "IVA19", nombrepres = "UND", tipo = TiposArticulo.Servicio.Codigo });
            seed.DC.SaveChanges();
        }
        using var uow = NewUnitOfWork();
        var venta = new DocVenta(uow, NewUnitOfWork, uow.DC.tipodoc.Single());
        venta.Totalizar = true;
        venta.SetCliente(uow.DC.tercero.Single());
        var instalacion = venta.AdicionarServicioMasivo(uow.DC.articulo.Single(a => a.id == "S1"), 1000m, 2m);
        var soporte = venta.AdicionarServicioMasivo(uow.DC.articulo.Single(a => a.id == "S2"), 500m, 1m);

        Assert.Equal("0000000007", venta.Documento.numero);
        Assert.Equal(2000m, instalacion.vrtotal);
        Assert.Equal(380m, instalacion.vriva);
        Assert.Equal(2500m, venta.Documento.vrsubtotal);
        Assert.Equal(475m, venta.Documento.vriva);
        Assert.Equal(2975m, venta.Documento.vrtotal);
        Assert.Equal(new[] { 1, 2 }, venta.Itarts.Select(i => i.orden));
    }

    // A line's withholding set from its base: a third party withheld always (retetodo) is withheld
    // below the rate's minimum base; others are not.
    [Fact]
    public void W16_line_base_below_the_minimum_is_withheld_only_for_a_third_party_withheld_always()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedCompany(seed);
            seed.DC.tipodoc.Add(new tipodoc { codigo = "FP", nombre = "Factura POS", clasedoc = ClasesComprobante.FacturaPOS.Codigo, consec = 7, empresaID = 1, areadatosID = 1 });
            seed.DC.SaveChanges();
        }
        using var uow = NewUnitOfWork();
        var venta = new DocVenta(uow, NewUnitOfWork, uow.DC.tipodoc.Single());
        var tarete = new ERP.Entities.DTO.Taxes.TaReteSearchDTO { codigo = "RS", porcentaje = 2.5m, baseminima = 1000m };
        var line = new ittran();

        venta.ittran_setVrBase(500m, line, tarete, new ERP.Entities.DTO.ThirdParty.TerceroSearchDTO { id = "P1", retetodo = true }, totalizar: false);
        Assert.Equal(13m, line.vrcredito);
        venta.ittran_setVrBase(500m, line, tarete, new ERP.Entities.DTO.ThirdParty.TerceroSearchDTO { id = "P2" }, totalizar: false);
        Assert.Equal(0m, line.vrcredito);
    }

    // An inventory note (DocNotinv): each line's cost is its quantity times its unit cost, exits
    // negative; the note's subtotal is the net cost and it counts the units in and out.
    [Fact]
    public void W16_inventory_note_costs_its_lines_and_nets_entries_and_exits()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedCompany(seed);
            seed.DC.tipodoc.Add(new tipodoc { codigo = "NI", nombre = "Nota de inventario", clasedoc = ClasesComprobante.NotaDeInventarios.Codigo, consec = 3, empresaID = 1, areadatosID = 1, bodegaID = "B1" });
            seed.DC.tariva.Add(new tariva { codigo = "EXC", piva = 0m });
            seed.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz", nombrepres = "UND", tipo = TiposArticulo.Articulo.Codigo, tarivaID = "EXC" });
            seed.DC.articulo.Add(new articulo { id = "A2", codigo = "A2", nombre = "Frijol", nombrepres = "UND", tipo = TiposArticulo.Articulo.Codigo, tarivaID = "EXC" });
            seed.DC.SaveChanges();
        }
        using var uow = NewUnitOfWork();
        var nota = DocNotinvFactory.Create(uow, "NI", "pc", NewUnitOfWork);
        var entrada = nota.AdicionarItemConArt(uow.DC.articulo.Single(a => a.id == "A1"), 10m);
        nota.SetVrunit(100m, entrada, true);
        var salida = nota.AdicionarItemConArt(uow.DC.articulo.Single(a => a.id == "A2"), -4m);
        nota.SetVrunit(50m, salida, true);

        Assert.Equal("0000000003", nota.Documento.numero);
        Assert.Equal("B1", entrada.bodegaID);
        Assert.Equal(10m, entrada.cantidad);
        Assert.Equal(1000m, entrada.vrcostototal);
        Assert.Equal(-200m, salida.vrcostototal);
        Assert.Equal(800m, nota.Documento.vrsubtotal);
        Assert.Equal(800m, nota.Documento.vrtotal);
        Assert.Equal(10m, nota.CantPos);
        Assert.Equal(-4m, nota.CantNeg);
    }

    // A receipt (DocRecaudo) must have its payment methods add up to its total, and its financial
    // discount is the company's base (total or subtotal) times the percentage.
    [Fact]
    public void W16_receipt_checks_its_payments_against_its_total_and_computes_the_financial_discount()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedCompany(seed);
            seed.DC.tipodoc.Add(new tipodoc { codigo = "RC", nombre = "Recibo de caja", clasedoc = ClasesComprobante.ReciboDeCaja.Codigo, empresaID = 1, areadatosID = 1 });
            seed.DC.fpago.Add(new fpago { codigo = "EF", detalle = "Efectivo", cuentaID = "110505", empresaID = 1 });
            seed.DC.SaveChanges();
        }
        using var uow = NewUnitOfWork();
        var doc = new documento { tipo = "RC", numero = "0000000001", fecha = DateTime.Today, fecha1 = DateTime.Today, empresaID = 1, areadatosID = 1, terceroID1 = "C1", numexterno = "R-1", vrtotal = 1000m };
        var recibo = DocRecaudoFactory.Create(doc, uow, NewUnitOfWork);
        recibo.Itcontabs.Add(new itcontab { cuentaID = "130505", credito = 1000m, terceroID = "C1" });
        recibo.AddItfpago(uow.DC.fpago.Single(), 600m);

        var error = Assert.ThrowsAny<Exception>(() => recibo.Validar());
        Assert.Contains("diferente al total", error.Message);

        recibo.AddItfpago(uow.DC.fpago.Single(), 400m);
        recibo.Validar();
        Assert.Equal(0m, recibo.DiferenciaVrfpago);

        Assert.Equal(50m, recibo.GetDescuentoFinanciero(1000m, 800m, 5m));      // base: the total (tipocalcdtofin 1)
        Assert.Equal(5m, recibo.GetDescuentoFinancieroPorcen(1000m, 800m, 50m));
    }

    // The Vision order file: the order lines of the period read from the tables, one comma-separated
    // line each, in the interface's field order, ended by a form feed.
    [Fact]
    public void W20_vision_order_file_has_one_line_per_order_line_in_field_order_ended_by_a_form_feed()
    {
        var path = Path.Combine(Path.GetTempPath(), $"vision-pedido-{Guid.NewGuid():N}.txt");
        try
        {
            var fecha = new DateTime(2026, 3, 10);
            using (var seed = NewUnitOfWork())
            {
                SeedCompany(seed);
                seed.DC.tipodoc.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo, empresaID = 1, areadatosID = 1 });
                seed.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz", codbarra = "7701", nombrepres = "UND" });
                seed.DC.articulo.Add(new articulo { id = "A2", codigo = "A2", nombre = "Frijol", codbarra = "7702", nombrepres = "UND" });
                documento Pedido(string numero, string cliente, string articulo, decimal cantidad, decimal vrunit, decimal piva)
                {
                    var d = new documento { tipo = "PE", numero = numero, fecha = fecha, terceroID1 = cliente, vendedorID = "V1", listprecioID = "L1", empresaID = 1, areadatosID = 1 };
                    d.itarts.Add(new itart { articuloID = articulo, orden = 1, bodegaID = "B1", cantidadpres = cantidad, vrunit = vrunit, tarivaID = piva == 0 ? "EXC" : "IVA19", piva = piva,
                                             vriva = cantidad * vrunit * piva / 100, vrtotal = cantidad * vrunit * (1 + piva / 100) });
                    return d;
                }
                seed.DC.documento.AddRange(Pedido("0000000042", "C1", "A1", 2m, 1000m, 19m), Pedido("0000000043", "C2", "A2", 1m, 500m, 0m));
                seed.DC.SaveChanges();
            }

            using var uow = NewUnitOfWork();
            var lineas = visionPedidoGenPlano.GetPrevPlano(uow, fecha, fecha);
            visionPedidoGenPlano.GenerarPlano(path, lineas);

            var text = File.ReadAllText(path);
            Assert.EndsWith("\f", text);
            var records = text.TrimEnd('\f').Split(Environment.NewLine);
            Assert.Equal(2, records.Length);
            var campos = records[0].Split(',');
            Assert.Equal(19, campos.Length);
            Assert.Equal(new[] { "C1", "B1", "PE0000042", "A1" }, campos.Take(4));
            Assert.Equal(new[] { "7701", "Arroz", "UND" }, campos.Skip(5).Take(3));
            Assert.Equal(2m, decimal.Parse(campos[8]));
            Assert.Equal(2380m, decimal.Parse(campos[14]));
            Assert.Equal(new[] { "V1", "GE", "L1" }, campos.Skip(16));
            Assert.StartsWith("C2,B1,PE0000043,A2,", records[1]);
        }
        finally
        {
            if (File.Exists(path)) File.Delete(path);
        }
    }
}
