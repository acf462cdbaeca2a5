/*
 * Runs ERP.Core managers against a throwaway SQLite database file and checks what they leave in
 * it. Each test seeds rows through one unit of work and disposes it. It then runs the manager on a
 * second unit of work and reads the outcome through a third, so assertions see only what was saved
 * and not entities still tracked in memory. Several managers receive NewUnitOfWork itself, because
 * they open further units of work over the same file. Dispose clears the connection pools before
 * deleting the file.
 */
using ERP.Constants;
using ERP.Constants.RecurringBilling;
using ERP.Core;
using ERP.Core.Purchase;
using ERP.Core.RecurringBilling;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Purchase;
using ERP.Entities.Results.Sales.Route;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Program.Tests;

/// <summary>
/// ERP.Core managers on the SQLite stand-in of the ERP database: the recurring-billing schedule of a day, the
/// programmed visits of sales routes, the reception of a purchase order, the recosting of order items and the
/// separation of a warehouse transfer.
/// </summary>
public class CoreManagersTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own empty
    /// database file under a random 32-hex-digit name.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-coremgr-{Guid.NewGuid():N}.db");

    /// <summary>
    /// With foreign keys off, rows may point at articles, warehouses or customers that were never
    /// inserted, such as articuloID "A", so each test seeds only the tables its manager reads.
    /// </summary>
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    /// <summary>
    /// Every call opens a new unit of work over the same file. Passing the method group as a
    /// factory lets a manager open its own units of work beside the one it is given.
    /// </summary>
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));

    public void Dispose()
    {
        // Pooled connections stay open after their units of work are disposed, so the pools are
        // cleared first to keep them from blocking the delete.
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    [Fact]
    public async Task Recurring_billing_schedule_of_a_day_brings_what_its_configuration_bills()
    {
        var dia = new DateTime(2026, 3, 10);
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tercero { id = "C1", nombrecompleto = "Cliente Uno" });
            uow.DC.Add(new favrecurrplantilla { id = 5, nombre = "Mensualidad" });
            // The configuration carries the client, template, payment condition, programme,
            // distribution JSON and tax codes that each schedule result must copy through its
            // join.
            uow.DC.Add(new favrecurrconfigprogramacion
            {
                id = 1, clienteID = "C1", favrecurrplantillaID = 5, condipagoID = "30D", fideprogramaID = 7, observac = "Mes",
                distribfact = "[{\"ClienteID\":\"C1\",\"FactorDistribucion\":0.5}]", tareteID = "RF", taricaID = "IC", tarivaID = "RI", taretecreeID = "CR", activo = true,
            });
            uow.DC.Add(new favrecurrprogramacion { id = 11, favrecurrconfigprogramacionID = 1, fechaprogramacion = dia.AddHours(10), estado = (int)RecurrBillingScheduleState.TODO });
            uow.DC.Add(new favrecurrprogramacion { id = 12, favrecurrconfigprogramacionID = 1, fechaprogramacion = dia, estado = (int)RecurrBillingScheduleState.Generada });
            uow.DC.Add(new favrecurrprogramacion { id = 13, favrecurrconfigprogramacionID = 1, fechaprogramacion = dia.AddDays(1), estado = (int)RecurrBillingScheduleState.TODO });
            await uow.DC.SaveChangesAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            var mgr = new RecurringBillingSchedulerManager(uow, NewUnitOfWork);
            // At 15:00 of the day both 11 and 12 are due and 13 is not. The Generada schedule is
            // still returned, so state does not filter. The order is 11 then 12, so results are
            // not sorted by scheduled time, because 12 at midnight comes before 11 at 10:00.
            var programas = await mgr.GetProgramacionResults(dia.AddHours(15));
            Assert.Equal(new[] { 11, 12 }, programas.Select(p => p.Id).ToArray());
            var p11 = programas[0];
            Assert.Equal(RecurrBillingScheduleState.TODO, p11.Estado);
            Assert.Equal(RecurrBillingScheduleState.Generada, programas[1].Estado);
            Assert.Equal("C1", p11.ClienteID);
            Assert.Equal("Cliente Uno", p11.NomCliente);
            Assert.Equal(5, p11.PlantillaID);
            Assert.Equal("30D", p11.CondiPagoID);
            Assert.Equal(7, p11.FideProgramaID);
            Assert.Equal("CR", p11.tareteCreeID);
            Assert.Contains("FactorDistribucion", p11.DistribFact);
            Assert.Equal(dia.AddHours(10), p11.FechaProgramacion);

            // The single configuration comes back with the template name and the client name
            // joined in.
            var configs = await mgr.GetConfigProgramacionResults();
            var c = Assert.Single(configs);
            Assert.Equal("Mensualidad", c.NomPlantilla);
            Assert.Equal("Cliente Uno", c.NomCliente);
        }
    }

    [Fact]
    public void Route_detail_visits_fall_on_its_week_days_every_n_weeks_and_on_its_month_days()
    {
        // Monday 5 January 2026, every 2 weeks on Monday and Thursday.
        var det = new rutavendet { id = 1, fechainicio = new DateTime(2026, 1, 5), fechafin = new DateTime(2026, 12, 31), lun = true, jue = true, cada = 2 };
        // Weeks are counted from the start date, so the weeks of 5 and 19 January count and those
        // of 12 and 26 are skipped. The result is Mon 5, Thu 8, Mon 19, Thu 22. Thursday 1 January
        // lies before fechainicio and is left out.
        var enero = SalesRouteManager.GetFechasVisita(det, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31));
        Assert.Equal(new[] { 5, 8, 19, 22 }, enero.Select(f => f.Day).ToArray());

        // Day 31 of the month falls on the last day of shorter months; day 15 as given.
        var mensual = new rutavendet { fechainicio = new DateTime(2026, 1, 1), fechafin = new DateTime(2026, 12, 31), diames = "15,31" };
        // February 2026 has 28 days, so day 31 becomes the 28th.
        Assert.Equal(new[] { 15, 28 }, SalesRouteManager.GetFechasVisita(mensual, new DateTime(2026, 2, 1), new DateTime(2026, 2, 28)).Select(f => f.Day).ToArray());

        // A one-time visit only on its start date, and nothing outside the detail's dates.
        var unaVez = new rutavendet { fechainicio = new DateTime(2026, 2, 10), fechafin = new DateTime(2026, 2, 10), tipoprogramacion = TipoProgramacionVisita.UnaVez.Codigo, lun = true };
        // 10 February 2026 is a Tuesday, yet the date is returned although only lun is set, so a
        // one-time detail ignores its weekday flags.
        Assert.Equal(new[] { new DateTime(2026, 2, 10) }, SalesRouteManager.GetFechasVisita(unaVez, new DateTime(2026, 2, 1), new DateTime(2026, 2, 28)));
        // The whole window lies after fechafin, so no date is produced.
        Assert.Empty(SalesRouteManager.GetFechasVisita(det, new DateTime(2027, 1, 1), new DateTime(2027, 1, 31)));
    }

    [Fact]
    public async Task Route_visits_are_programmed_once_and_a_detail_with_follow_up_is_not_removed()
    {
        using (var uow = NewUnitOfWork())
        {
            // Detail 1 gives weekly Mondays from 5 January, and detail 2 gives weekly Fridays from
            // 1 January, the first being 2 January. Both belong to route 3.
            uow.DC.Add(new rutavendet { id = 1, rutavenID = 3, clienteID = "C1", fechainicio = new DateTime(2026, 1, 5), fechafin = new DateTime(2026, 12, 31), lun = true, cada = 1 });
            uow.DC.Add(new rutavendet { id = 2, rutavenID = 3, clienteID = "C2", fechainicio = new DateTime(2026, 1, 1), fechafin = new DateTime(2026, 12, 31), vie = true, cada = 1 });
            await uow.DC.SaveChangesAsync();
        }
        using (var uow = NewUnitOfWork())
        {
            var mgr = new SalesRouteManager(uow);
            // The manager only adds visit rows to the unit of work, so SaveChanges is needed after
            // each call.
            await mgr.GenerateProgramacionByRutaVen(new[] { new rutaven { id = 3 } }, new DateTime(2026, 1, 1), new DateTime(2026, 1, 31));
            await uow.DC.SaveChangesAsync();
            // again: nothing repeated
            await mgr.GenerateProgramacionByRutaVenDet(uow.DC.Set<rutavendet>().AsNoTracking().ToList(), new DateTime(2026, 1, 1), true);
            await uow.DC.SaveChangesAsync();
        }
        using (var uow = NewUnitOfWork())
        {
            var visitas = uow.DC.Set<rutavenprogramacion>().AsNoTracking().ToList();
            // These are January's 4 Mondays for detail 1 and 5 Fridays for detail 2.
            Assert.Equal(new[] { 5, 12, 19, 26 }, visitas.Where(v => v.rutavendetID == 1).Select(v => v.fecha.Day).OrderBy(d => d).ToArray());
            Assert.Equal(new[] { 2, 9, 16, 23, 30 }, visitas.Where(v => v.rutavendetID == 2).Select(v => v.fecha.Day).OrderBy(d => d).ToArray());

            // A follow-up row is tied to one visit of detail 1, which makes that detail one that
            // may not be removed.
            var visitada = uow.DC.Set<rutavenprogramacion>().First(v => v.rutavendetID == 1);
            uow.DC.Add(new seguimientoruta { id = 1, fechahora = visitada.fecha, terceroID = "C1", rutavenprogramacion = visitada });
            await uow.DC.SaveChangesAsync();
        }
        using (var uow = NewUnitOfWork())
        {
            var mgr = new SalesRouteManager(uow);
            // Both details are asked to be removed, but one blocker comes back, for detail 1.
            // Detail 2 is removed with its 5 visits, so afterwards only detail 1 and its 4 visits
            // remain.
            var bloqueos = await mgr.RemoveAllRutaVenDetWithProgramacion(new List<RutaVenDetResult> { new RutaVenDetResult { id = 1 }, new RutaVenDetResult { id = 2 } });
            Assert.Single(bloqueos);
            await uow.DC.SaveChangesAsync();
        }
        using (var uow = NewUnitOfWork())
        {
            Assert.Equal(new[] { 1 }, uow.DC.Set<rutavendet>().Select(d => d.id).ToArray());
            Assert.Equal(4, uow.DC.Set<rutavenprogramacion>().Count());
        }
    }

    /// <summary>
    /// Each document type is placed on warehouse B1 and data area 1 with consec set to 1 through
    /// EntityMapper.Set. Callers save these rows before building documents of the type.
    /// </summary>
    private static void SeedTipos(UnitOfWorkEF uow, params (string codigo, string clase)[] tipos)
    {
        foreach (var (codigo, clase) in tipos)
        {
            var tp = new tipodoc { codigo = codigo, nombre = codigo, clasedoc = clase, bodegaID = "B1", areadatosID = 1 };
            EntityMapper.Set(tp, "consec", 1);
            uow.DC.Add(tp);
        }
    }

    [Fact]
    public async Task Purchase_order_is_received_into_a_purchase_partially_then_wholly()
    {
        int ordenID, it1, it2;
        using (var uow = NewUnitOfWork())
        {
            SeedTipos(uow, ("OC", ClasesComprobante.OrdenDeCompra.Codigo), ("CO", ClasesComprobante.Compras.Codigo), ("RR", ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo));
            uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor" });
            await uow.DC.SaveChangesAsync();
            // The order is built with type OC and a machine name, with lines A × 10 and B × 5 at
            // 100 each. The ids read after SaveAsync are what the reception selections refer to.
            var orden = new DocCompra(uow, "OC", "TEST-PC");
            orden.Documento.terceroID1 = "P1";
            foreach (var (art, cant) in new[] { ("A", 10m), ("B", 5m) })
            {
                var it = orden.CreateItart();
                it.articuloID = art;
                it.cantidadpres = cant;
                it.vrprecio = 100m;
                orden.AddItartBase(it);
            }
            await orden.SaveAsync(false);
            ordenID = orden.Documento.id;
            it1 = orden.Itarts.Single(i => i.articuloID == "A").id;
            it2 = orden.Itarts.Single(i => i.articuloID == "B").id;
        }

        // Only the ids passed in are marked Sel, so Resultado() with no arguments selects no line.
        OrdenCompraResult Resultado(params int[] sel) => new OrdenCompraResult
        {
            documentoID = ordenID,
            ItartsOrdenCompraResults = new List<ItartOrdenCompraResult> { new() { id = it1, Sel = sel.Contains(it1) }, new() { id = it2, Sel = sel.Contains(it2) } },
        };

        using (var uow = NewUnitOfWork())
        {
            var mgr = new PurchaseReceiptManagement(PurchaseOrderSubModule.ServiciosPedidos, PurchaseOrderTypeOperation.Create, uow, NewUnitOfWork, null, null);
            // With a partial entry of only it1, the purchase takes type CO, the seeded Compras
            // class. It copies the supplier and has one line pointing back to it1 through
            // itartrID, with all 10 units. Its subtotal is 10 × 100 = 1000.
            var compra = await mgr.CrearCompraORemision(Resultado(it1), EstadoDocumento.Completado, null, entradaParcial: true);
            Assert.Equal("CO", compra.tipo);
            Assert.Equal("P1", compra.terceroID1);
            var linea = Assert.Single(compra.itarts);
            Assert.Equal(it1, linea.itartrID);
            Assert.Equal(10m, linea.cantidadpres);
            Assert.Equal(1000m, compra.vrsubtotal);
        }
        using (var uow = NewUnitOfWork())
        {
            var orden = uow.DC.Set<documento>().Include(d => d.itarts).AsNoTracking().Single(d => d.id == ordenID);
            // The received line is marked crossed with cantcruza 10. Line B stays untouched, so
            // the order as a whole is not yet completed.
            Assert.Equal(10m, orden.itarts.Single(i => i.id == it1).cantcruza);
            Assert.True(orden.itarts.Single(i => i.id == it1).cruzado);
            Assert.Null(orden.itarts.Single(i => i.id == it2).cantcruza);
            Assert.NotEqual((int)EstadoDocumento.Completado, orden.estado);

            var mgr = new PurchaseReceiptManagement(PurchaseOrderSubModule.ServiciosPedidos, PurchaseOrderTypeOperation.Create, uow, NewUnitOfWork, null, null);
            // A non-partial entry with nothing selected still receives what is pending, here only
            // B's 5 units. A third call finds nothing left and returns null.
            var resto = await mgr.CrearCompraORemision(Resultado(), EstadoDocumento.Completado, null, entradaParcial: false);
            var linea = Assert.Single(resto.itarts);
            Assert.Equal(it2, linea.itartrID);
            Assert.Equal(5m, linea.cantidadpres);
            Assert.Null(await mgr.CrearCompraORemision(Resultado(), EstadoDocumento.Completado, null, entradaParcial: false));
        }
        using (var uow = NewUnitOfWork())
        {
            var orden = uow.DC.Set<documento>().AsNoTracking().Single(d => d.id == ordenID);
            // After both receptions the order is completed and exactly two CO purchases exist.
            Assert.Equal((int)EstadoDocumento.Completado, orden.estado);
            Assert.Equal(2, uow.DC.Set<documento>().Count(d => d.tipo == "CO"));
        }
    }

    [Fact]
    public async Task Order_items_are_recosted_with_the_average_cost_of_their_period_and_saved()
    {
        int itemID, otroID;
        using (var uow = NewUnitOfWork())
        {
            // The order is dated 15 April. Article A gets an April average of 120 and a March
            // average of 90, while Z gets no cost row.
            SeedTipos(uow, ("PE", ClasesComprobante.Pedido.Codigo));
            var pedido = new documento { tipo = "PE", numero = "0000000001", fecha = new DateTime(2026, 4, 15), terceroID1 = "C1" };
            pedido.itarts.Add(new itart { articuloID = "A", cantidad = 3m, cantidadpres = 3m, vrcosto = 100m, vrcostototal = 300m, orden = 1 });
            pedido.itarts.Add(new itart { articuloID = "Z", cantidad = 1m, cantidadpres = 1m, vrcosto = 50m, vrcostototal = 50m, orden = 2 });
            uow.DC.Add(pedido);
            await uow.DC.SaveChangesAsync();
            // The cost rows take the enterprise of the current transaction, the same one the
            // processor's unit of work runs under.
            var empresa = uow.DC.CurrentTransactionEnterpriseID;
            uow.DC.Add(new artcostoarticulo { articuloID = "A", empresaID = empresa, fechadesde = new DateTime(2026, 4, 1), fechahasta = new DateTime(2026, 4, 30), vrcostopromedio = 120m });
            uow.DC.Add(new artcostoarticulo { articuloID = "A", empresaID = empresa, fechadesde = new DateTime(2026, 3, 1), fechahasta = new DateTime(2026, 3, 31), vrcostopromedio = 90m });
            await uow.DC.SaveChangesAsync();
            itemID = pedido.itarts.Single(i => i.articuloID == "A").id;
            otroID = pedido.itarts.Single(i => i.articuloID == "Z").id;
        }

        using (var uow = NewUnitOfWork())
        {
            var proc = new RecostAndRecalcPricesProcessor(uow, 0, new ProgressNotificationProperties("{0} {1} {2} {3}/{4}"), new ProgressNotificationProperties("{0} {1} {2} {3}/{4}"), new ProgressNotificationProperties("Recosteo"));
            ProgressNotificationProperties fin = null;
            // The last notification is captured so its Finished flag can be checked after the run.
            proc.ModifyProgressNotificationPropertiesFinished(p => fin = p);
            // A's 15 April date falls in the April period, so its cost becomes 120 and its total 3
            // × 120 = 360, which is also written to vrvalor1. March's 90 is ignored. Z has no
            // period cost, so it is not among ItartIDsPorCostear and keeps 50.
            await proc.RecostAndRecalcPrices(new List<ItartPedidoVentaResult> { new() { itemID = itemID }, new() { itemID = otroID } });
            Assert.Equal(new[] { itemID }, proc.ItartIDsPorCostear);
            Assert.NotNull(fin);
            Assert.True(fin.Finished);
        }
        using (var uow = NewUnitOfWork())
        {
            var it = uow.DC.Set<itart>().AsNoTracking().Single(i => i.id == itemID);
            Assert.Equal(120m, it.vrcosto);
            Assert.Equal(360m, it.vrcostototal);
            Assert.Equal(360m, it.vrvalor1);
            Assert.Equal(50m, uow.DC.Set<itart>().AsNoTracking().Single(i => i.id == otroID).vrcosto);
        }
    }

    [Fact]
    public async Task Transfer_line_separates_only_the_stock_left_in_the_origin_warehouse()
    {
        // The purchase is dated the day before the real today, because the picking below works at
        // DateTime.Today.
        var ayer = DateTime.Today.AddDays(-1);
        using (var uow = NewUnitOfWork())
        {
            SeedTipos(uow, ("CO", ClasesComprobante.Compras.Codigo), ("TR", ClasesComprobante.TrasladoEntreBodegas.Codigo));
            var compra = new documento { tipo = "CO", numero = "0000000001", fecha = ayer, areadatosID = 1 };
            compra.itarts.Add(new itart { articuloID = "A", bodegaID = "B1", cantidad = 7m, cantidadpres = 7m, orden = 1 });
            compra.itarts.Add(new itart { articuloID = "A", bodegaID = "B2", cantidad = 50m, cantidadpres = 50m, orden = 2 });
            uow.DC.Add(compra);
            uow.DC.Add(new separado { articuloID = "A", bodegaID = "B1", cantidad = 1m });
            await uow.DC.SaveChangesAsync();
        }

        // The stock of the day is counted only when the end date is included, and by data area when given.
        using (var uow = NewUnitOfWork())
        {
            // B1 holds the 7 units purchased. Leaving out the end date drops that day's purchase
            // and gives 0. By data area "1" without a warehouse, B1 and B2 add to 57, and area "2"
            // has nothing. The one separated unit is not subtracted here.
            Assert.Equal(7m, InventoryUtility.GetSaldoCant(uow.DC, "A", "B1", ayer));
            Assert.Equal(0m, InventoryUtility.GetSaldoCant(uow.DC, "A", "B1", ayer, incluirFechaFin: false));
            Assert.Equal(0m, InventoryUtility.GetSaldoCant(uow.DC, "A", null, ayer, "2"));
            Assert.Equal(57m, InventoryUtility.GetSaldoCant(uow.DC, "A", null, ayer, "1"));
        }

        using (var uow = NewUnitOfWork())
        {
            var nota = new ERP.Sales.Core.InventoryNoteDocument(uow, "TR", "TEST-PC");
            nota.Documento.bodegaID = "B1";
            var a = nota.CreateItart();
            a.articuloID = "A";
            a.cantidadpres = 10m;
            nota.AddItartBase(a);
            var b = nota.CreateItart();
            b.articuloID = "A";
            b.cantidadpres = 2m;
            nota.AddItartBase(b);
            // Both lines ask for article A from origin warehouse B1, 10 and then 2 units.
            var picking = new InventoryTransferPicking(uow, nota, DateTime.Today, "tester");

            // False comes back both when part of a line is separated and when none is. The
            // separated quantity replaces cantidad, while cantidadsugerida keeps the 10 asked for.
            Assert.False(picking.ValidExistYSeparTraslaPed(a, 1m));   // 7 in stock, 1 already separated: 6 of 10
            Assert.True(a.separado);
            Assert.Equal(6m, a.cantidad);
            Assert.Equal(10m, a.cantidadsugerida);
            Assert.Equal((short)EstadoDocumento.Separado, a.estado);
            // The first line's 6 units are already counted with the earlier 1, using all 7 in
            // stock, so this line is left unseparated with its 2 units.
            Assert.False(picking.ValidExistYSeparTraslaPed(b, 1m));   // nothing left
            Assert.False(b.separado.GetValueOrDefault());
            Assert.Equal(2m, b.cantidad);
            await uow.DC.SaveChangesAsync();
        }
        // The saved separation for A in B1 grows from 1 to 1 + 6 = 7, so the second line added
        // nothing.
        using (var uow = NewUnitOfWork())
            Assert.Equal(7m, uow.DC.Set<separado>().Single(s => s.articuloID == "A" && s.bodegaID == "B1").cantidad);
    }

    [Fact]
    public async Task Loyalty_orders_query_leaves_out_repeated_consecutives_and_applies_amount_and_programme()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tercero { id = "C1", nombrecompleto = "Cliente Uno" });
            // Each order gets its id padded to ten digits as numero and a date of 1 May plus id
            // days, so higher ids are later orders.
            void Pedido(int id, string tipo, string numexterno, decimal total, int? programa, bool anulado = false)
                => uow.DC.Add(new documento { id = id, tipo = tipo, numero = id.ToString("D10"), fecha = new DateTime(2026, 5, 1).AddDays(id), terceroID1 = "C1",
                    numexterno = numexterno, vrtotal = total, vrsubtotal = total, fideprogramaID = programa, anulado = anulado });
            Pedido(1, "PL", "X-1", 1500m, 7);
            Pedido(2, "PL", "X-1", 1500m, 7);     // repeated consecutive: left out
            Pedido(3, "PL", "X-1", 1500m, 7);     // repeated consecutive: left out
            Pedido(4, "PL", "X-2", 900m, 7);      // below the amount
            Pedido(5, "PL", "X-3", 2500m, 8);     // other programme
            Pedido(6, "PL", "X-4", 3000m, 7);
            Pedido(7, "PX", "X-5", 3000m, 7);     // other type
            Pedido(8, "PL", "X-4", 3000m, 7, anulado: true); // cancelled: not a repetition
            await uow.DC.SaveChangesAsync();
        }
        using (var uow = NewUnitOfWork())
        {
            var conn = uow.DC.Database.GetDbConnection();
            // The filters are type PL, vrtotal at least 1000, and programme 7.
            var f = new HashQueryGeneratorPedidoLealtad(new[] { "PL" }, ">=", 1000m, new List<int> { 7 });
            // X-1 appears on orders 1, 2 and 3, giving 2 repetitions. Every id except the first, 2
            // and 3, is listed. X-4 on order 6 is not reported, because its other use, order 8, is
            // cancelled.
            var repetidos = await f.GeneraConsecutivoTipodocsQueryStr().GetResultsAsync<PedidoVentaResult>(conn);
            var rep = Assert.Single(repetidos);
            Assert.Equal("X-1", rep.numexterno);
            Assert.Equal(2, rep.NumDocsRepetidos);
            Assert.Equal(new[] { 2, 3 }, rep.DocumentIDsExceptTop1.ToArray());

            // The repeated ids become an exclusion in the main query. Of the rest, 4 is below
            // 1000, 5 has programme 8, 7 has type PX and 8 is cancelled, which leaves 1 and 6 with
            // the client name joined.
            f.queryStrConsecutive = f.HashQueryGeneratorFilters(repetidos);
            var pedidos = await f.GetResultsAsync<PedidoVentaResult>(conn);
            Assert.Equal(new[] { 1, 6 }, pedidos.Select(p => p.documentID).ToArray());
            Assert.Equal("Cliente Uno", pedidos[0].nomcliente);
            Assert.Equal(1500m, pedidos[0].vrtotal);
            Assert.Equal(7, pedidos[0].FideProgramaID);
        }
    }

    [Fact]
    public async Task New_document_of_a_builder_is_inserted_when_its_unit_of_work_saves()
    {
        using (var uow = NewUnitOfWork())
        {
            SeedTipos(uow, ("OC", ClasesComprobante.OrdenDeCompra.Codigo));
            await uow.DC.SaveChangesAsync();
            // The builder is created through the factory and never saved by itself. Only the unit
            // of work's SaveChanges must write it.
            var orden = DocCompraFactory.Create(uow, "OC", "TEST-PC", null);
            orden.Documento.terceroID1 = "P1";
            var it = orden.CreateItart();
            it.articuloID = "A";
            it.cantidadpres = 2m;
            it.vrprecio = 10m;
            orden.AddItartBase(it);
            await uow.DC.SaveChangesAsync();   // as a save manager does: only SaveChanges
        }
        using (var uow = NewUnitOfWork())
        {
            var doc = uow.DC.Set<documento>().Include(d => d.itarts).AsNoTracking().Single(d => d.tipo == "OC");
            Assert.Equal("P1", doc.terceroID1);
            // The line total 2 × 10 = 20 is in place even though no builder save ran.
            Assert.Equal(20m, Assert.Single(doc.itarts).vrtotal);
        }
    }

    [Fact]
    public void Account_group_inventory_account_by_vat_rate_is_read_typed_from_its_datos_extra()
    {
        // A list of two typed DatosExtra is serialized and read back through DatosExtraHelper.
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(new List<ERP.Core.DatosExtra.DatosExtra>
        {
            new ERP.Core.DatosExtra.GrupoCtasCuentaInventarioPorImpuestoIva { TarivaID = "19", CtaInventID = "143501" },
            new ERP.Core.DatosExtra.GrupoCtasCuentaInventarioPorImpuestoIva { TarivaID = "05", CtaInventID = "143505" },
        });
        // Each JSON entry comes back as its concrete subclass, so OfType finds the "05" entry with
        // its own account.
        var leidos = ERP.Core.DatosExtra.DatosExtraHelper.GetObjectsFromJSON(json);
        Assert.All(leidos, d => Assert.Equal(253, d.TipoId));
        Assert.Equal("143505", leidos.OfType<ERP.Core.DatosExtra.GrupoCtasCuentaInventarioPorImpuestoIva>().Single(t => t.TarivaID == "05").CtaInventID);
    }

    /// <summary>
    /// This builds and saves an OC of the given supplier with lines A and B at 10 each. The OC type
    /// must already be saved.
    /// </summary>
    private static async Task<(int orden, int itA, int itB)> OrdenConDosItems(UnitOfWorkEF uow, string proveedor, decimal cantA, decimal cantB)
    {
        var orden = new DocCompra(uow, "OC", "TEST-PC");
        orden.Documento.terceroID1 = proveedor;
        foreach (var (art, cant) in new[] { ("A", cantA), ("B", cantB) })
        {
            var it = orden.CreateItart();
            it.articuloID = art;
            it.cantidadpres = cant;
            it.vrprecio = 10m;
            orden.AddItartBase(it);
        }
        await orden.SaveAsync(false);
        return (orden.Documento.id, orden.Itarts.Single(i => i.articuloID == "A").id, orden.Itarts.Single(i => i.articuloID == "B").id);
    }

    [Fact]
    public async Task Withdrawn_quantity_moves_to_a_new_order_of_the_new_supplier_with_its_selected_sales_items()
    {
        (int orden, int itA, int itB) o;
        using (var uow = NewUnitOfWork())
        {
            SeedTipos(uow, ("OC", ClasesComprobante.OrdenDeCompra.Codigo));
            await uow.DC.SaveChangesAsync();
            o = await OrdenConDosItems(uow, "P1", 10m, 4m);
            // Line A of the order is related to sales items 501 and 502.
            uow.DC.Add(new itordcomprarelaitpedido { itordcompraID = o.itA, itpedID = 501 });
            uow.DC.Add(new itordcomprarelaitpedido { itordcompraID = o.itA, itpedID = 502 });
            await uow.DC.SaveChangesAsync();
        }
        using (var uow = NewUnitOfWork())
        {
            var orden = uow.DC.Set<documento>().Single(d => d.id == o.orden);
            var mgr = new PurchaseOrderManagement(PurchaseOrderSubModule.ServiciosPedidos, PurchaseOrderTypeOperation.Transformar, uow, NewUnitOfWork, null, null);
            // Three units of A move to a new order for supplier P2, with the moved line put in
            // state Anulado. Only sales item 501, the selected one, follows the moved quantity.
            await mgr.MoveItemsToNewOrder(orden, EstadoDocumento.Anulado, "P2", new[]
            {
                new ItartCompraCantRetira
                {
                    Id = o.itA, Cantidadretira = 3m,
                    ItartPedidoRelasARetirar = { new() { Id = 501, Seleccionado = true }, new() { Id = 502, Seleccionado = false } },
                },
            }, null);
        }
        using (var uow = NewUnitOfWork())
        {
            var docs = uow.DC.Set<documento>().Include(d => d.itarts).AsNoTracking().ToList();
            var original = docs.Single(d => d.id == o.orden);
            var nueva = docs.Single(d => d.id != o.orden);
            // The original keeps A = 10 − 3 = 7 and B = 4, so its subtotal is (7 + 4) × 10 = 110.
            Assert.Equal(7m, original.itarts.Single(i => i.id == o.itA).cantidadpres);
            Assert.Equal(4m, original.itarts.Single(i => i.id == o.itB).cantidadpres);
            Assert.Equal(110m, original.vrsubtotal);
            Assert.Equal("P2", nueva.terceroID1);
            Assert.Equal("OC", nueva.tipo);
            var movida = Assert.Single(nueva.itarts);
            Assert.Equal(3m, movida.cantidadpres);
            Assert.Equal(o.itA, movida.itartrID);
            Assert.Equal((short)EstadoDocumento.Anulado, movida.estado);
            var rels = uow.DC.Set<itordcomprarelaitpedido>().AsNoTracking().ToList();
            // The relation of 501 now points at the new line, while 502 stays with the original
            // line A.
            Assert.Equal(movida.id, rels.Single(r => r.itpedID == 501).itordcompraID);
            Assert.Equal(o.itA, rels.Single(r => r.itpedID == 502).itordcompraID);
        }
    }

    [Fact]
    public async Task Orders_of_one_supplier_are_grouped_into_the_first_and_the_others_cancelled()
    {
        (int orden, int itA, int itB) o1, o2, o3;
        using (var uow = NewUnitOfWork())
        {
            SeedTipos(uow, ("OC", ClasesComprobante.OrdenDeCompra.Codigo));
            await uow.DC.SaveChangesAsync();
            o1 = await OrdenConDosItems(uow, "P1", 1m, 2m);
        }
        using (var uow = NewUnitOfWork())
            o2 = await OrdenConDosItems(uow, "P1", 3m, 4m);
        using (var uow = NewUnitOfWork())
            o3 = await OrdenConDosItems(uow, "P9", 5m, 6m);

        using (var uow = NewUnitOfWork())
        {
            var mgr = new PurchaseOrderManagement(PurchaseOrderSubModule.ServiciosPedidos, null, uow, NewUnitOfWork, null, null);
            // Orders of suppliers P1 and P9 cannot be grouped, and a ValidationException is
            // raised.
            await Assert.ThrowsAsync<ERP.Core.Exceptions.ValidationException>(() => mgr.GroupPurchaseOrders(new List<int> { o1.orden, o3.orden }, null));
        }
        using (var uow = NewUnitOfWork())
        {
            var mgr = new PurchaseOrderManagement(PurchaseOrderSubModule.ServiciosPedidos, null, uow, NewUnitOfWork, null, null);
            // Both orders belong to P1, so o2's lines move into o1, the first id listed.
            await mgr.GroupPurchaseOrders(new List<int> { o1.orden, o2.orden }, null);
        }
        using (var uow = NewUnitOfWork())
        {
            var docs = uow.DC.Set<documento>().Include(d => d.itarts).AsNoTracking().ToList();
            var destino = docs.Single(d => d.id == o1.orden);
            // o1's lines stay ahead of o2's in line order. The subtotal is (1 + 2 + 3 + 4) × 10 =
            // 100, while o2 is cancelled, emptied and zeroed, and o3 is untouched.
            Assert.Equal(new[] { o1.itA, o1.itB, o2.itA, o2.itB }, destino.itarts.OrderBy(i => i.orden).Select(i => i.id).ToArray());
            Assert.Equal(100m, destino.vrsubtotal);
            var agrupada = docs.Single(d => d.id == o2.orden);
            Assert.True(agrupada.anulado);
            Assert.Equal((int)EstadoDocumento.Anulado, agrupada.estado);
            Assert.Empty(agrupada.itarts);
            Assert.Equal(0m, agrupada.vrsubtotal);
            Assert.False(docs.Single(d => d.id == o3.orden).anulado);
        }
    }

    [Fact]
    public async Task Dispatch_list_preview_has_a_row_per_document_by_destination_with_a_service_the_carrier_offers()
    {
        int doc1, doc2;
        var ids = new Dictionary<int, List<int>>();
        using (var uow = NewUnitOfWork())
        {
            // According to its datos extra, the carrier offers only the parcel service. The two
            // customers live in cities 001 and 002.
            uow.DC.Add(new tercero { id = "T1", nombrecompleto = "Transportes", datosextra = "[{\"OfreceServicioMensajeria\":false,\"OfreceServicioPaqueteo\":true,\"OfreceServicioValores\":false}]" });
            uow.DC.Add(new tercero { id = "C1", ciudadID = "001" });
            uow.DC.Add(new tercero { id = "C2", ciudadID = "002" });
            var d1 = new documento { tipo = "PE", numero = "1", fecha = DateTime.Today, terceroID1 = "C1" };
            d1.itarts.Add(new itart { articuloID = "A", cantidad = 2m, cantidadpres = 2m, peso = 3m, vrtotal = 100m, vriva = 19m, orden = 1 });
            d1.itarts.Add(new itart { articuloID = "B", cantidad = 1m, cantidadpres = 1m, peso = 1m, vrtotal = 50m, orden = 2 });
            var d2 = new documento { tipo = "PE", numero = "2", fecha = DateTime.Today, terceroID1 = "C2" };
            d2.itarts.Add(new itart { articuloID = "A", cantidad = 1m, cantidadpres = 1m, peso = 1.5m, vrtotal = 40m, orden = 1 });
            uow.DC.AddRange(d1, d2);
            await uow.DC.SaveChangesAsync();
            doc1 = d1.id;
            doc2 = d2.id;
            ids[doc1] = d1.itarts.OrderBy(i => i.orden).Select(i => i.id).ToList();
            ids[doc2] = d2.itarts.Select(i => i.id).ToList();
        }
        // Each line id is paired with the id of its document.
        var items = ids.SelectMany(kv => kv.Value.Select(i => new ERP.Entities.Results.CEDI.ItartGeneralResult { id = i, documentID = kv.Key })).ToList();
        var servicios = new[] { TipoServicioTransporte.Mensajeria, TipoServicioTransporte.Paqueteo };

        using (var uow = NewUnitOfWork())
        {
            // Mensajeria is asked first but not offered, so every row gets Paqueteo. The document
            // bound for the listed city 002 comes first. Each row carries the line ids of its
            // document in line order.
            var filas = await new TransportShippingManagement(uow).CalculateTransportation("T1", servicios, "000", new List<string> { "002" }, false, items);
            Assert.Equal(new[] { doc2, doc1 }, filas.Select(f => f.documentID).ToArray());   // preferred destination first
            Assert.All(filas, f => Assert.Equal((int)TipoServicioTransporte.Paqueteo, f.serviciotransporte));
            Assert.Equal(ids[doc1], filas[1].ItartsContieneIds);

            // With the flag true, only documents going to the listed destinations are kept.
            var soloDestino = await new TransportShippingManagement(uow).CalculateTransportation("T1", servicios, "000", new List<string> { "002" }, true, items);
            Assert.Equal(new[] { doc2 }, soloDestino.Select(f => f.documentID).ToArray());

            // Asking only for Valores, which the carrier does not offer, raises a
            // ValidationException.
            await Assert.ThrowsAsync<ERP.Core.Exceptions.ValidationException>(() =>
                new TransportShippingManagement(uow).CalculateTransportation("T1", new[] { TipoServicioTransporte.Valores }, "000", null, false, items));
        }
    }
}
