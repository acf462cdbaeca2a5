using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Services.Base;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Program.Tests;

/// <summary>
/// 013's services on the SQLite stand-in. The licence database (connection LicenciaConex) and the ERP
/// database are two SQLite files. Services that sit behind the licence gate are reached the way
/// LicHelper.GetUserOC reaches them: the user's licence row is looked up in the licence database (the gate
/// throws "La licencia no existe" without it), the ERP database is the one the licence names, and the context
/// is configured for the enterprise of the user's device (LicHelper.ConfigureERPContext).
/// </summary>
[Collection("LicHelper")]
public class ServicesTests : IDisposable
{
    private readonly string _licPath = Path.Combine(Path.GetTempPath(), $"erp-lic-{Guid.NewGuid():N}.db");
    private readonly string _erpPath = Path.Combine(Path.GetTempPath(), $"erp-svc-{Guid.NewGuid():N}.db");

    private string ErpConnectionString => $"Data Source={_erpPath};Foreign Keys=False";

    public ServicesTests()
    {
        LicHelper.AppSettingsConfiguration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:LicenciaConex"] = $"Data Source={_licPath};Foreign Keys=False",
            })
            .Build();
        LicCacheHelper.ClearCache();
    }

    public void Dispose()
    {
        LicHelper.AppSettingsConfiguration = null;
        LicCacheHelper.ClearCache();
        SqliteConnection.ClearAllPools();
        foreach (var path in new[] { _licPath, _erpPath })
            if (File.Exists(path))
                File.Delete(path);
    }

    /// <summary>A licence row for the user (mobile licence on device P1) in the licence database, and device P1 of enterprise 1 in the ERP database.</summary>
    private void CreateLicence(int userLicenseID)
    {
        using (var lic = LicHelper.GetLicensesOC())
        {
            lic.licencia.Add(new licencia { id = 7, servidorbd = _erpPath, bdmovil = "erp", usumovil = "movil", pwdmovil = "x" });
            lic.SaveChanges();
            lic.licenciamovil.Add(new licenciamovil { id = userLicenseID, licenciaID = 7, pda = "P1" });
            lic.SaveChanges();
        }
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.pda.Add(new pda { codigo = "P1", nombre = "Vendedor 1", empresaID = 1 });
            erp.SaveChanges();
        }
    }

    /// <summary>Through the licence gate: the user's licence and device, then the ERP database the licence names, for the device's enterprise.</summary>
    private ERPContext PassGate(int userLicenseID)
    {
        licencia licence = LicHelper.GetLicencia(userLicenseID);
        string codPda = LicHelper.GetPdaID(userLicenseID);
        var oc = DCUtil.CrearOC($"Data Source={licence.servidorbd};Foreign Keys=False", false, false);
        int enterpriseId = oc.pda.Where(p => p.codigo == codPda).Select(p => p.empresaID).Single().Value;
        return LicHelper.ConfigureERPContext(oc, $"Data Source={licence.servidorbd}", enterpriseId);
    }

    [Fact]
    public void Licence_gate_refuses_an_unknown_user()
    {
        CreateLicence(10);
        var ex = Assert.Throws<Exception>(() => new PremioService(11));
        Assert.Equal("La licencia no existe", ex.Message);
        Assert.Equal("La licencia no existe", Assert.Throws<Exception>(() => LicHelper.GetLicenciaMovil(11)).Message);
        Assert.Equal(0, LicCacheHelper.GetCacheCount());
    }

    // V8: the licence and tenant lookup
    [Fact]
    public void V8_licence_lookup_gives_the_users_licence_device_and_enterprise()
    {
        CreateLicence(10);
        Assert.Equal(_erpPath, LicHelper.GetLicencia(10).servidorbd);
        Assert.Equal("P1", LicHelper.GetPdaID(10));
        using var oc = PassGate(10);
        Assert.Equal(1, oc.AppDataAccessInfo.CurrentTransactionEnterpriseID);
    }

    // V1: mobile sync download (the device table, read before the sp_sync_* procedures)
    [Fact]
    public void V1_sync_download_gives_the_device_of_the_licence()
    {
        CreateLicence(10);
        using var oc = PassGate(10);
        var pdas = new DataSyncServices(oc).GetPda(LicHelper.GetPdaID(10));
        var pda = Assert.Single(pdas);
        Assert.Equal("P1", pda.codigo);
        Assert.Equal("Vendedor 1", pda.nombre);
        Assert.Empty(new DataSyncServices(oc).GetPda("P2"));
    }

    // V3: drafts are kept per user and per application
    [Fact]
    public void V3_draft_cache_keeps_each_users_documents_apart()
    {
        var cache = new DocumentsCacheHelper();
        cache.SaveString(10, "doc-1", "{\"numero\":\"1\"}");
        cache.SaveString(10, "doc-2", "{\"numero\":\"2\"}");
        cache.SaveString(11, "doc-1", "{\"numero\":\"9\"}");
        cache.SaveString(10, "doc-1", "{\"numero\":\"1b\"}");

        Assert.Equal("{\"numero\":\"1b\"}", cache.GetString(10, "doc-1"));
        Assert.Equal(2, cache.GetUserCacheCount(10));
        Assert.Equal("{\"numero\":\"9\"}", cache.GetString(11, "doc-1"));
        cache.RemoveString(10, "doc-1");
        Assert.Equal(new[] { "{\"numero\":\"2\"}" }, cache.GetAllStrings(10));
        Assert.Equal(1, cache.GetUserCacheCount(11));
    }

    // V4: integration API for master data (brands), behind the gate: a brand is created once, a repeat is
    // not inserted again, and it is read back by its code
    [Fact]
    public async Task V4_brand_service_creates_a_brand_once_and_reads_it_back()
    {
        CreateLicence(10);
        using var service = new MarcaService(PassGate(10), 10);
        Assert.Single(await service.Insert(new ERP.Entities.Integration.Marca { codigo = "M1", nombre = "Marca uno" }));
        await service.Insert(new ERP.Entities.Integration.Marca { codigo = "M1", nombre = "Marca uno" });

        var stored = Assert.Single(service.OC.marca.ToList());
        Assert.Equal("Marca uno", stored.nombre);
        Assert.Equal(2, service.RequestResponses.Count);
        Assert.Equal("Marca uno", (await service.Get("M1")).nombre);
        Assert.Null(await service.Get("M2"));
    }

    // V5: sales-order intake with 020's EntityToDtoProfile registered
    [Fact]
    public async Task V5_sales_order_service_reports_the_state_of_an_order_line()
    {
        using (var uow = UnitOfWorkEFFactory.Create(DCUtil.CrearOC(ErpConnectionString, false, false)))
        {
            uow.DC.estadofludoc.Add(new estadofludoc { id = 4, nombre = "Aprobado" });
            var doc = new documento { tipo = "PV", tipodocID = "PV", numero = "0000000100", fecha = new DateTime(2024, 3, 1) };
            doc.itarts.Add(new itart { articuloID = "A1", cantidad = 2m, vrunit = 10m, vrtotal = 20m, orden = 1, estado = 4 });
            uow.DocumentoRepo.Add(doc);
            await uow.SaveAsync();
        }

        using var provider = new ServiceCollection().AddNewSalesOrderService(ErpConnectionString).BuildServiceProvider();
        using var scope = provider.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<NewSalesOrderService>();

        var status = await service.GetProductStatus("0000000100", 1);
        Assert.Equal("Aprobado", status.StatusName);
        Assert.Equal(1, status.Position);
        Assert.Null(await service.GetProductStatus("0000000100", 2));
        Assert.Null(await service.GetProductStatus("0000000999", 1));
    }

    // V7: Pellarel orders, behind the gate: one record per order line, its event and state from the line state
    [Fact]
    public void V7_pellarel_orders_report_each_line_with_its_state()
    {
        CreateLicence(10);
        using var oc = PassGate(10);
        oc.tipodoc.Add(new tipodoc { codigo = "PV", nombre = "Pedido de venta", clasedoc = ERP.Constants.ClasesComprobante.Pedido.Codigo });
        var pedido = new documento { tipo = "PV", tipodocID = "PV", numero = "0000000100", numexterno = "RED-77", fecha = new DateTime(2024, 3, 1) };
        pedido.itarts.Add(new itart { articuloID = "A1", cantidad = 2m, vrunit = 10m, vrtotal = 20m, orden = 1, estado = (short)ERP.Constants.EstadoDocumento.SaleOrderCreated });
        pedido.itarts.Add(new itart { articuloID = "A2", cantidad = 1m, vrunit = 5m, vrtotal = 5m, orden = 2, estado = (short)ERP.Constants.EstadoDocumento.Invoiced });
        oc.documento.Add(pedido);
        oc.documento.Add(new documento { tipo = "PV", tipodocID = "PV", numero = "0000000101", fecha = new DateTime(2024, 3, 1), anulado = true });
        oc.SaveChanges();

        var service = new PedidoPellarelService(oc, 10);
        var records = service.GetPedidosPellarel(new DateTime(2024, 3, 1), new DateTime(2024, 3, 1)).ToList();

        Assert.Equal(2, records.Count);
        var first = records.Single(r => r.Orden == 1);
        Assert.Equal("RED-77", first.NumeroPedido);
        Assert.Equal("ACTESTADO", first.Evento);
        Assert.Equal("OCREQUERIDA", first.NuevoEstado);
        Assert.Equal("Fennetix", first.NITProveedor);
        var second = records.Single(r => r.Orden == 2);
        Assert.Equal("DESPACHO", second.Evento);
        Assert.Empty(service.GetPedidosPellarel(new DateTime(2024, 3, 2), new DateTime(2024, 3, 31)));
        Assert.Single(service.GetPedidosPellarel(new DateTime(2024, 3, 1), new DateTime(2024, 3, 1), ERP.Constants.EstadoDocumento.Invoiced));
    }

    // V2: route tracking uploaded from the mobile app: one row per document, updated when sent again
    [Fact]
    public void V2_route_upload_stores_each_visit_once_and_updates_it()
    {
        CreateLicence(10);
        using var oc = PassGate(10);
        var routes = new RouteServices(oc);
        var visit = new ERP.Entities.Mobile.seguimientoruta { tipo = "VIS", numero = "1", empresaID = 1, vendedorID = "V1", terceroID = "C1", fechahora = new DateTime(2024, 3, 1, 9, 0, 0), observacion = "visita" };
        routes.UpdateFollowRouteFromMobile(new List<ERP.Entities.Mobile.seguimientoruta> { visit });
        visit.observacion = "pedido tomado";
        routes.UpdateFollowRouteFromMobile(new List<ERP.Entities.Mobile.seguimientoruta> { visit });

        var stored = Assert.Single(oc.seguimientoruta.ToList());
        Assert.Equal("pedido tomado", stored.observacion);
        Assert.Equal("C1", stored.terceroID);
    }

    // V6: picking confirmation, behind the module gate (user module -> enterprise resource -> its database):
    // a confirmed quantity above the ordered one is refused and nothing is saved
    [Fact]
    public async Task V6_picking_refuses_a_confirmed_quantity_above_the_ordered_one()
    {
        using (var lic = LicHelper.GetLicensesOC())
        {
            var recurso = new licrecursoempresa { id = 3, cadenaconexiondb = ErpConnectionString, descripcion = "Empresa 1" };
            var modulo = new licmoduloempresa { id = 4, recursoempresaID = 3, modulo = 1, licrecursoempresa = recurso };
            lic.licusuariomodulo.Add(new licusuariomodulo { id = 20, tercerousuario = "U1", licmoduloempresa = modulo });
            lic.SaveChanges();
        }
        int itemID;
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.tipodoc.Add(new tipodoc { codigo = "PV", nombre = "Pedido de venta", clasedoc = ERP.Constants.ClasesComprobante.Pedido.Codigo });
            erp.articulo.Add(new articulo { id = "A1", codigo = "A1", detalle = "Articulo uno", grupoctas = new grupoctas { id = "G1", clase = "1" } });
            erp.empresa.Add(new empresa { id = 1, nombre = "Empresa 1" });
            erp.tercero.Add(new tercero { id = "C1", nombrecompleto = "Cliente uno" });
            var pedido = new documento { tipo = "PV", tipodocID = "PV", numero = "0000000100", fecha = new DateTime(2024, 3, 1), empresaID = 1, terceroID1 = "C1" };
            var line = new itart { articuloID = "A1", cantidad = 5m, cantidadpres = 5m, factorpres = 1m, vrunit = 10m, vrtotal = 50m, orden = 1 };
            pedido.itarts.Add(line);
            erp.documento.Add(pedido);
            erp.SaveChanges();
            itemID = line.id;
        }

        Assert.Throws<Exception>(() => new CEDIServices(21));
        using var cedi = new CEDIServices(20);
        var doc = cedi.OC.documento.Single();
        var ex = await Assert.ThrowsAsync<ApplicationException>(() => cedi.SalesOrderItemConfirmQuantity(new List<ERP.Entities.Results.SalesOrderConfirmPickingItemResult>
        {
            new ERP.Entities.Results.SalesOrderConfirmPickingItemResult { DocumentID = doc.id, Id = itemID, CantidadConfirmada = 7m },
        }));
        Assert.Contains("cantidad original: 5", ex.Message);
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        Assert.Equal(5m, check.itart.Single().cantidadpres);
    }

    // V9: QR image of the "label,value" pairs
    [Fact]
    public void V9_qr_service_draws_a_png_of_the_label_value_pairs()
    {
        var service = new QRGeneratorService();
        byte[] png = service.GetQRImage("[\"Total,100\",\"NIT,900123\"]");
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4).ToArray());
        Assert.Null(service.GetQRImage("[\"sin valor\",\"a,b,c\"]"));
    }
}
