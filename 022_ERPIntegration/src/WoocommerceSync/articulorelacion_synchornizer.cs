/*
 * Keeps article relation rows in the ERP database and WooCommerce product upsell lists in step, in
 * one of two directions chosen by the integration settings. SynchronizeAsync reads the last stored
 * change-tracking version for this entity. It then loads either the relation rows changed since
 * that version or the whole table, groups them by parent article code, and rewrites each matching
 * WooCommerce product's upsell_ids, sending the updates in batches. After a successful upload it
 * stores, in versionsincro, the server version and time captured at the start. In download mode,
 * fnDescargarArticulosRelacionadosDesdeWoocommerce turns WooCommerce upsell ids into new local
 * relation rows instead.
 */
using Fennetix.Common.Synchronization;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using ERP.Constants;
using Microsoft.EntityFrameworkCore;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WooCommerceNET.WooCommerce.v3;
using WooCommerceNET.WooCommerce.v3.Extension;
using ERP.DAL.Repositories;
using ERP.Integration.WoocommerceIntegration;
using WooCommerceNET.Base;


namespace ERP.Integration.WoocommerceSync
{
    /// <summary>
    /// The base Synchronizer supplies UOW, EntityName, IntegrationModel, ChangesOnly, the sync
    /// version fields and the State that both methods use to report their outcome.
    /// </summary>
    public class articulorelacion_synchornizer : Synchronizer<articulorelacion, articulorelacionTrack>
    {
        public articulorelacion_synchornizer() : base()
        {

        }

        protected override void SetupFieldsDontUpdate()
        {
            base.FieldsToNotUpdate.Add("id");
        }

        public override async Task SynchronizeAsync()
        {

            // Obtenemos la versión de sincronización local para la tabla y posteriormente sus cambios comprendidos entre estas versiones de tipo CHANGE_TRACKING de SQL SERVER
            // La versión de sincronización local es guardada en la tabla versionsincro

            versionsincro localTableVersionSincro = await base.UOW.versionsincroRepo.GetAsync(vr => vr.tabla == this.EntityName);
            // With no stored record the version starts at 0 and the date at 1 January 1900, so the
            // first changes-only read asks for every change since version 0.
            this.Last_Sync_Version = localTableVersionSincro == null ? 0 : localTableVersionSincro.numversion;
            this.Last_Sync_Date = localTableVersionSincro == null ? new DateTime(1900, 1, 1) : localTableVersionSincro.fechahora;
            // The time and the server version are both captured before any rows are read.
            // CHANGETABLE returns changes newer than the given version, so a row changed while
            // this run is in progress gets a later version and is read again on the next run
            // instead of being skipped.
            DateTime currentServerLastDateSync = DateTime.UtcNow;
            this.currentServerVersion = base.UOW.DC.GetChangeTrackingCurrentVersion();

            // Obtengo de la tabla de artículoRelacion en el ERP los artículos eliminados y los nuevos/modificados a desde la última vez que se actualizó el WooCommerce/Prestashop

            Dictionary<String, String> parms = new Dictionary<String, String>();
            // This per_page value is sent with every UpdateRange call below.
            parms.Add("per_page", "100");
            int Cont = 0;
            // This cast runs before the try, so an IntegrationModel of another type throws
            // InvalidCastException straight to the caller.
            WooCommerceIntegrationModel IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;


            try
            {
                // Registros de subida por cada Batch
                int RegistrosDeSubidaPorPaginacion = 50;

                var ArticulosRelacion = new List<articulorelacion>();

                // SoloCambios selects the incremental read. The change table since
                // Last_Sync_Version is inner-joined back to articulorelacion, so only rows that
                // still exist come back, each with its current values.
                if ((bool)(IntegraWC.WoocommerceSettings.SoloCambios))
                {
                    ArticulosRelacion = base.UOW.DC.articulorelacion.FromSqlRaw("SELECT articulorelacion.* FROM dbo.articulorelacion INNER JOIN CHANGETABLE(changes dbo.articulorelacion,{0}) as ct on ct.id = articulorelacion.id", Last_Sync_Version).ToList();
                }
                else
                {
                    // Otherwise every relation row is reloaded and every parent is rewritten.
                    ArticulosRelacion = base.UOW.DC.articulorelacion.FromSqlRaw("select * from dbo.articulorelacion").ToList(); // A partir de aqui (recorro el result) 
                }

                // The upload path runs only when the settings do not ask for an initial download
                // from WooCommerce. With no rows to upload it does nothing, and the stored version
                // is left as it was.
                if (!(bool)(IntegraWC.WoocommerceSettings.DescargarDatosInicialesDesdeWC))
                {
                    if (ArticulosRelacion != null && ArticulosRelacion.Count > 0)
                    { 
                        // All articles are loaded once, so child codes can be resolved inside the
                        // loop without a query per child.
                        List<articulo> Articulos = ((RepositoryEF<articulo>)base.UOW.ArticuloRepo).GetQuery().ToList();

 

                        // A partir de aqui (construyo el objeto)
                        ProductBatch ProductsNewAndModifies = new ProductBatch();

                        ProductsNewAndModifies.create = new List<Product>();
                        ProductsNewAndModifies.update = new List<Product>();

                        // These WooCommerce products are searched by sku for both parents and
                        // children; the objects found are edited in place and sent back as
                        // updates.
                        List<Product> Products = await IntegraWC.GetProducts();

                        // The inner join on article code drops relations whose parent code has no
                        // articulo row, and the remaining pairs are grouped by parent code.
                        // Example: rows A→B, A→C and D→E give group A holding B and C, and group D
                        // holding E.
                        var result =
                            ((RepositoryEF<articulo>)base.UOW.ArticuloRepo).GetQuery().ToList().Join(
                                ArticulosRelacion,
                                art => art.codigo,
                                ar => ar.articulo1ID,
                                (art, ar) => new { art, ar }
                            )
                            .GroupBy(
                                a => a.ar.articulo1ID,
                                a => new { ar = a.ar, art = a.art })
                            .Select(Relacionados => new
                            {
                                articulo1ID = Relacionados.Key, // En la Key llevo el articulo Padre
                                Relacionados = Relacionados
                            });


                        foreach (var ArtPadre in result.ToList())
                        {
                            // Obtenemos los articulos relacionados de ese Articulo y los introducimos en los Upsell
                            var ArticulosRelacionadosHijos = ArtPadre.Relacionados.Where(f => (f.ar.articulo1ID == ArtPadre.articulo1ID)).ToList();


                            // Cont counts parent groups, including those with no WooCommerce
                            // product, so a batch boundary can arrive with fewer than 50 updates
                            // queued.
                            Cont++;
                            if (ArticulosRelacionadosHijos != null)
                            {
                                // Buscamos el producto de Woocommerce que corresponde al articulo Padre (que tendrá los relacionados introducidos en Upsell)
                                Product productoPadre = Products.Find(idx => (idx.sku == ArtPadre.articulo1ID));
                                // A parent whose code is not the sku of any WooCommerce product is
                                // skipped.
                                if (productoPadre != null)
                                {
                                    // Eliminamos los que estuvieran antes introducidos - Siempre eliminamos y hacemos de nuevo los UpSell
                                    if (productoPadre.upsell_ids == null)
                                    {
                                        productoPadre.upsell_ids = new List<int>();
                                    }
                                    // Only the upsell ids of products whose sku is one of this
                                    // group's child codes are removed, so they can be re-added
                                    // below without duplicates; upsells pointing at other products
                                    // are kept. Example: upsells [5, 8, 9], with children matching
                                    // product ids 8 and 9, leave [5] before the loop adds 8 and 9
                                    // back.
                                    productoPadre.upsell_ids.RemoveAll(idrel => (ArticulosRelacionadosHijos.Join(Products, arel => arel.ar.articulo2ID, p => p.sku, (arel, p) => p.id).Contains(idrel)));
                                    
                                    foreach (var idx in ArticulosRelacionadosHijos)
                                    { 
                                        // Buscamos en los productos de WC para que idx.ar.articulo2ID que corresponde al articulo Hijo (ventas cruzadas)

                                        var ArtAux = Articulos.Where(a => (a.codigo == idx.ar.articulo2ID)).FirstOrDefault();
                                        // ArtAux is null when articulo2ID has no matching articulo
                                        // code; that related item is skipped.
                                        if (ArtAux == null)
                                        {
                                            continue;
                                        }
                                        // Each child is looked up first among the top-level
                                        // products by sku.
                                        Product idxWC = Products.Find(r2 => r2.sku == ArtAux.codigo);

                                        // When no product has the child's sku, the else branch
                                        // asks the API for all variations of the parent, once for
                                        // each such child, and matches the child code against
                                        // variation skus. A child found in neither place is left
                                        // out.
                                        if (idxWC != null)
                                        { 
                                            productoPadre.upsell_ids.Add(idxWC.id.Value);
                                        }
                                        else
                                        { 
                                            // Si es null a lo mejor es que es una variable del producto Padre. Probamos encuentra una variaciones
                                            Variation idxWCVariation = (await IntegraWC.WC.Product.Variations.GetAll(productoPadre.id)).Find(v => (ArtAux.codigo == v.sku));
                                            if (idxWCVariation != null)
                                            {
                                                productoPadre.upsell_ids.Add(idxWCVariation.id.Value);
                                            }
                                       }
                                    }

                                    // The parent is queued whenever its list is non-empty. This
                                    // also holds when it only kept upsells of other products and
                                    // no child matched.
                                    if (productoPadre.upsell_ids.Count() > 0)
                                    { 
                                        ProductsNewAndModifies.update.Add(productoPadre);
                                    }
                                }

                                // After every 50 parent groups the queued updates go out in one
                                // UpdateRange call and a fresh batch is started. Example: with 120
                                // groups, batches are sent at the 50th and 100th group, and the
                                // last 20 go out after the loop.
                                if (Cont == RegistrosDeSubidaPorPaginacion)
                                {
                                    if (ProductsNewAndModifies.update != null && ProductsNewAndModifies.update.Count != 0)
                                    { 
                                        await IntegraWC.WC.Product.UpdateRange(ProductsNewAndModifies, parms);
                                        ProductsNewAndModifies = new ProductBatch();
                                        ProductsNewAndModifies.create = new List<Product>();
                                        ProductsNewAndModifies.update = new List<Product>();
                                    }

                                    // Cont is reset even when nothing was sent.
                                    Cont = 0;
                                }
                            }
                        }

                        // Cont is always below 50 here, because it is reset on reaching 50, so the
                        // leftover batch is sent whenever it holds anything. create is never
                        // filled, so only update matters.
                        if (Cont < RegistrosDeSubidaPorPaginacion) // A partir de aqui (mando peticion)
                        {
                            //Subo los datos pendientes por subir
                            if ((ProductsNewAndModifies.create != null && ProductsNewAndModifies.create.Count() > 0) || (ProductsNewAndModifies.update != null && ProductsNewAndModifies.update.Count() > 0))
                            {
                                await IntegraWC.WC.Product.UpdateRange(ProductsNewAndModifies, parms);
                            }
                        }

                        if (localTableVersionSincro == null)
                        {
                            // numversion stores the version captured before the read, cast to int,
                            // and fechahora stores the UTC time taken at the start.
                            versionsincro vs = new versionsincro() { tabla = EntityName, numversion = (int)currentServerVersion, fechahora = currentServerLastDateSync };
                            base.UOW.versionsincroRepo.Add(vs);
                        }
                        else
                        {
                            localTableVersionSincro.numversion = (int)currentServerVersion;
                            localTableVersionSincro.fechahora = currentServerLastDateSync;
                            base.UOW.versionsincroRepo.Update(localTableVersionSincro);
                        }
                        // Persists the version record, only after every batch has been sent to
                        // WooCommerce.
                        await base.UOW.SaveAsync();
                    }
                }
                else
                { 
                    // Descargamos los artículos relacionados desde WooCommerce. Como son los artículos relacionados 
                    // quien domina son los de wooCommerce. No los artículos relacionados locales. 
                    if (!base.ChangesOnly)
                    {
                        // In download mode, local relations are filled from WooCommerce only when
                        // base.ChangesOnly is false. The helper sets State itself, hence the
                        // return. When ChangesOnly is true nothing is done and the run is marked
                        // Completed.
                        await this.fnDescargarArticulosRelacionadosDesdeWoocommerce(IntegraWC);
                        return;
                    }
                }
                base.State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                string innerException = string.Empty;
                if (ex.InnerException != null)
                    innerException = ex.InnerException.Message;

                string mensajeError = $"Error sincronizando datos de tabla {base.EntityName} ------- ESTADO: {base.State.ToString()}  ------->>> {innerException}. Detalle de excepción: {ex.ToString()} ";

                // An exception caught here marks the run Failed before versionsincro is saved, so
                // the next run reads the same change window again; batches already sent to
                // WooCommerce stay applied.
                base.State = SyncState.Failed;
            }
        }

        /// <summary>
        /// Reads every WooCommerce product and turns each upsell id that points at another
        /// downloaded product into a parent→child relation row with type 1, keyed by the two skus.
        /// </summary>
        protected async Task fnDescargarArticulosRelacionadosDesdeWoocommerce(WooCommerceIntegrationModel IntegraWC)
        {
            // Obtenemos la lista de tipos de relacion de los artículos Up-Sell y Cross-Sells
            List<articulotiporelacion> ArticuloTiposRelacion = await this.UOW.ArticuloTipoRelacionRepo.GetQuery().ToListAsync();

            // Descargamos los datos de productos en Woocommerce
            try
            {
                List<Product> ProductsWC = await IntegraWC.GetProducts();

                List<articulorelacion> ArticulosRelacionAdd = new List<articulorelacion>();

                foreach (var articuloWC in ProductsWC)
                {
                    // Up-Sell
                    foreach (var UpSellID in articuloWC.upsell_ids)
                    {
                        // An upsell id that matches no downloaded product, such as a variation id,
                        // produces no row.
                        Product productoHijoWC = ProductsWC.Where(p => p.id == UpSellID).FirstOrDefault();
                        if (productoHijoWC != null)
                        { 
                            articulorelacion ArtRel = new articulorelacion();
                            ArtRel.articulotiporelacionID = 1;
                            ArtRel.articulo1ID = articuloWC.sku;
                            ArtRel.articulo2ID = productoHijoWC.sku;
                            ArticulosRelacionAdd.Add(ArtRel);
                        }
                    }
                }

                
                List<articulorelacion> ArticulosRelacionExistentes = await base.UOW.DC.articulorelacion.ToListAsync();
                // Candidates already stored with the same parent, child and type are dropped,
                // checked against the whole table loaded into memory. Example: product X with
                // upsells pointing at products Y and Z yields X→Y and X→Z; if X→Y with type 1
                // already exists, only X→Z is inserted.
                ArticulosRelacionAdd.RemoveAll(n => ArticulosRelacionExistentes.Any(e => e.articulo1ID == n.articulo1ID && e.articulo2ID == n.articulo2ID && e.articulotiporelacionID == n.articulotiporelacionID));

                if (ArticulosRelacionAdd.Count > 0)
                { 
                    // Only links not already stored locally are inserted.
                    await this.UOW.ArticuloRelacionRepo.BatchDirectInsert(ArticulosRelacionAdd);
                }

                base.State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                string innerException = string.Empty;
                if (ex.InnerException != null)
                    innerException = ex.InnerException.Message;

                string mensajeError = $"Error sincronizando datos de tabla {base.EntityName} ------- ESTADO: {base.State.ToString()}  ------->>> {innerException}. Detalle de excepción: {ex.ToString()} ";

                // Errors inside this try mark the run Failed here. An error while loading the
                // relation types above happens outside this try and reaches the caller's catch
                // instead.
                base.State = SyncState.Failed;
            }
        }
    }
}
