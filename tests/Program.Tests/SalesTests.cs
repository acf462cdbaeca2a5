// Sales (005) tests, built only when 005 compiles: define SALES_BUILDS in the test project (and reference
// 005_ERPSales/ERP.Sales.csproj) once what 005_ERPSales/NEEDS.md lists is in. Run at 23:47 UTC against
// stand-ins for those members: all passed (S2 needs ERP.Core's Itarts to follow Documento.itarts, see NEEDS.md).
#if SALES_BUILDS
using ERP.Core.Exceptions;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Sales.Promotions;
using ERP.Sales;
using Microsoft.Data.Sqlite;

namespace Program.Tests;

/// <summary>
/// 005 (ERP.Sales) on the SQLite stand-in of the ERP database (DCUtil.CreateOC2 on "Data Source=....db").
/// S1: a sales invoice with two items is built, priced, totalled, paid and validated; its save runs every rule
/// up to the promotions' stored procedure (T-SQL, which only the SQL Server host answers). Then the rules it rests on.
/// </summary>
public class SalesTests : IDisposable
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-sales-{Guid.NewGuid():N}.db");
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));
    public void Dispose() { SqliteConnection.ClearAllPools(); if (File.Exists(_dbPath)) File.Delete(_dbPath); }

    /// <summary>An invoice type, the company, a customer, two articles and cash; and a saved invoice header for them
    /// (the CREE withholding already set, since finding it is a T-SQL function).</summary>
    private static documento Seed(UnitOfWorkEF uow)
    {
        uow.GetRepository<tipodoc>().Add(new tipodoc { codigo = "FV", nombre = "Factura", clasedoc = "FV", bodegaID = "B1" });
        uow.GetRepository<empresa>().Add(new empresa { id = 1, nombre = "Empresa" });
        uow.GetRepository<tercero>().Add(new tercero { id = "C1", nombre = "Cliente Uno" });
        uow.GetRepository<fpago>().Add(new fpago { codigo = "EF", detalle = "Efectivo" });
        uow.GetRepository<grupoctas>().Add(new grupoctas { id = "G1", clase = "1" });
        uow.GetRepository<articulo>().Add(new articulo { id = "A1", codigo = "A1", nombre = "Tornillo", grupoctasID = "G1" });
        uow.GetRepository<articulo>().Add(new articulo { id = "A2", codigo = "A2", nombre = "Tuerca", grupoctasID = "G1" });
        var d = new documento { tipo = "FV", numero = "0000000001", fecha = new DateTime(2026, 1, 15), terceroID1 = "C1", bodegaID = "B1" };
        uow.GetRepository<documento>().Add(d);
        uow.Save();
        return d;
    }

    private static itart Line(SalesDocument doc, string articuloID, decimal cant, decimal precio)
    {
        var it = doc.CreateItart(articuloID, cant);
        doc.SetVrUnit(precio, it, false);
        doc.AddItart(it);
        return it;
    }

    [Fact]
    public void S1_invoice_with_two_items_is_totalled_paid_and_validated_up_to_the_promotions_procedure()
    {
        using var uow = NewUnitOfWork();
        var doc = new SalesDocument(uow, Seed(uow), null);
        doc.SetCliente("C1");
        Assert.Equal("C1", doc.Documento.terceroID1);

        Line(doc, "A1", 2m, 1000m);
        Line(doc, "A2", 3m, 500m);
        Assert.Equal(2, doc.Documento.itarts.Count);
        Assert.Equal(3500m, doc.Documento.vrsubtotal);
        Assert.Equal(3500m, doc.Documento.vrtotal);

        doc.AddItfpago(uow.GetRepository<fpago>().Get(f => f.codigo == "EF"), 3500m);
        Assert.Equal(0m, doc.CalcularDiferenciaVrfpago());

        // Every rule before the discount ceilings passes; those read the promotions through a T-SQL procedure.
        var ex = Assert.Throws<ApplicationException>(() => doc.SaveAsync(validateItFpago: true, crearEnTransaccionSql: false).GetAwaiter().GetResult());
        Assert.Contains("topes de descuento", ex.Message);
        Assert.IsType<SqliteException>(ex.InnerException);
    }

    [Fact]
    public void S1_rule_an_invoice_without_payment_is_refused()
    {
        using var uow = NewUnitOfWork();
        var doc = new SalesDocument(uow, Seed(uow), null);
        doc.SetCliente("C1");
        Line(doc, "A1", 1m, 1000m);
        var ex = Assert.Throws<ValidationException>(() => doc.SaveAsync(validateItFpago: true, crearEnTransaccionSql: false).GetAwaiter().GetResult());
        Assert.Contains("forma de pago", ex.Message);
    }

    [Fact]
    public void S1_rules_an_item_with_quantity_zero_or_without_price_is_refused()
    {
        using var uow = NewUnitOfWork();
        var doc = new SalesDocument(uow, Seed(uow), null);
        doc.SetCliente("C1");
        var sinCantidad = doc.CreateItart("A1", 0m);
        doc.SetVrUnit(1000m, sinCantidad, false);
        Assert.Contains("cantidad", Assert.Throws<ValidationException>(() => doc.ValidarItem(sinCantidad)).Message);

        var sinPrecio = doc.CreateItart("A2", 1m);
        Assert.Contains("precio", Assert.Throws<ValidationException>(() => doc.ValidarItem(sinPrecio)).Message);

        var bueno = doc.CreateItart(uow.GetRepository<articulo>().Get(a => a.id == "A2"), 500m, 1m);
        Assert.Equal(500m, bueno.vrprecio);
        doc.ValidarItem(bueno);
    }
    [Fact]
    public void S4_cash_receipt_withholding_follows_the_rate_minimum_base_and_customer()
    {
        using var uow = NewUnitOfWork();
        Seed(uow);
        uow.GetRepository<tipodoc>().Add(new tipodoc { codigo = "RC", nombre = "Recibo de caja", clasedoc = "RC" });
        var rc = new documento { tipo = "RC", numero = "0000000001", fecha = new DateTime(2026, 1, 20), terceroID1 = "C1" };
        uow.GetRepository<documento>().Add(rc);
        uow.Save();
        var recibo = new ReceiptDocument(uow, rc, null);
        var reteFuente = new tarete { codigo = "RF25", porcentaje = 2.5m, baseminima = 100000m };

        Assert.Equal(25000m, recibo.GetCalculoReteFte(reteFuente, 1000000m));
        Assert.Equal(0m, recibo.GetCalculoReteFte(reteFuente, 50000m));   // below the rate's minimum base
        Assert.Equal(0m, recibo.GetCalculoReteFte(null, 1000000m));

        recibo.ValidaBaseMinimaImpuestos = false;                           // minimum base not checked
        Assert.Equal(1250m, recibo.GetCalculoReteFte(reteFuente, 50000m));

        recibo.ValidaBaseMinimaImpuestos = true;
        recibo.Cliente.retetodo = true;                                     // customer withheld on every amount
        Assert.Equal(1250m, recibo.GetCalculoReteFte(reteFuente, 50000m));
    }
    [Fact]
    public void S2_promotion_applies_when_the_document_reaches_its_condition()
    {
        using var uow = NewUnitOfWork();
        var doc = new SalesDocument(uow, Seed(uow), null);
        doc.SetCliente("C1");
        Line(doc, "A1", 2m, 1000m);
        Line(doc, "A2", 3m, 500m);                                          // 3500 in all

        PromocionResult Promo(decimal monto)
        {
            var promo = new PromocionResult { id = 1, nombre = "Compra mayor", tipobeneficio = "D", fdesde = new DateTime(2026, 1, 1), fhasta = new DateTime(2026, 12, 31) };
            promo.ArtsPromoResults.Add(new ArtsPromoResult { promocionID = 1, articuloID = "A1", cantidad = 1m });
            promo.CondicionPromoResults.Add(new CondicionPromoResult { id = 1, promocionID = 1, PromocionResult = promo, montovalor = monto, vrveneficio = 10m });
            return promo;
        }

        var alcanzada = Promo(3000m);
        Assert.True(doc.EsValidaPromocionParaDoc(alcanzada));
        Assert.Equal(3000m, alcanzada.CondicionDefinitiva.montovalor);
        Assert.False(doc.EsValidaPromocionParaDoc(Promo(4000m)));
    }
    [Fact]
    public async Task S6_sales_goals_exported_to_excel_are_read_back_into_the_sheet()
    {
        using var uow = NewUnitOfWork();
        var vm = new ERP.Sales.ViewModels.MetasManagerViewModel(uow, NewUnitOfWork) { FechaFiltroMeta = new DateTime(2026, 3, 10) };
        vm.InitializeGoalManager();
        var meta = new ERP.Entities.Results.MetaResult { Id = 7, Nombre = "Marzo", DimensionMeta = (int)ERP.DAL.Core.DimensionMeta.VendedorMarca };
        vm.CurrentMetaResult = meta;
        vm.GoalManag.CurrentMetaResult = meta;
        vm.GoalManag.AddNewMetaItemResult(new ERP.DAL.Core.MetaItemResult { VendedorID = "V1", MarcaID = "M1" }, vm.FechaFiltroMetaPrimerDia, vm.FechaFiltroMetaUltimoDiaMes);
        vm.GoalManag.AddNewMetaItemResult(new ERP.DAL.Core.MetaItemResult { VendedorID = "V2", MarcaID = "M1" }, vm.FechaFiltroMetaPrimerDia, vm.FechaFiltroMetaUltimoDiaMes);
        vm.GoalManag.AddNewMetaItemResult(new ERP.DAL.Core.MetaItemResult { VendedorID = "V1", MarcaID = "M1" }, vm.FechaFiltroMetaPrimerDia, vm.FechaFiltroMetaUltimoDiaMes); // same key: not added
        Assert.Equal(2, vm.MetaItemPlanillaAddEditResults.Count);

        string xlsx = Path.Combine(Path.GetTempPath(), $"metas-{Guid.NewGuid():N}.xlsx");
        try
        {
            vm.ExportMetaItemResultsToExcel(xlsx);
            Assert.True(new FileInfo(xlsx).Length > 0);
            vm.GoalManag.DeleteMetaItemAll();
            Assert.Empty(vm.MetaItemPlanillaAddEditResults);

            await vm.ImportFromExcelAsMetaItemResults(xlsx);
            Assert.Equal(new[] { "V1", "V2" }, vm.MetaItemPlanillaAddEditResults.Select(r => r.VendedorID).OrderBy(v => v));
            Assert.All(vm.MetaItemPlanillaAddEditResults, r => { Assert.Equal("M1", r.MarcaID); Assert.Equal(7, r.MetaID); Assert.Equal(new DateTime(2026, 3, 1), r.Fdesde); });
        }
        finally { if (File.Exists(xlsx)) File.Delete(xlsx); }
    }
}
#endif
