using System.Net;
using System.Net.Sockets;
using System.Text;
using ERP.Constants;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Services.Base;
using Fennetix.EDocuments.Constants;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Program.Tests;

/// <summary>
/// 013's services on the SQLite stand-in. The licence database (connection LicenciaConex) and the ERP
/// database are two SQLite files. Services that sit behind the licence gate are reached the way
/// LicHelper.GetUserOC reaches them: the user's licence row is looked up in the licence database (the gate
/// throws "La licencia no existe" without it), the ERP database is the one the licence names, and the context
/// is configured for the enterprise of the user's device (LicHelper.ConfigureERPContext).
/// One collection with the EB tests: the electronic-invoice upload test points the shared
/// BaseErpSecuredHttpModel.AuthorityUrls at its own listener, as they do.
/// </summary>
[Collection("EB e-documents")]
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
            erp.pda.Add(new pda { codigo = "P1", nombre = "Vendedor 1", empresaID = 1, vendedorID = "V1" });
            erp.SaveChanges();
        }
    }

    /// <summary>
    /// Through the licence gate: the user's licence and device, then the ERP database the licence names, for the device's
    /// enterprise; dialect: on IntegrationExternalTests.SqlServerDialectConnection (SQL Server's schema dbo).
    /// </summary>
    private ERPContext PassGate(int userLicenseID, bool dialect = false)
    {
        licencia licence = LicHelper.GetLicencia(userLicenseID);
        string codPda = LicHelper.GetPdaID(userLicenseID);
        string connectionString = $"Data Source={licence.servidorbd};Foreign Keys=False";
        var oc = dialect ? IntegrationExternalTests.DialectContext(connectionString) : DCUtil.CrearOC(connectionString);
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

    // The licence and tenant lookup
    [Fact]
    public void V8_licence_lookup_gives_the_users_licence_device_enterprise_and_applications()
    {
        CreateLicence(10);
        Assert.Equal(_erpPath, LicHelper.GetLicencia(10).servidorbd);
        Assert.Equal("P1", LicHelper.GetPdaID(10));
        using var oc = PassGate(10);
        Assert.Equal(1, oc.AppDataAccessInfo.CurrentTransactionEnterpriseID);

        // the user's ERP module (platform ERP5) comes under the application that holds it
        using (var lic = LicHelper.GetLicensesOC())
        {
            var modulo = new licmoduloempresa { id = 4, recursoempresaID = 3, modulo = (short)Fennetix.Licensing.Constants.ERP5PlatformModuleIds.BillingAndSales, licrecursoempresa = new licrecursoempresa { id = 3, descripcion = "Empresa 1" } };
            lic.licusuariomodulo.Add(new licusuariomodulo { id = 20, tercerousuario = "U1", licmoduloempresa = modulo });
            lic.licrecurso.Add(new licrecurso { id = 2, cuentausuarioID = 1 });
            lic.licrecursoempresa.Add(new licrecursoempresa { id = 5, recursoID = 2, seriallicencia = "S-1" });
            lic.licrecursoversionaplicacion.AddRange(new licrecursoversionaplicacion { id = 1, recursoID = 2, aplicacion = (int)ERP.Lic.Applications.POS, vmayor = 1, vmenor = 2 },
                new licrecursoversionaplicacion { id = 2, recursoID = 2, aplicacion = (int)ERP.Lic.Applications.POS, vmayor = 1, vmenor = 10 });
            lic.SaveChanges();
        }
        using (var lic = LicHelper.GetLicensesOC())
        {
            // the application versions of the account, of the serial (the latest) and those newer than 1.2
            var licenses = new LicenseServices(lic);
            Assert.Equal(new[] { 2, 10 }, licenses.GetLicRecursoVersionAplicacionResults(1).Select(v => v.vmenor));
            Assert.Equal(10, licenses.GetLicRecursoUltimaVersionAplicacionPorSerialLicencia("S-1", ERP.Lic.Applications.POS).vmenor);
            Assert.Equal(10, Assert.Single(licenses.GetVersionappResults((int)ERP.Lic.Applications.POS, 1, 2, 0, 0)).vmenor);
        }
        var app = Assert.Single(Assert.Single(LicPlatformHelper.GetEmpresasAplicacionesYModulos("U1")).Applications);
        Assert.Equal(((int)Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.ERP, (int)Fennetix.Licensing.Constants.ERP5PlatformModuleIds.BillingAndSales),
            (app.Id, Assert.Single(app.Modules).Id));
    }

    // Mobile sync download (the device table, read before the sp_sync_* procedures) and the document types of
    // the device's seller
    [Fact]
    public async Task V1_sync_download_gives_the_device_of_the_licence_and_its_document_types()
    {
        CreateLicence(10);
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.tipodoc.Add(new tipodoc { codigo = "PE1", nombre = "Pedido V1", vendedorID = "V1" });
            erp.tipodoc.Add(new tipodoc { codigo = "PE2", nombre = "Pedido V2", vendedorID = "V2" });
            erp.SaveChanges();
        }
        using var oc = PassGate(10);
        Assert.Equal("PE1", Assert.Single(await new SalesApplicationService(oc, 10).GetValidTipodocs()).codigo);
        var pdas = new DataSyncServices(oc).GetPda(LicHelper.GetPdaID(10));
        var pda = Assert.Single(pdas);
        Assert.Equal("P1", pda.codigo);
        Assert.Equal("Vendedor 1", pda.nombre);
        Assert.Empty(new DataSyncServices(oc).GetPda("P2"));
        // the change notification's row type is in the model: it reads SQL Server's change tracking (not on the stand-in)
        var ex = Assert.Throws<SqliteException>(() => new SyncHelper(oc).GetNotificationChangeTables(new List<ERP.Entities.Mobile.versiontabla> { new() { nombre = "articulo" } }));
        Assert.Contains("change_tracking_tables", ex.Message);
    }

    // Drafts are kept per user and per application; a new order draft is made from the tables, edited call by
    // call (a line, the customer, its default payment's method) and saved once; a split payment saves with both rows,
    // payments over the total are refused
    [Fact]
    public async Task V3_draft_cache_keeps_each_users_documents_apart_and_a_new_order_is_drafted()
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

        // a new order draft for a customer, behind the gate, kept in the application's cache
        CreateLicence(10);
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.empresa.Add(new empresa { id = 1, nombre = "Empresa" });
            erp.tipodoc.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo, bodegaID = "B1", fpagoID = "EF", areadatosID = 1 });
            erp.areadatos.Add(new areadatos { id = 1, codigo = "AD", empresaID = 1 });
            erp.bodega.Add(new bodega { codigo = "B1", nombre = "Principal" });
            erp.fpago.Add(new fpago { codigo = "EF", detalle = "Efectivo" });
            erp.fpago.Add(new fpago { codigo = "TC", detalle = "Tarjeta" });
            erp.listprecio.Add(new listprecio { codigo = "L1" });
            erp.tercero.Add(new tercero { id = "C1", nombre = "Cliente Uno", nombrecompleto = "Cliente Uno" });
            erp.cliente.Add(new cliente { id = "C1", listprecioID = "L1" });
            erp.tariva.Add(new tariva { codigo = "19", piva = 19m });
            erp.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz", detalle = "Arroz", tipo = "A", tarivaID = "19", grupo = new grupo { codigo = "G1", nombre = "Granos" }, grupoctas = new grupoctas { id = "GC", clase = "1" }, articulobase = new articulobase { id = 1L, codigo = "A1" } });
            erp.precio.Add(new precio { articuloID = "A1", listprecioID = "L1", valor = 1000m, vigenciaInicial = new DateTime(2020, 1, 1) });
            erp.tariva.Add(new tariva { codigo = "0", piva = 0m });
            erp.articulo.Add(new articulo { id = "A2", codigo = "A2", nombre = "Aceite", detalle = "Aceite", tipo = "A", tarivaID = "0", grupoID = "G1", grupoctasID = "GC", articulobase = new articulobase { id = 2L, codigo = "A2" } });
            erp.precio.Add(new precio { articuloID = "A2", listprecioID = "L1", valor = 19900m, vigenciaInicial = new DateTime(2020, 1, 1) });
            erp.SaveChanges();
        }
        var draft = new SalesDocumentService(PassGate(10), 10).CreateNew("PE", "C1");
        Assert.Equal(("PE", "C1"), (draft.Documento.tipo, draft.Documento.terceroID1));
        Assert.NotNull(DocumentsCacheHelper.CacheVentapp.GetString(10, draft.DocumentTempID.ToString()));

        // the draft edited call by call, each on a fresh service, and saved once with its default payment's method changed
        Guid temp = draft.DocumentTempID.Value;
        SalesDocumentService Service() => new(PassGate(10), 10);
        Assert.Equal("A1", (await Service().CreateNewItart(temp, "A1")).CurrentItart.articulo.codigo);
        Assert.Equal(1190m, Service().ConfirmNewItart(temp).Documento.vrtotal);
        Assert.Equal("C1", Service().GetEdit(temp).Cliente.id);
        var edited = Service().EditItfpago(temp, 0, fpagoID: "TC");
        Assert.Equal((1190m, "TC", (int?)1), (edited.Documento.vrtotal, Assert.Single(edited.Documento.itfpagos).fpagoID, (int?)edited.Documento.areadatos));
        await Service().SaveDocument(temp);
        // a 19,900 draft with a TC payment confirmed beside its default EF one
        async Task<Guid> DraftWithTc(decimal vrfpago)
        {
            var id = Service().CreateNew("PE", "C1").DocumentTempID.Value;
            await Service().CreateNewItart(id, "A2");
            Service().ConfirmNewItart(id);
            Service().CreateNewItfpago(id, "TC");
            Service().EditItfpago(id, -1, vrfpago: vrfpago, confirm: true);
            return id;
        }
        var split = await DraftWithTc(9900m);
        Service().EditItfpago(split, 0, vrfpago: 10000m);
        await Service().SaveDocument(split);
        // a full payment confirmed beside the default one is refused at save
        var twice = await DraftWithTc(19900m);
        Assert.Contains("diferente al total del documento. La diferencia es de -19", (await Assert.ThrowsAsync<ERP.Core.Exceptions.ValidationException>(() => Service().SaveDocument(twice))).Message);
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        Assert.Equal(new[] { 1190m, 19900m }, check.documento.AsNoTracking().OrderBy(d => d.id).Select(d => d.vrtotal));
        var pagos = check.itfpago.AsNoTracking().OrderBy(f => f.documentID).ThenBy(f => f.orden).ToList().GroupBy(f => f.documentID);
        Assert.Equal(new[] { "TC 1190", "EF 10000 TC 9900" }, pagos.Select(g => string.Join(" ", g.Select(f => $"{f.fpagoID} {f.vrfpago:0}"))));
    }

    // Integration API for master data, behind the gate: a brand is created once, a repeat is not inserted
    // again, and it is read back by its code; an article is created with its base article
    [Fact]
    public async Task V4_master_data_services_create_a_brand_once_and_an_article()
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

        // an article, with its base article, keyed on its code
        using var articles = new ArticleService(PassGate(10), 10);
        Assert.Equal("Artículo creado exitosamente", Assert.Single(await articles.InsertArticle(new ERP.Entities.Integration.Articulo { codigo = "A1", detalle = "Arroz" })).Message);
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        var article = check.articulo.Include(a => a.articulobase).Single();
        Assert.Equal(("A1", "A1", "Arroz"), (article.id, article.articulobase.codigo, article.detalle));

        // a new price (no id given) is reported by the id it was stored under
        using var prices = new PriceService(PassGate(10), 10);
        var priceResponse = Assert.Single(await prices.Insert(new Precio { articuloID = "A1", listprecioID = "L1", valor = 1000m, vigenciaInicial = new DateTime(2024, 1, 1) }));
        Assert.Equal(check.precio.AsNoTracking().Single().id.ToString(), priceResponse.Id);

        // a batch of thirds: a salesman and a customer naming it are each stored once
        using var thirds = new ThirdService(PassGate(10), 10);
        var thirdsResponse = Assert.Single(await thirds.CreateOrUpdateInBatch(new List<ERP.Lic.ThirdParty>
        {
            new() { id = "V9", nombre = "Vendedor nueve", esvendedor = true },
            new() { id = "C9", nombre = "Cliente nueve", SalesmanCustomers = new() { new() { clienteID = "C9", vendedorID = "V9" } } },
        }));
        Assert.Equal(ERP.Constants.Others.ResponseTypeMessage.Ok, thirdsResponse.ResponseType);
        Assert.Equal(new[] { "C9", "V9" }, check.tercero.AsNoTracking().Select(t => t.id).OrderBy(id => id));

        // a purchase agreement's detail updated with a new cost and year: the detail and the article's last cost take
        // them, the header keeps its open-ended validity
        using var agreements = new PurchaseAgreementService(PassGate(10), 10);
        ERP.Entities.Integration.ProvArt Agreement(int id, decimal cost, int year) => new()
            { id = id, articuloID = "A1", proveedorID = "V9", activo = true, fechadesde = new DateTime(year, 1, 1), fechahasta = new DateTime(year, 12, 31), vrcosto = cost };
        await agreements.InsertProvArt(new() { Agreement(0, 500m, 2024) });
        await agreements.UpdateProvart(new() { Agreement(check.provartdetalle.AsNoTracking().Single().id, 600m, 2025) });
        var header = check.provart.AsNoTracking().Single();
        Assert.Equal((new DateTime(1900, 1, 1), new DateTime(2999, 12, 31)), (header.fechadesde, header.fechahasta));
        Assert.Equal((600m, 2025), (check.provartdetalle.AsNoTracking().Single().vrcosto, check.provartdetalle.AsNoTracking().Single().fechadesde.Year));
        Assert.Equal(600m, check.articulo.AsNoTracking().Single().ultcosto);
    }

    // The Pellarel prize characteristics, behind the gate: each prize article lists its variants' values, in force
    // while the article is active
    [Fact]
    public void V4_prize_characteristics_are_in_force_for_an_active_article_and_not_for_an_inactive_one()
    {
        CreateLicence(10);
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.artatributo.Add(new artatributo { id = 3, nombre = "Color" });
            erp.artvalor.Add(new artvalor { id = 8, artvalortexto = new artvalortexto { valortexto = "Rojo" } });
            foreach (var (codigo, padre, variante, inactivo) in new[] { ("P1", 1L, 11L, false), ("P2", 2L, 12L, true) })
            {
                erp.articulobase.Add(new articulobase { id = padre, codigo = codigo });
                erp.articulobase.Add(new articulobase { id = variante, articulobasepadreID = padre, codigo = codigo + "-R", nombrebusqueda = codigo + " rojo" });
                erp.articulo.Add(new articulo { id = codigo, codigo = codigo, detalle = "Premio " + codigo, codigoext = "7" + padre, entidadderivada = 2, articulobaseID = padre, inactivo = inactivo });
                erp.artvariantecombinacion.Add(new artvariantecombinacion { id = (int)variante, articulobasevarianteID = variante, atributoID = 3, valorID = 8 });
            }
            erp.SaveChanges();
        }

        using var service = new PremioCaracteristicaService(PassGate(10), 10);
        var detalles = service.GetPremiosCaracteristicasPellarel().ToDictionary(p => p.PremioPadre.Codigo, p => Assert.Single(p.Detalle));

        Assert.Equal(("P1-R", "Rojo", true), (detalles["P1"].IDPremioHomologo, detalles["P1"].ValorTexto, detalles["P1"].Vigente));
        Assert.False(detalles["P2"].Vigente);
    }

    // Sales-order intake with 020's EntityToDtoProfile registered: the state of an order line, and a new order
    [Fact]
    public async Task V5_sales_order_service_reports_the_state_of_an_order_line_and_creates_an_order()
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

        // a new order for a known customer: the customer takes the city of the order's code (57 + code)
        using (var uow = UnitOfWorkEFFactory.Create(DCUtil.CrearOC(ErpConnectionString, false, false)))
        {
            // manual numbering: the order keeps the number it comes with (the automatic one is a T-SQL update)
            uow.DC.tipodoc.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo, bodegaID = "B1", consecman = true });
            uow.DC.empresa.Add(new empresa { id = 1, nombre = "Empresa", NumDecimalesCant = 2 });
            uow.DC.areadatos.Add(new areadatos { id = 1, codigo = "AD", empresaID = 1 });
            uow.DC.bodega.Add(new bodega { codigo = "B1", nombre = "Principal" });
            uow.DC.listprecio.Add(new listprecio { codigo = "002" });
            uow.DC.tariva.Add(new tariva { codigo = "19", piva = 19m });
            uow.DC.ciudad.Add(new ciudad { codigo = "11001", nombre = "Bogotá" });
            uow.DC.fpago.Add(new fpago { codigo = "01", detalle = "Efectivo" });
            uow.DC.tercero.Add(new tercero { id = "C1", nombre = "Cliente Uno", nombrecompleto = "Cliente Uno", ciudadID = "05001" });
            uow.DC.cliente.Add(new cliente { id = "C1", listprecioID = "002" });
            uow.DC.tercero.Add(new tercero { id = "V1", nombre = "Vendedor Uno", nombrecompleto = "Vendedor Uno" });
            uow.DC.articulo.Add(new articulo { id = "A1", codigo = "A1", detalle = "Artículo A1", tipo = "A", tarivaID = "19", grupoctas = new grupoctas { id = "G1", clase = "1" }, articulobase = new articulobase { id = 1L, codigo = "A1" } });
            await uow.SaveAsync();
        }
        var created = await service.Create(new ERP.Entities.DTO.SalesHeaderDto
        {
            SalesType = "PE", SalesNumber = "200", SalesDate = new DateTime(2024, 3, 1), CustomerId = "C1", CustomerName = "Cliente Uno", SalesPersonId = "V1", DataAreaCode = "AD",
            ProductLines = new() { new() { Position = 1, ProductVariantId = "A1", UomQty = 2m, UomFactor = 1m, UnitPrice = 10m, WarehouseId = "B1", ExtraData = "[{\"CodCiudad\":\"5711001\"}]" } },
            PaymentLines = new() { new() { Position = 1, PaymentMethodId = "01", Amount = 23.8m } },
        });
        Assert.True(created.Success, created.Message);
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        Assert.Equal("11001", check.tercero.AsNoTracking().Single(t => t.id == "C1").ciudadID);
        // the order is stored under its padded number for the customer and seller, with its line; its single payment
        // takes the order's total (20, the line comes with no tax)
        var order = check.documento.AsNoTracking().Single(d => d.id == created.Data);
        Assert.Equal(("PE", "0000000200", "C1", "V1"), (order.tipo, order.numero, order.terceroID1, order.vendedorID));
        Assert.Equal(2m, check.itart.AsNoTracking().Single(i => i.documentID == order.id).cantidad);
        Assert.Equal(20m, check.itfpago.AsNoTracking().Single(f => f.documentID == order.id).vrfpago);

        // the second product shape carries the article's weight, and writes it back to the weight
        var mapper = SalesOrderServiceRegistration.CreateEntityToDtoMapper();
        Assert.Equal(2.5m, mapper.Map<ERP.Entities.DTO.ProductVariantDto2>(new articulo { codigo = "A9", peso = 2.5m, ancho = 40m }).Weight);
        var back = mapper.Map<articulo>(new ERP.Entities.DTO.ProductVariantDto2 { Code = "A9", Weight = 2.5m });
        Assert.Equal((2.5m, 0m), (back.peso, back.ancho));
    }

    // A sales order posted through the integration API asking for the automatic purchase order, behind the gate: the
    // order is saved approved, a supplier-order header is made, and the order just made is read back for it by date,
    // class Pedido, state Aprobado and id (GetSalesOrderByStateResults over the tables); the supplier purchasing uses
    // only the orders and lines selected (sel), which that read leaves unselected, so no purchase order is made
    [Fact]
    public async Task V5_sales_order_with_automatic_purchase_order_is_saved_approved_and_read_back_with_nothing_selected_to_buy()
    {
        CreateLicence(10);
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.tipodoc.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo, bodegaID = "B1", fpagoID = "EF" });
            erp.tipodoc.Add(new tipodoc { codigo = "OC", nombre = "Orden de compra", clasedoc = ClasesComprobante.OrdenDeCompra.Codigo });
            erp.empresa.Add(new empresa { id = 1, nombre = "Empresa", NumDecimalesCant = 2 });
            erp.areadatos.Add(new areadatos { id = 1, empresaID = 1 });
            erp.bodega.Add(new bodega { codigo = "B1", nombre = "Principal" });
            erp.listprecio.Add(new listprecio { codigo = "L1" });
            erp.tariva.Add(new tariva { codigo = "19", piva = 19m });
            erp.tercero.Add(new tercero { id = "C1", nombre = "Cliente Uno", nombrecompleto = "Cliente Uno", ciudadID = "11001" });
            erp.cliente.Add(new cliente { id = "C1", listprecioID = "L1" });
            erp.fpago.Add(new fpago { codigo = "EF", detalle = "Efectivo" });
            erp.grupoctas.Add(new grupoctas { id = "G1", clase = "1" });
            erp.articulobase.Add(new articulobase { id = 1L, codigo = "A1" });
            erp.articulo.Add(new articulo { id = "A1", codigo = "A1", nombre = "Artículo A1", detalle = "Artículo A1", tipo = "A", tarivaID = "19", grupoctasID = "G1", articulobaseID = 1L });
            erp.precio.Add(new precio { articuloID = "A1", listprecioID = "L1", valor = 1000m, vigenciaInicial = new DateTime(2020, 1, 1) });
            // another approved order of the same day
            erp.documento.Add(new documento { tipo = "PE", tipodocID = "PE", numero = "0000000054", fecha = new DateTime(2024, 3, 1), terceroID1 = "C1", bodegaID = "B1", estado = (int)EstadoDocumento.Aprobado });
            erp.SaveChanges();
            var compras = new PurchaseCompanySettings(UnitOfWorkEFFactory.Create(erp));
            compras.TipodocOrdenCompraAprovisionaPedidoVenta.Value = "OC";
            compras.TipodocOrdenCompraAprovisionaPedidoVenta.Save();
        }

        // Through the gate as PassGate goes, on a connection that reads a stored procedure's rows from a table
        // (proc_<name>: IntegrationExternalTests.SqlServerDialectConnection), for the service and the units of work it opens.
        licencia licence = LicHelper.GetLicencia(10);
        ERPContext Context()
        {
            var context = IntegrationExternalTests.DialectContext($"Data Source={licence.servidorbd};Foreign Keys=False");
            int enterpriseId = context.pda.Where(p => p.codigo == LicHelper.GetPdaID(10)).Select(p => p.empresaID).Single().Value;
            return LicHelper.ConfigureERPContext(context, $"Data Source={licence.servidorbd}", enterpriseId);
        }
        using var service = new SalesOrderService(Context(), 10);
        service.CreateUoW = () => UnitOfWorkEFFactory.Create(Context());
        var responses = await service.Post(new ERP.Entities.Integration.PedidoVenta
        {
            tipo = "PE", numero = "55", fecha = "2024-03-01", fechacreacion = new DateTime(2024, 3, 1), terceroID1 = "C1", areadatosID = 1,
            GenerarOrdenDeCompraAutomatica = true,
            DetallesPedido = { new ERP.Entities.Integration.ItartPedidoVenta { articuloID = "A1", bodegaID = "B1", areadatosID = 1, tarivaID = "19", listprecioID = "L1", cantidadpres = 2m } },
            DetallesPago = { new ERP.Entities.Integration.ItfpagoPedidoVenta { fpagoID = "EF", vrpago = 2380m } },
        });

        Assert.Equal(new[] { "Pedido generado exitosamente" }, responses.Select(r => r.Message).ToArray());
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        var pedido = check.documento.AsNoTracking().Single(d => d.numero == "0000000055");
        Assert.Equal((int)EstadoDocumento.Aprobado, pedido.estado);
        Assert.Equal(TipoPedidoProveedor.PedidoAProveedor.Codigo, check.pediprov.AsNoTracking().Single().tipo);
        Assert.False(check.documento.Any(d => d.tipo == "OC"));
        // what the purchase step read: the order just made, with its class, state, customer city, warehouse and line
        var leido = Assert.Single(await UnitOfWorkEFFactory.Create(check).DocumentoRepo.GetSalesOrderByStateResults(pedido.fecha, pedido.fecha,
            tipo: ClasesComprobante.Pedido.Codigo, estadosfiltro: new[] { EstadoDocumento.Aprobado }, consolidado: false, docID: pedido.id));
        Assert.Equal((pedido.id, "PE", "0000000055", ClasesComprobante.Pedido.Codigo, "B1", "Principal", "11001"),
            (leido.documentID, leido.tipo, leido.numero, leido.ClaseDoc, leido.bodegaID, leido.Bodega, leido.ciudadID));
        Assert.Equal(check.itart.Where(i => i.documentID == pedido.id).Select(i => i.id).ToList(), leido.Itarts.Select(i => i.id).ToList());
        Assert.Equal("Aprobado", leido.estado);
        Assert.False(leido.sel);
    }

    // Pellarel orders, behind the gate: one record per order line, its event and state from the line state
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
        // by customer, type and number: the order's lines, and none for another number
        Assert.Equal(2, service.GetPedidosPellarel("C1", "PV", "0000000100").Count());
        Assert.Empty(service.GetPedidosPellarel("C1", "PV", "0000000999"));
    }

    // The Pellarel orders job (IntegrationServices.IntegratePellarelPedidos, on the SOAP stand-in). An order already
    // imported comes back with a new line that can't be added (its award has no VAT rate): the order stays in the staging
    // store, and once the article is mended a later run, with nothing new from the service, adds the line.
    [Fact]
    public async Task C12_pellarel_order_whose_new_line_fails_stays_staged_and_the_line_is_added_on_a_later_run()
    {
        static string Item(int premio, int item) => $$"""{"IDPremio": {{premio}}, "Nombre": "PREMIO", "Item": {{item}}, "Cantidad": 1, "IdCatalogo": 12, "PuntosXUnidad": 600, "PuntosRedimidos": 600, "Numero": "{{item}}", "IdDireccion": 901, "Direccion": "CALLE 10", "CodCiudad": "05001", "Telefono1": "3001234567", "Email": "ana@correo.example"}""";
        static string Order(params string[] items) => $$"""[{"IDPedido": 5001, "Numero": "5001", "Fecha": "2026-12-01", "IDPrograma": 3, "PuntosRedimidos": 1200, "terceroID1": "1017000111", "NombrePersonaReclama": "ANA RUIZ", "ValorPunto": 10, "lstPedidosPremiosLogistica": [{{string.Join(",", items)}}], "lstPedidosCentrosCosto": [{"Numero": "5001", "NitCentroCosto": "900100200", "FactorDistribucion": 1}]}]""";
        var ordersFile = _erpPath + ".json";
        File.WriteAllText(ordersFile, Order(Item(77, 1)));
        using (var uow = UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ErpConnectionString)))
        {
            uow.CiudadRepo.Add(new ciudad { codigo = "001", nombre = "MEDELLIN" });
            uow.DC.empresa.Add(new empresa { id = 1 });
            uow.DC.bodega.Add(new bodega { codigo = "01", nombre = "PRINCIPAL" });
            uow.TipoDocRepo.Add(new tipodoc { codigo = "PEF1", nombre = "Pedido redención", clasedoc = ClasesComprobante.Pedido.Codigo, bodegaID = "01", empresaID = 1 });
            uow.DC.tariva.Add(new tariva { codigo = "002", nombre = "EXCLUIDO" });
            uow.DC.grupoctas.Add(new grupoctas { id = "201", clase = ClaseGrupoCtas.MercanciasNoFabricadasEmpresa.Codigo });
            foreach (var (id, iva) in new[] { ("00077", "002"), ("00078", null) })
            {
                uow.DC.articulobase.Add(new articulobase { id = long.Parse(id), codigo = id });
                uow.ArticuloRepo.Add(new articulo { id = id, codigo = id, detalle = "PREMIO", nombre = "PREMIO", tarivaID = iva, grupoctasID = "201", articulobaseID = long.Parse(id) });
                uow.DC.precio.Add(new precio { articuloID = id, listprecioID = "12", empresaID = 1 });
            }
            uow.DC.listprecio.Add(new listprecio { codigo = "12", nombre = "CATALOGO 12" });
            uow.DC.fpago.Add(new fpago { codigo = "001", detalle = "PUNTOS" });
            uow.DC.fideprograma.Add(new fideprograma { codigo = "3", nombre = "PUNTOS" });
            uow.TerceroRepo.Add(new tercero { id = "900100200", nombre = "HOTEL CENTRO" });
            uow.TerceroRepo.Add(new tercero { id = "900353867", nombre = "EMPLEADO PEDIDOS REDENCION" });
            uow.SaveChanges();
        }
        await using var pellarel = await PellarelService.PellarelServiceHost.StartAsync(ordersFile);
        PellarelService.PellarelServiceHost.TrustCertificate(pellarel.Certificate);
        async Task Run()
        {
            var oc = DCUtil.CreateOC2(ErpConnectionString);
            Func<UnitOfWorkEF> factory = () => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ErpConnectionString));
            var model = new ERP.Integration.Pellarel.PellarelIntegrationModel(UnitOfWorkEFFactory.Create(oc), factory,
                new ERP.Integration.Pellarel.PellarelConnectionConfiguration { UriServicioweb = pellarel.ServiceUrl, IdPrograma = 3 });
            await new IntegrationServices(model, oc, factory).IntegratePellarelPedidos();
        }
        try
        {
            await Run(); // the order is imported with its line
            File.WriteAllText(ordersFile, Order(Item(77, 1), Item(78, 2)));
            await Run(); // its new line fails
            using (var uow = UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ErpConnectionString)))
            {
                uow.ArticuloRepo.GetById("00078").tarivaID = "002";
                uow.SaveChanges();
            }
            File.WriteAllText(ordersFile, "[]");
            await Run();
        }
        finally
        {
            PellarelService.PellarelServiceHost.UntrustCertificate(pellarel.Certificate);
            File.Delete(ordersFile);
        }
        using var check = DCUtil.CrearOC(ErpConnectionString);
        var pedido = check.documento.Single(d => d.tipo == "PEF1" && d.numexterno == "5001");
        Assert.Equal(new[] { "00077", "00078" }, check.itart.Where(i => i.documentID == pedido.id).Select(i => i.articuloID).OrderBy(a => a).ToArray());
    }

    // The app's settings; route tracking uploaded from the mobile app: one row per document, updated when sent
    // again; a new order
    [Fact]
    public async Task V2_route_upload_stores_each_visit_once_and_updates_it_and_a_new_order_is_stored()
    {
        CreateLicence(10);
        // the app's settings: the company of the device's seller
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.empresa.Add(new empresa { id = 1, nombre = "Empresa" });
            erp.tercero.Add(new tercero { id = "V1", nombre = "Vendedor Uno", nombrecompleto = "Vendedor Uno", empresaID = 1 });
            erp.SaveChanges();
        }
        Assert.Equal("Empresa", (await new SalesApplicationService(PassGate(10), 10).GetConfig()).Empresa.nombre);
        using var oc = PassGate(10);
        var routes = new RouteServices(oc);
        var visit = new ERP.Entities.Mobile.seguimientoruta { tipo = "VIS", numero = "1", empresaID = 1, vendedorID = "V1", terceroID = "C1", fechahora = new DateTime(2024, 3, 1, 9, 0, 0), observacion = "visita" };
        routes.UpdateFollowRouteFromMobile(new List<ERP.Entities.Mobile.seguimientoruta> { visit });
        visit.observacion = "pedido tomado";
        routes.UpdateFollowRouteFromMobile(new List<ERP.Entities.Mobile.seguimientoruta> { visit });

        var stored = Assert.Single(oc.seguimientoruta.ToList());
        Assert.Equal("pedido tomado", stored.observacion);
        Assert.Equal("C1", stored.terceroID);

        // a new order from the device is stored with its line, approved and received on the server
        oc.tipodoc.Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = ClasesComprobante.Pedido.Codigo });
        oc.SaveChanges();
        var pedido = new ERP.Entities.Mobile.documento { tipo = "PE", numero = "0000000001", fecha = new DateTime(2024, 3, 1), terceroID1 = "C1", vendedorID = "V1", empresaID = 1, logfecreopkt = new DateTime(2024, 3, 1, 10, 0, 0), EsNuevoDoc = true };
        pedido.itarts.Add(new ERP.Entities.Mobile.itart { id = 5, articuloID = "A1", cantidad = 2m, vrunit = 10m, vrtotal = 20m, orden = 1 });
        var saved = await new DocumentServices(PassGate(10, dialect: true), 10).ProcessMobileDocumentV2(pedido);
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        var doc = check.documento.Include(d => d.itarts).Single(d => d.id == saved.id);
        Assert.Equal(((int)EstadoDocumento.Aprobado, EstadosFludoc.RecibidoEnServidor.Codigo), (doc.estado, doc.estadofludoc));
        Assert.Equal(5, Assert.Single(doc.itarts).originalID);
    }

    // Picking confirmation, behind the module gate (user module -> enterprise resource -> its database):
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

    // Approval by credit (fase 4, undo the credit approval) behind the gate: the orders are read by ids, class
    // Pedido and commercial approval (GetSalesOrderByApprovalResults over the tables); each order read is unapproved
    // by credit through its row version (the workflow's UPDATE of dbo.documento), gets the Desaprobado state and a log
    // entry; orders of another class, without commercial approval or not asked for are left alone
    [Fact]
    public async Task V6_sales_approval_undoes_the_credit_approval_of_the_asked_commercially_approved_orders()
    {
        CreateLicence(10);
        var ids = new Dictionary<string, int>();
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            erp.tipodoc.Add(new tipodoc { codigo = "PV", nombre = "Pedido de venta", clasedoc = ClasesComprobante.Pedido.Codigo });
            erp.tipodoc.Add(new tipodoc { codigo = "FV", nombre = "Factura de venta", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo });
            erp.tercero.Add(new tercero { id = "C1", nombrecompleto = "Cliente uno", ciudadID = "11001" });
            documento Pedido(string tipo, string numero, bool? apropedcomer) => new documento
            {
                tipo = tipo, tipodocID = tipo, numero = numero, fecha = new DateTime(2024, 3, 1), empresaID = 1, terceroID1 = "C1",
                apropedcomer = apropedcomer, apropedcarte = true, estado = (int)EstadoDocumento.Aprobado,
                estadofludoc = EstadosFludoc.AprobaCartera.Codigo, estadoproceso = (int)ERP.Entities.Enums.ProcessingStatus.Procesado,
                versionfila = new byte[] { 0, 0, 0, 0, 0, 0, 7, (byte)numero[^1] },
            };
            var docs = new Dictionary<string, documento>
            {
                ["aprobado"] = Pedido("PV", "0000000101", true),
                ["sinComercial"] = Pedido("PV", "0000000102", null),
                ["factura"] = Pedido("FV", "0000000103", true),
                ["noPedido"] = Pedido("PV", "0000000104", true),
            };
            docs["aprobado"].itarts.Add(new itart { articuloID = "A1", cantidad = 1m, vrunit = 10m, vrtotal = 10m, orden = 1 });
            foreach (var d in docs.Values)
                erp.documento.Add(d);
            erp.SaveChanges();
            foreach (var kv in docs)
                ids[kv.Key] = kv.Value.id;
        }

        using var service = new ERP.Services.Base.CEDI.SalesApprovalService(PassGate(10));
        // logtransac's server-side date (the log insert leaves fechaoper to the table), as the mobile electronic invoice test sets it.
        using (var cmd = service.OC.Database.GetDbConnection().CreateCommand())
        {
            service.OC.Database.OpenConnection();
            cmd.CommandText = "SELECT sql FROM main.sqlite_master WHERE type = 'table' AND name = 'logtransac'";
            var create = (string)cmd.ExecuteScalar();
            service.OC.Database.ExecuteSqlRaw("DROP TABLE main.logtransac");
            service.OC.Database.ExecuteSqlRaw(create.Replace("\"fechaoper\" TEXT NOT NULL", "\"fechaoper\" TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP"));
        }
        // SQL Server's schema dbo on each context the workflow opens: dbo.documento mirrors the orders' approval
        // columns and row version, and its updates go back to the table.
        string connectionString = service.OC.Database.GetDbConnection().ConnectionString;
        service.CreateUoW = () =>
        {
            var oc = DCUtil.CrearOC(connectionString, false, false);
            var db = oc.Database;
            db.OpenConnection();
            db.ExecuteSqlRaw("ATTACH DATABASE ':memory:' AS dbo");
            db.ExecuteSqlRaw("CREATE TABLE dbo.documento (id INTEGER PRIMARY KEY, apropedcomer INTEGER, apropedcarte INTEGER, versionfila BLOB)");
            db.ExecuteSqlRaw("INSERT INTO dbo.documento SELECT id, apropedcomer, apropedcarte, versionfila FROM main.documento");
            db.ExecuteSqlRaw("CREATE TEMP TRIGGER dbo_documento_update AFTER UPDATE ON dbo.documento BEGIN " +
                             "UPDATE main.documento SET apropedcomer = NEW.apropedcomer, apropedcarte = NEW.apropedcarte WHERE id = NEW.id; END");
            return UnitOfWorkEFFactory.Create(oc);
        };

        var problems = await service.ExecuteSalesApproval(4, new[] { ids["aprobado"], ids["sinComercial"], ids["factura"] });

        Assert.Empty(problems);
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        var stored = check.documento.AsNoTracking().ToDictionary(d => d.id);
        Assert.False(stored[ids["aprobado"]].apropedcarte);
        Assert.Equal((int)EstadoDocumento.Desaprobado, stored[ids["aprobado"]].estado);
        foreach (var other in new[] { "sinComercial", "factura", "noPedido" })
            Assert.Equal((true, (int)EstadoDocumento.Aprobado), (stored[ids[other]].apropedcarte, stored[ids[other]].estado));
        var log = check.logtransac.AsNoTracking().Single();
        Assert.Equal(("PV", "0000000101", TipoOperacionLog.DesAprobaCartera.Codigo), (log.tipo, log.numero, log.tipooper));
    }

    // A mobile electronic invoice already stored on the server but not issued (device state
    // NoEmitidoElectronicamente) is issued through ElectronicDocumentIssuanceTask: the registered issuer sends
    // it to the company's e-documents service (a local listener) and the send is recorded (enviodocumento row,
    // electronic state and CUFE of the answer)
    [Fact]
    public async Task V2_mobile_electronic_invoice_not_issued_is_sent_to_the_provider_and_recorded()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string baseUrl = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        var seen = new List<(string Path, string Body)>();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                var body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (seen) seen.Add((ctx.Request.Url.AbsolutePath, body));
                var text = ctx.Request.Url.AbsolutePath switch
                {
                    "/connect/token" => "{\"access_token\":\"tok-1\",\"token_type\":\"Bearer\",\"expires_in\":3600}",
                    "/api/Invoice/Dian/ReleaseInvoice" => "{\"Cufe\":\"cufe-movil-1001\",\"EDocumentStatus\":2,\"StatusMessage\":\"Emitida\",\"ErrorMessages\":[]}",
                    _ => null,
                };
                ctx.Response.StatusCode = text == null ? 404 : 200;
                var bytes = Encoding.UTF8.GetBytes(text ?? "");
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                await ctx.Response.OutputStream.WriteAsync(bytes);
                ctx.Response.Close();
            }
        });
        BaseErpSecuredHttpModel.AuthorityUrls[ApplicationEnvironment.Test] = baseUrl;

        CreateLicence(10);
        int id;
        using (var erp = DCUtil.CrearOC(ErpConnectionString, false, false))
        {
            var connection = new ElectronicInvoicingConnection { TypePT = TipoProveedorPT.EDOCUMENTS, UrlWebService = baseUrl, Ambiente = (short)ApplicationEnvironment.Test, TenantId = 9 };
            erp.Add(new empresa { id = 1, nombre = "Empresa Demo SAS", nit = "800.100.200-1", direccion = "Calle 1 # 2-3", telefono1 = "6011234567", ciudadID = "11001", regimen = ClasesRegimen.Comun.Codigo, email = "facturacion@empresa.example", conexfactuelectro = Newtonsoft.Json.JsonConvert.SerializeObject(connection) });
            erp.Add(new dpto { codigo = "11", nombre = "Bogotá D.C.", paisID = "CO" });
            erp.Add(new ciudad { codigo = "11001", nombre = "Bogotá", dptoID = "11" });
            erp.Add(new tercero { id = "900123456", nombre = "Cliente SAS", nombrec = "Cliente SAS", claseid = TiposIdTercero.Nit.Codigo, digver = "7", perjuridic = true, regimen = ClasesRegimen.Comun.Codigo, direccion = "Carrera 7 # 8-9", telefono = "3001234567", email = "compras@cliente.example", ciudadID = "11001" });
            erp.Add(new tipodoc { codigo = "FV", nombre = "Factura de venta", clasedoc = ClasesComprobante.FacturaDeVenta.Codigo, eselectronica = true, prefijoresol = "SETP", resoldian = "18760000001", resoldesde = "1", resolhasta = "5000", fechresol = new DateTime(2024, 1, 1), fechresolhasta = new DateTime(2025, 12, 31), resolclaveelectro = "fc8eac422eba16e22ffd8c6f94b3f40a6e38162c" });
            erp.Add(new articulo { id = "A1", codigo = "A1", nombre = "Arroz 500 g" });
            erp.Add(new tariva { codigo = "19", nombre = "IVA 19%", piva = 19m });
            erp.Add(new fpago { codigo = "EF", detalle = "Efectivo", tipo = (int)TipoFormaPago.Efectivo, tipopago = (int)TipoPago.Efectivo });
            // As the upload left it: stored, processed and posted, electronic state NotSent (DocSaveManager's state of a new electronic document).
            var doc = new documento { tipo = "FV", tipodocID = "FV", numero = "0000001001", fecha = new DateTime(2024, 3, 1, 10, 30, 0), terceroID1 = "900123456", empresaID = 1, vrsubtotal = 100000m, vriva = 19000m, vrtotal = 119000m, imputado = true, estadofe = (short)EDocumentStatus.NotSent };
            doc.itarts.Add(new itart { articuloID = "A1", cantidad = 2m, vrunit = 50000m, vrtotal = 100000m, piva = 19m, vriva = 19000m, tarivaID = "19", orden = 1 });
            doc.itfpagos.Add(new itfpago { fpagoID = "EF", vrfpago = 119000m, orden = 1, plazo = 30, fechaven = new DateTime(2024, 3, 31) });
            erp.Add(doc);
            erp.SaveChanges();
            id = doc.id;
        }

        using var oc = PassGate(10);
        // SQL Server's schema dbo (the sender writes dbo.documento) and logtransac's server-side date, as in WelneDorElectronicBillingTests.
        var db = oc.Database;
        db.OpenConnection();
        db.ExecuteSqlRaw("ATTACH DATABASE ':memory:' AS dbo");
        db.ExecuteSqlRaw("CREATE TABLE dbo.documento (id INTEGER PRIMARY KEY, cufe TEXT, estadofe INTEGER, fechavalidacionfe TEXT)");
        db.ExecuteSqlRaw("INSERT INTO dbo.documento SELECT id, cufe, estadofe, fechavalidacionfe FROM main.documento");
        db.ExecuteSqlRaw("CREATE TEMP TRIGGER dbo_documento_update AFTER UPDATE ON dbo.documento BEGIN " +
                         "UPDATE main.documento SET cufe = NEW.cufe, estadofe = NEW.estadofe, fechavalidacionfe = NEW.fechavalidacionfe WHERE id = NEW.id; END");
        using (var cmd = db.GetDbConnection().CreateCommand())
        {
            cmd.CommandText = "SELECT sql FROM main.sqlite_master WHERE type = 'table' AND name = 'logtransac'";
            var create = (string)cmd.ExecuteScalar();
            db.ExecuteSqlRaw("DROP TABLE main.logtransac");
            db.ExecuteSqlRaw(create.Replace("\"fechaoper\" TEXT NOT NULL", "\"fechaoper\" TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP"));
        }

        var services = new DocumentServices(oc, 10);
        var issued = await services.ProcessMobileDocumentV2(new ERP.Entities.Mobile.documento { tipo = "FV", numero = "0000001001", estadolocal = EstadosDocLocales.NoEmitidoElectronicamente.Codigo });

        Assert.Equal(id, issued.id);
        Assert.Single(issued.enviodocumento);
        string body;
        lock (seen) body = seen.Single(s => s.Path == "/api/Invoice/Dian/ReleaseInvoice").Body;
        Assert.Equal(id, (int)Newtonsoft.Json.Linq.JObject.Parse(body)["DocumentID"]);
        using var check = DCUtil.CrearOC(ErpConnectionString, false, false);
        var stored = check.documento.AsNoTracking().Single(d => d.id == id);
        Assert.Equal(("cufe-movil-1001", (short)EDocumentStatus.ProcessedAndIssuedToAcquirer), (stored.cufe, stored.estadofe));
        Assert.Equal(id, check.enviodocumento.AsNoTracking().Single().documentID);
        listener.Stop();
    }

    // The goal items of a seller, with their target and achieved values
    [Fact]
    public async Task V9_goal_items_come_with_their_target_and_achieved_values()
    {
        using (var uow = UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ErpConnectionString)))
        {
            uow.DC.meta.Add(new meta { id = 1, nombre = "Marzo" });
            uow.DC.metaitem.Add(new metaitem { id = 5, metaID = 1, vendedorID = "V1", valormeta = 500m, valorcumplido = 320m });
            uow.SaveChanges();
        }
        using var oc = DCUtil.CreateOC2(ErpConnectionString);
        var item = Assert.Single(await new BIServices(oc).GetMetaitemResults(metaID: 1, vendedorID: "V1"));
        Assert.Equal((500m, 320m), (item.MetaItem?.valormeta, item.MetaItem?.valorcumplido));
    }

    // QR image of the "label,value" pairs
    [Fact]
    public void V9_qr_service_draws_a_png_of_the_label_value_pairs()
    {
        var service = new QRGeneratorService();
        byte[] png = service.GetQRImage("[\"Total,100\",\"NIT,900123\"]");
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4).ToArray());
        Assert.Null(service.GetQRImage("[\"sin valor\",\"a,b,c\"]"));
    }
}
