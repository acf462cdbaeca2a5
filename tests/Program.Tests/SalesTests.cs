/*
 * Drives the sales engine end to end against a temporary SQLite file. Each test seeds master data
 * through one unit of work and saves it, then opens a fresh unit of work for the operation under
 * test, and usually a third to read back what was stored. SeedMaster supplies the shared catalog
 * and the invoice header that NewInvoice opens. SeedPromociones adds promotion rows for the
 * promotion test. The tests cover invoice pricing, taxes, withholdings and payment; line rules;
 * credit limits; promotions; document copy; cash receipts; stock reservation; sales goals through
 * Excel; POS master-data sync; and the payables list.
 */
using ERP.Core.Exceptions;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Sales.Promotions;
using ERP.Sales;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Program.Tests;

/// <summary>
/// 005 (ERP.Sales) on the SQLite stand-in of the ERP database (DCUtil.CreateOC2 on "Data Source=....db"): each job's
/// data is seeded in one unit of work and the job runs in a fresh one. The company's CREE rate is a T-SQL function
/// (ReteCreeEmpresa): the invoices carry their rate.
/// </summary>
public class SalesTests : IDisposable
{
    /// <summary>
    /// A new file name per instance keeps tests apart; xUnit creates one class instance per test,
    /// so each test gets its own database.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"erp-sales-{Guid.NewGuid():N}.db");
    /// <summary>
    /// With foreign keys off, the seeds can insert rows whose references point at rows never added,
    /// such as itcontab lines on accounts 130505 or 2205 with no ctas row.
    /// </summary>
    private string ConnectionString => $"Data Source={_dbPath};Foreign Keys=False";
    /// <summary>
    /// Each call opens a new context on the same file, so a later unit of work sees earlier data
    /// only through the database, not through tracked entities.
    /// </summary>
    private UnitOfWorkEF NewUnitOfWork() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2(ConnectionString));
    /// <summary>
    /// ClearAllPools releases pooled connections that can keep the file open and make the delete
    /// fail.
    /// </summary>
    public void Dispose() { SqliteConnection.ClearAllPools(); if (File.Exists(_dbPath)) File.Delete(_dbPath); }

    /// <summary>
    /// Seeded document date; the promotion windows in SeedPromociones are set relative to it.
    /// </summary>
    private static readonly DateTime Fecha = new DateTime(2026, 1, 15);

    /// <summary>
    /// Invoice and order types (cash by default), the company, price list L1, VAT 19% and 0%, income withholding
    /// 2.5% and CREE 0.4%, customers C1 (withholding agent, list L1) and C2 (list L1), articles A1 (VAT 19%,
    /// 1000), A2 (VAT 0%, 500) and A3 (no price), and invoice header FV-0000000001.
    /// </summary>
    private static void SeedMaster(UnitOfWorkEF uow)
    {
        // The EF default payment form is what the S1 tests expect to become the invoice's single
        // cash payment line.
        uow.GetRepository<tipodoc>().Add(new tipodoc { codigo = "FV", nombre = "Factura", clasedoc = "FV", bodegaID = "B1", fpagoID = "EF" });
        uow.GetRepository<tipodoc>().Add(new tipodoc { codigo = "PE", nombre = "Pedido", clasedoc = "PE", bodegaID = "B1", fpagoID = "EF" });
        // Two quantity decimals are the precision ValidarItem is expected to check quantities
        // against.
        uow.GetRepository<empresa>().Add(new empresa { id = 1, nombre = "Empresa", NumDecimalesCant = 2 });
        uow.GetRepository<bodega>().Add(new bodega { codigo = "B1", nombre = "Principal" });
        uow.GetRepository<listprecio>().Add(new listprecio { codigo = "L1" });
        uow.GetRepository<tariva>().Add(new tariva { codigo = "19", piva = 19m });
        uow.GetRepository<tariva>().Add(new tariva { codigo = "0", piva = 0m });
        uow.GetRepository<tarete>().Add(new tarete { codigo = "RF25", nombre = "Retefuente", porcentaje = 2.5m });
        uow.GetRepository<tarete>().Add(new tarete { codigo = "CREE04", nombre = "CREE", porcentaje = 0.4m });
        // Only C1 is a withholding agent with RF25 for sales, which is why C1 invoices carry
        // vrretef and the C2 invoice in the title-line test is reduced only by CREE.
        uow.GetRepository<tercero>().Add(new tercero { id = "C1", nombre = "Cliente Uno", nombrecompleto = "Cliente Uno", retefte = true, retefteventaID = "RF25" });
        uow.GetRepository<tercero>().Add(new tercero { id = "C2", nombre = "Cliente Dos", nombrecompleto = "Cliente Dos" });
        uow.GetRepository<cliente>().Add(new cliente { id = "C1", listprecioID = "L1" });
        uow.GetRepository<cliente>().Add(new cliente { id = "C2", listprecioID = "L1" });
        uow.GetRepository<fpago>().Add(new fpago { codigo = "EF", detalle = "Efectivo" });
        uow.GetRepository<grupoctas>().Add(new grupoctas { id = "G1", clase = "1" });
        // A3 gets a VAT rate but no precio row, so its line is priced 0 and the price rule refuses
        // it; the middle tuple element is the articulobase key each article points to.
        foreach (var (id, baseID, iva) in new[] { ("A1", 1L, "19"), ("A2", 2L, "0"), ("A3", 3L, "19") })
        {
            uow.GetRepository<articulobase>().Add(new articulobase { id = baseID, codigo = id });
            uow.GetRepository<articulo>().Add(new articulo { id = id, codigo = id, nombre = "Artículo " + id, detalle = "Artículo " + id, tipo = "A", tarivaID = iva, grupoctasID = "G1", articulobaseID = baseID });
        }
        // Both prices start well before Fecha, so they are in force for every document seeded
        // here.
        uow.GetRepository<precio>().Add(new precio { articuloID = "A1", listprecioID = "L1", valor = 1000m, vigenciaInicial = new DateTime(2020, 1, 1) });
        uow.GetRepository<precio>().Add(new precio { articuloID = "A2", listprecioID = "L1", valor = 500m, vigenciaInicial = new DateTime(2020, 1, 1) });
        // an invoice header (customer still to be set); its CREE rate is already chosen (the company's rate is a T-SQL function)
        uow.GetRepository<documento>().Add(new documento { tipo = "FV", numero = "0000000001", fecha = Fecha, bodegaID = "B1", empresaID = 1, taretecreeID = "CREE04" });
        // The invoice header is seeded without a customer, and the tests expect vrretecree to use
        // its preset CREE04 rate. One Save persists the whole seed; S2 is the only test that keeps
        // working in the same unit of work afterwards.
        uow.Save();
    }

    /// <summary>The invoice header of SeedMaster, opened as a sales document.</summary>
    private static SalesDocument NewInvoice(UnitOfWorkEF uow) => new SalesDocument(uow, uow.GetRepository<documento>().Get(d => d.tipo == "FV"), null);

    /// <summary>
    /// The article is loaded through the job's own unit of work, so it is tracked by the same
    /// context the document writes through.
    /// </summary>
    private static articulo Art(UnitOfWorkEF uow, string id) => uow.GetRepository<articulo>().Get(a => a.id == id);

    [Fact]
    public void S1_invoice_with_two_items_is_priced_discounted_taxed_withheld_paid_validated_and_saved()
    {
        // The seeding unit of work is disposed before the job opens, so the job reads everything
        // from the database.
        using (var seed = NewUnitOfWork()) SeedMaster(seed);
        using var uow = NewUnitOfWork();
        var doc = NewInvoice(uow);
        doc.SetCliente("C1");                                       // price list L1, income withholding RF25, cash

        var a1 = doc.AddItart(Art(uow, "A1"), 2m);
        doc.SetPdto(10m, a1);                                        // 10% discount
        var a2 = doc.AddItart(Art(uow, "A2"), 3m);

        // A1 line: 2 × 1000 = 2000, less 10% is 1800, and 19% VAT on 1800 is 342.
        Assert.Equal(1000m, a1.vrprecio);
        Assert.Equal(1800m, a1.vrtotal);
        Assert.Equal(342m, a1.vriva);
        Assert.Equal(1500m, a2.vrtotal);
        Assert.Equal(0m, a2.vriva);

        var d = doc.Documento;
        // Subtotal is 1800 + 1500 = 3300. Both withholdings are taken on the subtotal, not on VAT,
        // so the total is 3300 + 342 − 82.5 − 13.2 = 3546.3.
        Assert.Equal(3300m, d.vrsubtotal);
        Assert.Equal(342m, d.vriva);
        Assert.Equal(82.5m, d.vrretef);                              // 2.5% of 3300
        Assert.Equal(13.2m, d.vrretecree);                           // 0.4% of 3300
        Assert.Equal(3300m + 342m - 82.5m - 13.2m, d.vrtotal);
        var pago = Assert.Single(d.itfpagos);
        Assert.Equal(d.vrtotal, pago.vrfpago);                       // the single cash payment follows the total
        Assert.Equal(0m, doc.CalcularDiferenciaVrfpago());

        // Every rule of Validate passes (no promotions in force: the promotion tables are empty) and the invoice is saved.
        Assert.True(doc.SaveAsync(validateItFpago: true, crearEnTransaccionSql: false).GetAwaiter().GetResult());

        // A separate unit of work shows the figures reached the database, not just the tracked
        // entities.
        using var otra = NewUnitOfWork();
        var guardada = otra.GetRepository<documento>().Get(x => x.tipo == "FV");
        Assert.Equal(3300m + 342m - 82.5m - 13.2m, guardada.vrtotal);
        Assert.Equal(82.5m, guardada.vrretef);
        // Ordering by articuloID puts A1 before A2, matching the 1800 and 1500 line totals.
        Assert.Equal(new[] { 1800m, 1500m }, otra.GetRepository<itart>().GetQuery().Where(i => i.documentID == guardada.id).OrderBy(i => i.articuloID).Select(i => i.vrtotal).ToList());
        Assert.Equal(guardada.vrtotal, otra.GetRepository<itfpago>().GetQuery().Where(f => f.documentID == guardada.id).Sum(f => f.vrfpago));
    }

    [Fact]
    public void S1_rules_a_repeated_article_a_quantity_of_zero_and_an_item_without_price_are_refused()
    {
        using (var seed = NewUnitOfWork()) SeedMaster(seed);
        using var uow = NewUnitOfWork();
        var doc = NewInvoice(uow);
        doc.SetCliente("C1");
        doc.AddItart(Art(uow, "A1"), 1m);
        // CreateItart below builds lines without adding them, as the subtotal of 0 after removing
        // A1 shows, so ValidarItem can be tested on lines outside the document.
        Assert.Contains("no se puede repetir", Assert.Throws<ValidationException>(() => doc.AddItart(Art(uow, "A1"), 1m)).Message);

        var sinCantidad = doc.CreateItart(Art(uow, "A2"), 0m);
        Assert.Contains("cantidad", Assert.Throws<ValidationException>(() => doc.ValidarItem(sinCantidad)).Message);

        var sinPrecio = doc.CreateItart(Art(uow, "A3"), 1m);
        // A3 has no price in L1, so the created line carries 0 before the rule rejects it.
        Assert.Equal(0m, sinPrecio.vrprecio);
        Assert.Contains("precio", Assert.Throws<ValidationException>(() => doc.ValidarItem(sinPrecio)).Message);

        // A whole quantity read with fixed decimals (1.000) is within the company's two decimals.
        doc.ValidarItem(doc.CreateItart(Art(uow, "A2"), 1.000m));
        // A line not yet saved can be taken off the document again.
        doc.RemoveItart(doc.Documento.itarts.Single(i => i.articuloID == "A1"));
        // Only the A1 line was ever added, so removing it leaves no lines and a subtotal of 0.
        Assert.DoesNotContain(doc.Documento.itarts, i => i.articuloID == "A1");
        Assert.Equal(0m, doc.Documento.vrsubtotal);
    }

    [Fact]
    public void S1_rules_a_credit_sale_is_refused_over_the_credit_limit_or_after_the_credit_expires_and_passes_within_it()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedMaster(seed);
            // The credit payment form points at a receivable (CxC) account, the same account the
            // earlier debt below is booked on.
            seed.GetRepository<fpago>().Add(new fpago { codigo = "CR", detalle = "Crédito", cuentaID = "130505" });
            seed.GetRepository<ctas>().Add(new ctas { cuentaID = "130505", tipocuentaEnum = ERP.Constants.TipoCuentaEnum.CxC.ToString() });
            // A limit of 100000 against an existing debit of 100500 puts C2 over the limit before
            // this sale.
            seed.GetRepository<cliente>().Get(c => c.id == "C2").cupo = 100000m;
            // C2 owes 100,500 of an earlier sale, not yet due
            var deuda = new documento { tipo = "CC", numero = "0000000001", fecha = Fecha.AddDays(-10), fechavence = DateTime.Today.AddDays(30), terceroID1 = "C2", empresaID = 1 };
            // The due date is set relative to today, so the debt is not yet due whenever the test
            // runs.
            deuda.itcontabs.Add(new itcontab { cuentaID = "130505", terceroID = "C2", debito = 100500m, orden = 1 });
            seed.GetRepository<documento>().Add(deuda);
            seed.Save();
        }
        using var uow = NewUnitOfWork();
        // The raw SQL below goes through this same context, so the document and its tracked lines
        // stay unchanged between the three save attempts.
        var dc = uow.DC;
        var doc = NewInvoice(uow);
        doc.SetCliente("C2");
        doc.AddItart(Art(uow, "A1"), 1m);
        // The single default cash payment line is switched to credit.
        doc.SetFpago("CR", Assert.Single(doc.Documento.itfpagos));
        Task<bool> Guardar() => doc.SaveAsync(validateItFpago: true, crearEnTransaccionSql: false);

        var sobrecupo = Assert.ThrowsAny<CupoNoDisponibleException>(() => Guardar().GetAwaiter().GetResult());
        // The message is expected to show the balance over the limit: 100500 − 100000 = 500.
        Assert.Contains("$500", sobrecupo.Message);                    // balance minus limit

        // Raising the limit to 110000 clears the excess, leaving only the past expiry date to
        // refuse the sale.
        dc.Database.ExecuteSqlRaw("UPDATE cliente SET cupo = 110000, fechaexpiracupo = '2020-01-01' WHERE id = 'C2'");
        Assert.ThrowsAny<FechaExpiracionCarteraException>(() => Guardar().GetAwaiter().GetResult());

        // within the limit (and with no promotions in force) the credit sale is saved
        dc.Database.ExecuteSqlRaw("UPDATE cliente SET fechaexpiracupo = NULL WHERE id = 'C2'");
        // The two refused attempts leave the document savable, so clearing the expiry date lets
        // the third succeed.
        Assert.True(Guardar().GetAwaiter().GetResult());
        using var otra = NewUnitOfWork();
        var guardada = otra.GetRepository<documento>().Get(x => x.tipo == "FV");
        Assert.Equal("C2", guardada.terceroID1);
        Assert.Equal("CR", otra.GetRepository<itfpago>().Get(f => f.documentID == guardada.id).fpagoID);
    }

    /// <summary>
    /// The promotion tables: group 1 (active) and group 2 (inactive); in force on Thursday 15 January 2026 at 10:00:
    /// 1 "10% off every article but A2" when the document reaches 3000 (its last day), 2 "20% off A2" from 9000, 3 one
    /// point per 1000 bought of any article. Each of the others would give 50% off A2 from 1000 and is not in force:
    /// 4 inactive, 5 ended the day before, 6 starts the day after, 7 every day but Thursday, 8 from 14:00 to 18:00,
    /// 9 of the inactive group.
    /// </summary>
    private static void SeedPromociones(UnitOfWorkEF uow)
    {
        // Group 2 is inactive, so promotion 9 is out even though its own flags and dates match.
        var campaña = new grupopromo { id = 1, nombre = "Enero", activo = true };
        var cerrada = new grupopromo { id = 2, nombre = "Cerrada", activo = false };
        uow.GetRepository<grupopromo>().Add(campaña);
        uow.GetRepository<grupopromo>().Add(cerrada);
        // Each promotion starts active, cumulative, valid on all seven weekdays, for the month
        // around Fecha and with no hour window; the callers then change single fields.
        promocion Promo(int id, string nombre, string tipo, grupopromo grupo)
        {
            var p = new promocion
            {
                id = id, nombre = nombre, tipobeneficio = tipo, acumulable = true, activa = true, grupopromoID = grupo.id,
                fdesde = new DateTime(2026, 1, 1), fhasta = new DateTime(2026, 1, 31),
                lun = true, mar = true, mie = true, jue = true, vie = true, sab = true, dom = true,
            };
            uow.GetRepository<promocion>().Add(p);
            return p;
        }
        // montovalor is the document amount the condition needs; vrveneficio is the benefit, a
        // percentage for discounts and points per step for points.
        void Condicion(promocion p, decimal montovalor, decimal vrveneficio) =>
            p.condicionpromos.Add(new condicionpromo { promocionID = p.id, montovalor = montovalor, vrveneficio = vrveneficio });

        var descuento = Promo(1, "10% menos A2", "Descuentos", campaña);
        // Ending on Fecha itself checks that the last day of the window is still in force.
        descuento.fhasta = Fecha;
        // An artspromo with no article covers every article; the excluir row then takes A2 back
        // out.
        descuento.artspromos.Add(new artspromo());                                     // every article ...
        descuento.artspromos.Add(new artspromo { articuloID = "A2", excluir = true }); // ... but A2
        Condicion(descuento, 3000m, 10m);
        var inalcanzable = Promo(2, "20% A2", "Descuentos", campaña);
        inalcanzable.artspromos.Add(new artspromo { articuloID = "A2" });
        Condicion(inalcanzable, 9000m, 20m);
        var puntos = Promo(3, "Puntos", "Puntos", campaña);
        puntos.artspromos.Add(new artspromo());
        Condicion(puntos, 1000m, 1m);

        var fuera = new[]
        {
            Promo(4, "Inactiva", "Descuentos", campaña),
            Promo(5, "Terminada", "Descuentos", campaña),
            Promo(6, "Futura", "Descuentos", campaña),
            Promo(7, "No los jueves", "Descuentos", campaña),
            Promo(8, "Por la tarde", "Descuentos", campaña),
            Promo(9, "Campaña cerrada", "Descuentos", cerrada),
        };
        // Each of the six differs from an in-force promotion in one respect only, so any of them
        // appearing in PromosVigentes points to the check that let it through.
        fuera[0].activa = false;
        fuera[1].fhasta = Fecha.AddDays(-1);
        fuera[2].fdesde = Fecha.AddDays(1);
        fuera[3].jue = false;
        // This hour window excludes the 10:00 creation time that S2 sets.
        fuera[4].hdesde = new TimeSpan(14, 0, 0);
        fuera[4].hhasta = new TimeSpan(18, 0, 0);
        foreach (var p in fuera)
        {
            p.artspromos.Add(new artspromo { articuloID = "A2" });
            Condicion(p, 1000m, 50m);
        }
        uow.Save();
    }

    [Fact]
    public async Task S2_discount_and_points_promotions_in_force_are_read_from_the_promotion_tables_and_applied_to_the_document()
    {
        using var uow = NewUnitOfWork();
        // This test seeds and runs the job in one unit of work instead of reopening.
        SeedMaster(uow);
        SeedPromociones(uow);
        var doc = NewInvoice(uow);
        // Promotions are chosen by the document date and creation hour, so Fecha plus ten hours
        // places the document on Thursday morning.
        doc.Documento.logfecreo = Fecha.AddHours(10);                // created on Thursday at 10:00
        doc.SetCliente("C1");
        var a1 = doc.AddItart(Art(uow, "A1"), 2m);                  // 2000 + VAT 380
        var a2 = doc.AddItart(Art(uow, "A2"), 3m);                  // 1500
        decimal totalAntes = doc.Documento.vrtotal;

        // The document caches the promotions in force at its date and creation hour, as the sales services do.
        await doc.CargarPromocionesVigentesEnCache();
        // Only 1, 2 and 3 are expected, in id order.
        Assert.Equal(new[] { 1, 2, 3 }, doc.PromosVigentes.Select(p => p.id));
        Assert.All(doc.PromosVigentes, p => Assert.Equal("Enero", p.GrupoPromoResult.nombre));
        // The loaded results must link both ways: each condition points back to a promotion whose
        // condition list contains it.
        Assert.All(doc.PromosVigentes.SelectMany(p => p.CondicionPromoResults), c => Assert.Contains(c, c.PromocionResult.CondicionPromoResults));

        doc.AplicarPromosyPuntos();

        // A1: 2000 less 10% is 1800 with VAT 342, the same figures as the manual discount in the
        // first S1 test.
        Assert.Equal(10m, a1.pdtoe);
        Assert.Equal(1800m, a1.vrtotal);
        Assert.Contains("\"PromoId\":1", a1.promosaplicadas);
        Assert.Equal(0m, a2.pdtoe.GetValueOrDefault());               // excluded from 1; the condition of 2 (9000) is not reached
        Assert.Equal(3300m + 342m - 82.5m - 13.2m, doc.Documento.vrtotal);  // 200 off A1 (and its VAT and withholdings)
        Assert.True(doc.Documento.vrtotal < totalAntes);
        // Points count the amount with VAT: 1800 + 342 + 1500 = 3642, which gives 3 whole points
        // at 1 per 1000.
        Assert.Equal(3, doc.Documento.puntos);                         // (1800 + 342 + 1500) / 1000, whole points

        // Checking the manual discount cap of one line keeps the document's points.
        await doc.ValidacionTopeDescuentoManual(a2);
        // ValidacionTopeDescuentoManual is expected to leave the 3 points from
        // AplicarPromosyPuntos untouched.
        Assert.Equal(3, doc.Documento.puntos);
    }

    [Fact]
    public void S1_totals_take_a_line_without_an_article_and_boxes_count_a_line_without_a_quantity_as_none()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedMaster(seed);
            // a POS invoice, where the bag tax is worked out per product (A2 has no tax group)
            seed.GetRepository<tipodoc>().Add(new tipodoc { codigo = "FP", nombre = "Factura POS", clasedoc = "FP", bodegaID = "B1", fpagoID = "EF" });
            // The setting is saved through the settings object in the seed unit of work before the
            // invoice row is turned into the POS type.
            var bolsa = new ERP.Core.SalesCompanySettings(seed);
            bolsa.CalcularImpuestoALaBolsaAsociadoAUnProducto.Value = true;
            bolsa.CalcularImpuestoALaBolsaAsociadoAUnProducto.Save();
            var factura = seed.GetRepository<documento>().Get(d => d.tipo == "FV");
            factura.tipo = "FP";
            factura.terceroID1 = "C2";
            factura.itarts.Add(new itart { articuloID = "A2", bodegaID = "B1", cantidad = 2m, cantidadpres = 2m, factorpres = 1m, vrprecio = 500m, vrtotal = 1000m, orden = 1 });
            // The line with no article still counts, so the subtotal is 1000 + 300 = 1300.
            factura.itarts.Add(new itart { bodegaID = "B1", cantidad = 1m, cantidadpres = 1m, factorpres = 1m, vrprecio = 300m, vrtotal = 300m, orden = 2 });   // no article
            // The A1 line has no quantity and no price, so it adds nothing to the subtotal.
            factura.itarts.Add(new itart { articuloID = "A1", bodegaID = "B1", cantidadpres = 0m, factorpres = 1m, orden = 3 });                          // no quantity yet
            seed.Save();
        }
        using var uow = NewUnitOfWork();
        var doc = new SalesDocument(uow, uow.GetRepository<documento>().Get(d => d.tipo == "FP"), null);

        doc.CalculoVerticalItart();
        Assert.Equal(1300m, doc.Documento.vrsubtotal);

        var sinCantidad = doc.Documento.itarts.Single(i => i.articuloID == "A1");
        // With no quantity, the box split gives 0 boxes and 0 loose units instead of failing.
        doc.CalcularCajas(sinCantidad);
        Assert.Equal(0m, sinCantidad.cajas);
        Assert.Equal(0m, sinCantidad.undsueltas);
    }

    [Fact]
    public void S1_totals_leave_out_the_consumption_tax_a_title_line_carries()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedMaster(seed);
            var factura = seed.GetRepository<documento>().Get(d => d.tipo == "FV");
            factura.terceroID1 = "C2";
            factura.itarts.Add(new itart { articuloID = "A2", bodegaID = "B1", cantidad = 2m, cantidadpres = 2m, factorpres = 1m, vrprecio = 500m, vrtotal = 1000m, orden = 1 });
            // tipoit 3 marks a title line; its vribuaicui of 50 must not reach the document.
            factura.itarts.Add(new itart { tipoit = 3, bodegaID = "B1", vribuaicui = 50m, orden = 2 });   // a title line
            seed.Save();
        }
        using var uow = NewUnitOfWork();
        var doc = NewInvoice(uow);

        doc.CalculoVerticalItart();
        Assert.Equal(0m, doc.Documento.vribuaicui);
        // C2 has no income withholding and A2 has VAT 0, so the total is the 1000 of A2 less only
        // the CREE withholding.
        Assert.Equal(1000m - doc.Documento.vrretecree, doc.Documento.vrtotal);
    }

    [Fact]
    public async Task S1_rules_a_document_with_neither_items_nor_accounting_lines_is_refused()
    {
        using (var seed = NewUnitOfWork()) SeedMaster(seed);
        using var uow = NewUnitOfWork();
        var doc = NewInvoice(uow);
        doc.SetCliente("C1");

        // The header has a customer but no itarts and no itcontabs, and Validate is expected to
        // reject it for that.
        Assert.Contains("ningún artículo", (await Assert.ThrowsAsync<ValidationException>(() => doc.Validate())).Message);
    }

    [Fact]
    public async Task S3_order_copied_to_another_customer_takes_its_prices_drops_gifts_and_items_without_price_and_is_saved()
    {
        using (var seed = NewUnitOfWork()) SeedMaster(seed);
        using var uow = NewUnitOfWork();
        // The DTO carries no prices, so the copy's prices come from C2's list L1.
        var origen = new ERP.Entities.DTO.documentoDTO
        {
            tipo = "PE", numero = "0000000007", clienteID = "C1", clasedoc = "PE", observac = "Urgente",
            Itarts = new List<ERP.Entities.DTO.itartDTO>
            {
                new() { articuloID = "A1", cantidadpres = 4m, factorpres = 1m, nomarticulo = "Artículo A1" },
                new() { articuloID = "A2", cantidadpres = 1m, factorpres = 1m, nomarticulo = "Artículo A2", esbonificado = true },
                new() { articuloID = "A3", cantidadpres = 2m, factorpres = 1m, nomarticulo = "Artículo A3" },
            },
        };

        // saveCopiedDocument persists the copy, and the read-back below checks the saved row.
        var copia = await new DocumentHelper(uow, null).CopyDocument(origen, saveCopiedDocument: true, otherCliente: "C2");

        var d = copia.Documento;
        Assert.Equal("PE", d.tipo);
        Assert.Equal("C2", d.terceroID1);
        // The A2 gift line and the unpriced A3 line are dropped, which leaves A1 at 4 × 1000 =
        // 4000.
        var linea = Assert.Single(d.itarts);                        // the gift is not copied, A3 has no price
        Assert.Equal("A1", linea.articuloID);
        Assert.Equal(4m, linea.cantidadpres);
        Assert.Equal(1000m, linea.vrprecio);
        Assert.Equal(4000m, d.vrsubtotal);
        // The source type and number are added to the copied remarks on a new line.
        Assert.Equal("Urgente" + Environment.NewLine + "documento copiado de (PE-0000000007)", d.observac);

        using var otra = NewUnitOfWork();
        var guardada = otra.GetRepository<documento>().Get(x => x.tipo == "PE");
        Assert.Equal("C2", guardada.terceroID1);
        Assert.Equal(4000m, guardada.vrsubtotal);
        Assert.Single(otra.GetRepository<itart>().GetQuery().Where(i => i.documentID == guardada.id).ToList());
    }

    [Fact]
    public async Task S4_cash_receipt_of_an_invoice_takes_the_income_withholding_and_is_validated_and_saved()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedMaster(seed);
            // The receipt type sets no default payment form, and Validate below is expected to
            // complain about the missing payment form until one is added.
            seed.GetRepository<tipodoc>().Add(new tipodoc { codigo = "RC", nombre = "Recibo de caja", clasedoc = "RC" });
            seed.GetRepository<documento>().Add(new documento { tipo = "RC", numero = "0000000001", fecha = DateTime.Today, fecha1 = DateTime.Today, terceroID1 = "C1", empresaID = 1 });
            seed.Save();
        }
        using (var uow = NewUnitOfWork())
        {
            var rc = uow.GetRepository<documento>().Get(d => d.tipo == "RC");
            var recibo = new ReceiptDocument(uow, rc, null);
            // The receipt pays the receivable of invoice FV-0000000001 (1,000,000), added as the receipts upload adds it.
            recibo.Itcontabs.Add(new itcontab { cuentaID = "130505", terceroID = "C1", credito = 1000000m, tdr = "FV", numdocr = "0000000001", orden = 1 });
            // This rate is built in memory with a minimum base of 100000; it is not the seeded
            // RF25 row, which has no base.
            var reteFuente = new tarete { codigo = "RF25", porcentaje = 2.5m, baseminima = 100000m };

            Assert.Equal(0m, recibo.GetCalculoReteFte(reteFuente, 50000m));        // below the rate's minimum base
            recibo.Cliente.retetodo = true;                                         // a customer withheld on every amount
            // With retetodo the minimum base no longer applies: 2.5% of 50000 is 1250.
            Assert.Equal(1250m, recibo.GetCalculoReteFte(reteFuente, 50000m));
            recibo.Cliente.retetodo = false;

            // 1000000 is above the base, so 2.5% gives 25000 and the customer pays 975000.
            rc.vrretef = recibo.GetCalculoReteFte(reteFuente, 1000000m);
            Assert.Equal(25000m, rc.vrretef);
            rc.vrtotal = 1000000m - rc.vrretef;                                     // what the customer pays
            Assert.Contains("forma de pago", (await Assert.ThrowsAsync<ValidationException>(() => recibo.Validate())).Message);

            // AddItfpago is expected to take the pending amount of 975000, as the read-back of
            // vrfpago shows.
            recibo.AddItfpago(uow.GetRepository<fpago>().Get(f => f.codigo == "EF"));  // cash for the pending amount
            Assert.True(await recibo.SaveAsync());
        }

        using var otra = NewUnitOfWork();
        var guardado = otra.GetRepository<documento>().Get(d => d.tipo == "RC");
        Assert.Equal(975000m, guardado.vrtotal);
        Assert.Equal(25000m, guardado.vrretef);
        Assert.Equal(975000m, otra.GetRepository<itfpago>().GetQuery().Where(f => f.documentID == guardado.id).Sum(f => f.vrfpago));
        // Credits still add up to the full 1000000 paid off the invoice.
        Assert.Equal(1000000m, otra.GetRepository<itcontab>().GetQuery().Where(c => c.documentID == guardado.id).Sum(c => c.credito));
    }

    [Fact]
    public async Task S5_stock_is_reserved_for_a_sales_order_up_to_what_is_free_with_no_promotions_in_force()
    {
        using (var seed = NewUnitOfWork())
        {
            SeedMaster(seed);
            // Opening balances in B1: 5 of A1, 10 of A2; 3 of A2 already reserved by another order.
            seed.GetRepository<tipodoc>().Add(new tipodoc { codigo = "SI", nombre = "Saldos iniciales", clasedoc = "SI", bodegaID = "B1" });
            // Stock comes from an opening-balance document in B1: 5 of A1 and 10 of A2.
            var saldos = new documento { tipo = "SI", numero = "0000000001", fecha = new DateTime(2026, 1, 1), bodegaID = "B1", empresaID = 1 };
            saldos.itarts.Add(new itart { articuloID = "A1", bodegaID = "B1", cantidad = 5m, cantidadpres = 5m, factorpres = 1m });
            saldos.itarts.Add(new itart { articuloID = "A2", bodegaID = "B1", cantidad = 10m, cantidadpres = 10m, factorpres = 1m });
            seed.GetRepository<documento>().Add(saldos);
            // A reservation of 3 A2 made elsewhere leaves 7 free.
            seed.GetRepository<separado>().Add(new separado { articuloID = "A2", bodegaID = "B1", cantidad = 3m });
            seed.GetRepository<documento>().Add(new documento { tipo = "PE", numero = "0000000001", fecha = Fecha, bodegaID = "B1", empresaID = 1 });
            seed.Save();
        }
        using var uow = NewUnitOfWork();
        var pedido = uow.GetRepository<documento>().Get(d => d.tipo == "PE");
        var orden = new SalesDocument(uow, pedido, null);
        orden.SetCliente("C1");
        // Both requests exceed free stock: A1 asks for 8 of 5, A2 for 8 of 7.
        var a1 = orden.AddItart(Art(uow, "A1"), 8m);
        var a2 = orden.AddItart(Art(uow, "A2"), 8m);

        var picking = ERP.Sales.WMS.SalesOrderPickingFactory.Create(uow, orden, DateTime.Today, "ventas");
        // The picking pass is expected to cut each line to free stock, keep the request in
        // cantidadsugerida, reserve what was cut to, and log one problem per cut line.
        await picking.ValidarExistenciaSepararActualizarCantidadV2();

        Assert.Equal(5m, a1.cantidadpres);                            // cut to the 5 on hand
        Assert.Equal(8m, a1.cantidadsugerida);                        // what was asked stays
        Assert.True(a1.separado);
        Assert.Equal(7m, a2.cantidadpres);                            // 10 on hand - 3 reserved = 7 free
        Assert.True(a2.separado);
        Assert.Equal(2, picking.LogProblems.Count);
        // The subtotal follows the cut quantities: 5 × 1000 + 7 × 500 = 8500.
        Assert.Equal(5m * 1000m + 7m * 500m, orden.Documento.vrsubtotal);

        using var otra = NewUnitOfWork();
        var reservas = otra.GetRepository<separado>().GetQuery().ToList().ToDictionary(r => r.articuloID, r => r.cantidad);
        Assert.Equal(5m, reservas["A1"]);
        // ToDictionary would throw on a duplicate article, so the new A2 reservation must have
        // been added to the existing row: 3 + 7 = 10.
        Assert.Equal(10m, reservas["A2"]);
    }

    [Fact]
    public async Task S6_sales_goals_exported_to_excel_are_read_back_into_the_sheet()
    {
        using (var seed = NewUnitOfWork())
        {
            // There are three salespeople, but only V1 and V2 have rows for goal 7 in that month.
            foreach (var v in new[] { "V1", "V2", "V3" }) seed.GetRepository<tercero>().Add(new tercero { id = v, nombre = v, nombrecompleto = "Vendedor " + v, esvendedor = true });
            seed.GetRepository<metaitem>().Add(new metaitem { metaID = 7, vendedorID = "V1", marcaID = "M1", valormeta = 1_000_000m, valorcumplido = 120m, fdesde = new DateTime(2026, 3, 1), fhasta = new DateTime(2026, 3, 31) });
            seed.GetRepository<metaitem>().Add(new metaitem { metaID = 7, vendedorID = "V2", marcaID = "M1", valormeta = 500_000m, fdesde = new DateTime(2026, 3, 1), fhasta = new DateTime(2026, 3, 31) });
            seed.Save();
        }
        using var uow = NewUnitOfWork();
        // The filter date selects the month, and its first and last days bound the goal rows.
        var vm = new ERP.Sales.ViewModels.MetasManagerViewModel(uow, NewUnitOfWork) { FechaFiltroMeta = new DateTime(2026, 3, 10) };
        vm.InitializeGoalManager();
        var meta = new ERP.Entities.Results.MetaResult { Id = 7, Nombre = "Marzo", DimensionMeta = (int)ERP.DAL.Core.DimensionMeta.Vendedor };
        vm.CurrentMetaResult = meta;
        vm.GoalManag.CurrentMetaResult = meta;
        await vm.LoadMetaItemForEditAsResults(7);
        // V1 with M1 is already on the sheet, so this key is not added again.
        vm.GoalManag.AddNewMetaItemResult(new ERP.DAL.Core.MetaItemResult { VendedorID = "V1", MarcaID = "M1" }, vm.FechaFiltroMetaPrimerDia, vm.FechaFiltroMetaUltimoDiaMes); // same key: not added
        (await vm.GoalManag.SearchVendedorDTOs(null)).ForEach(v => v.Seleccionado = true);
        // With all salespeople selected, only V3 is missing from the sheet and gets a new row.
        vm.GoalManag.GenerateMetaItemWithAllSalespersonResults(7, vm.FechaFiltroMetaPrimerDia, vm.FechaFiltroMetaUltimoDiaMes); // V3 only: V1 and V2 are on the sheet
        Assert.Equal(new[] { "V1", "V2", "V3" }, vm.MetaItemPlanillaAddEditResults.Select(r => r.VendedorID));

        string xlsx = Path.Combine(Path.GetTempPath(), $"metas-{Guid.NewGuid():N}.xlsx");
        try
        {
            // The header row must not include a MetaItem column; the sheet is then cleared so only
            // the import can refill it.
            vm.ExportMetaItemResultsToExcel(xlsx);
            using (var wb = new ClosedXML.Excel.XLWorkbook(xlsx))
                Assert.DoesNotContain("MetaItem", wb.Worksheet(1).Row(1).CellsUsed().Select(c => c.GetString()));
            vm.GoalManag.DeleteMetaItemAll();
            Assert.Empty(vm.MetaItemPlanillaAddEditResults);

            // An import with no validation errors must restore all three rows with goal 7 and the
            // month's first day.
            Assert.Empty((await vm.ImportFromExcelAsMetaItemResults(xlsx)).ErrorValidations);
            Assert.Equal(new[] { "V1", "V2", "V3" }, vm.MetaItemPlanillaAddEditResults.Select(r => r.VendedorID).OrderBy(v => v));
            Assert.All(vm.MetaItemPlanillaAddEditResults, r => { Assert.Equal(7, r.MetaID); Assert.Equal(new DateTime(2026, 3, 1), r.Fdesde); });
            await vm.SaveGoalsCommand();
        }
        finally { if (File.Exists(xlsx)) File.Delete(xlsx); }

        using var otra = NewUnitOfWork();
        var metas = otra.GetRepository<metaitem>().GetQuery().ToList().ToDictionary(m => m.vendedorID, m => m.valormeta);
        // Saving keeps the targets for V1 and V2 and stores V3 with 0.
        Assert.Equal((1_000_000m, 500_000m, 0m), (metas["V1"], metas["V2"], metas["V3"]));
        var v1 = (await otra.MetaItemRepo.GetMetaItemResults(7, null, null)).Single(r => r.VendedorID == "V1");
        // V1's fulfilled value of 120 must survive the export, import and save.
        Assert.Equal((1_000_000m, 120m), (v1.ValorMeta, v1.ValorCumplido));
    }

    [Fact]
    public async Task S8_POS_sync_copies_new_and_changed_master_rows_from_the_central_database()
    {
        // The central database is a second SQLite file with its own cleanup in the finally block.
        string centralPath = Path.Combine(Path.GetTempPath(), $"erp-sales-central-{Guid.NewGuid():N}.db");
        UnitOfWorkEF OpenCentral() => UnitOfWorkEFFactory.Create(DCUtil.CreateOC2($"Data Source={centralPath};Foreign Keys=False"));
        try
        {
            var antes = DateTime.Now.AddDays(-3);
            using (var central = OpenCentral())
            {
                central.GetRepository<marca>().Add(new marca { codigo = "M1", nombre = "Marca uno", fcreo = antes, fupdate = DateTime.Now });
                central.GetRepository<marca>().Add(new marca { codigo = "M2", nombre = "Marca dos", fcreo = antes, fupdate = antes });
                central.GetRepository<tariva>().Add(new tariva { codigo = "19", piva = 19m, fcreo = antes, fupdate = antes });
                central.GetRepository<empresa>().Add(new empresa { id = 5, nombre = "Empresa central" });
                central.Save();
                // After the save, the raw update moves the central company row to id 0.
                central.DC.Database.ExecuteSqlRaw("UPDATE empresa SET id = 0");   // the central company row has id 0
            }
            using (var local = NewUnitOfWork())
            {
                // Locally, M1 has an older name and an old fupdate while the central M1 was
                // updated now, so sync is expected to overwrite it; M2 exists only in the central
                // database.
                local.GetRepository<marca>().Add(new marca { codigo = "M1", nombre = "Nombre viejo", fcreo = antes, fupdate = antes });
                local.Save();
            }

            using (var local = NewUnitOfWork())
            using (var central = OpenCentral())
            {
                // IsLocalPOS marks the local context as the POS side before the model and manager
                // are built on it.
                local.DC.IsLocalPOS = true;
                var model = new ERP.Sales.POS.Synchronization.POSIntegrationModel(local, NewUnitOfWork, central);
                var manager = new ERP.Sales.POS.Synchronization.POSSynchronizerManager(local, model);
                // Three of its fifty tables (each synchronizer waits a second before it writes).
                var tablas = manager.Synchronizers.Where(x => x.EntityName is "empresa" or "marca" or "tariva").ToArray();
                // Filtering by EntityName limits the run to three synchronizers, and the count
                // check catches a name that matches nothing.
                Assert.Equal(3, tablas.Length);
                await manager.SyncronizeAllSecuencialyAsync(tablas);
                // Each synchronizer must end as Completed, and the failure message carries the
                // entity name and SyncError.
                Assert.All(tablas, x => Assert.True(x.State == Fennetix.Common.Synchronization.SyncState.Completed, x.EntityName + ": " + x.SyncError));
            }

            using (var local = NewUnitOfWork())
            {
                // The single local company row takes the central name.
                Assert.Equal("Empresa central", local.GetRepository<empresa>().GetQuery().Single().nombre);
                var marcas = local.GetRepository<marca>().GetQuery().OrderBy(m => m.codigo).ToList();
                Assert.Equal(new[] { "M1", "M2" }, marcas.Select(m => m.codigo));
                Assert.Equal("Marca uno", marcas[0].nombre);
                Assert.Equal(19m, local.GetRepository<tariva>().Get(t => t.codigo == "19").piva);
            }
        }
        finally
        {
            SqliteConnection.ClearAllPools();
            if (File.Exists(centralPath)) File.Delete(centralPath);
        }
    }

    [Fact]
    public async Task S7_accounts_payable_list_gives_one_row_per_document_owed_on_the_accounts_of_the_screen_filters()
    {
        using (var seed = NewUnitOfWork())
        {
            // P1 owes purchase FC-1 (700 left of 1000) and has paid FC-2; P3 owes FC-3 (900); P4 owes FC-4 but is not asked for.
            foreach (var (numero, tercero, credito, debito) in new[] { ("1", "P1", 1000m, 300m), ("2", "P1", 500m, 500m), ("3", "P3", 900m, 0m), ("4", "P4", 100m, 0m) })
            {
                var compra = new documento { tipo = "FC", numero = numero, fecha = new DateTime(2026, 1, 20), fechavence = new DateTime(2026, 3, 1), terceroID1 = tercero, empresaID = 1 };
                compra.itcontabs.Add(new itcontab { cuentaID = "2205", terceroID = tercero, credito = credito, orden = 1 });
                compra.itcontabs.Add(new itcontab { cuentaID = "2205", terceroID = tercero, debito = debito, orden = 2 });
                seed.GetRepository<documento>().Add(compra);
            }
            seed.Save();
        }
        using var uow = NewUnitOfWork();
        var vm = new ERP.Sales.ViewModels.PaymentsManagerViewModel(uow, NewUnitOfWork);
        // The period runs from the start of the year to the last day of the month of the given
        // date; account 2205 and the third-party list P1,P2,P3 are the filters this test checks.
        await vm.LoadPaymentsResults(new DateTime(2026, 1, 1), vm.FechaPerfinUltimoDiaMes(new DateTime(2026, 2, 10)), "2205", "P1,P2,P3", null, null, null,
            30, 60, 90, 120, 180, null, null, null, 15, null, null, null, null, null, null, "110505", null);
        // P1's FC-1 leaves 1000 − 300 = 700 and FC-2 nets to 0, so P1 has one row. P2 has no
        // documents, P3 owes 900, and P4 is not in the list.
        Assert.Equal(new[] { ("P1", 700m, new DateTime(2026, 3, 1)), ("P3", 900m, new DateTime(2026, 3, 1)) },
            vm.paymentsResults.OrderBy(r => r.terceroID).Select(r => (r.terceroID, r.saldo ?? 0, r.fechavence)));
    }
}
