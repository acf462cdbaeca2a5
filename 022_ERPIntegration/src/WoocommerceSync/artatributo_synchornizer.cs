/*
 * Keeps product variants in step between the local article tables and a WooCommerce store, in one
 * of two directions chosen by a setting. SynchronizeAsync reads the last recorded change-tracking
 * version and picks the variant combinations to process. When pushing, it groups the combinations
 * under their parent master article, rewrites the attribute lines of the matching store product,
 * and then updates or creates each store variation with price, stock, weight and tax class taken
 * from local prices, today's balances and tax rates. When pulling,
 * fnDescargarArticulosVariantesDesdeWoocommerce instead inserts local articles and prices for
 * store variations that have none. After a push that had combinations to process, the current
 * server version is saved so the next run only looks at later changes. Any exception is caught and
 * leaves State as Failed rather than propagating.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Synchronization;
using Fennetix.Common.Synchronization.Compare;
using ERP.Constants;
using ERP.Constants.WooCommerce;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.WoocommerceIntegration;
using ERP.Integration.WoocommerceSync;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using Microsoft.EntityFrameworkCore;
using ERP.Core.Serialization;
using Fennetix.Common.Serialization;
using Newtonsoft.Json.Linq;
using Fennetix.Common.Core.JSON;
using Fennetix.Common.Core;
using Newtonsoft.Json;

namespace ERP.Integration.WoocommerceSync
{
    public partial class artatributo_synchornizer : Synchronizer<artatributo, artatributoTrack>
    {
        public artatributo_synchornizer() { }

        /// <summary>
        /// Adds "id" to FieldsToNotUpdate, the base-class list that this override is responsible
        /// for filling.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            this.FieldsToNotUpdate.Add("id");
        }

        /// <summary>
        /// Runs one synchronization pass and reports the outcome through State instead of throwing.
        /// The version record for EntityName supplies Last_Sync_Version, which is 0 on the first
        /// run and is used to query changed combinations. The current server version is read before
        /// any data is queried, so a row changed while the pass is running gets a higher version
        /// and is picked up again on the next run. All lookup tables are loaded into memory up
        /// front so the per-variant loop matches rows without further database queries.
        /// </summary>
        public async override System.Threading.Tasks.Task SynchronizeAsync()
        {
            var versionsincro =await UOW.versionsincroRepo.GetAsync((vr) => vr.tabla == EntityName);
            // With no stored record, version 0 makes CHANGETABLE return every tracked change, so
            // the first run treats every combination as changed.
            Last_Sync_Version =(int)(versionsincro == null ? 0 : versionsincro.numversion);
            // Without a record, a fixed early default date is used so that any later date compares
            // as newer.
            Last_Sync_Date =(DateTime?) (versionsincro == null ? new DateTime(1900,1,1) : versionsincro.fechahora);
            DateTime fechaSincronizacion = DateTime.UtcNow;
            currentServerVersion = UOW.DC.GetChangeTrackingCurrentVersion();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Page size handed to UpdateProductsV2 each time a product batch is flushed.
            parameters.Add("per_page", "50");
            WooCommerceIntegrationModel IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;
            try
            {
                #region Variantes
                {
                    // Number of parent groups handled between product batch flushes; see the
                    // counter check near the end of the loop.
                    int sizeSave = 50;
                    List<artvariantecombinacion> ArticuloVarianteCombinaciones = null;
                    List<articulo> Articulos = new List<articulo>();
                    // Stays null here, so the first branch below depends only on the SoloCambios
                    // setting, and the SQL in the else branch receives a null parameter.
                    string skuStringchange = null;
                    // Every master-level attribute value is loaded into memory; each parent group
                    // filters this list by its master id.
                    List<artvaloratributoarticulomaestro> ArtBaseVarianteMaestroValores = UOW.ArtValorAtributoArticuloMaestroRepo.GetQuery().Select(r => r).ToList();
                    // Every combination joined to its text value, kept in memory: each variant's
                    // attribute names and option texts are looked up from this list by
                    // articulobasevarianteID.
                    var ArticulosConCombinacionesCambiadas1 = (from r in UOW.ArtVarianteCombinacionRepo.GetQuery()
                                                               join artvalortexto in UOW.ArtValorTextoRepo.GetQuery() on r.valorID equals artvalortexto.id
                                                               select new { r, artvalortexto }).ToList();

                    var tarivas = await UOW.TarIvaRepo.GetQuery().ToListAsync();
                    var precios = await UOW.PrecioRepo.GetQuery().ToListAsync();
                    bool OmiteStockCero = false;
                    // Changes-only mode: uses SQL Server change tracking to fetch only the
                    // combinations changed since Last_Sync_Version.
                    if (skuStringchange == null && IntegraWC.WoocommerceSettings.SoloCambios.Value)
                    {
                        ArticuloVarianteCombinaciones = UOW.DC.artvariantecombinacion.FromSqlRaw(@"SELECT artvariantecombinacion.* FROM dbo.artvariantecombinacion INNER JOIN CHANGETABLE(changes dbo.artvariantecombinacion,{0}) as ct on ct.id = artvariantecombinacion.id", Last_Sync_Version)
                          .ToList();
                        // When nothing changed since the last version, falls back to the
                        // combinations of articles that have balance rows dated on or after the
                        // newest document whose type has clasedoc 'FC'.
                        if (ArticuloVarianteCombinaciones == null || ArticuloVarianteCombinaciones.Count == 0)
                        {
                            ArticuloVarianteCombinaciones = UOW.DC.artvariantecombinacion.FromSqlRaw(@"select varc.* from dbo.articulo a inner join dbo.artvariantecombinacion varc on a.articulobaseID=varc.articulobasevarianteID
                            inner join dbo.vwSaldosArt s  on s.articuloID=a.codigo and s.fecha>=(select top 1 fecha from dbo.documento d inner join tipodoc td on td.codigo=d.tipo where td.clasedoc='FC' order by fecha desc)")
                         .ToList();
                        }
                    }
                    else
                    {
                        // With a null {0}, the "{0} is null" test is true for every row, so this
                        // returns every combination that belongs to a local article.
                        ArticuloVarianteCombinaciones = UOW.DC.artvariantecombinacion.FromSqlRaw(@"select varc.* from dbo.articulo a inner join dbo.artvariantecombinacion varc on a.articulobaseID=varc.articulobasevarianteID Where {0} is null or varc.articulobasevarianteID in (select id from dbo.articulobase where articulobasepadreID IN (select articulobaseID from dbo.articulo where codigo in(select pvalor from dbo.fnSplitTable({0},','))))", skuStringchange).ToList();
                    }
                    // False means local data is pushed to the store; true means store data is
                    // pulled into local tables (the else branch below).
                    if (IntegraWC.WoocommerceSettings.DescargarDatosInicialesDesdeWC.Value == false)
                    {
                        if(ArticuloVarianteCombinaciones != null && ArticuloVarianteCombinaciones.Count > 0)
                        {
                            // Balances for today only, one row per article; each variant's stock
                            // is read from here by its article code.
                            var saldos = UOW.DC.GetSaldosArt(DateTime.Now.Date, DateTime.Now.Date, null, null, null, null, null, null, null, null, null, "0");
                            Articulos = await UOW.ArticuloRepo.GetQuery().ToListAsync();
                            // Self-joins article bases in memory (variant to parent), joins the
                            // result to the selected combinations, and groups by parent id. Each
                            // group therefore holds the variant, parent and combination rows for
                            // one parent master, e.g. a shirt master with rows for red/L and
                            // blue/M.
                            var ArticuloVarianteCombinacionesAgrupadas = (from a in UOW.ArticuloBaseRepo.GetQuery().ToList()
                                                               join at in UOW.ArticuloBaseRepo.GetQuery().ToList() on a.articulobasepadreID equals at.id
                                                               select new
                                                               {
                                                                   ArticuloBaseVariante = a,
                                                                   ArticuloBaseVariantePadre = at
                                                               }
                                   )
                                    .Join(
                                        ArticuloVarianteCombinaciones,
                                        a => a.ArticuloBaseVariante.id,
                                        Combinacion => Combinacion.articulobasevarianteID,
                                        (a, Combinacion) => new { a, Combinacion }
                                    )
                                    .GroupBy(a => a.a.ArticuloBaseVariante.articulobasepadreID, a => new { a.a.ArticuloBaseVariante, a.a.ArticuloBaseVariantePadre, a.Combinacion }).Select(Combinaciones => new
                                    {
                                        articulobasepadreID = Combinaciones.Key,
                                        Combinaciones
                                    }).ToList();
                            int contador = ArticuloVarianteCombinaciones.Count;
                            List<WooCommerceNET.WooCommerce.v3.Product> Products;
                            // Fetches the store products once; each parent is matched to a product
                            // by SKU, so the store SKU must equal the local parent article code.
                            Products = await IntegraWC.GetProductsV3();
                            var skus = Products.Where(p => p.type == "variable").Count();
                            int totAtributos = UOW.ArtAtributoRepo.Count();
                            // Products touched in this pass accumulate here and are sent in blocks
                            // by UpdateProductsV2.
                            var _batchProduct = new WooCommerceNET.WooCommerce.v3.ProductBatch();
                            _batchProduct.create = new List<WooCommerceNET.WooCommerce.v3.Product>();
                            _batchProduct.update = new List<WooCommerceNET.WooCommerce.v3.Product>();
                            var _batchVariation = new WooCommerceNET.Base.BatchObject<WooCommerceNET.WooCommerce.v3.Variation>();
                            _batchVariation.create = new List<WooCommerceNET.WooCommerce.v3.Variation>();
                            _batchVariation.update = new List<WooCommerceNET.WooCommerce.v3.Variation>();
                            var sizeBatch = 0;
                            var updateProd = true;
                            var _batchProductSend = new WooCommerceNET.WooCommerce.v3.ProductBatch();
                            _batchProductSend.create = new List<WooCommerceNET.WooCommerce.v3.Product>();
                            _batchProductSend.update = new List<WooCommerceNET.WooCommerce.v3.Product>();
                            if (ArticuloVarianteCombinaciones.Count <= 0)
                            {
                                return;
                            }
                            var ArtValorTextos = await UOW.ArtValorTextoRepo.GetQuery().ToListAsync();
                            var ArtAtributos = await UOW.ArtAtributoRepo.GetQuery().ToListAsync();
                            var docurefs = await UOW.docurefRepo.GetQuery().ToListAsync();
                            sizeBatch = 0;
                            // One iteration per parent master; the product and all of its
                            // variations are reconciled inside it.
                            foreach (var ArticuloVarianteCombinacion in ArticuloVarianteCombinacionesAgrupadas)
                            {
                                // Shared by every variant in the group and never reset between
                                // variants; once any change is seen, each later variation of the
                                // same product is also sent and the product itself is updated.
                                var skuChanged = false;
                                WooCommerceNET.WooCommerce.v3.Product prodNew = new WooCommerceNET.WooCommerce.v3.Product();
                                // A group with no combinations is skipped before sizeBatch is
                                // incremented, so it does not count toward a flush.
                                if (ArticuloVarianteCombinacion.Combinaciones == null || ArticuloVarianteCombinacion.Combinaciones.Count() == 0)
                                {
                                   continue;
                                }
                                // The local article whose code equals the parent master's code;
                                // its tax rate, weight and code drive every variation of this
                                // group.
                                var Articulo = Articulos.Where(a => a.codigo == (ArticuloVarianteCombinacion.Combinaciones.FirstOrDefault(c => c.ArticuloBaseVariante.articulobasepadreID == ArticuloVarianteCombinacion.articulobasepadreID).ArticuloBaseVariantePadre.codigo)).FirstOrDefault();
                                List<artvaloratributoarticulomaestro> ArticuloBasemestroAtributoValor = null;
                                if (Articulo != null)
                                {
                                    // Replaces the fresh Product with the store product that has
                                    // the parent's SKU, or null when the store has none, in which
                                    // case no variation work happens for this group.
                                    prodNew = Products.Find(delegate (WooCommerceNET.WooCommerce.v3.Product p)
                                    { return p.sku == Articulo.codigo; });
                                    if (prodNew != null)
                                    {
                                        if (prodNew.variations == null)
                                        {
                                            prodNew.variations = new List<int>();
                                        }
                                        // Master attribute values for this parent; each distinct
                                        // attribute becomes one attribute line on the store
                                        // product.
                                        ArticuloBasemestroAtributoValor = ArtBaseVarianteMaestroValores.Where(r => r.articulobasemaestroID == ArticuloVarianteCombinacion.articulobasepadreID).ToList();
                                        if (ArticuloBasemestroAtributoValor != null)
                                        {
                                            if (prodNew.attributes == null)
                                            {
                                                prodNew.attributes = new List<WooCommerceNET.WooCommerce.v3.ProductAttributeLine>();
                                            }
                                            // Pairs each master value with its text and groups by
                                            // attribute id, e.g. attribute Colour with texts Red
                                            // and Blue.
                                            var atributosMaestros = ArticuloBasemestroAtributoValor.Join(ArtValorTextos, gr => gr.valorID, artvalortexto => artvalortexto.id, (gr, artvalortexto) => new { gr, artvalortexto }).GroupBy(a => a.gr.atributoID, a => new { a.gr, a.artvalortexto }).Select(artValores => new { atributoID = artValores.Key, artValores }).ToList();
                                            foreach (var atributo in atributosMaestros)
                                            {
                                                var Atrib = ArtAtributos.Where(a => a.id == atributo.atributoID).FirstOrDefault();
                                                var attr = new ProductAttributeLine();
                                                // Store attribute lines are matched by id, and the
                                                // local attribute stores that store id as text in
                                                // codigo_externo; a line not found is added and
                                                // counts as a change.
                                                var atrb = prodNew.attributes.Find(f => f.id == Convert.ToInt32(Atrib.codigo_externo));
                                                if (atrb != null)
                                                {
                                                    attr = atrb;
                                                }
                                                else
                                                {
                                                    skuChanged=true;
                                                    prodNew.attributes.Add(attr);
                                                }
                                                attr.id = Convert.ToInt32(Atrib.codigo_externo);
                                                attr.name = Atrib.nombre;
                                                attr.variation = true;
                                                attr.visible = true;
                                                List<string> opciones = new List<string>();
                                                // updateProd is true throughout, so each line's
                                                // options are emptied and rebuilt from the local
                                                // master values on every run.
                                                if(updateProd)
                                                { 
                                                attr.options = new List<string>();
                                                }
                                                foreach (var Valor in atributo.artValores)
                                                {
                                                    // A text is added only if no attribute line of the
                                                    // product already lists it, checked across all
                                                    // lines. Because the current line was just emptied,
                                                    // a text already present under another attribute
                                                    // (for example "L" under both Size and Fit) ends up
                                                    // only on the line that listed it first.
                                                    if (prodNew.attributes.Where(a => a.options.Contains(Valor.artvalortexto.valortexto)).Any() == false)
                                                    {
                                                        skuChanged=true;
                                                        opciones.Add(Valor.artvalortexto.valortexto);
                                                    }
                                                }
                                                if (opciones.Count > 0)
                                                {
                                                    attr.options.AddRange(opciones);
                                                }
                                            }
                                        }
                                        // Distinct variant article-base ids in this group; each
                                        // one maps to one store variation.
                                        List<long> VariantesId = ArticuloVarianteCombinacion.Combinaciones.GroupBy(r => r.Combinacion.articulobasevarianteID).Select(Group => new { Group, articulobasevarianteID = Group.Key }).Select(a => a.articulobasevarianteID).ToList();
                                        // Tax class by the parent's tarivaID; null when no rate has
                                        // that code.
                                        var tarControl = tarivas.Where(t => t.codigo == Articulo.tarivaID).FirstOrDefault();

                                        foreach (long Item in VariantesId)
                                        {
                                            // First combination row for this variant; its article
                                            // base code is the variant SKU used for price, balance
                                            // and store lookups.
                                            var articuloLocalVarianteHijo = ArticulosConCombinacionesCambiadas1.Where(r => r.r.articulobasevarianteID == Item).FirstOrDefault();
                                            // Price row matched by the variant's article code;
                                            // null when the variant has no price.
                                            var precioLocal = precios.Where(pre => pre.articuloID == articuloLocalVarianteHijo.r.articulobase.codigo).FirstOrDefault();

                                            // The product-level stock setting follows the
                                            // integration setting; it reaches the store through
                                            // the product update after the loop.
                                            prodNew.manage_stock = IntegraWC.WoocommerceSettings.ManageStock.Value;

                                            // All variations of the parent are requested from the
                                            // store for every variant, so a product with N
                                            // variants makes at least N such requests.
                                            var Variations = await IntegraWC.WC.Product.Variations.GetAll(prodNew.id);
                                            // Store variations are matched to local variants by
                                            // SKU equal to the variant's article code.
                                            var variationLocal = Variations.Find(r => r.sku == articuloLocalVarianteHijo.r.articulobase.codigo);

                                            var sld = saldos.FirstOrDefault(s => s.articuloID == articuloLocalVarianteHijo.r.articulobase.codigo);

                                            // Existing variation: each field is compared with
                                            // local data and skuChanged is raised on any
                                            // difference, so an unchanged variation is not sent.
                                            if (variationLocal != null)
                                            {
                                                //Se busca el articulo una vez en la base local para ahorrar transacciones
                                                var artsVar = ArticulosConCombinacionesCambiadas1.Where(r => r.r.articulobasevarianteID == Item).ToList();
                                                // For every combination row of this variant, the
                                                // store attribute with the same name takes the local
                                                // option text if it differs.
                                                foreach (var artVar in artsVar)
                                                {
                                                    var variation = new WooCommerceNET.WooCommerce.v3.VariationAttribute();
                                                    foreach (var attr in variationLocal.attributes)
                                                    {
                                                        if (attr.name == artVar.r.artatributo.nombre && attr.option != artVar.artvalortexto.valortexto)
                                                        {
                                                            attr.option = artVar.artvalortexto.valortexto;
                                                            skuChanged=true;
                                                        }
                                                    }
                                                }
                                                if (tarControl != null)
                                                    variationLocal.tax_class = tarControl.clase;
                                                if (precioLocal != null)
                                                {
                                                    // regular_price is compared with the price including
                                                    // tax (valormiva), not the net value.
                                                    if (variationLocal.regular_price != precioLocal.valormiva)
                                                    {
                                                        variationLocal.regular_price = precioLocal.valormiva;
                                                        skuChanged=true;
                                                    }
                                                }
                                                if (sld != null)
                                                {
                                                    // Balances are cast to int when stored, so a balance
                                                    // of 4.6 is sent as 4.
                                                    if (variationLocal.stock_quantity != sld.cantidad)
                                                    {
                                                        variationLocal.stock_quantity =(int)sld.cantidad;
                                                        skuChanged=true;
                                                    }
                                                }
                                                var pesoWC = variationLocal.weight;
                                                // Weight comes from the parent article and is
                                                // written only when it is positive, so a parent
                                                // weight of 0 leaves the store weight as it is.
                                                if (Articulo.peso > 0 && pesoWC != Articulo.peso)
                                                {
                                                    variationLocal.weight = Articulo.peso;
                                                    skuChanged=true;
                                                }
                                                if (tarControl != null)
                                                {
                                                    if (variationLocal.tax_class != tarControl.clase)
                                                    {
                                                        variationLocal.tax_class = tarControl.clase;
                                                        skuChanged = true;
                                                    }
                                                }
                                                // A null manage_stock from the store converts to
                                                // false before being compared with the setting.
                                                if (Convert.ToBoolean(variationLocal.manage_stock) != IntegraWC.WoocommerceSettings.ManageStock.Value)
                                                {
                                                    variationLocal.manage_stock = IntegraWC.WoocommerceSettings.ManageStock.Value;
                                                    skuChanged=true;
                                                }
                                                // Stock status is set to in stock on every existing
                                                // variation, whatever the quantity, and does not
                                                // count as a change.
                                                variationLocal.stock_status = StockStatus.InStock.Codigo;
                                                // An empty backorders value is filled with "no" and
                                                // counts as a change.
                                                if (variationLocal.backorders == "")
                                                {
                                                    variationLocal.backorders = "no";
                                                    skuChanged=true;
                                                }

                                                variationLocal.date_modified = DateTime.Now;
                                                // Each changed variation is sent immediately with
                                                // its own request, keyed by variation id and parent
                                                // product id.
                                                if (skuChanged)
                                                {
                                                    await IntegraWC.WC.Product.Variations.Update(variationLocal.id.Value,variationLocal,prodNew.id.Value);
                                                }
                                                _batchVariation.update.Add(variationLocal);
                                            }
                                            else
                                            {
                                                // Variation not found by SKU: price, balance and
                                                // combination rows are gathered, and the store list
                                                // is fetched again before a new variation is
                                                // created.
                                                var precTest = precios.Where(pre => pre.articuloID == articuloLocalVarianteHijo.r.articulobase.codigo).FirstOrDefault();
                                                var saldo = saldos.Find(s => s.articuloID == articuloLocalVarianteHijo.r.articulobase.codigo);
                                                var Atributos = ArticulosConCombinacionesCambiadas1.Where(r => r.r.articulobasevarianteID == Item).ToList();
                                                Variations = await IntegraWC.WC.Product.Variations.GetAll(prodNew.id);
                                                var Variation = Variations.Find(r => r.sku == articuloLocalVarianteHijo.r.articulobase.codigo);
                                                if (Variation == null)
                                                {
                                                    var variationNew = new WooCommerceNET.WooCommerce.v3.Variation();
                                                    {
                                                        // One variation attribute per combination row, using
                                                        // the store attribute id from codigo_externo and the
                                                        // local option text.
                                                        variationNew.attributes = new List<WooCommerceNET.WooCommerce.v3.VariationAttribute>();
                                                        foreach (var atr in Atributos)
                                                        {
                                                            var attr = new WooCommerceNET.WooCommerce.v3.VariationAttribute();
                                                            attr.id = Convert.ToInt32(atr.r.artatributo.codigo_externo);
                                                            attr.name = atr.r.artatributo.nombre;
                                                            attr.option = atr.artvalortexto.valortexto;
                                                            variationNew.attributes.Add(attr);
                                                        }
                                                        variationNew.sku = articuloLocalVarianteHijo.r.articulobase.codigo;
                                                        variationNew.weight = Articulo.peso;
                                                        variationNew.manage_stock = IntegraWC.WoocommerceSettings.ManageStock.Value;
                                                        // Negative or missing balances become 0, and
                                                        // fractions are truncated: a balance of -3 gives 0
                                                        // and 7.9 gives 7.
                                                        variationNew.stock_quantity = (saldo == null || saldo.cantidad<0) ? 0 : (int)saldo.cantidad;
                                                        // tax_class stays null when the parent's tax code
                                                        // has no matching rate.
                                                        variationNew.tax_class = tarControl?.clase;
                                                        variationNew.stock_status = StockStatus.InStock.Codigo;
                                                        variationNew.date_modified = DateTime.Now;
                                                        if (precTest != null)
                                                        {
                                                            variationNew.regular_price = precTest.valormiva;
                                                        }
                                                        // Image taken from the first document reference
                                                        // whose refstrid equals the variation SKU and whose
                                                        // url and name are both non-empty.
                                                        var docuref = docurefs.Where(i => i.refstrid == variationNew.sku && !string.IsNullOrEmpty(i.url) && !string.IsNullOrEmpty(i.nombre)).FirstOrDefault();
                                                        if (docuref != null)
                                                        {
                                                            variationNew.image = new VariationImage();
                                                            variationNew.image.src = docuref.url;
                                                            variationNew.image.name = docuref.nombre;
                                                        }
                                                        skuChanged=true;
                                                        // With PrecioYCantidadMayoresACero on, a variation
                                                        // is created only when both stock and price
                                                        // including tax are positive, e.g. stock 5 and price
                                                        // 12.50; stock 0 blocks creation. With the setting
                                                        // off, a positive price alone is enough.
                                                        if (IntegraWC.WoocommerceSettings.PrecioYCantidadMayoresACero.Value)
                                                        {
                                                            if (saldo != null && saldo.cantidad>0 && precTest != null && precTest.valormiva>0)
                                                            {
                                                                Variations.Add(variationNew);
                                                                _ = await IntegraWC.WC.Product.Variations.Add(variationNew, prodNew.id.Value);
                                                                skuChanged = true;
                                                            }
                                                        }
                                                        else 
                                                        if (precTest != null && precTest.valormiva > 0)
                                                        {
                                                            //Se ingresa aunque no tenga cantidades en el inventario loca
                                                            _ = await IntegraWC.WC.Product.Variations.Add(variationNew, prodNew.id.Value);
                                                            skuChanged = true;
                                                        }
                                                    }
                                                    _batchVariation.create.AddRange(Variations);
                                                }
                                            }
                                        }
                                    }
                                    // The product is queued for the next batch flush even when
                                    // nothing about it changed.
                                    _batchProduct.update.Add(prodNew);
                                    // Direct product update carrying the rebuilt attribute lines,
                                    // sent only when something in the group changed.
                                    if (!OmiteStockCero && skuChanged)
                                    {
                                        await IntegraWC.WC.Product.Update(prodNew.id.Value, prodNew);
                                    }
                                }

                                // sizeBatch is tested before it is incremented. Starting from 0,
                                // it reaches 50 after the 50th counted group, so the first flush
                                // happens at the 51st group and sends that group's product too;
                                // each later flush comes after another 50 groups.
                                if (sizeBatch == sizeSave)
                                {
                                    if ((OmiteStockCero && _batchProduct.create != null && _batchProduct.create.Count() > 0) || (_batchProduct.update != null && _batchProduct.update.Count() > 0))
                                    {
                                       // Sends the queued products, then starts a new batch so the
                                       // same product is not resent.
                                       await IntegraWC.UpdateProductsV2(_batchProduct, parameters);
                                        _batchProduct = new WooCommerceNET.WooCommerce.v3.ProductBatch();
                                        _batchProduct.update = new List<WooCommerceNET.WooCommerce.v3.Product>();
                                        _batchProduct.create = new List<WooCommerceNET.WooCommerce.v3.Product>();
                                    }
                                    sizeBatch = 0;
                                }
                                ++sizeBatch;
                            }
                            if (OmiteStockCero && sizeBatch < sizeSave && ((_batchProduct.create != null && _batchProduct.create.Count() > 0) || (_batchProduct.update != null && _batchProduct.update.Count() > 0)))
                            {
                                await IntegraWC.UpdateProductsV2(_batchProduct, parameters);
                            }
                            ArtValorTextos = null;
                            ArtAtributos = null;
                            docurefs = null;
                            {
                                  ERP.Entities.versionsincro versionsincro1;
                                  // Saves the server version captured at the start: a new record
                                  // on the first run, otherwise the existing one is updated. This
                                  // happens only in the push branch when combinations were
                                  // selected.
                                  if (versionsincro == null)
                                  {
                                      versionsincro1 = new ERP.Entities.versionsincro() { tabla = EntityName, numversion = (int)currentServerVersion, fechahora = fechaSincronizacion };
                                      UOW.versionsincroRepo.Add(versionsincro1);
                                  }
                                  else
                                  {
                                      versionsincro.numversion = (int)currentServerVersion;
                                      versionsincro.fechahora = fechaSincronizacion;
                                      UOW.versionsincroRepo.Update(versionsincro);
                                  }
                                  await UOW.SaveAsync();
                                  saldos = null;
                                  ArticuloVarianteCombinacionesAgrupadas = null;
                                  Products = null;
                                  _batchVariation = null;
                                  _batchProduct = null;
                            }
                        }
                    }
                    else
                    {
                        // Pull direction: store variations are copied into local articles and
                        // prices only when ChangesOnly is off.
                        if (!ChangesOnly)
                            await fnDescargarArticulosVariantesDesdeWoocommerce(IntegraWC, tarivas, precios);
                    }
                    // Reached only when nothing above threw; a failure goes to the catch block and
                    // sets Failed instead.
                    State = SyncState.Completed;
                    //Se hace limpieza de todos los objetos que no serán necesarios ya
                    ArticuloVarianteCombinaciones = null;
                    Articulos=null;
                    skuStringchange = null;
                    ArtBaseVarianteMaestroValores = null;
                    ArticulosConCombinacionesCambiadas1 = null;
                    tarivas = null;
                    precios = null;
                }
                #endregion
            }
            catch (Exception exc)
            {
                // The exception is not rethrown; callers learn of a failure only through State
                // being Failed.
                string mensajeInterno = string.Empty;
                if (exc.InnerException != null)
                {
                    mensajeInterno = exc.InnerException.Message;
                }
                string mensajeError = $"Error sincronizando datos de tabla {this.EntityName} ------- ESTADO: {State.ToString()}  ------->>> {mensajeInterno}. Detalle de excepción: {exc.ToString()} ";
                State = SyncState.Failed;
            }
        }

        /// <summary>
        /// Puts a document-reference image onto a product, matched by image name. When the product
        /// has no image with that name, its images list is replaced by a new list holding only this
        /// image, so other images on the returned object are dropped. When one matches, that
        /// entry's name, position and src are overwritten in place. Returns the same Product
        /// instance it was given.
        /// </summary>
        protected WooCommerceNET.WooCommerce.v3.Product fnImagenVariantesWoocommerce(ERP.Entities.docuref imagen, WooCommerceNET.WooCommerce.v3.Product Product)
        {
            bool nuevoimagen = true;
            var img = Product.images.Where(im => im.name== imagen.nombre).FirstOrDefault();
            if (img == null)
            {
                Product.images = new List<ProductImage>();
                var imagenadd = new ProductImage();
                imagenadd.src = imagen.url;
                imagenadd.name = imagen.nombre;
                imagenadd.position = imagen.orden;

                Product.images.Add(imagenadd);
            }
            else
            {
                if (nuevoimagen)
                {
                    var imagenadd = new ProductImage();
                    img.name = imagen.nombre;
                    img.position = imagen.orden;
                    img.src = imagen.url;
                }

            }
            return Product;
        }

        /// <summary>
        /// Pulls store variants into local tables in two passes. The first pass inserts a local
        /// article for each store variation whose SKU is not yet local, copying grouping and tax
        /// fields from the local parent article. The articles are then reloaded so the second pass
        /// can create prices for the newly inserted variants. Prices go to the price list with code
        /// "001", or to the first list when no list has that code.
        /// </summary>
        protected async Task fnDescargarArticulosVariantesDesdeWoocommerce(WooCommerceIntegrationModel IntegraWC, List<tariva> tarivas, List<precio> precios)
        {
            List<articulo> Articulos = await UOW.ArticuloRepo.GetQuery().ToListAsync();
            List<grupo> Grupos = await UOW.GrupoRepo.GetQuery().ToListAsync();
            List<marca> Marcas = await UOW.MarcaRepo.GetQuery().ToListAsync();
            List<presentacion> Presentaciones = await UOW.PresentacionRepo.GetQuery().ToListAsync();            
            string descripcion = null;
            List<WooCommerceNET.WooCommerce.v3.Product> Products = await IntegraWC.GetProducts();
            List<articulo> articulosAddList = new List<articulo>();
            List<presentacion> presentacionesAddList = new List<presentacion>();
            List<precio> preciosAddList = new List<precio>();
            List<listprecio> ListPrecios = await UOW.ListPrecioRepo.GetQuery().ToListAsync();
            listprecio lisP = ListPrecios.Where(l => l.codigo == "001").FirstOrDefault();
            if (lisP == null)
            {
                lisP = ListPrecios.Select(l => l).FirstOrDefault();
            }
            bool CrearCombinacionDeAtributosVariacionesAutomaticamente = false;
            #region Variantes
            try
            {
                foreach (var prod in Products)
                {
                    // A product with an empty SKU is matched by its store id as text, so a product
                    // without SKU and id 57 must have a local article with code "57".
                    var Art = Articulos.Where(a => a.codigo == (prod.sku != "" ? prod.sku : Convert.ToString(prod.id))).FirstOrDefault();
                    if (Art != null)
                    {
                        if (CrearCombinacionDeAtributosVariacionesAutomaticamente)
                        {
                            prod.attributes.Where(r => r.variation == true).ToList();

                            await fnCrearArtMaestroCombinacionLocal(prod);
                        }
                        else
                        {
                            // Variations are requested by the store product id.
                            foreach (var vari in await IntegraWC.WC.Product.Variations.GetAll(prod.id))
                            {
                                var ab = new articulo();
                                string skuVariation = vari.sku;
                                // A variation is copied only when no local article already has its
                                // SKU; the pending insert list is not checked.
                                if (Articulos.FirstOrDefault((a) => a.codigo == skuVariation) == null)
                                {
                                    ab.codigo = skuVariation;
                                    ab.productoID = Art.codigo;
                                    // Description starts from the product name cut to 254
                                    // characters, and each option is appended in upper case after
                                    // two spaces, e.g. "Shirt" with Red and L gives "Shirt  RED
                                    // L". The appended text can take it past 254.
                                    descripcion = Fennetix.Common.Core.StringHelper.Left(prod.name, 254);
                                    ab.anexo = prod.short_description.ToString();
                                    ab.anexo2 = prod.description;
                                    ab.marcaID = Art.marcaID;
                                    ab.grupoID = Art.grupoID;
                                    ab.grupoctasID = Art.grupoctasID;
                                    ab.tipo = "A";
                                    ab.tarivaID = Art.tarivaID;
                                    // Weight is set only when the store weight is present and
                                    // nonzero.
                                    if (vari.weight.GetValueOrDefault() != 0)
                                        ab.peso = vari.weight.Value;

                                    // The store variation id is kept in both codigo2 and
                                    // codigoext.
                                    ab.codigo2 = (vari.id.ToString());
                                    ab.codigoext = (vari.id.ToString());
                                    foreach (var attr in vari.attributes)
                                    {
                                        descripcion = descripcion + "  " + attr.option.ToUpper();
                                    }
                                    ab.detalle = descripcion;
                                    articulosAddList.Add(ab);
                                }
                            }
                        }
                    }
                }
                if (articulosAddList.Count > 0)
                {
                    // Inserted in one bulk call, before the price pass, because that pass looks
                    // the new articles up by code.
                    await UOW.ArticuloRepo.BatchDirectInsert(articulosAddList);
                }
                if (presentacionesAddList.Count > 0)
                {
                    await UOW.PresentacionRepo.BatchDirectInsert(presentacionesAddList);
                }
                Presentaciones = await UOW.PresentacionRepo.GetQuery().ToListAsync();
                // Reloaded so the lookups below include the articles just inserted.
                Articulos = await UOW.ArticuloRepo.GetQuery().ToListAsync();
                foreach (var Prod in Products)
                {
                    var Art = Articulos.Where(a => a.codigo == (Prod.sku != "" ? Prod.sku : (Prod.id.ToString()))).FirstOrDefault();

                    // Only products that report variations and have a local parent article are
                    // priced.
                    if ((Prod.variations != null && Prod.variations.Count > 0) && Art != null)
                    {
                        foreach (var varp in await IntegraWC.WC.Product.Variations.GetAll(Prod.id))
                        {
                            precio prc = new precio();
                            var skuVari = varp.sku == "" ? Convert.ToString(varp.id) : varp.sku;
                            var tar = tarivas.Where(t => t.codigo == Art.tarivaID).FirstOrDefault();
                            var prec = precios.Where(pre => pre.articuloID == Convert.ToString(skuVari)).FirstOrDefault();
                            var precnew = preciosAddList.Where(pre => pre.articuloID == Convert.ToString(skuVari)).FirstOrDefault();
                            var arts = Articulos.Where(a => a.codigo == (varp.sku != "" ? varp.sku : Convert.ToString(varp.id))).FirstOrDefault();
                            // A price is created only when the store price is positive, the
                            // variant has no price yet, either stored or queued, its article
                            // exists locally, and the parent's tax rate is found.
                            if (varp.regular_price != 0 && prec == null & arts != null & precnew == null)
                                if (varp.regular_price > 0 & tar != null)
                                {

                                    prc.articuloID = Convert.ToString(skuVari);
                                    // Net value is the store price with tax removed: 121 with a
                                    // rate (piva) of 21 gives 121 / 1.21 = 100, while valormiva
                                    // keeps 121. A rate of 0 keeps the price as is.
                                    prc.valor = Convert.ToDecimal(tar.piva > 0 ? (varp.regular_price / (1m + (tar.piva / 100m))) : varp.regular_price);
                                    prc.valormiva = (decimal)varp.regular_price;
                                    prc.listprecioID = lisP.codigo;
                                    preciosAddList.Add(prc);
                                }
                        }
                    }
                }
                if (preciosAddList.Count > 0)
                {
                    await UOW.PrecioRepo.BatchDirectInsert(preciosAddList);
                }
            }
            catch (Exception exc)
            { throw; }

        }
        #endregion

        /// <summary>
        /// Builds a variant article from a parent and an attribute text when skunew is not yet
        /// among Articulos. The new article copies the parent's grouping, tax and description
        /// fields; its detalle is the parent's detalle followed by a space and the attribute, e.g.
        /// "Shirt" and "Red" give "Shirt Red". It is appended to ArticuloListANew for the caller to
        /// save, and the result is a boxed true when added or false when the code already exists.
        /// Articulos itself is not modified, so repeated calls with the same code each add an
        /// article.
        /// </summary>
        private object fnCrearArticuloVariante(List<articulo> Articulos, string skunew, articulo ArticuloPadre, string Atributo, List<articulo> ArticuloListANew)
        {
            if (!Articulos.Any(r => r.codigo == skunew))
            {
                var articuloNew = new articulo();
                articuloNew.codigo = skunew;
                articuloNew.codigo2 = ArticuloPadre.codigo2;
                articuloNew.tipo = TiposArticulo.Articulo.Codigo;
                articuloNew.detalle = ArticuloPadre.detalle + " " + Atributo;
                articuloNew.anexo = ArticuloPadre.anexo;
                articuloNew.anexo2 = ArticuloPadre.anexo2;
                articuloNew.grupoctasID = ArticuloPadre.grupoctasID;
                articuloNew.grupoID = ArticuloPadre.grupoID;
                articuloNew.lineaID = ArticuloPadre.lineaID;
                articuloNew.marcaID = ArticuloPadre.marcaID;
                articuloNew.tarivaID = ArticuloPadre.tarivaID;
                articuloNew.nombrepres = Atributo;
                articuloNew.productoID = ArticuloPadre.codigo;
                articuloNew.categoria = "COM";
                ArticuloListANew.Add(articuloNew);
                return true;
            }
            return false;
        }
    }
}
