using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Pritetra.WelneDor.FACTUREDPROG;

namespace Program.Tests;

/// <summary>
/// 021 loyalty redemption billing from a process where nothing has loaded the sales layer (ERP.Sales) yet:
/// the pre-invoice of an order is calculated by the sales document the sales layer provides and saved.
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
    public async Task Redemption_order_is_pre_invoiced_before_anything_loaded_the_sales_layer()
    {
        int pedidoID;
        using (var uow = NewUnitOfWork())
        {
            var sales = new SalesCompanySettings(uow);
            sales.TipodocParaPreFacturarPedidos.Value = "PF";
            sales.TipodocParaPreFacturarPedidos.Save();
            uow.DC.AddRange(new tipodoc { codigo = "PE", clasedoc = ClasesComprobante.Pedido.Codigo }, new tipodoc { codigo = "PF", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo, consecman = true });
            uow.DC.AddRange(new grupoctas { id = "G1", clase = "1" }, new articulo { id = "A1", codigo = "A1", nombre = "Arroz", detalle = "Arroz", grupoctasID = "G1" },
                new tercero { id = "C1", nombre = "Afiliado 1" }, new empresa { id = 1 });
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
            await manager.PreBillRedemptions(new List<PedidoVentaResult> { new PedidoVentaResult { documentID = pedidoID } });
        }

        using (var uow = NewUnitOfWork())
        {
            var prefactura = uow.DC.documento.Include(d => d.itarts).Single(d => d.tipo == "PF");
            Assert.Equal(pedidoID, prefactura.docrela1ID);
            var item = Assert.Single(prefactura.itarts);
            Assert.Equal(("A1", 2m), (item.articuloID, item.cantidadpres));
            // the order line is marked pre-invoiced; its pre-invoice line is the one marked created
            Assert.Equal((int)EstadoDocumento.PedidoPrefacturado, uow.DC.itart.Single(i => i.documentID == pedidoID).estadofactuprog);
            Assert.Equal((int)EstadoDocumento.PrefacturaCreada, item.estadofactuprog);
        }
    }
}
