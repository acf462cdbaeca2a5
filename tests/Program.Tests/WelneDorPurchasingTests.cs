/*
 * Integration tests that run the dispatch, purchasing, receipt, legalization and warehouse-system
 * components against a SQLite file opened through the ERP unit of work. Most tests seed rows in
 * one unit of work, run the component in a fresh one, and read the outcome in a third, so the
 * assertions see persisted rows rather than entities still tracked in memory. The components
 * receive NewUnitOfWork as a factory next to the unit they work in, and all of these units open
 * the same file. Where a process ends in T-SQL that SQLite rejects, the test expects a
 * SqliteException naming dbo.proceso and then checks the rows saved before that point. Dispose
 * releases the pooled connections and deletes the file.
 */
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.Purchase;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor;
using Pritetra.WelneDor.Purchase;
using Pritetra.WelneDor.ViewModels;

namespace Program.Tests;

/// <summary>
/// 021 Pritetra.WelneDor dispatch, purchasing, receipt and WMS processes on the SQLite stand-in of the
/// ERP database: a supplier order suggested from the pending customer orders and split into purchase-order
/// drafts per supplier and warehouse, a draft generated as the supplier's purchase order, a purchase order
/// received into a purchase, the received remissions of a supplier loaded to be invoiced, the confirmed
/// purchase-order records of the WMS taken in as a purchase of the received quantities, and an order
/// dispatched into its invoice (up to the invoice type; the save runs the document process queue). Where the
/// process then reaches T-SQL the stand-in does not run (the process scheduler's claim, UPDATE dbo.proceso), the test checks
/// what was done before.
/// </summary>
public class WelneDorPurchasingTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own uniquely
    /// named database file under the temp folder and shares no rows with the others.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-welnedor-purch-{Guid.NewGuid():N}.db");

    /// <summary>
    /// Foreign keys are switched off so that seeds can point at rows that are never created. For
    /// example, the invoice seeded for the route sheet names customer C1, which has no tercero row,
    /// and the supplier-order link names pproveedorid 7, which has no order.
    /// </summary>
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    /// <summary>
    /// Every call opens a new unit of work on the same file. The tests also hand this method to the
    /// components as a factory, so any unit those components open reads the same data.
    /// </summary>
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));

    public void Dispose()
    {
        // Pooled SQLite connections can keep the file open, and deleting it before the pools are
        // cleared could fail.
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    /// <summary>
    /// Stores the purchase-order document type and the receiving warehouse as company settings.
    /// Each value needs its own Save call. The draft tests expect every generated draft to take its
    /// tipodocID, here OCP, from the first setting.
    /// </summary>
    private static void SavePurchaseSettings(UnitOfWorkEF uow, string tipodocOrdenCompra, string bodegaRecepcion)
    {
        var settings = new PurchaseCompanySettings(uow);
        settings.TipodocOrdenCompraAprovisionaPedidoVenta.Value = tipodocOrdenCompra;
        settings.TipodocOrdenCompraAprovisionaPedidoVenta.Save();
        settings.BodegaRecepcionCompras.Value = bodegaRecepcion;
        settings.BodegaRecepcionCompras.Save();
    }

    /// <summary>The purchase-order type OCP of the supplier orders, supplier P1, warehouse B01 and article A1.</summary>
    private static void SeedPurchaseOrderOfP1(UnitOfWorkEF uow)
    {
        // OCP is saved both as the setting and, on the next line, as a tipodoc of the
        // purchase-order class. The purchase order created from a draft is expected to carry that
        // type.
        SavePurchaseSettings(uow, "OCP", "B01");
        uow.DC.Add(new tipodoc { codigo = "OCP", clasedoc = ClasesComprobante.OrdenDeCompra.Codigo });
        uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor uno" });
        uow.DC.Add(new bodega { codigo = "B01", nombre = "Principal" });
        uow.DC.Add(new articulo { id = "A1", codigo = "A1", nombre = "Tornillo", detalle = "Tornillo" });
    }

    /// <summary>
    /// A bare supplier order header for the given supplier, with a fixed date. It is the order that
    /// SupplierPuchasingManager fills.
    /// </summary>
    private static pediprov NewSupplierOrder(string proveedorID) => new pediprov
    {
        proveedorID = proveedorID,
        tipo = TipoPedidoProveedor.PedidoAProveedor.Codigo,
        fecha = new DateTime(2026, 3, 2)
    };

    [Fact]
    public async Task Supplier_order_from_customer_orders_takes_the_pending_quantity_into_one_purchase_order_per_warehouse()
    {
        // The seed runs in its own unit of work, so the manager further down loads the sales order
        // from the file and not from tracked entities.
        using (var uow = NewUnitOfWork())
        {
            SeedPurchaseOrderOfP1(uow);
            uow.DC.Add(new articulo { id = "A2", codigo = "A2", nombre = "Tuerca", detalle = "Tuerca" });
            uow.DC.Add(new pedidoventa { doctoid = 10, fecha = new DateTime(2026, 3, 1), bodegaID = "B01" });
            uow.DC.AddRange(new produ { id = 1, invref = "A1" }, new produ { id = 2, invref = "A2" });
            // 10 ordered, 2 invoiced, and a supplier order already covering 5 of which 1 was invoiced: 4 pending
            uow.DC.Add(new pedidoventadet { pedidoventadetid = 100, doctoid = 10, invrefcodigo = "A1", cantidadpedida = 10, cantidadfacturada = 2 });
            uow.DC.Add(new pedidoventapedprov { id = 1, pedidoventadetid = 100, pproveedorid = 7, cantidad = 5, cantidadfacturada = 1 });
            // 6 ordered and all 6 already on a supplier order: nothing pending
            uow.DC.Add(new pedidoventadet { pedidoventadetid = 101, doctoid = 10, invrefcodigo = "A2", cantidadpedida = 6, cantidadfacturada = 0 });
            uow.DC.Add(new pedidoventapedprov { id = 2, pedidoventadetid = 101, pproveedorid = 7, cantidad = 6, cantidadfacturada = 0 });
            await uow.DC.SaveChangesAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            // DesdePedidoDeClientes makes the suggestion come from the approved sales orders that
            // are passed in, not from stock replenishment.
            var manager = new SupplierPuchasingManager(uow, NewUnitOfWork, NewSupplierOrder("P1"), SupplierPuchasingManager.MetodoPedidoProv.DesdePedidoDeClientes);
            await manager.CrearPedidoAProveedorDesdePedidosDeVenta(new List<PedidoVentaAprobaResult>
            {
                new PedidoVentaAprobaResult { docped = uow.DC.pedidoventa.Single(), sel = true }
            });

            var line = Assert.Single(manager.PediProvDetResults);
            Assert.Equal("A1", line.produ.invref);
            // This is the 4 worked out above, not the 10 ordered.
            Assert.Equal(4m, line.cantidadpedida);
            // The suggested warehouse is shown as code and name joined by " - ", taken from the
            // sales order's bodegaID B01.
            Assert.Equal("B01 - Principal", line.bodegasugerida);
            // nothing was filtered in, so the buyer starts with every line unticked
            Assert.False(line.sel);

            // The line must be ticked first. GenerarOrdenesCompraPreliminar only turns selected
            // lines into drafts, as the split test below shows.
            line.sel = true;
            var draft = Assert.Single(manager.GenerarOrdenesCompraPreliminar());
            // Supplier and warehouse come from the line, and the document type comes from the
            // saved purchase setting.
            Assert.Equal(("P1", "B01", "OCP"), (draft.proveedorID, draft.BodegaID, draft.tipodocID));
            // the order is saved first; then the document process scheduler claims its process with
            // T-SQL (UPDATE dbo.proceso) the SQLite stand-in does not run
            var ex = await Assert.ThrowsAsync<SqliteException>(() => manager.CreateOrdenesCompraAsync());
            Assert.Contains("dbo.proceso", ex.Message);
        }

        using (var uow = NewUnitOfWork())
        {
            // A fresh unit reads what CreateOrdenesCompraAsync saved before the exception. Single
            // also proves that exactly one document was written.
            var orden = uow.DC.documento.Include(d => d.itarts).Single();
            Assert.Equal(("OCP", "P1"), (orden.tipo, orden.terceroID1));
            var item = Assert.Single(orden.itarts);
            // The 4 pending units become the order line's quantity in presentations, in warehouse
            // B01.
            Assert.Equal(("A1", 4m, "B01"), (item.articuloID, item.cantidadpres, item.bodegaID));
        }
    }

    [Fact]
    public void Selected_supplier_order_lines_are_split_into_one_draft_per_supplier_and_warehouse()
    {
        using var uow = NewUnitOfWork();
        SavePurchaseSettings(uow, "OCP", "B01");
        // ReposicionMinima is used because the result lines are built by hand here, not loaded
        // from sales orders.
        var manager = new SupplierPuchasingManager(uow, NewUnitOfWork, NewSupplierOrder("P1"), SupplierPuchasingManager.MetodoPedidoProv.ReposicionMinima);

        var selected = new PediprovdetResult
        {
            sel = true,
            proveedorID = "P1",
            nomproveedor = "Proveedor uno",
            cantidadpres = 8,
            pediprovdet = new pediprovdet { articuloID = "A1", proveedorID = "P1", factorpres = 1, cantidadpres = 8, vrcostounit = 2.5m },
            PediprovdetCantidadesBodegasOrdenCompraResult = new List<PediprovdetCantidadBodegaOrdenCompraResult>
            {
                new PediprovdetCantidadBodegaOrdenCompraResult { BodegaID = "B01", BodegaOrigenID = "B01", CantidadPres = 3, FactorPres = 1 },
                new PediprovdetCantidadBodegaOrdenCompraResult { BodegaID = "B02", BodegaOrigenID = "B02", CantidadPres = 5, FactorPres = 12 }
            }
        };
        // This line is not ticked, so warehouse B03 must not get a draft.
        var notSelected = new PediprovdetResult
        {
            sel = false,
            proveedorID = "P1",
            nomproveedor = "Proveedor uno",
            cantidadpres = 4,
            pediprovdet = new pediprovdet { articuloID = "A2", factorpres = 1, cantidadpres = 4 },
            PediprovdetCantidadesBodegasOrdenCompraResult = new List<PediprovdetCantidadBodegaOrdenCompraResult>
            {
                new PediprovdetCantidadBodegaOrdenCompraResult { BodegaID = "B03", BodegaOrigenID = "B03", CantidadPres = 4, FactorPres = 1 }
            }
        };
        // This line is ticked but its cantidadpres is 0, so no draft is expected for B04, even
        // though its warehouse row asks for 2.
        var nothingToOrder = new PediprovdetResult
        {
            sel = true,
            proveedorID = "P1",
            nomproveedor = "Proveedor uno",
            cantidadpres = 0,
            pediprovdet = new pediprovdet { articuloID = "A3", factorpres = 1 },
            PediprovdetCantidadesBodegasOrdenCompraResult = new List<PediprovdetCantidadBodegaOrdenCompraResult>
            {
                new PediprovdetCantidadBodegaOrdenCompraResult { BodegaID = "B04", BodegaOrigenID = "B04", CantidadPres = 2, FactorPres = 1 }
            }
        };
        manager.PediProvDetResults.AddRange(new[] { selected, notSelected, nothingToOrder });

        // Drafts are grouped by supplier and warehouse. Only the two warehouses of the selected
        // line with a non-zero quantity remain.
        var drafts = manager.GenerarOrdenesCompraPreliminar();

        Assert.Equal(new[] { "B01", "B02" }, drafts.Select(d => d.BodegaID).OrderBy(b => b).ToArray());
        Assert.All(drafts, d => Assert.Equal("P1", d.proveedorID));
        Assert.All(drafts, d => Assert.Equal("OCP", d.tipodocID));

        // Each warehouse draft holds one line, whose quantity and factor come from that
        // warehouse's row and not from the line's total of 8 at factor 1.
        var toB02 = Assert.Single(drafts.Single(d => d.BodegaID == "B02").pediprovdetResults);
        Assert.Equal(5m, toB02.cantidadpres);
        Assert.Equal(12m, toB02.FactorPres);
        Assert.Equal("B02", toB02.pediprovdet.bodegaID);
        Assert.Equal(12m, toB02.pediprovdet.factorpres);
        Assert.Equal("A1", toB02.pediprovdet.articuloID);
        // B01 gets its own share of 3, at the row's factor of 1.
        var toB01 = Assert.Single(drafts.Single(d => d.BodegaID == "B01").pediprovdetResults);
        Assert.Equal(3m, toB01.cantidadpres);

        // each warehouse gets its own copy: the selected line itself is left as it was
        Assert.Null(selected.pediprovdet.bodegaID);
        Assert.Equal(1m, selected.pediprovdet.factorpres);
        // NotSame shows that the draft line holds a separate pediprovdet copy for its warehouse.
        Assert.NotSame(selected.pediprovdet, toB02.pediprovdet);
    }

    [Fact]
    public async Task Received_remissions_of_a_supplier_are_loaded_for_invoicing_only_for_the_chosen_remissions()
    {
        using var uow = NewUnitOfWork();
        // The document type must belong to the received-remission class for the remissions to be
        // offered for invoicing.
        uow.DC.Add(new tipodoc { codigo = "RRC", clasedoc = ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo });
        foreach (var id in new[] { 1, 2, 3 })
        {
            // Three remissions of supplier P1, with ids 1 to 3. The day of the month follows the
            // id.
            uow.DC.Add(new documento { id = id, tipo = "RRC", numero = id.ToString(), terceroID = "P1", terceroID1 = "P1", fecha = new DateTime(2026, 3, id) });
        }
        uow.DC.Add(new itart { id = 11, documentID = 1, articuloID = "A1", cantidadpres = 2 });
        uow.DC.Add(new itart { id = 12, documentID = 1, articuloID = "A2", cantidadpres = 3 });
        uow.DC.Add(new itart { id = 21, documentID = 2, articuloID = "A1", cantidadpres = 4 });
        // Remission 3 has a line of its own (id 31), which must stay out because that remission is
        // not chosen.
        uow.DC.Add(new itart { id = 31, documentID = 3, articuloID = "A3", cantidadpres = 5 });
        await uow.DC.SaveChangesAsync();

        var conversion = new ConversionRemisionAFacturaCompra(uow, NewUnitOfWork);
        // Only remissions 1 and 2 are asked for, so the expected lines are 11 and 12 of remission
        // 1 and 21 of remission 2.
        await conversion.CargarRemisionesSinCruzar(new List<int> { 1, 2 });

        Assert.Equal(new[] { 11, 12, 21 }, conversion.ItartsRemisionResults.Select(t => t.id).OrderBy(i => i).ToArray());
        Assert.All(conversion.ItartsRemisionResults, t => Assert.Equal("P1", t.proveedorID));
        Assert.Equal(4m, conversion.ItartsRemisionResults.Single(t => t.id == 21).cantidadpres);
    }

    [Fact]
    public async Task Selected_purchase_order_is_received_into_a_purchase_of_what_is_left_to_receive()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "OC1", clasedoc = ClasesComprobante.OrdenDeCompra.Codigo });
            // manual numbering: the automatic one is a T-SQL update the stand-in does not run
            uow.DC.Add(new tipodoc { codigo = "FC01", clasedoc = ClasesComprobante.Compras.Codigo, consecman = true });
            uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor uno" });
            uow.DC.Add(new articulo { id = "A1", codigo = "A1", nombre = "Tornillo", detalle = "Tornillo" });
            uow.DC.Add(new articulo { id = "A2", codigo = "A2", nombre = "Tuerca", detalle = "Tuerca" });
            // The order is Aprobado because CargarOrdenesCompra below is asked only for approved
            // orders.
            var orden = new documento { id = 601, tipo = "OC1", numero = "88", terceroID1 = "P1", estado = (int)EstadoDocumento.Aprobado, fecha = DateTime.Today };
            // 4 of the 10 screws were received before; the nuts are all pending
            orden.itarts.Add(new itart { id = 6011, articuloID = "A1", orden = 1, factorpres = 1, cantidadpres = 10, cantidad = 10, cantcruza = 4, vrunit = 3, vrprecio = 3 });
            orden.itarts.Add(new itart { id = 6012, articuloID = "A2", orden = 2, factorpres = 1, cantidadpres = 5, cantidad = 5, vrunit = 4, vrprecio = 4 });
            uow.DC.Add(orden);
            await uow.DC.SaveChangesAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            var gestion = new GestionOrdenCompraViewModel(uow, NewUnitOfWork, PurchaseOrderSubModule.ServiciosPedidos);
            // Loads the approved purchase orders into OrdenCompraResults, and only order 601
            // qualifies.
            await gestion.CargarOrdenesCompra(new[] { EstadoDocumento.Aprobado });
            var ordenRes = Assert.Single(gestion.OrdenCompraResults);
            Assert.Equal(601, ordenRes.documentoID);
            // Only selected orders are received.
            ordenRes.Sel = true;
            // the purchase is saved first; then the pending document processes are claimed with T-SQL
            // (UPDATE dbo.proceso) the SQLite stand-in does not run
            var ex = await Assert.ThrowsAsync<SqliteException>(() => gestion.ComandoCompletarRecepcion(EstadoDocumento.Completado, entradaParcial: false));
            Assert.Contains("dbo.proceso", ex.Message);
        }

        using (var uow = NewUnitOfWork())
        {
            var compra = uow.DC.documento.Include(d => d.itarts).Single(d => d.tipo == "FC01");
            // docrela1ID ties the purchase back to the order it received.
            Assert.Equal(601, compra.docrela1ID);
            Assert.Equal("P1", compra.terceroID1);
            // A1 receives 6 (10 ordered less 4 already received) and A2 all 5. Each purchase line
            // points back to its order line through itartrID.
            Assert.Equal(new[] { ("A1", 6m, (int?)6011), ("A2", 5m, (int?)6012) },
                compra.itarts.OrderBy(i => i.articuloID).Select(i => (i.articuloID, i.cantidadpres, i.itartrID)).ToArray());
            var lineasOrden = uow.DC.itart.Where(i => i.documentID == 601).OrderBy(i => i.id).ToList();
            // After the receipt every order line counts as fully received. For the screws, 4 + 6 =
            // 10.
            Assert.All(lineasOrden, i => Assert.Equal(i.cantidadpres, i.cantcruza));
            // The order moves to the state passed to ComandoCompletarRecepcion.
            Assert.Equal((int)EstadoDocumento.Completado, uow.DC.documento.Single(d => d.id == 601).estado);
        }
    }

    /// <summary>
    /// Creates the header and detail tables of the warehouse confirmation with raw SQL and adds one
    /// confirmed order. The order number is the document id stored as text. Its lines are 60 of A1
    /// and 3 of A2, each with state PE, and the delivery note ALB-1. The {0} and {1} placeholders
    /// are passed as parameters by ExecuteSqlRaw.
    /// </summary>
    private void CreateWmsPurchaseConfirmation(UnitOfWorkEF uow, int pedido, string numfic)
    {
        // the WMS confirmation tables live in the ERP database, filled by the WMS (Inlog)
        uow.DC.Database.ExecuteSqlRaw("CREATE TABLE IF NOT EXISTS wms_confirmacion_orden_cabecera (pedido TEXT, estado TEXT, Albara TEXT, numfic TEXT)");
        uow.DC.Database.ExecuteSqlRaw("CREATE TABLE IF NOT EXISTS wms_confirmacion_orden_detalle (pedido TEXT, articu TEXT, canteo NUMERIC, numfic TEXT, estado TEXT)");
        uow.DC.Database.ExecuteSqlRaw("INSERT INTO wms_confirmacion_orden_cabecera (pedido, estado, Albara, numfic) VALUES ({0}, 'PE', 'ALB-1', {1})", pedido.ToString(), numfic);
        uow.DC.Database.ExecuteSqlRaw("INSERT INTO wms_confirmacion_orden_detalle (pedido, articu, canteo, numfic, estado) VALUES ({0}, 'A1', 60, {1}, 'PE'), ({0}, 'A2', 3, {1}, 'PE')", pedido.ToString(), numfic);
    }

    [Fact]
    public async Task Wms_confirmed_purchase_order_is_taken_in_against_its_order_and_refused_while_the_order_is_not_processed()
    {
        using var uow = NewUnitOfWork();
        uow.DC.Add(new tipodoc { codigo = "OC1", clasedoc = ClasesComprobante.OrdenDeCompra.Codigo });
        // The order's process state is ENESPERA, not processed, so the integration must refuse it.
        uow.DC.Add(new documento { id = 501, tipo = "OC1", numero = "77", terceroID1 = "P1", estadoproceso = (int)EstadoProcesoSistema.ENESPERA, fecha = new DateTime(2026, 3, 2) });
        await uow.DC.SaveChangesAsync();
        CreateWmsPurchaseConfirmation(uow, 501, "F1");

        var wms = new IntegracionWMS(uow, NewUnitOfWork);
        // The refusal reaches the caller as a general ApplicationException. The specific reason is
        // carried in the inner exception.
        var ex = await Assert.ThrowsAsync<ApplicationException>(() => wms.IntegrarWmsOrdenesCompra());

        Assert.Equal("Error procesando ordenes de compra confirmadas de Inlog", ex.Message);
        Assert.Contains("OC1-77 no se encuentra procesado", ex.InnerException.Message);
        // The log entry shows the confirmations were queried before the refusal.
        Assert.Contains(wms.logs, l => l.mensaje == "Consultando ordenes de compra confirmadas en Inlog");
        // The busy flag is cleared even though the run failed, so a later run is not blocked.
        Assert.False(wms.ProcesoOcupado);
    }

    [Fact]
    public async Task Wms_confirmed_purchase_order_becomes_a_purchase_of_the_received_quantities()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "OC1", clasedoc = ClasesComprobante.OrdenDeCompra.Codigo });
            // manual numbering: the automatic one is a T-SQL update the stand-in does not run
            uow.DC.Add(new tipodoc { codigo = "FC01", clasedoc = ClasesComprobante.Compras.Codigo, consecman = true });
            uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor uno" });
            uow.DC.Add(new fpago { codigo = "CR", detalle = "Crédito 30 días", tipo = (int)TipoFormaPago.Credito });
            uow.DC.Add(new articulo { id = "A1", codigo = "A1", nombre = "Clavo", detalle = "Clavo" });
            uow.DC.Add(new articulo { id = "A2", codigo = "A2", nombre = "Martillo", detalle = "Martillo" });
            // Processed this time. The order total is 100 x 50 + 3 x 20,000 = 65,000.
            var orden = new documento { id = 501, tipo = "OC1", numero = "77", terceroID1 = "P1", estadoproceso = (int)EstadoProcesoSistema.Procesado, fecha = new DateTime(2026, 3, 2), vrtotal = 65000 };
            orden.itarts.Add(new itart { id = 5011, articuloID = "A1", orden = 1, factorpres = 1, cantidadpres = 100, cantidad = 100, vrunit = 50, vrprecio = 50 });
            orden.itarts.Add(new itart { id = 5012, articuloID = "A2", orden = 2, factorpres = 1, cantidadpres = 3, cantidad = 3, vrunit = 20000, vrprecio = 20000 });
            // One credit payment of 30 days covers the whole order total.
            orden.itfpagos.Add(new itfpago { fpagoID = "CR", vrfpago = 65000, orden = 1, plazo = 30 });
            uow.DC.Add(orden);
            await uow.DC.SaveChangesAsync();
            // the WMS received 60 of the 100 nails and the 3 hammers
            CreateWmsPurchaseConfirmation(uow, 501, "F1");
        }

        bool done;
        using (var uow = NewUnitOfWork())
        {
            // The integration returns true once the confirmation has been taken in. Its unit is
            // disposed before the results are read.
            done = await new IntegracionWMS(uow, NewUnitOfWork).IntegrarWmsOrdenesCompra();
        }

        Assert.True(done);
        using (var uow = NewUnitOfWork())
        {
            var compra = uow.DC.documento.Include(d => d.itarts).Include(d => d.itfpagos).Single(d => d.tipo == "FC01");
            Assert.Equal(501, compra.docrela1ID);
            // numexterno carries the delivery note from the confirmation header's Albara column.
            Assert.Equal("ALB-1", compra.numexterno);
            var item = compra.itarts.Single(i => i.articuloID == "A1");
            Assert.Equal(60m, item.cantidadpres);
            // the nails line is worth the 60 received at 50, not the 100 ordered; the purchase 63,000, not 65,000
            Assert.Equal((3000m, 63000m), (item.vrtotal, compra.vrtotal));
            Assert.Equal(5011, item.itartrID);
            // The order line records the 60 received units as crossed.
            Assert.Equal(60m, uow.DC.itart.Single(i => i.id == 5011).cantcruza);
            // the lone credit payment follows the purchase's total
            var pago = Assert.Single(compra.itfpagos);
            Assert.Equal(("CR", 30, 63000m), (pago.fpagoID, pago.plazo, pago.vrfpago));
            // The confirmation header moves from PE to OK. SqlQueryRaw of a scalar type reads the
            // column named Value, hence the alias.
            Assert.Equal("OK", uow.DC.Database.SqlQueryRaw<string>("SELECT estado AS Value FROM wms_confirmacion_orden_cabecera").Single());
        }
    }

    [Fact]
    public async Task Wms_confirmation_of_an_order_unknown_to_the_erp_is_refused()
    {
        using var uow = NewUnitOfWork();
        // Nothing is saved through EF before the raw tables are added, so the schema is created
        // here first.
        await uow.DC.Database.EnsureCreatedAsync();
        // Order 999 has no document in the ERP.
        CreateWmsPurchaseConfirmation(uow, 999, "F9");

        var wms = new IntegracionWMS(uow, NewUnitOfWork);
        var ex = await Assert.ThrowsAsync<ApplicationException>(() => wms.IntegrarWmsOrdenesCompra());

        // As with the unprocessed order, the specific reason is in the inner exception.
        Assert.Contains("No se encontró el Id. documento 999", ex.InnerException.Message);
    }
    [Fact]
    public async Task Purchase_legalized_in_the_wms_is_legalized_with_a_return_of_what_was_not_received()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "FC01", clasedoc = ClasesComprobante.Compras.Codigo, consecman = true });
            uow.DC.Add(new tipodoc { codigo = "DC01", clasedoc = ClasesComprobante.DevolucionEnCompra.Codigo, consecman = true });
            uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor uno" });
            uow.DC.Add(new articulo { id = "A1", codigo = "A1", nombre = "Tornillo", detalle = "Tornillo" });
            // A processed purchase of FC01, with DC01 available as the purchase-return type.
            var compra = new documento { id = 701, tipo = "FC01", numero = "5", terceroID1 = "P1", estadoproceso = (int)EstadoProcesoSistema.Procesado, fecha = new DateTime(2026, 3, 2) };
            // 10 bought, 7 legalized in the warehouse
            compra.itarts.Add(new itart { id = 7011, articuloID = "A1", orden = 1, factorpres = 1, cantidadpres = 10, cantidad = 10, cantcruza = 7, vrunit = 3, vrprecio = 3 });
            uow.DC.Add(compra);
            await uow.DC.SaveChangesAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            // Legalization is started and finished in separate units of work. The start takes the
            // loaded document and the finish takes only its id.
            await new GestionComprasWMS(uow, NewUnitOfWork).IniciarLegalizacionCompra(uow.DocumentoRepo.GetById(701));
        }
        using (var uow = NewUnitOfWork())
        {
            await new GestionComprasWMS(uow, NewUnitOfWork).FinalizarLegalizacion(701);
        }

        using (var uow = NewUnitOfWork())
        {
            // The purchase ends in the Legalizado state.
            Assert.Equal((int)EstadoDocumento.Legalizado, uow.DC.documento.Single(d => d.id == 701).estado);
            var devolucion = uow.DC.documento.Include(d => d.itarts).Single(d => d.tipo == "DC01");
            Assert.Equal(701, devolucion.docrela1ID);
            var item = Assert.Single(devolucion.itarts);
            // 10 bought less 7 legalized gives 3 returned, and 3 x 3 = 9. The return is linked to
            // purchase 701 through docrela1ID.
            Assert.Equal((3m, 9m), (item.cantidadpres, item.vrtotal));
        }
    }

    [Fact]
    public async Task Route_sheet_saved_again_does_not_route_its_documents_again()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "FV1", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            uow.DC.Add(new tercero { id = "T1", nombrecompleto = "Transportes uno" });
            uow.DC.Add(new vehiculo { id = 1, placa = "ABC123", capacicarga = 1000 });
            uow.DC.Add(new documento { id = 310, tipo = "FV1", numero = "1", terceroID1 = "C1", fecha = new DateTime(2026, 3, 3) });
            // An open route sheet for invoicing, carrier T1 and vehicle ABC123, listing invoice
            // 310.
            var planilla = new planientrega { id = 1, tipo = TipoPlaniEntrega.Facturacion.Codigo, estado = EstadosPlaniEntrega.Abierta.Codigo, fecha = new DateTime(2026, 3, 3), transportaID = "T1", vehiculoID = 1 };
            planilla.planientregadts.Add(new planientregadt { documentID = 310, orden = 1 });
            uow.DC.Add(planilla);
            await uow.DC.SaveChangesAsync();
        }

        // Saves the same sheet twice, each time in a new unit of work that reloads it from the
        // file.
        foreach (var vez in new[] { 1, 2 })
        {
            using var uow = NewUnitOfWork();
            new Pritetra.WelneDor.CEDI.Despachos(uow, NewUnitOfWork, uow.DC.planientrega.Single()).Guardar();
        }

        using (var uow = NewUnitOfWork())
        {
            // The invoice is marked Rutado after the saves.
            Assert.Equal((int)EstadoDocumento.Rutado, uow.DC.documento.Single(d => d.id == 310).estado);
            // Single proves the second save added no second flow record for the invoice. The one
            // record names the sheet and the vehicle plate.
            var flujo = Assert.Single(uow.DC.flujodoc.Where(f => f.documentID == 310));
            Assert.Equal(1, flujo.planientregaID);
            Assert.Contains("ABC123", flujo.observac);
        }
    }

    [Fact]
    public async Task Order_update_loads_the_order_with_the_sales_lines_its_supplier_can_take()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "OC1", clasedoc = ClasesComprobante.OrdenDeCompra.Codigo });
            uow.DC.Add(new tipodoc { codigo = "FC01", clasedoc = ClasesComprobante.Compras.Codigo });
            uow.DC.Add(new tipodoc { codigo = "PV", clasedoc = ClasesComprobante.Pedido.Codigo });
            uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor uno" });
            uow.DC.Add(new tercero { id = "C1", nombrecompleto = "Cliente uno" });
            uow.DC.Add(new articulo { id = "A1", codigo = "A1", nombre = "Tornillo", detalle = "Tornillo" });
            // The supplier's own reference for A1 is T-100. The loaded sales line is expected to
            // show it.
            uow.DC.Add(new provart { proveedorID = "P1", articuloID = "A1", refprovee = "T-100" });
            // the order carries its supplier as the purchase orders made here do (terceroID1)
            var orden = new documento { id = 801, tipo = "OC1", numero = "90", terceroID1 = "P1", fecha = new DateTime(2026, 3, 2) };
            orden.itarts.Add(new itart { id = 8011, articuloID = "A1", orden = 1, factorpres = 1, cantidadpres = 10, cantidad = 10 });
            uow.DC.Add(orden);
            // the purchase received from the order is its last document
            uow.DC.Add(new documento { id = 802, tipo = "FC01", numero = "1", terceroID1 = "P1", docrela1ID = 801, fecha = new DateTime(2026, 3, 5) });
            // a customer order of the article, tied to no purchase order yet
            var pedido = new documento { id = 803, tipo = "PV", numero = "5", terceroID1 = "C1", fecha = new DateTime(2026, 3, 1) };
            // The customer order's A1 line is the sales line the purchase order should offer.
            pedido.itarts.Add(new itart { id = 8031, articuloID = "A1", orden = 1, factorpres = 1, cantidadpres = 4, cantidad = 4 });
            uow.DC.Add(pedido);
            await uow.DC.SaveChangesAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            var actualiza = new ActualizaOrdenCompraViewModel(uow, NewUnitOfWork, PurchaseOrderTypeOperation.Transformar, PurchaseOrderSubModule.ServiciosPedidos);
            // Transformar mode loads order 801 together with the sales lines its supplier can
            // take.
            await actualiza.LoadOrdenCompraViewModel(801);

            Assert.Equal(801, actualiza.CurrentOrdenCompraVM.documentoID);
            var linea = Assert.Single(actualiza.CurrentOrdenCompraVM.ItartsOrdenCompraVM);
            var venta = Assert.Single(linea.ItartsPedidoVentaVMs);
            Assert.Equal((8031, "T-100"), (venta.id, venta.refprovee));
        }
    }

    /// <summary>The processed purchase 701 being legalized, with its line of 10 units.</summary>
    private static async Task SeedPurchaseBeingLegalized(UnitOfWorkEF uow)
    {
        // Manual numbering, as in the other purchase seeds.
        uow.DC.Add(new tipodoc { codigo = "FC01", clasedoc = ClasesComprobante.Compras.Codigo, consecman = true });
        uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor uno" });
        uow.DC.Add(new articulo { id = "A1", codigo = "A1", nombre = "Tornillo", detalle = "Tornillo" });
        uow.DC.Add(new bodega { codigo = "B01", nombre = "Principal" });
        // estadofludoc LegalizacionEnCurso is what puts the purchase in the in-progress
        // legalization view.
        var compra = new documento { id = 701, tipo = "FC01", numero = "5", terceroID1 = "P1", estadoproceso = (int)EstadoProcesoSistema.Procesado, estadofludoc = EstadosFludoc.LegalizacionEnCurso.Codigo, fecha = new DateTime(2026, 3, 2) };
        compra.itarts.Add(new itart { id = 7011, articuloID = "A1", bodegaID = "B01", orden = 1, factorpres = 1, cantidadpres = 10, cantidad = 10, vrunit = 3, vrprecio = 3 });
        uow.DC.Add(compra);
        await uow.DC.SaveChangesAsync();
    }

    /// <summary>The legalization view with purchase 701 loaded and put in edit, its line lowered to 7 units.</summary>
    private async Task<(WmsLegalizacionComprasViewModel, DocumentoCompraViewModel)> EditPurchaseBeingLegalized(UnitOfWorkEF uow)
    {
        // The view is set in the initializer, so CargarDocumentos loads the purchases whose
        // legalization is in progress.
        var legalizacion = new WmsLegalizacionComprasViewModel(uow, NewUnitOfWork) { VistaUIactual = WmsLegalizacionComprasViewModel.UIVistaLegalComprasEnum.LegalizacionEnCurso };
        await legalizacion.CargarDocumentos();
        var compraVM = Assert.Single(legalizacion.DocumentoscompraViewModel);
        // The lines must be loaded before editing is enabled and before a quantity is changed.
        await compraVM.CargarItarts();
        legalizacion.HabilitarEdicionCompra(compraVM);
        compraVM.ItartscompraViewModel.Single().cantidadpres = 7;
        return (legalizacion, compraVM);
    }

    [Fact]
    public async Task Undoing_the_edit_of_a_purchase_being_legalized_gives_back_the_quantities_it_had()
    {
        using (var uow = NewUnitOfWork())
        {
            await SeedPurchaseBeingLegalized(uow);
        }

        using (var uow = NewUnitOfWork())
        {
            var (legalizacion, compraVM) = await EditPurchaseBeingLegalized(uow);

            // Undoing must restore both the view's quantity and the underlying line, and leave
            // nothing pending.
            await legalizacion.DeshacerEdicionCompra();

            var item = Assert.Single(compraVM.ItartscompraViewModel);
            // Both the view value and the entity's cantidad are back to 10.
            Assert.Equal((10m, 10m), (item.cantidadpres, item.itcompra.cantidad));
            // No tracked change remains, so a later save on this unit would write nothing from the
            // abandoned edit.
            Assert.False(uow.DC.ChangeTracker.HasChanges());
        }
    }

    // A save of the edited purchase that fails (here the purchase was deleted meanwhile) leaves the
    // edit session open: the purchase can still be edited and saved again.
    [Fact]
    public async Task A_failed_save_of_the_edited_purchase_being_legalized_leaves_it_editable()
    {
        using (var uow = NewUnitOfWork())
        {
            await SeedPurchaseBeingLegalized(uow);
        }

        using (var uow = NewUnitOfWork())
        {
            var (legalizacion, _) = await EditPurchaseBeingLegalized(uow);

            // meanwhile another user deletes the purchase, so the save fails
            using (var otro = NewUnitOfWork())
                await otro.DC.documento.Where(d => d.id == 701).ExecuteDeleteAsync();

            // Any exception type is accepted. The test only needs the save to fail.
            await Assert.ThrowsAnyAsync<Exception>(() => legalizacion.FinalizarEdicionCompra());

            // After the failure the purchase is still valid for editing and still in edit mode.
            Assert.True(legalizacion.EsValidoParaEditar);
            Assert.True(legalizacion.EstaModificandoDocumento);
        }
    }

    // The receipt of a purchase-order line carries its share of the order's extra cost (freight of
    // 100 on 8 ordered): the share follows the quantity received each time it is changed.
    [Fact]
    public async Task Extra_cost_of_a_received_line_follows_each_change_of_the_quantity_received()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.Add(new tipodoc { codigo = "OC1", clasedoc = ClasesComprobante.OrdenDeCompra.Codigo });
            uow.DC.Add(new tipodoc { codigo = "FC01", clasedoc = ClasesComprobante.Compras.Codigo });
            uow.DC.Add(new tercero { id = "P1", nombrecompleto = "Proveedor uno" });
            uow.DC.Add(new articulo { id = "A1", codigo = "A1", nombre = "Tornillo", detalle = "Tornillo" });
            // The freight is a service article, so it can be charged as an extra-cost line.
            uow.DC.Add(new articulo { id = "FL", codigo = "FL", nombre = "Flete", detalle = "Flete", tipo = TiposArticulo.Servicio.Codigo });
            var orden = new documento { id = 801, tipo = "OC1", numero = "90", terceroID1 = "P1", fecha = new DateTime(2026, 3, 2) };
            orden.itarts.Add(new itart { id = 8011, articuloID = "A1", orden = 1, factorpres = 1, cantidadpres = 8, cantidad = 8, vrunit = 10 });
            // ordenpadre 1 ties the freight to the order line with orden 1, and otroscostos marks
            // it as an extra cost. Its 100 is spread over the 8 ordered units, at 12.5 each.
            orden.itarts.Add(new itart { id = 8012, articuloID = "FL", orden = 2, ordenpadre = 1, otroscostos = true, factorpres = 1, cantidadpres = 1, cantidad = 1, vrcostototal = 100 });
            uow.DC.Add(orden);
            await uow.DC.SaveChangesAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            // Loads order 801 with its last document and whether it can still be changed. Single
            // shows exactly one view is returned.
            var ordenVM = Assert.Single(await new OrdenCompraViewModel().LoadOrdenComprasConUltimoDocYPuedeModificarse(uow, 801));
            // the receipt's purchase holds a copy of each order line
            var compra = new DocCompra(uow, "FC01", "pc");
            foreach (var it in ordenVM.OrdenCompra.itarts.OrderBy(t => t.orden))
                compra.AdicionarItart(new itart { originalID = it.id, articuloID = it.articuloID, orden = it.orden, ordenpadre = it.ordenpadre, otroscostos = it.otroscostos, factorpres = 1, cantidadpres = it.cantidadpres, vrunit = it.vrunit, vrcostototal = it.vrcostototal });
            // The builder must be attached before a received quantity changes, because the freight
            // share is written into its lines.
            ordenVM.PurchaseBuilDoc = compra;
            var linea = ordenVM.ItartsOrdenCompraVM.Single(t => t.It.id == 8011);
            var flete = compra.Itarts.Single(t => t.originalID == 8012);

            linea.cantidadrecibe = 2;
            // 2 received x 12.5 = 25.
            Assert.Equal(25m, flete.vrcostototal);
            linea.cantidadrecibe = 4;
            // Raising the quantity to 4 recomputes the share from the order's 100, giving 4 x 12.5
            // = 50.
            Assert.Equal(50m, flete.vrcostototal);
        }
    }

    /// <summary>
    /// A sales order (PV, id 300) for customer C1, together with the invoice type FV1 that dispatch
    /// can turn it into.
    /// </summary>
    private static void SeedSalesOrder(UnitOfWorkEF uow)
    {
        uow.DC.Add(new tipodoc { codigo = "PV", clasedoc = ClasesComprobante.Pedido.Codigo });
        uow.DC.Add(new tipodoc { codigo = "FV1", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
        uow.DC.Add(new documento { id = 300, tipo = "PV", numero = "0000000300", terceroID1 = "C1", fecha = new DateTime(2026, 3, 2) });
    }

    [Fact]
    public async Task Dispatching_an_order_that_already_has_a_live_invoice_returns_that_invoice_and_creates_no_other()
    {
        using var uow = NewUnitOfWork();
        SeedSalesOrder(uow);
        // a cancelled invoice of the order does not count; the live one is the order's invoice
        uow.DC.Add(new documento { id = 301, tipo = "FV1", numero = "0000000001", docrela1ID = 300, anulado = true, fecha = new DateTime(2026, 3, 3) });
        // The only invoice of the order that is not cancelled.
        uow.DC.Add(new documento { id = 302, tipo = "FV1", numero = "0000000002", docrela1ID = 300, fecha = new DateTime(2026, 3, 3) });
        await uow.DC.SaveChangesAsync();

        var despachos = new Pritetra.WelneDor.CEDI.Despachos(uow, NewUnitOfWork);
        // The dispatch finds the live invoice of order 300 through docrela1ID and returns it,
        // skipping the cancelled 301.
        var factura = await despachos.ConvertirPedidoAFactura(300, EstadoCotizacion: false);

        Assert.Equal(302, factura.id);
        // Still the three seeded documents, so no new invoice was written.
        Assert.Equal(3, uow.DC.documento.Count());
    }

    [Fact]
    public async Task Dispatching_an_order_into_an_invoice_type_that_does_not_exist_is_refused()
    {
        using var uow = NewUnitOfWork();
        SeedSalesOrder(uow);
        var cedi = new LogisticsDistributionCenterSettings(uow);
        // The default invoice type for dispatching orders is set to FV9, which has no tipodoc row.
        cedi.Tipodocpredetpediafactura.Value = "FV9";
        cedi.Tipodocpredetpediafactura.Save();
        await uow.DC.SaveChangesAsync();

        var despachos = new Pritetra.WelneDor.CEDI.Despachos(uow, NewUnitOfWork);
        var ex = await Assert.ThrowsAsync<ApplicationException>(() => despachos.ConvertirPedidoAFactura(300, EstadoCotizacion: false));

        // The message is compared exactly, including its trailing space.
        Assert.Equal("No se encontró la factura de venta 'FV9' en la base de datos ", ex.Message);
        // Only the order exists, so nothing was written before the refusal.
        Assert.Equal(1, uow.DC.documento.Count());
    }
    [Fact]
    public async Task Purchase_order_draft_is_generated_as_a_purchase_order_of_the_supplier_in_presentations()
    {
        using (var uow = NewUnitOfWork())
        {
            SeedPurchaseOrderOfP1(uow);
            await uow.DC.SaveChangesAsync();
        }

        PediprovdetResult line;
        // The drafts are kept outside the unit of work so their lines can be checked after it is
        // disposed.
        List<PediprovOrdenCompraPreliminarResult> drafts;
        using (var uow = NewUnitOfWork())
        {
            var manager = new SupplierPuchasingManager(uow, NewUnitOfWork, NewSupplierOrder("P1"), SupplierPuchasingManager.MetodoPedidoProv.ReposicionMinima);
            // 25 units in boxes of 12, at 2.50 a unit
            line = new PediprovdetResult
            {
                sel = true,
                proveedorID = "P1",
                nomproveedor = "Proveedor uno",
                cantidadpres = 25,
                datosextra = ERP.Core.DatosExtra.DatosExtraHelper.AddObjectToCollection(new ItartCompraDatosExtra(), null),
                pediprovdet = new pediprovdet { articuloID = "A1", proveedorID = "P1", factorpres = 1, cantidadpres = 25, vrcostounit = 2.5m },
                PediprovdetCantidadesBodegasOrdenCompraResult = new List<PediprovdetCantidadBodegaOrdenCompraResult>
                {
                    new PediprovdetCantidadBodegaOrdenCompraResult { BodegaID = "B01", BodegaOrigenID = "B01", CantidadPres = 25, FactorPres = 12 }
                }
            };
            manager.PediProvDetResults.Add(line);
            drafts = manager.GenerarOrdenesCompraPreliminar();
            // the orders are saved first; then the document process scheduler claims their processes with
            // T-SQL (UPDATE dbo.proceso) the SQLite stand-in does not run
            var ex = await Assert.ThrowsAsync<SqliteException>(() => manager.CreateOrdenesCompraAsync());
            Assert.Contains("dbo.proceso", ex.Message);
        }

        // the draft's line is marked as crossed into a purchase order, so a second run skips it
        var draftLine = drafts.Single().pediprovdetResults.Single();
        // The flag is read back from the draft line's serialized extra data.
        Assert.True(ERP.Core.DatosExtra.DatosExtraHelper.FindObject<ItartCompraDatosExtra>(draftLine.datosextra).PediProvDetCruzado);
        // The line and its pediprovdet end up with the same extra data.
        Assert.Equal(draftLine.datosextra, draftLine.pediprovdet.datosextra);
        using (var uow = NewUnitOfWork())
        {
            var orden = uow.DC.documento.Include(d => d.itarts).Single();
            Assert.Equal("OCP", orden.tipo);
            Assert.Equal("P1", orden.terceroID1);
            var item = Assert.Single(orden.itarts);
            Assert.Equal("A1", item.articuloID);
            Assert.Equal(12m, item.factorpres);
            Assert.Equal(2m, item.cantidadpres);     // 25 / 12 = 2.08 boxes, rounded
            Assert.Equal(30m, item.vrunit);          // 2.50 x 12 a box
            Assert.Equal("B01", item.bodegaID);
        }
    }

    [Fact]
    public async Task Warehouse_split_of_a_supplier_order_line_is_ordered_in_its_own_boxes_with_freight_per_box()
    {
        using (var uow = NewUnitOfWork())
        {
            SeedPurchaseOrderOfP1(uow);
            // The freight VAT rate F0 that the line's tarivafleteID refers to.
            uow.DC.Add(new tariva { codigo = "F0" });
            await uow.DC.SaveChangesAsync();
        }

        using (var uow = NewUnitOfWork())
        {
            var manager = new SupplierPuchasingManager(uow, NewUnitOfWork, NewSupplierOrder("P1"), SupplierPuchasingManager.MetodoPedidoProv.ReposicionMinima);
            // 36 units asked in all, of which 12 go to B01, in boxes of 12 with 0.50 a unit of freight
            manager.PediProvDetResults.Add(new PediprovdetResult
            {
                sel = true,
                proveedorID = "P1",
                nomproveedor = "Proveedor uno",
                cantidadpres = 36,
                datosextra = ERP.Core.DatosExtra.DatosExtraHelper.AddObjectToCollection(new ItartCompraDatosExtra(), null),
                pediprovdet = new pediprovdet { articuloID = "A1", proveedorID = "P1", factorpres = 1, cantidadpres = 36, vrcostounit = 2.5m, vrcostoflete = 0.5m, tarivafleteID = "F0" },
                PediprovdetCantidadesBodegasOrdenCompraResult = new List<PediprovdetCantidadBodegaOrdenCompraResult>
                {
                    new PediprovdetCantidadBodegaOrdenCompraResult { BodegaID = "B01", BodegaOrigenID = "B01", CantidadPres = 12, FactorPres = 12 }
                }
            });
            // The drafts are not inspected here. Generating them is the required step before
            // CreateOrdenesCompraAsync.
            manager.GenerarOrdenesCompraPreliminar();
            var ex = await Assert.ThrowsAsync<SqliteException>(() => manager.CreateOrdenesCompraAsync());
            Assert.Contains("dbo.proceso", ex.Message);
        }

        using (var uow = NewUnitOfWork())
        {
            var its = uow.DC.documento.Include(d => d.itarts).Single().itarts;
            // The article line is told apart from the freight line by otroscostos.
            var item = Assert.Single(its, i => i.otroscostos != true);
            Assert.Equal(1m, item.cantidadpres);                  // the 12 units of B01 are one box
            var flete = Assert.Single(its, i => i.otroscostos == true);
            Assert.Equal(6m, flete.vrcostototal);                 // 0.50 x 12 a box, one box
        }
    }

    [Fact]
    public void Deleting_supplier_order_items_deletes_only_the_selected_lines()
    {
        using var uow = NewUnitOfWork();
        // No settings or rows are seeded, because deleting only works on the in-memory result
        // list.
        var manager = new SupplierPuchasingManager(uow, NewUnitOfWork, NewSupplierOrder("P1"), SupplierPuchasingManager.MetodoPedidoProv.ReposicionMinima);
        var selected = new PediprovdetResult { sel = true, pediprovdet = new pediprovdet { id = 1, articuloID = "A1" } };
        var kept = new PediprovdetResult { sel = false, pediprovdet = new pediprovdet { id = 2, articuloID = "A2" } };
        manager.PediProvDetResults.AddRange(new[] { selected, kept });

        // Removes the ticked lines from PediProvDetResults.
        manager.EliminarItemsPedidoAProveedor();

        // Same shows that the remaining entry is the unticked object itself, not a copy.
        Assert.Same(kept, Assert.Single(manager.PediProvDetResults));
    }
}
