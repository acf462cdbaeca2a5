using ERP.Constants;
using ERP.Constants.RecurringBilling;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Entities.Results.RecurringBilling;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor;
using Pritetra.WelneDor.AprobacionPedidos;
using Pritetra.WelneDor.FACTURECURRENTE;
using Pritetra.WelneDor.FACTUREDPROG;
using Pritetra.WelneDor.FACTUREDPUNTOS;
using Pritetra.WelneDor.Precios;

namespace Program.Tests;

/// <summary>
/// Part 021 (Pritetra.WelneDor) sales jobs on the SQLite stand-in: order approval, prices
/// from their price model, loyalty redemption billing, points billing and
/// recurring billing. Where a job reaches the given T-SQL (the approval's "Update
/// dbo.documento", the schedule's "UPDATE dbo.favrecurrprogramacion"), the test runs it up to
/// there and its name says so.
/// </summary>
// The price generation works out its prices on units of work of the process-wide ERPApplication.Current,
// which WelneDorDocumentsTests sets in its constructor: the classes run in one test collection (as
// WelneDorPayrollTests does), so never at the same time.
[Collection("Test collection for Program.Tests.WelneDorDocumentsTests")]
public class WelneDorSalesTests : IDisposable
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-wd-sales-{Guid.NewGuid():N}.db");

    private readonly string _xlsxPath = Path.Combine(Path.GetTempPath(), $"erp-wd-sales-{Guid.NewGuid():N}.xlsx");

    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";

    private UnitOfWorkEF NewUnitOfWork()
    {
        var dc = DCUtil.CreateOC2(ConnectionString);
        dc.SetConfigAppDataAccess(new ConfigAppDataAccess { CurrentTransactionEnterpriseID = 1, CurrentUser = "tester" });
        return UnitOfWorkEFFactory.Create(dc);
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
        if (File.Exists(_xlsxPath)) File.Delete(_xlsxPath);
    }

    // The credit (cartera) approval suggestion, the step before the approval's T-SQL update and
    // the SQL Server credit-limit functions.
    [Fact]
    public void Order_approval_credit_suggestion_refuses_a_customer_over_its_credit_limit_and_approves_one_within()
    {
        var filtro = new FiltroAprobaCartera { saldocartera = 1000m, saldocartvencido = 100m, diasmorainferiora = 30m };

        var dentro = new AproPedCarte_Result { saldo = 900m, saldovence = 0m, diasmora = 5m, totalped = 400m };
        var pedidosDentro = new List<Pritetra.WelneDor.AprobacionPedidos.PedidoVentaAprobaResult>
        {
            new() { documentID = 1, vrtotal = 250m },
            new() { documentID = 2, vrtotal = 150m },
        };
        AprobaPedidoVenta.SugerirAprobacionPedidoCartera(null, dentro, pedidosDentro, filtro);
        Assert.True(dentro.sel);
        Assert.All(pedidosDentro, p => Assert.True(p.sel));

        // a balance exactly at the credit limit is still within it
        var alLimite = new AproPedCarte_Result { saldo = 1000m, saldovence = 100m, diasmora = 30m };
        var pedidoAlLimite = new List<Pritetra.WelneDor.AprobacionPedidos.PedidoVentaAprobaResult> { new() { documentID = 6 } };
        AprobaPedidoVenta.SugerirAprobacionPedidoCartera(null, alLimite, pedidoAlLimite, filtro);
        Assert.True(Assert.Single(pedidoAlLimite).sel);

        // the balance is over the credit limit: every order of the customer is refused
        var fuera = new AproPedCarte_Result { saldo = 1000.01m, saldovence = 0m, diasmora = 5m, totalped = 400m };
        var pedidosFuera = new List<Pritetra.WelneDor.AprobacionPedidos.PedidoVentaAprobaResult>
        {
            new() { documentID = 3, vrtotal = 250m, sel = true },
            new() { documentID = 4, vrtotal = 150m, sel = true },
        };
        AprobaPedidoVenta.SugerirAprobacionPedidoCartera(null, fuera, pedidosFuera, filtro);
        Assert.False(fuera.sel);
        Assert.All(pedidosFuera, p => Assert.False(p.sel));

        // within the limit but with overdue days above the accepted ones: refused too
        var moroso = new AproPedCarte_Result { saldo = 100m, saldovence = 0m, diasmora = 31m };
        var pedidoMoroso = new List<Pritetra.WelneDor.AprobacionPedidos.PedidoVentaAprobaResult> { new() { documentID = 5 } };
        AprobaPedidoVenta.SugerirAprobacionPedidoCartera(null, moroso, pedidoMoroso, filtro);
        Assert.False(Assert.Single(pedidoMoroso).sel);

        // a rated customer while the filter leaves the rating empty: the rating is not checked
        var calificado = new AproPedCarte_Result { saldo = 100m, saldovence = 0m, diasmora = 5m, califica = "B" };
        var pedidoCalificado = new List<Pritetra.WelneDor.AprobacionPedidos.PedidoVentaAprobaResult> { new() { documentID = 7 } };
        AprobaPedidoVenta.SugerirAprobacionPedidoCartera(null, calificado, pedidoCalificado, filtro);
        Assert.True(Assert.Single(pedidoCalificado).sel);
    }

    // The commercial approval suggestion reads each line's article (line, brand, group) and
    // approves the order only when every line passes; the manual commercial approval of the order
    // then opens its transaction scope and stops at its T-SQL "Update dbo.documento", which SQLite has not.
    [Fact]
    public void Order_approval_commercial_suggestion_approves_an_order_whose_lines_pass_and_refuses_one_with_a_discount_over_the_limit()
    {
        int pedidoID;
        using (var uow = NewUnitOfWork())
        {
            uow.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz", lineaID = "L1", marcaID = "M1", grupoID = "G1" });
            uow.DC.articulo.Add(new articulo { id = "A2", codigo = "A2", nombre = "Frijol", lineaID = "L1", marcaID = "M2", grupoID = "G1" });
            var pedido = new documento { tipo = "PE", tipodocID = "PE", numero = "0000000001", fecha = new DateTime(2024, 3, 1), terceroID1 = "C1" };
            uow.DocumentoRepo.Add(pedido);
            uow.DC.SaveChanges();
            pedidoID = pedido.id;
        }

        using (var uow = NewUnitOfWork())
        {
            var filtro = new FiltroAprobaComercial { lineaID = "L1", PdtoMenorOigual = 10m };

            var aprobado = new Pritetra.WelneDor.AprobacionPedidos.PedidoVentaAprobaResult { documentID = pedidoID };
            var lineasAprobado = new List<PedidoDetAprob>
            {
                new() { id = 11, articuloID = "A1", pdto = 10m },
                new() { id = 12, articuloID = "A2", pdto = 0m },
            };
            AprobaPedidoVenta.SugerirAprobacionPedidoComer(uow.DC, aprobado, lineasAprobado, filtro);
            Assert.True(aprobado.sel);
            Assert.All(lineasAprobado, l => Assert.True(l.sel));

            var rechazado = new Pritetra.WelneDor.AprobacionPedidos.PedidoVentaAprobaResult { documentID = 2 };
            var lineasRechazado = new List<PedidoDetAprob>
            {
                new() { id = 21, articuloID = "A1", pdto = 10.5m },
                new() { id = 22, articuloID = "A2", pdto = 5m },
            };
            AprobaPedidoVenta.SugerirAprobacionPedidoComer(uow.DC, rechazado, lineasRechazado, filtro);
            Assert.False(rechazado.sel);
            Assert.False(lineasRechazado[0].sel);
            Assert.True(lineasRechazado[1].sel);

            var manager = new SalesOrderWorkFlowManager(uow, NewUnitOfWork);
            var aprobar = new List<ERP.Entities.Results.PedidoVentaAprobaResult> { new() { documentID = pedidoID, tipo = "PE", numero = "0000000001" } };
            var ex = Assert.Throws<SqliteException>(() => manager.EjecutarAprobacionComercialManualPedidos(aprobar));
            Assert.Contains("dbo.documento", ex.Message);
        }
    }

    // A price from its price model's method (margin on price or markup on cost) and the model's rounding, then
    // the list-wide generation: the stored prices of the articles (GetPreciosDTOs) of the lists that have a model are
    // recalculated from the articles' average cost, an article without price in such a list gets a new one, and the
    // confirmation saves them.
    [Fact]
    public async Task Prices_of_the_model_lists_are_recalculated_from_the_average_cost_and_the_confirmation_saves_them()
    {
        // the generation works out each price with VAT on a unit of work of the application: this test's database
        var anterior = ERPApplication.IsStarted ? ERPApplication.Current : null;
        ERPApplication.Start(ConnectionString, "tester");
        try
        {
            using (var uow = NewUnitOfWork())
            {
                uow.DC.empresa.Add(new empresa { id = 1, FactorRedondPrecio = 0m, UtilizaPreciosPOS = true });
                foreach (var (id, nombre) in new[] { ("A1", "Arroz"), ("A2", "Frijol"), ("A3", "Lenteja") })
                    uow.DC.articulo.Add(new articulo { id = id, codigo = id, nombre = nombre, detalle = nombre + " x 500 g", tipo = TiposArticulo.Articulo.Codigo, tarivaID = "19" });
                uow.DC.tariva.Add(new tariva { codigo = "19", piva = 19m });
                uow.DC.listprecio.Add(new listprecio { codigo = "L1", nombre = "Mayorista", modeloprecioID = 1 });
                uow.DC.listprecio.Add(new listprecio { codigo = "L2", nombre = "Manual" });      // kept by hand: no model
                uow.DC.presentacion.Add(new presentacion { id = 1, articuloID = "A1", nombrepres = "Caja x 12", factor = 12m });
                uow.DC.precio.Add(new precio { articuloID = "A1", listprecioID = "L1", valor = 1000m, valormiva = 1190m });
                uow.DC.precio.Add(new precio { articuloID = "A1", listprecioID = "L1", presentacionID = 1, valor = 12000m, valormiva = 14280m });
                uow.DC.precio.Add(new precio { articuloID = "A1", listprecioID = "L2", valor = 1500m, valormiva = 1785m });
                uow.DC.precio.Add(new precio { articuloID = "A3", listprecioID = "L1", valor = 700m, valormiva = 833m });
                // the current average costs of the company
                uow.DC.artcostoarticulo.Add(new artcostoarticulo { articuloID = "A1", empresaID = 1, fechadesde = new DateTime(2024, 1, 1), fechahasta = new DateTime(2999, 12, 31), vrcostopromedio = 800m });
                uow.DC.artcostoarticulo.Add(new artcostoarticulo { articuloID = "A2", empresaID = 1, fechadesde = new DateTime(2024, 1, 1), fechahasta = new DateTime(2999, 12, 31), vrcostopromedio = 100m });
                // model 1: 30% markup on the average cost, the company's rounding; it applies to every article
                uow.DC.modeloprecio.Add(new modeloprecio { id = 1, nombre = "Mayorista", metodocalc = metodocalcPrecio.Utilidad.Codigo, tipocostobase = TipoCostBaseCalcPrecio.CostoPromedio.Codigo, formularedondeo = FormulasRedondeo.HeredadoDeEmpresa.Codigo });
                uow.DC.artsmodelopre.Add(new artsmodelopre { modelopreID = 1, factor = 30m });
                uow.DC.SaveChanges();
            }

            using (var uow = NewUnitOfWork())
            {
                var util = new UtilModeloPrecios(uow);
                Assert.True(util.EmpresaPreciosIvaIncluido);

                string rentabilidad = metodocalcPrecio.Rentabilidad.Codigo;
                string utilidad = metodocalcPrecio.Utilidad.Codigo;

                // margin on the price: cost / (1 - 20%)
                Assert.Equal(125m, util.GetNuevoValor(20m, rentabilidad, 100m, null, 0, false));
                // markup on the cost: cost + 30%
                Assert.Equal(130m, util.GetNuevoValor(30m, utilidad, 100m, null, 0, false));
                // a markup above 100 is a multiplier: 150% of the cost
                Assert.Equal(150m, util.GetNuevoValor(150m, utilidad, 100m, null, 0, false));
                // a margin of 100% or more cannot be applied and becomes a markup: 120% of the cost
                Assert.Equal(120m, util.GetNuevoValor(120m, rentabilidad, 100m, null, 0, false));
                // the model's rounding to a multiple: 1000 + 23% = 1230, to the nearest 50 = 1250
                Assert.Equal(1250m, util.GetNuevoValor(23m, utilidad, 1000m, FormulasRedondeo.Redondmult.Codigo, 50));
                // factor 1 keeps the cost, unrounded
                Assert.Equal(99.99m, util.GetNuevoValor(1m, utilidad, 99.99m, FormulasRedondeo.Redondmult.Codigo, 50));
                // the step-by-size rounding in half mode: 1210 to the nearest 50 goes down to 1200, otherwise up to 1250
                Assert.Equal(1200m, UtilPrecios.RedondearOld(1210m, true));
                Assert.Equal(1250m, UtilPrecios.RedondearOld(1210m));

                // the price with VAT the generation stores beside it (valormiva): 125 + 19%, no company rounding set
                Assert.Equal(148.75m, UtilPrecios.GetCalcPrecio(uow, "A1", 125m, null, true, 19m, util.infoprecioemp, 1, impoconsumo: 0m));
                // the consumption tax goes after VAT, once per unit of the presentation: 250 + 19% + 2 x 300
                Assert.Equal(897.5m, UtilPrecios.GetCalcPrecio(uow, "A1", 250m, null, true, 19m, util.infoprecioemp, 2, impoconsumo: 300m));
                // the company's rounding to a multiple of 50 applies to it
                var redondeaA50 = new InfoPrecioEmpresa { FactorRedondPrecio = 50, FormulaRedondPrecios = FormulasRedondeo.Redondmult.Codigo };
                Assert.Equal(150m, UtilPrecios.GetCalcPrecio(uow, "A1", 125m, null, true, 19m, redondeaA50, 1, impoconsumo: 0m));

                // the generation for A1 and A2 (A3 is not asked for)
                util.articulosVmProcesarList = new List<ERP.Entities.Results.Article.ArticuloResult>
                {
                    new() { codigo = "A1", detalle = "Arroz x 500 g", piva = 19m },
                    new() { codigo = "A2", detalle = "Frijol x 500 g", piva = 19m },
                };
                await util.Accion_GenerarActualizacionPreciosDTO();

                Assert.DoesNotContain(util.preciosDTO, p => p.precio.articuloID == "A3");
                Assert.Equal(4, util.preciosDTO.Count);

                // A1 in L1: 800 + 30% = 1040, with VAT 1237.60 (was 1190: up 4%)
                var unidad = util.preciosDTO.Single(p => p.precio.articuloID == "A1" && p.precio.listprecioID == "L1" && p.precio.presentacionID == null);
                Assert.Equal("Arroz x 500 g", unidad.nomarticulo);
                Assert.Equal("Mayorista", unidad.nomlistprecio);
                Assert.Equal(1, unidad.ModelPrecioResult.id);
                Assert.Equal(1, unidad.factorpres);
                Assert.Equal(800m, unidad.costobase);
                Assert.Equal(1040m, unidad.precio.valor);
                Assert.Equal(1237.6m, unidad.precio.valormiva);
                Assert.Equal(1190m, unidad.vrprecioanterior);
                Assert.Equal(1237.6m, unidad.vrprecionuevo);
                Assert.Equal(ERP.Constants.TendenciaPrecio.Sube.ToString(), unidad.tendencia);
                Assert.Equal(4m, unidad.vrPorcenTendencia);
                Assert.True(unidad.sel);

                // its box of 12: the cost of 12 units, 9600 + 30% = 12480, with VAT 14851.20
                var caja = util.preciosDTO.Single(p => p.precio.articuloID == "A1" && p.precio.presentacionID == 1);
                Assert.Equal("Caja x 12", caja.nompresentacion);
                Assert.Equal(12, caja.factorpres);
                Assert.Equal(9600m, caja.costobase);
                Assert.Equal(12480m, caja.precio.valor);
                Assert.Equal(14851.2m, caja.precio.valormiva);
                Assert.True(caja.sel);

                // the list without model is shown as it is
                var manual = util.preciosDTO.Single(p => p.precio.listprecioID == "L2");
                Assert.Null(manual.ModelPrecioResult);
                Assert.Equal(1500m, manual.precio.valor);
                Assert.False(manual.sel);

                // A2 had no price in L1: a new one, 100 + 30% = 130, with VAT 154.70
                var nuevo = util.preciosDTO.Single(p => p.precio.articuloID == "A2");
                Assert.Equal(130m, nuevo.precio.valor);
                Assert.Equal(154.7m, nuevo.precio.valormiva);
                Assert.Equal(ERP.Constants.TendenciaPrecio.Nuevo.ToString(), nuevo.tendencia);
                Assert.True(nuevo.sel);

                await util.Accion_ConfirmarCambiosPrecios();
            }

            using (var uow = NewUnitOfWork())
            {
                var precios = uow.DC.precio.AsNoTracking().ToList();
                Assert.Equal(5, precios.Count);
                var unidad = precios.Single(p => p.articuloID == "A1" && p.listprecioID == "L1" && p.presentacionID == null);
                Assert.Equal(1040m, unidad.valor);
                Assert.Equal(1237.6m, unidad.valormiva);
                Assert.Equal(30m, unidad.putilidadauto);
                Assert.Equal(12480m, precios.Single(p => p.presentacionID == 1).valor);
                Assert.Equal(1500m, precios.Single(p => p.listprecioID == "L2").valor);
                Assert.Equal(700m, precios.Single(p => p.articuloID == "A3").valor);
                Assert.Equal(154.7m, precios.Single(p => p.articuloID == "A2" && p.listprecioID == "L1").valormiva);
            }
        }
        finally
        {
            ERPApplication.Current = anterior;
        }
    }

    // The pre-invoice of a loyalty-programme order, made from the order before the programme
    // billing calculates and saves it.
    [Fact]
    public void Loyalty_redemption_order_is_pre_invoiced_line_by_line_before_its_save()
    {
        int pedidoID;
        int lineaArroz, lineaFrijol;
        using (var uow = NewUnitOfWork())
        {
            var sales = new SalesCompanySettings(uow);
            sales.TipodocParaPreFacturarPedidos.Value = "PF";
            sales.TipodocParaPreFacturarPedidos.Save();
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PF", nombre = "Prefactura programa", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            uow.TerceroRepo.Add(new tercero { id = "C1", nombre = "Afiliado 1" });
            var pedido = new documento { tipo = "PE", tipodocID = "PE", numero = "0000000007", fecha = new DateTime(2024, 3, 1), terceroID1 = "C1", fideprogramaID = 3, vrtotal = 70000m };
            pedido.itarts.Add(new itart { articuloID = "A1", cantidadpres = 2m, cantidad = 2m, vrunit = 15000m, vrprecio = 15000m, vrtotal = 30000m, orden = 1 });
            pedido.itarts.Add(new itart { articuloID = "A2", cantidadpres = 4m, cantidad = 4m, vrunit = 10000m, vrprecio = 10000m, vrtotal = 40000m, orden = 2 });
            // a line with nothing left to bill is not pre-invoiced
            pedido.itarts.Add(new itart { articuloID = "A3", cantidadpres = 0m, cantidad = 0m, vrunit = 5000m, orden = 3 });
            uow.DocumentoRepo.Add(pedido);
            uow.DC.SaveChanges();
            pedidoID = pedido.id;
            lineaArroz = pedido.itarts.Single(i => i.articuloID == "A1").id;
            lineaFrijol = pedido.itarts.Single(i => i.articuloID == "A2").id;
        }

        using (var uow = NewUnitOfWork())
        {
            var pedido = uow.DocumentoRepo.GetById(pedidoID, true);
            Assert.Equal(3, pedido.itarts.Count);

            var prefactura = uow.DocumentoRepo.CreateDocumentAndApply(DocRequestType.preFacturasAnticipo, docSelecc: pedido);

            Assert.Equal("PF", prefactura.tipo);
            Assert.Equal(pedidoID, prefactura.docrela1ID);
            Assert.Equal("C1", prefactura.terceroID1);
            Assert.Equal(3, prefactura.fideprogramaID);
            Assert.Null(prefactura.numero);
            Assert.Equal(2, prefactura.itarts.Count);
            var arroz = prefactura.itarts.Single(i => i.articuloID == "A1");
            Assert.Equal(lineaArroz, arroz.itartrID);
            Assert.Equal(2m, arroz.cantidadpres);
            Assert.Equal(15000m, arroz.vrprecio);
            Assert.Equal(lineaFrijol, prefactura.itarts.Single(i => i.articuloID == "A2").itartrID);
            // the order keeps its own lines
            Assert.Equal(3, pedido.itarts.Count);

            // saved as a new document of its own
            prefactura.numero = "0000000001";
            uow.DC.SaveChanges();
            Assert.NotEqual(pedidoID, prefactura.id);
            Assert.Equal(2, uow.DC.itart.Count(i => i.documentID == prefactura.id));
        }
    }

    // The orders pending loyalty-programme billing: sales orders (with or without their
    // dispatch remission) whose lines no programme pre-invoice has taken yet.
    [Fact]
    public async Task Loyalty_programme_billing_lists_the_orders_not_yet_pre_invoiced()
    {
        using (var uow = NewUnitOfWork())
        {
            var sales = new SalesCompanySettings(uow);
            sales.TipodocParaPreFacturarPedidos.Value = "PF";
            sales.TipodocParaPreFacturarPedidos.Save();
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "RD", nombre = "Remision despacho", clasedoc = ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PF", nombre = "Prefactura programa", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            documento Pedido(string numero)
            {
                var d = new documento { tipo = "PE", tipodocID = "PE", numero = numero, fecha = new DateTime(2024, 4, 1), terceroID1 = "C1" };
                d.itarts.Add(new itart { articuloID = "A1", cantidadpres = 1m, cantidad = 1m, orden = 1 });
                uow.DocumentoRepo.Add(d);
                return d;
            }
            var despachado = Pedido("0000000001");
            var prefacturado = Pedido("0000000002");
            var sinDespacho = Pedido("0000000003");
            var anulado = Pedido("0000000004");
            anulado.anulado = true;
            uow.DC.SaveChanges();

            uow.DocumentoRepo.Add(new documento { tipo = "RD", tipodocID = "RD", numero = "0000000011", fecha = new DateTime(2024, 4, 2), terceroID1 = "C1", docrela1ID = despachado.id });
            uow.DocumentoRepo.Add(new documento { tipo = "RD", tipodocID = "RD", numero = "0000000012", fecha = new DateTime(2024, 4, 2), terceroID1 = "C1", docrela1ID = prefacturado.id });
            var prefactura = new documento { tipo = "PF", tipodocID = "PF", numero = "0000000021", fecha = new DateTime(2024, 4, 3), terceroID1 = "C1", docrela1ID = prefacturado.id };
            prefactura.itarts.Add(new itart { articuloID = "A1", cantidadpres = 1m, cantidad = 1m, orden = 1, itartrID = prefacturado.itarts.Single().id });
            uow.DocumentoRepo.Add(prefactura);
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var manager = new BillingRedemptionLoyaltyProgramManager(BillRedemtionsLoyaltyTypeOperation.PreBillRedemptions, uow, NewUnitOfWork);
            var pendientes = await manager.PF_getBillingRedemptionLoyaltyProgram(BillingRedemptionLoyaltyProgramStatusView.Pendients);

            // the dispatched order first (orders with movement documents), then the one without
            Assert.Equal(new[] { "0000000001", "0000000003" }, pendientes.Select(p => p.numero));
            Assert.All(pendientes, p => Assert.Equal("PE", p.tipo));
        }
    }

    // Before the points billing, each redeemed line is checked against its price list: a
    // line priced off the list comes back with the list price, a line without a price is reported.
    [Fact]
    public async Task Points_billing_reports_a_redeemed_line_priced_off_its_list_and_one_without_price()
    {
        int fuera, igual, sinPrecio;
        using (var uow = NewUnitOfWork())
        {
            uow.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Olla", tipo = "A" });
            uow.DC.articulo.Add(new articulo { id = "A2", codigo = "A2", nombre = "Sarten", tipo = "A" });
            uow.DC.articulo.Add(new articulo { id = "A3", codigo = "A3", nombre = "Tabla", tipo = "A" });
            uow.DC.precio.Add(new precio { articuloID = "A1", listprecioID = "PUNTOS", valor = 52000m });
            uow.DC.precio.Add(new precio { articuloID = "A2", listprecioID = "PUNTOS", valor = 30000m });
            var remision = new documento { tipo = "RD", tipodocID = "RD", numero = "0000000021", fecha = new DateTime(2024, 5, 2), terceroID1 = "C1" };
            remision.itarts.Add(new itart { articuloID = "A1", listprecioID = "PUNTOS", cantidadpres = 1m, vrprecio = 50000m, orden = 1 });
            remision.itarts.Add(new itart { articuloID = "A2", listprecioID = "PUNTOS", cantidadpres = 1m, vrprecio = 30000m, orden = 2 });
            remision.itarts.Add(new itart { articuloID = "A3", listprecioID = "PUNTOS", cantidadpres = 1m, vrprecio = 9000m, orden = 3 });
            uow.DocumentoRepo.Add(remision);
            uow.DC.SaveChanges();
            fuera = remision.itarts.Single(i => i.articuloID == "A1").id;
            igual = remision.itarts.Single(i => i.articuloID == "A2").id;
            sinPrecio = remision.itarts.Single(i => i.articuloID == "A3").id;
        }

        using (var uow = NewUnitOfWork())
        {
            var manager = new PointsRedemptionBillingManager(uow, NewUnitOfWork);
            var aCorregir = await manager.ValidateAndObtainOrderItemsToBeRecalculateSalesPrices(new List<int> { fuera, igual, sinPrecio });

            var corregida = Assert.Single(aCorregir);
            Assert.Equal(fuera, corregida.id);
            Assert.Equal(52000m, corregida.vrprecio);
            var error = Assert.Single(manager.ErrorValidations);
            Assert.Contains("A3", error);
        }
    }

    // Points balanced: a processed dispatch remittance's redemption line is split between the
    // third parties that carry its points liability (the order's billing distribution), each
    // share priced and taxed from the line's cost, and the shares add up to the line's points; the
    // spreadsheet the points billing exports is read back.
    [Fact]
    public async Task Points_of_a_redemption_line_are_split_between_its_liability_parties_and_balance()
    {
        using (var uow = NewUnitOfWork())
        {
            uow.DC.empresa.Add(new empresa { id = 1, nit = "900100200" });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "RD", nombre = "Remision despacho", clasedoc = ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo });
            uow.TerceroRepo.Add(new tercero { id = "C1", nombre = "Afiliado", nombrecompleto = "Afiliado Uno" });
            uow.TerceroRepo.Add(new tercero { id = "T1", nombre = "Aliado A", nombrecompleto = "Aliado A" });
            uow.TerceroRepo.Add(new tercero { id = "T2", nombre = "Aliado B", nombrecompleto = "Aliado B" });
            uow.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Olla", detalle = "Olla" });
            var pedido = new PedidoVentaCyrivikDatosExtra
            {
                Programa = "Puntos Club",
                DistribucionFacturacion = new List<DistribucionFacturacionDatosExtra>
                {
                    new() { TerceroID = "T1", Factor = 0.6m },
                    new() { TerceroID = "T2", Factor = 0.4m },
                },
            };
            var remision = new documento
            {
                tipo = "RD", tipodocID = "RD", numero = "0000000031", fecha = new DateTime(2024, 5, 2), terceroID1 = "C1",
                estado = (int)EstadoDocumento.Procesado, datosextra = DatosExtraHelper.AddObjectToCollection(pedido, null),
            };
            var linea = new ItartPedidoVentaCyrivikDatosExtra { PuntosRedimidos = 2000m, PorcPagoPuntos = 100m };
            remision.itarts.Add(new itart
            {
                articuloID = "A1", cantidadpres = 1m, cantidad = 1m, vrcostototal = 500m, piva = 19m, vringresoredepunto = 1000m, orden = 1,
                datosextra = DatosExtraHelper.AddObjectToCollection(linea, null),
            });
            uow.DocumentoRepo.Add(remision);
            // an invoice is not a pending remittance
            uow.TipoDocRepo.Add(new tipodoc { codigo = "FV", nombre = "Factura", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            uow.DocumentoRepo.Add(new documento { tipo = "FV", tipodocID = "FV", numero = "0000000001", fecha = new DateTime(2024, 5, 2), terceroID1 = "C1", estado = (int)EstadoDocumento.Procesado });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var vm = new PointsRedemptionBillingManagerViewModel(uow, NewUnitOfWork);
            vm.Initialize();
            var remisiones = await vm.RedemptionBillingManager.GetDocumentsResults(PointsRedemptionBillingStatusView.Pendiente);
            var remision = Assert.Single(remisiones);
            Assert.Equal("0000000031", remision.numero);
            remision.Selecciona = true;
            vm.RemisionDespachoResults.Add(remision);

            await vm.ComandoExportImportExcelPlanilla(true, _xlsxPath);
        }

        var planilla = new ExcelFileIntegration<ItartFacturaVentaRedePuntosExcel>(_xlsxPath);
        await planilla.Import();
        var filas = planilla.DataImport.OrderBy(f => f.nitterceropasivopuntos).ToList();
        Assert.Equal(2, filas.Count);
        Assert.Equal(1000m, filas.Sum(f => f.vringresopuntos));

        Assert.Equal("T1", filas[0].nitterceropasivopuntos);
        Assert.Equal("Aliado A", filas[0].nombreterceropasivopuntos);
        Assert.Equal(0.6m, filas[0].porcedistribfact);
        Assert.Equal(600m, filas[0].vringresopuntos);
        Assert.Equal(300m, filas[0].facturabasegravable); // 500 of cost x 0.6
        Assert.Equal(57m, filas[0].vriva);                // 500 x 19% x 0.6
        Assert.Equal(300m, filas[0].vringresogravado);
        Assert.Equal(300m, filas[0].vringresonogravado);  // 600 points less the taxed 300
        Assert.Equal("Puntos Club", filas[0].programa);

        Assert.Equal("T2", filas[1].nitterceropasivopuntos);
        Assert.Equal(400m, filas[1].vringresopuntos);
        Assert.Equal(200m, filas[1].facturabasegravable);
        Assert.Equal(38m, filas[1].vriva);
        Assert.Equal(200m, filas[1].vringresonogravado);
    }

    // The recurring billing templates with their lines (each line carries its article's name and points back to
    // its template), then the billing of a schedule from its template: the invoice is built through the sales
    // document factory and saved, and in the same transaction the schedule's state is written with T-SQL
    // "UPDATE dbo.favrecurrprogramacion", which SQLite has not: the job stops there and nothing is kept.
    [Fact]
    public async Task Recurring_template_lines_are_read_with_their_services_and_a_schedule_is_billed_up_to_the_schedule_update()
    {
        using (var uow = NewUnitOfWork())
        {
            var sales = new SalesCompanySettings(uow);
            sales.FavRecurrTipodocParaFactura.Value = "FV";
            sales.FavRecurrTipodocParaFactura.Save();
            uow.DC.empresa.Add(new empresa { id = 1 });
            uow.DC.areadatos.Add(new areadatos { id = 1, codigo = "01" });
            uow.DC.bodega.Add(new bodega { codigo = "B1", areadatosID = 1 });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "FV", nombre = "Factura", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo, bodegaID = "B1", areadatosID = 1, consec = 1 });
            uow.TerceroRepo.Add(new tercero { id = "C1", nombre = "Copropietario", nombrecompleto = "Copropietario Uno" });
            uow.DC.cliente.Add(new cliente { id = "C1" });
            uow.DC.fpago.Add(new fpago { codigo = "EF", detalle = "Efectivo" });
            uow.DC.condipago.Add(new condipago { codigo = "CO", nombre = "Contado", fpagoID = "EF" });
            uow.DC.articulo.Add(new articulo { id = "S1", codigo = "S1", nombre = "Administracion", detalle = "Cuota de administracion", tipo = TiposArticulo.Servicio.Codigo, tarivaID = "19", grupoctasID = "SV" });
            uow.DC.articulo.Add(new articulo { id = "S2", codigo = "S2", nombre = "Vigilancia", detalle = "Servicio de vigilancia", tipo = TiposArticulo.Servicio.Codigo, tarivaID = "19", grupoctasID = "SV" });
            uow.DC.tariva.Add(new tariva { codigo = "19", piva = 19m });
            uow.DC.grupoctas.Add(new grupoctas { id = "SV", nombre = "Servicios" });
            uow.DC.favrecurrplantilla.Add(new favrecurrplantilla { id = 1, nombre = "Apartamento" });
            uow.DC.favrecurrplantilla.Add(new favrecurrplantilla { id = 2, nombre = "Local" });
            uow.DC.favrecurrplantilladetalle.Add(new favrecurrplantilladetalle { favrecurrplantillaID = 1, articuloID = "S1", cantidadpres = 1m, valor = 250000m });
            uow.DC.favrecurrplantilladetalle.Add(new favrecurrplantilladetalle { favrecurrplantillaID = 1, articuloID = "S2", cantidadpres = 2m, valor = 40000m });
            uow.DC.favrecurrplantilladetalle.Add(new favrecurrplantilladetalle { favrecurrplantillaID = 2, articuloID = "S1", cantidadpres = 1m, valor = 400000m });
            uow.DC.SaveChanges();
        }

        using (var uow = NewUnitOfWork())
        {
            var manager = new RecurringTemplateManager(uow, NewUnitOfWork);
            var plantillas = await manager.GetTemplatesResults(PointsRedemptionBillingStatusView.Pendiente);
            Assert.Equal(new[] { "Local", "Apartamento" }, plantillas.Select(p => p.Name));

            var apartamento = plantillas.Where(p => p.Name == "Apartamento").ToList();
            var lineas = await manager.GetTemplateDetailResults(apartamento);

            Assert.Equal(2, lineas.Count);
            Assert.Same(apartamento[0].FavRecurrPlantillaDetalleResults[0].FavRecurrPlantillaResult, apartamento[0]);
            var vigilancia = lineas.Single(l => l.ArticuloID == "S2");
            Assert.Equal("Servicio de vigilancia", vigilancia.NomArticulo);
            Assert.Equal(2m, vigilancia.Cantidad);
            Assert.Equal(40000m, vigilancia.Valor);
            // the template's billed total: 250000 + 2 x 40000
            Assert.Equal(330000m, lineas.Sum(l => l.Cantidad * l.Valor));

            var billing = new RecurringBillingManager(uow, NewUnitOfWork, (_, _, _) => { });
            var programacion = new System.ComponentModel.BindingList<FavRecurrProgramacionResult>
            {
                new() { Id = 7, Estado = RecurrBillingScheduleState.TODO, ClienteID = "C1", PlantillaID = 1, CondiPagoID = "CO", FechaProgramacion = new DateTime(2024, 6, 1) },
            };
            var ex = await Assert.ThrowsAsync<SqliteException>(() => billing.GenerateInvoicesFromASchedule(programacion));
            Assert.Contains("dbo.favrecurrprogramacion", ex.Message);
        }

        using (var uow = NewUnitOfWork())
            Assert.False(uow.DC.documento.Any(d => d.tipo == "FV"));
    }

    // A data permission on an outgoing (salida) operation: the user may use only the values listed in the
    // permission's datos, not a value that is merely a part of one of them.
    [Fact]
    public void Data_permission_grants_the_listed_values_only()
    {
        var anterior = ERPApplication.IsStarted ? ERPApplication.Current : null;
        ERPApplication.Start(ConnectionString, "tester");
        try
        {
            using (var uow = NewUnitOfWork())
            {
                uow.DC.usuario.Add(new usuario { id = 1, nombre = "tester" });
                uow.DC.permiso.Add(new permiso { operacionID = nameof(AsegurableEntidadOperacion.salida), usuarioID = 1, datos = "123,45" });
                uow.DC.SaveChanges();
            }

            using (var uow = NewUnitOfWork())
            {
                Assert.True(Pritetra.WelneDor.SeguridadBD.Seguridad.TienePermisoDatos(uow.DC, AsegurableEntidadOperacion.salida, "123"));
                Assert.True(Pritetra.WelneDor.SeguridadBD.Seguridad.TienePermisoDatos(uow.DC, AsegurableEntidadOperacion.salida, "45"));
                Assert.False(Pritetra.WelneDor.SeguridadBD.Seguridad.TienePermisoDatos(uow.DC, AsegurableEntidadOperacion.salida, "12"));
                Assert.False(Pritetra.WelneDor.SeguridadBD.Seguridad.TienePermisoDatos(uow.DC, AsegurableEntidadOperacion.salida, "3,4"));
            }
        }
        finally
        {
            ERPApplication.Current = anterior;
        }
    }
}
