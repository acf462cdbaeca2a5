/*
 * Pushes local articles of tipo 'A' that have no productoID to a WooCommerce shop as products. In
 * download mode it instead pulls shop products into the local article, brand and image-reference
 * tables. SynchronizeAsync reads the stored change-tracking version for this entity, picks the
 * candidate articles, loads the shop's products, categories and brand terms, and matches products
 * to articles by SKU against the article code. For each pair it edits or builds a Product (price,
 * stock, tax, visibility, category, brand, variant attributes) and sends it. It then stores the
 * current server change-tracking version and the run's start time, so the next run reads changes
 * from there. Errors are caught in SynchronizeAsync, which sets State and calls FinishTracking in
 * every case.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using Fennetix.Common.Synchronization;
using ERP.Entities;
using ERP.Integration.WoocommerceIntegration;
using Microsoft.EntityFrameworkCore;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;

namespace ERP.Integration.WoocommerceSync
{
    /// <summary>
    /// Synchronizer for the articulo entity. UOW, IntegrationModel, EntityName, State, ChangesOnly,
    /// FieldsToNotUpdate and the Last_Sync fields are not declared in this class and come from the
    /// Synchronizer base.
    /// </summary>
    public class articulo_synchronizer : Synchronizer<articulo, EntitiesTrack.articuloTrack>
    {

        /// <summary>
        /// Adds codigo to FieldsToNotUpdate, the list inherited from the base class. codigo is the
        /// key that ties an article to a shop product through the product's sku.
        /// </summary>
        protected override void SetupFieldsDontUpdate()
        {
            FieldsToNotUpdate.Add("codigo");
        }

        #region "Sync"

        /// <summary>
        /// Runs one synchronization pass. It picks the articles to send, merges each one into its
        /// shop product, sends the product, and then records the server version reached. The
        /// direction is chosen by the DescargarDatosInicialesDesdeWC setting, and its only
        /// observable result is State.
        /// </summary>
        public override async Task SynchronizeAsync()

        {
            // The versionsincro row for this entity holds the change-tracking version and time
            // saved by the last run that reached SaveAsync. When there is no row, version 0 and
            // 1900-01-01 are used, so the first run reads every tracked change.
            var versionSincro = await UOW.versionsincroRepo.GetAsync(vr => vr.tabla == this.EntityName);
            Last_Sync_Version = versionSincro?.numversion ?? 0;
            Last_Sync_Date = versionSincro?.fechahora ?? new DateTime(1900, 1, 1);
            // The new sync time is taken before any work starts and stored only at the end. The
            // recorded time therefore marks when this run began, not when it finished.
            DateTime Last_Sync_Date_New = DateTime.UtcNow;
            // CHANGE_TRACKING_CURRENT_VERSION returns SQL Server's latest committed
            // change-tracking version. It is saved as numversion after the loop, so the next
            // CHANGETABLE query starts from this point.
            currentServerVersion = UOW.DC.ExecuteDbCommandScalar<long>("SELECT CHANGE_TRACKING_CURRENT_VERSION()");
            Dictionary<string, string> optionalParameters = new Dictionary<string, string>();
            // The per_page value of 50 is only passed to the batch calls at the end of the loop,
            // not to the product reads.
            optionalParameters.Add("per_page", "50");
            var IntegrationModel = (WooCommerceIntegrationModel)this.IntegrationModel;
            // codartact starts null, so the first branch below depends only on SoloCambios. Inside
            // the loop it is overwritten with the code of the article being processed.
            string? codartact = null;
            bool lExcepcion = false;

            try
            {
                try
                {
                    List<articulo>? articulosmodificados = null;

                    // With SoloCambios on, only articles whose rows CHANGETABLE reports as changed
                    // since Last_Sync_Version are taken. They are limited to articles without a
                    // productoID and of tipo 'A'.
                    if (codartact == null && IntegrationModel.WoocommerceSettings.SoloCambios.Value)
                    {
                        articulosmodificados = UOW.DC.articulo.FromSqlRaw("SELECT articulo.* FROM dbo.articulo " +
                                                                          "INNER JOIN CHANGETABLE(changes dbo.articulo,{0}) as ct on ct.codigo = articulo.codigo where articulo.productoID is null and articulo.tipo='A'"
                           , this.Last_Sync_Version).ToList();

                        // When nothing changed, a second query takes parent articles whose child
                        // articles have a row in vwSaldosArt. That row must be dated on or after
                        // the latest document whose tipodoc has clasedoc 'FC'. This lets parents
                        // be resent because of their children's balances, even without edits to
                        // the parent row.
                        if (articulosmodificados == null || articulosmodificados.Count() == 0)
                        {
                            articulosmodificados = UOW.DC.articulo.FromSqlRaw(@"SELECT articulo.* FROM dbo.articulo inner join (select distinct s.fecha,a.productoID from dbo.vwSaldosArt s inner join articulo a on a.codigo =s.articuloID) s
                                                                on s.productoID=articulo.codigo
                                                                where articulo.productoID is null and articulo.tipo='A'
                                                                and s.fecha>=(select top 1 fecha from dbo.documento d inner join tipodoc td on td.codigo=d.tipo where td.clasedoc='FC' order by fecha desc)
                                                                ").ToList();
                        }
                    }
                    else
                    {
                        // The parameter is used twice in this query. When it is null, every
                        // article of tipo 'A' without a productoID is taken. Otherwise the
                        // comma-separated codes are split by fnSplitTable and matched against
                        // codigo.
                        articulosmodificados = UOW.DC.articulo.FromSqlRaw("select distinct articulo.* from dbo.articulo where articulo.tipo='A' and (productoID Is null and {0} is null or articulo.codigo in (select pvalor from dbo.fnSplitTable({0},',')))"
                           , codartact).ToList();
                    }

                    // With DescargarDatosInicialesDesdeWC false, local articles are pushed to the
                    // shop. With it true, control goes to the download branch at the end.
                    if (!IntegrationModel.WoocommerceSettings.DescargarDatosInicialesDesdeWC.Value)
                    {
                        // With no candidate articles no shop call is made, but the sync version
                        // below is still advanced and saved.
                        if (articulosmodificados.Count > 0)
                        {
                            var ArtValorTextos = UOW.ArtValorTextoRepo.GetQuery();
                            var ArtAtributos = UOW.ArtAtributoRepo.GetQuery();
                            // These lookups are loaded once, before the loop, and reused for every
                            // article. ArtValorTextos and ArtAtributos stay as queries, so they
                            // run at each use inside the loop.
                            var variantesPadreCombinacion = UOW.DC.artvariantecombinacion.FromSqlRaw("SELECT artvariantecombinacion.* FROM dbo.artvariantecombinacion").ToList();
                            var ArtValoresAtributos = UOW.ArtValorAtributoArticuloMaestroRepo.GetQuery().Select(r => r).ToList();
                            // ArticuloBaseRepo is read into two lists so the same rows can be
                            // joined once as child variant and once as parent.
                            var ArticuloVariantesBase = UOW.ArticuloBaseRepo.GetQuery().ToList();
                            var ArticuloBaseVariantesPadreBase = UOW.ArticuloBaseRepo.GetQuery().ToList();

                            // Groups the base variants by articulobasepadreID, keeping only
                            // variants with at least one artvariantecombinacion row. Each group
                            // holds one entry per variant and combination pair, carrying the
                            // variant and its parent. For example, a parent with two variants of
                            // three combinations each gets one group of six entries. The loop
                            // later picks the group whose first entry's parent codigo equals the
                            // product sku.
                            var ArticuloVarianteCombinacion = ArticuloVariantesBase.Join(ArticuloBaseVariantesPadreBase, ArticuloBaseVariante => ArticuloBaseVariante.articulobasepadreID, ArticuloBaseVariantePadre => (long?)ArticuloBaseVariantePadre.id, (ArticuloBaseVariante, ArticuloBaseVariantePadre) => new { ArticuloBaseVariante, ArticuloBaseVariantePadre }).Join(variantesPadreCombinacion, a => a.ArticuloBaseVariante.id, Combinacion => Combinacion.articulobasevarianteID, (a, Combinacion) => new { a, Combinacion }).
                                GroupBy(a => a.a.ArticuloBaseVariante.articulobasepadreID, a => new { a.a.ArticuloBaseVariante, a.a.ArticuloBaseVariantePadre }).Select(Combinaciones => new { Combinaciones, articulobasepadreID = Combinaciones.Key }).Select(a => new { a.articulobasepadreID, a.Combinaciones });

                            var Productos = new List<Product>();

                            // With several candidate articles, the shop products are read through
                            // the argument-less GetProductsV3. With a single article, only the
                            // products found for its code are read.
                            if (articulosmodificados.Count > 1)
                            {
                                Productos = await IntegrationModel.GetProductsV3();
                            }
                            else
                            {
                                Productos = await IntegrationModel.GetProductsV3(articulosmodificados.First().codigo);
                            }

                            var docurefs = new List<docuref>();

                            // An article with a productoID is a child of the article that code
                            // names. The loop uses this query to tell whether a parent has
                            // children and is therefore a variable product.
                            var Articulos = UOW.ArticuloRepo.GetQuery().Where(a => a.productoID != null);
                            int BatchSize = 50;

                            var tiposIva = UOW.TarIvaRepo.GetQuery();

                            // Balances are read for today's date. The loop finds each article's
                            // balance row by articuloID.
                            var saldos = UOW.DC.GetSaldosArt(DateTime.Now.Date, DateTime.Now.Date, null, null, null, null, null, null, null, null, null, "0");
                            var precios = UOW.PrecioRepo.GetQuery();
                            var grupos = UOW.GrupoRepo.GetQuery();
                            var marcas = UOW.MarcaRepo.GetQuery();
                            // Shop categories are matched further down by their description
                            // against the local group code, not by name.
                            var categories = await IntegrationModel.GetProductCategories();
                            UOW.docurefRepo.GetQuery();

                            // Left join on SKU. Every local article appears once for each shop
                            // product with its code, or once with aremoto null when the shop has
                            // none. Trailing spaces are ignored on both sides, so code "A1  "
                            // matches sku "A1".
                            var changes = (from alocal in articulosmodificados
                                           from aremoto in Productos.Where(remoto => remoto.sku.TrimEnd() == alocal.codigo.TrimEnd()).DefaultIfEmpty()
                                           select new { alocal, aremoto }).ToList();

                            // Both lists are created up front because the loop adds to them before
                            // any batch is posted.
                            ProductBatch pbatch = new ProductBatch();
                            pbatch.create = new List<Product>();
                            pbatch.update = new List<Product>();

                            // i counts the articles handled since the last reset and goes back to
                            // 0 at BatchSize.
                            int i = 0;

                            var ProductAttribute = await IntegrationModel.GetProductAttributes();
                            // The brand attribute is found by the name "marca" in any letter case.
                            // Its terms are the brand names the shop knows. Without that attribute
                            // the term list stays empty, and no brand is written to any product.
                            var AttributeMarca = ProductAttribute.FirstOrDefault(f => f.name.ToLower() == "marca");

                            var ArtAValorTextos = new List<ProductAttributeTerm>();

                            if (AttributeMarca != null && AttributeMarca.id != null)
                            {
                                ArtAValorTextos = await IntegrationModel.GetProductAttributeTermsPaginado((int)AttributeMarca.id);
                            }

                            // Set to true whenever a product field is changed. After each article
                            // it decides whether the product is added to pbatch.update.
                            bool lupdate = false;
                            foreach (var change in changes)
                            {
                                codartact = change.alocal.codigo;
                                i++;
                                var articullocal = change.alocal;

                                #region "SALDO"
                                // saldo and precio are null when the article has no balance or
                                // price row. Stock and price are then left as the shop has them.
                                var saldo = articullocal != null ? saldos.FirstOrDefault(s => s.articuloID == articullocal.codigo) : null;
                                #endregion "SALDO"

                                #region "PRECIO"
                                var precio = articullocal == null ? null : precios.FirstOrDefault(s => s.articuloID == articullocal.codigo);
                                #endregion "PRECIO"

                                // An existing shop product is edited in place. Otherwise a new
                                // Product is filled from the article's code, name and both
                                // descriptions.
                                Product producEditOrNew = new();
                                if (change.aremoto != null)
                                {
                                    producEditOrNew = change.aremoto;
                                }
                                else if (articullocal != null)
                                {
                                    producEditOrNew.sku = articullocal.codigo;
                                    producEditOrNew.name = articullocal.detalle;
                                    producEditOrNew.short_description = articullocal.anexo;
                                    producEditOrNew.description = articullocal.anexo2;

                                    // With PrecioYCantidadMayoresACero on, a new product is queued
                                    // for creation only if the article has children, or has both a
                                    // positive balance and a positive price with VAT. With it off,
                                    // children or a positive price are enough. For example,
                                    // balance 0 and price 10 is skipped with the setting on and
                                    // queued with it off. Before queuing, the shop is queried by
                                    // code again, so a product found there is not queued.
                                    if (IntegrationModel.WoocommerceSettings.PrecioYCantidadMayoresACero.Value)
                                    {
                                        var aTieneHijos = Articulos.Where(a => a.productoID == articullocal.codigo).Select(r => r.codigo).Any();
                                        if (aTieneHijos || (saldo != null && saldo.cantidad > 0 && precio != null && precio.valormiva > 0))
                                        {
                                            if ((await IntegrationModel.GetProductsV3(articullocal.codigo)).Count() == 0) pbatch.create.Add(producEditOrNew);
                                        }
                                    }
                                    else
                                    {
                                        var aTieneHijos = Articulos.Where(a => a.productoID == articullocal.codigo).Select(r => r.codigo).Any();
                                        if (aTieneHijos || (precio != null && precio.valormiva > 0))
                                        {
                                            if ((await IntegrationModel.GetProductsV3(articullocal.codigo)).Count() == 0) pbatch.create.Add(producEditOrNew);
                                        }
                                    }
                                }

                                // An article named as productoID by other articles becomes a
                                // variable product. Any other article becomes a simple product and
                                // carries the price.
                                var esfixedprice = Articulos.Any(a => a.productoID == articullocal.codigo);
                                if (esfixedprice) //Variable
                                {
                                    if (producEditOrNew.type != "variable") { producEditOrNew.type = "variable"; lupdate = true; }
                                }
                                else //Simple
                                {
                                    if (producEditOrNew.type != "simple") { producEditOrNew.type = "simple"; lupdate = true; }

                                    // Only a positive valormiva is pushed. A zero or missing price
                                    // leaves the shop price untouched.
                                    if (precio != null && precio.valormiva > 0)
                                    {
                                        // The price is set when the shop's regular_price differs
                                        // from it or is missing, as on a new product.
                                        if (producEditOrNew.regular_price != (decimal?)Convert.ToDecimal(precio.valormiva.ToString().Trim()))
                                        {
                                            // regular_price and price both receive the price with
                                            // VAT.
                                            producEditOrNew.regular_price = precio.valormiva;
                                            producEditOrNew.price = precio.valormiva;
                                            lupdate = true;
                                        }
                                    }
                                }

                                if (saldo != null)
                                {
                                    // Stock is set when the shop's stock_quantity differs from
                                    // the balance or is missing, as on a new product. The decimal
                                    // balance is cast to int, so fractional quantities are
                                    // truncated, for example 3.7 becomes 3.
                                    if (producEditOrNew.stock_quantity != (decimal?)saldo.cantidad)
                                    {
                                        // A null cantidad leaves the shop stock untouched even
                                        // when it differs.
                                        if (saldo.cantidad != null)
                                        {
                                            producEditOrNew.stock_quantity = (int?)saldo.cantidad;
                                            lupdate = true;
                                        }
                                    }
                                }

                                // Each of the following fields is brought to a fixed or configured
                                // value. lupdate is set only when the shop value differed.
                                if (producEditOrNew.tax_status != "taxable")
                                {
                                    producEditOrNew.tax_status = "taxable";
                                    lupdate = true;
                                }

                                // tax_class comes from the clase of the article's tarivaID row.
                                // When no rate matches, the shop value stays.
                                var tiva = tiposIva.FirstOrDefault(tar => tar.codigo == articullocal.tarivaID);
                                if (tiva != null && producEditOrNew.tax_class != tiva.clase)
                                {
                                    producEditOrNew.tax_class = tiva.clase;
                                    lupdate = true;
                                }

                                // The ManageStock setting decides stock management for every
                                // product handled here.
                                if (producEditOrNew.manage_stock != IntegrationModel.WoocommerceSettings.ManageStock.Value)
                                {
                                    producEditOrNew.manage_stock = IntegrationModel.WoocommerceSettings.ManageStock.Value;
                                    lupdate = true;
                                }

                                // stock_status is set to in stock without touching lupdate. A
                                // product with an id still carries it in the direct Update call
                                // below.
                                producEditOrNew.stock_status = ERP.Constants.WooCommerce.StockStatus.InStock.Codigo;

                                // Only an explicit false is changed to true. A null value is left
                                // as it is.
                                if (producEditOrNew.shipping_required == false)
                                {
                                    producEditOrNew.shipping_required = true;
                                    lupdate = true;
                                }

                                if (producEditOrNew.shipping_taxable == false)
                                {
                                    producEditOrNew.shipping_taxable = true;
                                    lupdate = true;
                                }

                                // Visibility is first set to visible, then an inactive article is
                                // switched to hidden. Hidden therefore wins, and lupdate is set
                                // for inactive articles even when the product was already hidden.
                                if (producEditOrNew.catalog_visibility != "visible")
                                {
                                    producEditOrNew.catalog_visibility = "visible";
                                    lupdate = true;
                                }

                                if (articullocal.inactivo)
                                {
                                    producEditOrNew.catalog_visibility = "hidden";
                                    lupdate = true;
                                }

                                // Inactive articles are still published. They are hidden from the
                                // catalogue rather than unpublished.
                                if (producEditOrNew.status != "publish")
                                {
                                    producEditOrNew.status = "publish";
                                    lupdate = true;
                                }

                                if (articullocal != null)
                                {
                                    if (producEditOrNew.weight != articullocal.peso)
                                    {
                                        producEditOrNew.weight = articullocal.peso;
                                        lupdate = true;
                                    }
                                }

                                // The group is linked to the shop category whose description
                                // equals the group codigo, and the name written is the group
                                // nombre. For example, group "07" named "Tools" links to the
                                // category described as "07" and writes the name "Tools".
                                var Gru = grupos.Where(g => g.codigo == articullocal.grupoID).FirstOrDefault();
                                if (Gru != null)
                                {
                                    var categoria = categories.FirstOrDefault(f => f.description == Gru.codigo);
                                    if (categoria != null)
                                    {
                                        if (producEditOrNew.categories == null || producEditOrNew.categories.Count == 0)
                                        {
                                            producEditOrNew.categories = new List<ProductCategoryLine>();
                                            producEditOrNew.categories.Add(new ProductCategoryLine { id = categoria.id, name = Gru.nombre });
                                            lupdate = true;
                                        }
                                        else
                                        {
                                            // Only the first category line is kept in step. A
                                            // first line with a null id keeps that id, but its
                                            // name is still updated.
                                            if (producEditOrNew.categories[0].id != null && producEditOrNew.categories[0].id != categoria.id)
                                            {
                                                producEditOrNew.categories[0].id = categoria.id;
                                                lupdate = true;
                                            }

                                            if (producEditOrNew.categories[0].name != Gru.nombre)
                                            {
                                                producEditOrNew.categories.First().name = Gru.nombre;
                                                lupdate = true;
                                            }
                                        }
                                    }
                                }

                                if (ArtAValorTextos != null)
                                {
                                    var Mar = marcas.Where(g => g.codigo == articullocal.marcaID).FirstOrDefault();
                                    // A brand is written only when its nombre already exists as a
                                    // term of the shop's brand attribute. Brands unknown to the
                                    // shop are not created by this method.
                                    if (Mar != null && ArtAValorTextos.FirstOrDefault(f => f.name == Mar.nombre) != null)
                                    {
                                        // When the brand line is missing or names another brand,
                                        // it is replaced by one with this brand. The product's
                                        // other attributes are kept.
                                        if (producEditOrNew.attributes == null || producEditOrNew.attributes.FirstOrDefault(f => f.id == AttributeMarca.id && f.options[0] == Mar.nombre) == null)
                                        {
                                            if (producEditOrNew.attributes == null) producEditOrNew.attributes = new List<ProductAttributeLine>();
                                            producEditOrNew.attributes.RemoveAll(f => f.id == AttributeMarca.id);
                                            producEditOrNew.attributes.Add(new ProductAttributeLine { options = new List<string> { Mar.nombre }, id = AttributeMarca.id, name = AttributeMarca.name });
                                            lupdate = true;
                                        }
                                    }
                                }

                                // For an existing product, change.aremoto is the same object as
                                // producEditOrNew, so the attribute edits below land on the
                                // product being sent. New products go through the same steps in
                                // the else branch.
                                if (change.aremoto != null)
                                {
                                    // The variant group is the one whose first entry's parent
                                    // codigo equals the product sku.
                                    var ArticuloVarianteC = ArticuloVarianteCombinacion.Where(r => r.Combinaciones.FirstOrDefault().ArticuloBaseVariantePadre.codigo == change.aremoto.sku);
                                    if (ArticuloVarianteC != null && ArticuloVarianteC.Count() > 0)
                                    {
                                        // Attribute values are taken for the parent base article
                                        // through articulobasemaestroID. They are joined to their
                                        // value texts and grouped by attribute id.
                                        var AtributosxValores = ArtValoresAtributos.Where(r => r.articulobasemaestroID == ArticuloVarianteC.FirstOrDefault().articulobasepadreID);
                                        if (AtributosxValores != null && AtributosxValores.Count() > 0)
                                        {
                                            if (change.aremoto.attributes == null) change.aremoto.attributes = new List<ProductAttributeLine>();

                                            var Atributos = AtributosxValores
                                            .Join(ArtValorTextos, gr => gr.valorID, artvalortexto => artvalortexto.id, (gr, artvalortexto) => new { gr, artvalortexto })
                                            .GroupBy(a => a.gr.atributoID, a => new { a.gr, a.artvalortexto })
                                            .Select(artValores => new { artValores, atributoID = artValores.Key })
                                            .Select(a => new { a.atributoID, a.artValores })
                                                        .ToList();

                                            foreach (var Atributo in Atributos)
                                            {
                                                var Atrib = ArtAtributos.Where(a => a.id == Atributo.atributoID).FirstOrDefault();

                                                ProductAttributeLine Atributp = new ProductAttributeLine();
                                                // A shop attribute line matches a local attribute
                                                // when its id, as text, equals codigo_externo. When
                                                // there is no match, a new line is appended and
                                                // filled below.
                                                var AtributoFinded = change.aremoto.attributes.Find(f => f.id.ToString() == Atrib.codigo_externo);
                                                if (AtributoFinded != null)
                                                {
                                                    Atributp = AtributoFinded;
                                                }
                                                else
                                                {
                                                    change.aremoto.attributes.Add(Atributp);
                                                    lupdate = true;
                                                }
                                                // codigo_externo must hold a whole number.
                                                // Convert.ToInt32 throws otherwise, and the outer
                                                // catch then ends the run with State Failed.
                                                Atributp.id = Convert.ToInt32(Atrib.codigo_externo);
                                                Atributp.name = Atrib.nombre;
                                                Atributp.variation = true;
                                                Atributp.visible = true;
                                                List<string> Values = new List<string>();
                                                // options is replaced by a new list. A value text is
                                                // added only if no attribute line of the product
                                                // already lists it.
                                                Atributp.options = new List<string>();
                                                foreach (var Valor in Atributo.artValores)
                                                {
                                                    if (!change.aremoto.attributes
                                                       .Where(a => a.options.Contains(Valor.artvalortexto.valortexto)).Any())
                                                    {
                                                        lupdate = true;
                                                        Values.Add(Valor.artvalortexto.valortexto);
                                                    }
                                                }

                                                if (Values.Count > 0) Atributp.options.AddRange(Values);

                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    //Generar variaciones

                                    var ArticuloVarianteC = ArticuloVarianteCombinacion.Where(r => r.Combinaciones.FirstOrDefault().ArticuloBaseVariantePadre.codigo == producEditOrNew.sku).ToList();
                                    // An empty variations list is created when missing. No
                                    // variation ids are added here.
                                    if (ArticuloVarianteC.Count > 0)
                                    {
                                        if (producEditOrNew.variations == null) producEditOrNew.variations = new List<int>();

                                        // Values are read for the parent base article of the first
                                        // matching variant group, as in the branch above.
                                        var AtributosxValores = ArtValoresAtributos.Where(r => r.articulobasemaestroID == ArticuloVarianteC.FirstOrDefault().articulobasepadreID).ToList();

                                        if (AtributosxValores != null)
                                        {
                                            if (producEditOrNew.attributes == null) producEditOrNew.attributes = new List<ProductAttributeLine>();

                                            var Atributos = AtributosxValores
                    .Join(ArtValorTextos, gr => gr.valorID, artvalortexto => artvalortexto.id, (gr, artvalortexto) => new { gr, artvalortexto })
                    .GroupBy(a => a.gr.atributoID, a => new { a.gr, a.artvalortexto })
                    .Select(artValores => new { artValores, atributoID = artValores.Key })
                    .Select(a => new { a.atributoID, a.artValores })
                                .ToList();

                                            foreach (var Atributo in Atributos)
                                            {
                                                var Atrib = ArtAtributos.Where(a => a.id == Atributo.atributoID).FirstOrDefault();

                                                ProductAttributeLine Atributp = new ProductAttributeLine();
                                                // Matching uses the id and codigo_externo compared
                                                // as text, the same rule as for existing products.
                                                var AtributoFinded = producEditOrNew.attributes.Find(f => f.id.ToString() == Atrib.codigo_externo);
                                                if (AtributoFinded != null)
                                                {
                                                    Atributp = AtributoFinded;
                                                }
                                                else
                                                {
                                                    producEditOrNew.attributes.Add(Atributp);
                                                    lupdate = true;
                                                }
                                                Atributp.id = Convert.ToInt32(Atrib.codigo_externo);
                                                Atributp.name = Atrib.nombre;
                                                Atributp.variation = true;
                                                Atributp.visible = true;
                                                List<string> Values = new List<string>();
                                                Atributp.options = new List<string>();
                                                foreach (var Valor in Atributo.artValores)
                                                {
                                                    if (!producEditOrNew.attributes
                                                       .Where(a => a.options.Contains(Valor.artvalortexto.valortexto)).Any())
                                                    {
                                                        lupdate = true;
                                                        Values.Add(Valor.artvalortexto.valortexto);
                                                    }
                                                }

                                                if (Values.Count > 0) Atributp.options.AddRange(Values);

                                            }

                                        }
                                    }
                                }

                                // Only products with an id go to pbatch.update. New products were
                                // already placed in pbatch.create above.
                                if (lupdate)
                                {
                                    if (producEditOrNew.id != null)
                                    {
                                        pbatch.update.Add(producEditOrNew);
                                    }
                                }

                                // With lExcepcion false, which it always is here, each product is
                                // sent directly. It is updated when it has an id and added when it
                                // was queued for creation above, so the batches are built but only
                                // posted when lExcepcion is set.
                                if (!lExcepcion)
                                {

                                    if (producEditOrNew != null && producEditOrNew.id != null)
                                    {
                                        await IntegrationModel.WC.Product.Update(producEditOrNew.id.Value, producEditOrNew);
                                    }
                                    else if (pbatch.create.Contains(producEditOrNew))
                                    {
                                        await IntegrationModel.WC.Product.Add(producEditOrNew);
                                    }
                                }

                                // With BatchSize 50, i resets at the 50th, 100th and later
                                // articles. In batch mode the batch is posted at that point and
                                // replaced by empty lists, so no product is sent twice.
                                if (i == BatchSize)
                                {
                                    if (lExcepcion)
                                    {
                                        if (pbatch.create != null && pbatch.create.Count > 0 || pbatch.update != null && pbatch.update.Count > 0)
                                        {
                                            await IntegrationModel.WC.Product.AddRange(pbatch, optionalParameters);
                                            pbatch = new ProductBatch();
                                            pbatch.create = new List<Product>();
                                            pbatch.update = new List<Product>();
                                        }
                                    }

                                    i = 0;
                                }

                            }

                            // After the loop, products still queued in batch mode are posted in
                            // one final call.
                            if (i < BatchSize && lExcepcion)
                            {
                                if (pbatch.create != null && pbatch.create.Count > 0 || pbatch.update != null && pbatch.update.Count > 0)
                                {
                                    await IntegrationModel.WC.Product.UpdateRange(pbatch, optionalParameters);
                                }

                            }


                            if (docurefs.Count > 0) await UOW.docurefRepo.BatchDirectInsert(docurefs);
                        }

                        // The version row is inserted on the first run and updated on later runs.
                        // When an exception ends the run, this code and SaveAsync are skipped, so
                        // the next run reads the same changes again.
                        if (versionSincro == null)
                        {
                            // numversion holds an int, so the long server version is converted
                            // before it is stored.
                            var vInsert = new versionsincro()
                            {
                                tabla = EntityName,
                                numversion = Convert.ToInt32(currentServerVersion),
                                fechahora = Last_Sync_Date_New,

                            };

                            UOW.versionsincroRepo.Add(vInsert);

                        }
                        else
                        {
                            versionSincro.numversion = (int)currentServerVersion;
                            versionSincro.fechahora = Last_Sync_Date_New;
                            UOW.versionsincroRepo.Update(versionSincro);
                        }

                        await UOW.SaveAsync();
                    }
                    else
                    {
                        // The download branch runs only when ChangesOnly is false. It leaves the
                        // version row unchanged.
                        if (!ChangesOnly) //Es que es la primera vez
                        {
                            await CrearArticulosIniciales(IntegrationModel);
                        }
                    }

                    // Completed is set after either branch finishes without an exception.
                    State = SyncState.Completed;
                }
                catch (Exception ex)
                {
                    // Joins the messages of the whole inner-exception chain with spaces.
                    // Afterwards ex points to the innermost exception, so the logged detail shows
                    // that one.
                    var mensaje = ex.Message;
                    while (ex.InnerException != null)
                    {
                        mensaje = mensaje + " " + ex.InnerException.Message;
                        ex = ex.InnerException;
                    }

                    // State is read before it is set to Failed, so the message shows the state the
                    // run had reached when the error happened.
                    var mensajeError = $"Error sincronizando datos de tabla{this.EntityName} ------- ESTADO: {State.ToString()}  ------->>> {mensaje}. Detalle de excepción: {ex.ToString()} ";

                    State = SyncState.Failed;

                    // The error is written only to Trace and not rethrown. Callers see a failure
                    // only through State.
                    Trace.WriteLine(mensajeError);
                }
            }
            finally
            {
                // FinishTracking runs after both success and failure.
                FinishTracking();
            }
        }

        /// <summary>
        /// Imports shop products not yet present locally. It creates articles, new brands and image
        /// references. Errors go up to the caller, which sets State; otherwise it returns true.
        /// </summary>
        private async Task<bool> CrearArticulosIniciales(WooCommerceIntegrationModel WCIntegra)
        {
            var Productos = new List<Product>();
            // The download reads the shop products through GetProducts, not GetProductsV3.
            Productos = await WCIntegra.GetProducts();

            // Lookup tables are loaded into memory once, so the loop searches lists rather than
            // querying the database for each product.
            var tiposIva = await UOW.TarIvaRepo.GetQuery().ToListAsync();
            var marcas = await UOW.MarcaRepo.GetQuery().ToListAsync();
            var grupos = await UOW.GrupoRepo.GetQuery().ToListAsync();
            await UOW.PrecioRepo.GetQuery().ToListAsync();
            var articulos = await UOW.ArticuloRepo.GetQuery().ToListAsync();
            await UOW.PresentacionRepo.GetQuery().ToListAsync();

            var otherarticulos = new List<articulo>();
            var marcasNuevas = new List<marca>();
            var presentaciones = new List<presentacion>();
            int i = 1;
            var docurefs = new List<docuref>();

            try
            {
                // Products are handled in ascending shop id order, so new brand codes are given
                // out in that order.
                foreach (var change in Productos.OrderBy(t => t.id).ToList())
                {
                    // The shop sku becomes the article code. When a product has no sku, its shop
                    // id is used as text, so product 42 becomes code "42".
                    var skuorid = (change.sku == null || string.IsNullOrEmpty(change.sku)) ? change.id.ToString().Trim() : change.sku;

                    // creamos articulo y le asignamos la categoría.
                    if (articulos.FirstOrDefault(a => a.codigo == skuorid) == null)
                    {
                        // Only products whose code is not yet an article are imported. codigo2 and
                        // codigoext both keep the shop id, and detalle is cut to 254 characters.
                        var articulo = new articulo()
                        {
                            codigo = skuorid,
                            codigo2 = change.id.ToString(),
                            codigoext = change.id.ToString(),
                            detalle = StringHelper.Left(change.name, 254),
                            anexo = change.short_description.ToString(),
                            anexo2 = change.description,


                        };

                        // The tax rate is matched by its nombre against the product's tax_class.
                        // tivanone is the first rate named "exento" in any letter case, or the
                        // first with piva 0. An empty or unmatched tax_class falls back to it, so
                        // tax_class "reduced" with no rate of that name gets that rate.
                        var tiva = tiposIva.FirstOrDefault(tar => tar.nombre == change.tax_class);

                        var tivanone = tiposIva.Where(tar => tar.nombre.ToLower() == "exento" | tar.piva == 0).Select(tar => tar.codigo).FirstOrDefault();

                        if (string.IsNullOrEmpty(change.tax_class))
                        {
                            articulo.tarivaID = (tivanone);
                        }
                        else
                        {
                            articulo.tarivaID = (tiva?.codigo ?? tivanone);
                        }

                        // A null or zero weight leaves peso at its default.
                        if (change.weight != null)
                        {
                            if (change.weight != 0)
                                articulo.peso = change.weight.Value;
                        }

                        // The group is matched by the first category's name against the group
                        // nombre. The push side instead matches a category's description against
                        // the group code. With no match, grupoID is null.
                        if (change.categories.Count > 0)
                        {
                            var grupo = grupos.FirstOrDefault(g => g.nombre == change.categories.FirstOrDefault().name);

                            articulo.grupoID = grupo?.codigo;

                        }

                        foreach (var attribute in change.attributes)
                        {
                            // Only an attribute named exactly "Marca" is read. Each option
                            // overwrites marcaID, so with several options the last one wins, and
                            // an empty option clears it.
                            if (attribute.name == "Marca")
                            {
                                foreach (var op in attribute.options)
                                {
                                    var Marca2 = marcas.FirstOrDefault(m => m.nombre == op);
                                    if (string.IsNullOrEmpty(op))
                                    {
                                        articulo.marcaID = null;
                                        continue;
                                    }

                                    if (Marca2 == null)
                                    {
                                        // Brands created earlier in this run are reused by name,
                                        // so two products with the same new brand share one code.
                                        var codigoMarca = marcasNuevas.Where(m => m.nombre == op).Select(m => m.codigo).FirstOrDefault();
                                        if (codigoMarca == null)
                                        {
                                            var newMarca = new marca();

                                            // A new brand code is the highest existing numeric
                                            // code plus i, where i counts the brands created in
                                            // this run. For example, a top code of "15" gives
                                            // "16", then "17". The codes are compared as numbers,
                                            // so "15" sorts above "9".
                                            codigoMarca = marcas.Where(m => m.codigo.IsNumeric()).OrderByDescending(m => Convert.ToDecimal(m.codigo, System.Globalization.CultureInfo.InvariantCulture)).Select(m => m.codigo).FirstOrDefault();
                                            // When no existing brand code is numeric, the new
                                            // codes are just i, giving "1", then "2".
                                            codigoMarca = Convert.ToString(codigoMarca != null ? Convert.ToInt32(codigoMarca) + i : i).TrimEnd();
                                            newMarca.codigo = codigoMarca.ToString();
                                            newMarca.nombre = op;
                                            marcasNuevas.Add(newMarca);
                                            // marcaID is cut to 8 characters, while
                                            // newMarca.codigo keeps the full text.
                                            articulo.marcaID = StringHelper.Left(codigoMarca.ToString(), 8);
                                            i++;
                                        }
                                        else
                                        {
                                            articulo.marcaID = StringHelper.Left(codigoMarca.ToString(), 8);
                                        }

                                    }
                                    else
                                    {
                                        articulo.marcaID = Marca2.codigo;
                                    }
                                }
                            }
                        }

                        // Each image becomes a docuref with reftabla 0, refstrid set to the
                        // product's sku and orden set to its position, or 0 when missing.
                        if (change.images != null && change.images.Count > 0)
                        {
                            foreach (var image in change.images)
                            {
                                var ChildAttr = new docuref();
                                ChildAttr.nombre = image.name;
                                ChildAttr.refid = Convert.ToInt64(image.id);
                                ChildAttr.refstrid = change.sku;
                                ChildAttr.reftabla = 0;
                                ChildAttr.url = image.src;
                                ChildAttr.orden = image?.position ?? 0;
                                docurefs.Add(ChildAttr);

                            }
                        }

                        // Every imported article gets tipo "A", which the push queries filter on,
                        // along with grupoctasID "990" and the local time as fupdate.
                        articulo.tipo = "A";
                        articulo.grupoctasID = "990";
                        articulo.fupdate = DateTime.Now;

                        otherarticulos.Add(articulo);


                    }

                }

                // Inserts happen only after the whole loop: articles, then brands, then
                // presentations, then image references. An error while building the lists
                // therefore inserts nothing.
                if (otherarticulos.Count > 0) await UOW.ArticuloRepo.BatchDirectInsert(otherarticulos);
                if (marcasNuevas.Count > 0) await UOW.MarcaRepo.BatchDirectInsert(marcasNuevas);
                if (presentaciones.Count > 0) await UOW.PresentacionRepo.BatchDirectInsert(presentaciones);
                if (docurefs.Count > 0) await UOW.docurefRepo.BatchDirectInsert(docurefs);

                // This method sets Completed itself, and SynchronizeAsync sets it again after the
                // call returns.
                State = SyncState.Completed;
            }
            catch (Exception)
            {
                throw;
            }

            return true;
        }

        #endregion
    }
}
