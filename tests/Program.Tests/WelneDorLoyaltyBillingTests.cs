using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Microsoft.Data.Sqlite;
using Pritetra.WelneDor.FACTUREDPROG;

namespace Program.Tests;

/// <summary>
/// 021 loyalty redemption billing (W13) from a process where nothing has loaded the sales layer (ERP.Sales) yet:
/// the pre-invoice of an order is calculated by the sales document the sales layer provides. The test covers the
/// step before the document factory's IS_ROLEMEMBER check (a SQL Server function).
/// </summary>
public class WelneDorLoyaltyBillingTests : IDisposable
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-wd-loyalty-{Guid.NewGuid():N}.db");

    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2($"Data Source={_dbPath};Foreign Keys=False"));

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        if (File.Exists(_dbPath)) File.Delete(_dbPath);
    }

    [Fact]
    public async Task Redemption_order_reaches_the_sales_document_before_anything_loaded_the_sales_layer()
    {
        int pedidoID;
        using (var uow = NewUnitOfWork())
        {
            var sales = new SalesCompanySettings(uow);
            sales.TipodocParaPreFacturarPedidos.Value = "PF";
            sales.TipodocParaPreFacturarPedidos.Save();
            uow.DC.AddRange(new tipodoc { codigo = "PE", clasedoc = ClasesComprobante.Pedido.Codigo }, new tipodoc { codigo = "PF", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            var pedido = new documento { tipo = "PE", numero = "7", fecha = new DateTime(2024, 3, 1), terceroID1 = "C1", fideprogramaID = 3 };
            pedido.itarts.Add(new itart { articuloID = "A1", cantidadpres = 2m, cantidad = 2m, vrprecio = 15000m, orden = 1 });
            uow.DC.Add(pedido);
            uow.DC.SaveChanges();
            pedidoID = pedido.id;
        }

        // as at the start of a process that has not touched the sales layer
        SalesDocumentCreatorAndCalc.Creator = null;
        using (var uow = NewUnitOfWork())
        {
            var manager = new BillingRedemptionLoyaltyProgramManager(BillRedemtionsLoyaltyTypeOperation.PreBillRedemptions, uow, NewUnitOfWork);
            // the sales layer's document is built; its factory then asks SQL Server for the user's role (IS_ROLEMEMBER),
            // which the SQLite stand-in does not have
            var ex = await Assert.ThrowsAsync<SqliteException>(() => manager.PreBillRedemptions(new List<PedidoVentaResult> { new PedidoVentaResult { documentID = pedidoID } }));
            Assert.Contains("IS_ROLEMEMBER", ex.Message);
        }
    }
}
