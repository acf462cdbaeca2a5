/*
 * Sends local prices, stock and visibility to WooCommerce, or, when the settings ask for an
 * initial download, creates local prices from the shop's products. SynchronizeAsync reads this
 * table's versionsincro row for the last synced version and reads the current change-tracking
 * version. It then selects prices, either only those changed since the last version or all of
 * them. Each price is matched to a shop product by SKU, falling back to the parent product. The
 * product and any matching variation are edited and sent, and finally the captured version is
 * stored. The download path, fnDescargarPreciosDesdeWooCommerce, only inserts prices that are
 * missing.
 */
using System;
using Fennetix.Common.Synchronization;
using Z.EntityFramework.Plus;
using ERP.Entities;
using System.Threading.Tasks;
using System.Linq;
using ERP.Integration.WoocommerceIntegration;
using ERP.Entities.Results;
using static NumericHelper;
using ERP.Constants;
using System.Collections.Generic;
using WooCommerceNET.WooCommerce.v3;
using Microsoft.EntityFrameworkCore;

namespace ERP.Integration.WoocommerceSync
{
    public class precio_synchronizer : Synchronizer<ERP.Entities.precio, ERP.Integration.EntitiesTrack.precioTrack>
	{
		public precio_synchronizer() : base()
		{
		}

        /// <summary>
        /// Function that sets up fields to not include while inserting or updating
        /// </summary>
        protected override void SetupFieldsDontUpdate()
		{
			// id is kept out of both the update and the insert field lists.
			FieldsToNotUpdate.Add("id");
			FieldsToNotInsert.Add("id");
		}

        /// <summary>
        /// Overrides function from Synchronizer.cs.
        /// Sends changed prices, stock and visibility from the local database to WooCommerce,
        /// or downloads the initial prices from WooCommerce.
        /// </summary>
        public override async Task SynchronizeAsync()
		{
			// A missing versionsincro row means the table has never been synced, so version 0 and
			// the date 1900-01-01 are used below.
			versionsincro localTableVersionSincro = await UOW.versionsincroRepo.GetAsync(vr => vr.tabla == EntityName);

            // Establecemos la variable para la versión de replicación de las tablas.
            Last_Sync_Version = localTableVersionSincro == null ? 0 : localTableVersionSincro.numversion;
            Last_Sync_Date = localTableVersionSincro == null ? new DateTime(1900, 1, 1) : localTableVersionSincro.fechahora;

            // Obtenemos los datos de la fecha de inicio de la sincronización (ahora)
            DateTime currentServerLastDateSync = DateTime.UtcNow;

            // Obtenemos la versión actual de la tabla
            currentServerVersion = UOW.DC.ExecuteDbCommandScalar<long>("SELECT CHANGE_TRACKING_CURRENT_VERSION()");

            Dictionary<string, string> parms = new Dictionary<string, string>();
            // Passed only to the range-update calls below.
            parms.Add("per_page", "100");

            WooCommerceIntegrationModel IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;

            int Contador = 0;
            bool HuboCambio = false;
            bool ActualizarBatch = false;
            // Because articuloid is null, the first query runs whenever SoloCambios is on;
            // otherwise the second query's null check is true for every row.
            string articuloid = null;

            try
            {
                List<ERP.Entities.precio> Precios;

                // CHANGETABLE returns only rows changed after Last_Sync_Version, and the join
                // keeps only prices of articulo rows with tipo 'A'.
                if (articuloid == null && IntegraWC.WoocommerceSettings.SoloCambios.Value)
                    Precios = UOW.DC.precio.FromSqlRaw("SELECT precio.* FROM dbo.precio INNER JOIN CHANGETABLE(changes dbo.precio,{0}) as ct on ct.id = precio.id inner join dbo.articulo a on a.codigo=precio.articuloID where a.tipo='A' ", Last_Sync_Version).ToList();
                else
                    Precios = UOW.DC.precio.FromSqlRaw(@"Select distinct precio.* from dbo.precio inner join dbo.articulo a on (a.codigo=precio.articuloID or a.productoID=precio.articuloID)  where a.tipo='A'
		                    and ({0} is null or (precio.articuloID={0} or precio.articuloID in (select codigo from articulo where productoID={0})))", articuloid).ToList();

				// When DescargarDatosInicialesDesdeWC is off, prices are uploaded; when it is on,
				// the download branch below runs instead.
				if (!IntegraWC.WoocommerceSettings.DescargarDatosInicialesDesdeWC.Value)
				{
					// With no prices selected, WooCommerce is not called and versionsincro is not
					// advanced.
					if (Precios.Count > 0)
					{
                        List<Product> Products = new List<Product>();
                        // The whole shop catalogue is fetched once, and each price is matched to
                        // it in memory.
                        Products = await IntegraWC.GetProducts();

                        // Stock balances are taken for today's date, with the same value as both
                        // start and end of the range.
                        List<SaldosArt_Result> Saldos = UOW.DC.GetSaldosArt(DateTime.Now.Date, DateTime.Now.Date).ToList();

                        List<tariva> Tarivas = await UOW.TarIvaRepo.GetQuery().ToListAsync();

                        List<precio> preciosAddList = new List<precio>();
                        List<listprecio> listprecios = await UOW.ListPrecioRepo.GetQuery().ToListAsync();
                        List<articulo> Articulos = await UOW.ArticuloRepo.GetQuery().ToListAsync();

                        var ListPrecioEmpresa = listprecios.Where(l => l.codigo == "001").FirstOrDefault();
                        if (ListPrecioEmpresa == null)
                            ListPrecioEmpresa = listprecios.Select(l => l).FirstOrDefault();

                        ProductBatch PreciosNewAndModifies = new ProductBatch();
                        PreciosNewAndModifies.update = new List<Product>();

                        // Cont counts the matched products; each time it reaches 50 the batch is
                        // flushed, if batch mode is on, and Cont starts again.
                        int RegistrosDeSubidaPorPaginacion = 50;
                        int Cont = 0;

						foreach (precio precio in Precios)
						{
                            Contador++;

							// Prices whose articuloID appears in this fixed comma-separated list
							// are skipped entirely, although Contador has already counted them.
							if (!"1196,DXPN01-2,5085,5086,5082,5084,2561,30101020019".Split(',').Contains(precio.articuloID))
							{
                                string xsqu =  precio.articuloID;

                                //El articuloID de Cafe puede ser de una variacion o de un producto. Atentos a Cafe. 
                                var prod = Products.Find(p => p.sku == precio.articuloID);

                                SaldosArt_Result Saldo = Saldos.Where(s => s.articuloID == precio.articuloID).FirstOrDefault();
                                articulo Art = Articulos.Where(a => a.codigo == precio.articuloID).FirstOrDefault();
                                // An articuloID can be a variation's SKU, so when no product has
                                // that SKU the parent product is looked up by the item's
                                // productoID.
                                if (prod == null)
                                {
                                    prod = Products.Find(p => p.sku == Art.productoID);
                                }

								// Bundles and prices with no matching product are skipped and do
								// not advance Cont.
								if (prod != null && prod.type != "bundle")
								{
									// A price of zero or less leaves the product and its
									// variations unchanged.
									if (precio != null && precio.valormiva > 0)
									{
                                        #region Producto Simple
                                        if (prod.type == "simple")
                                        {
                                            // The shop price is a string parsed with Val, so for
                                            // example a local 12.50 against a shop "12.5" compares
                                            // equal and nothing is queued.
                                            if (precio.valormiva != Convert.ToDecimal(Val(prod.regular_price)))
                                            {
                                                PreciosNewAndModifies.update.Add(prod);
                                                HuboCambio = true;
                                            }
                                        }
                                        #endregion

                                        #region Producto Simple y Producto con Variación
                                        //Si lleva variaciones la actualizamos aparte
                                        prod.regular_price = precio.valormiva;
                                        // Price, in-stock status and visible catalog visibility
                                        // are set even when the price is unchanged; an inactive
                                        // item then switches to hidden.
                                        prod.stock_status = ERP.Constants.WooCommerce.StockStatus.InStock.Codigo;
                                        prod.catalog_visibility = "visible";
                                        prod.manage_stock = IntegraWC.WoocommerceSettings.ManageStock.Value;
                                        if (Art.inactivo)
                                        {
                                            prod.catalog_visibility = "hidden";
                                            HuboCambio = true;
                                        }

                                        if (Saldo != null)
                                        {
                                            // If cantidad is fractional, Convert.ToInt32 rounds
                                            // half to even, so 2.5 becomes 2 and 3.5 becomes 4.
                                            prod.stock_quantity = Convert.ToInt32(Saldo.cantidad);
                                            HuboCambio = true;
                                        }
                                        #endregion

                                        #region Producto Variable
                                        // Every variation of the product is fetched for each price
                                        // handled, and the one whose SKU equals articuloID is
                                        // picked; a simple product matched directly normally finds
                                        // none.
                                        Variation VI = (await IntegraWC.WC.Product.Variations.GetAll(prod.id)).Find(v => v.sku == precio.articuloID);
										if (VI != null)
										{
                                            // For a variable product, the parent is queued when
                                            // this variation's shop price differs from valormiva.
                                            if (prod.type == "variable" && Convert.ToDecimal(Val(VI.regular_price)) != precio.valormiva)
                                            {
                                                PreciosNewAndModifies.update.Add(prod);
                                                HuboCambio = true;
                                            }

                                            VI.regular_price = precio.valormiva;
												VI.manage_stock = IntegraWC.WoocommerceSettings.ManageStock.Value;
											// An empty backorders value is replaced with "no"
											// before the variation is sent.
											if (VI.backorders == "")
											{
											    VI.backorders = "no";
                                                    HuboCambio = true;
                                            }
                                            if (Saldo != null)
                                            {
                                                VI.stock_quantity = Convert.ToInt32(Saldo.cantidad);
                                                    HuboCambio = true;
                                            }
                                            // The variation is sent right away; HuboCambio may
                                            // also have been set by the parent-product steps
                                            // above.
                                            if (HuboCambio)
                                                await IntegraWC.WC.Product.Variations.Update(VI.id.Value, VI, prod.id.Value);
										}
                                        #endregion

                                    
                                    }

                                    if (HuboCambio && !ActualizarBatch)
                                    {
                                        // The parent product is sent on its own, and the flag is
                                        // cleared so that the next price starts fresh.
                                        await IntegraWC.WC.Product.Update(prod.id.Value, prod);
                                        HuboCambio = false;
                                    }

                                    #region Actualizar por páginas los precios de WooCommerce
                                    if (Cont == RegistrosDeSubidaPorPaginacion)
                                    {
                                        if (ActualizarBatch)
                                        {
                                            if (PreciosNewAndModifies.update != null && PreciosNewAndModifies.update.Count > 0)
                                            {
                                                await IntegraWC.WC.Product.UpdateRange(PreciosNewAndModifies, parms);
                                                PreciosNewAndModifies = new ProductBatch();
                                                PreciosNewAndModifies.update = new List<Product>();
                                            }
                                        }
                                        Cont = 0;
                                    }

                                    Cont++;
                                    #endregion

                                }
							}
						}

                        #region Batch por Actualizarse o Incluirse el remanente de la iteración de los datos de precios
                        // Any queued products left after the loop are sent through
                        // UpdateProductsV2 rather than UpdateRange.
                        if (Cont < RegistrosDeSubidaPorPaginacion)
                        {
                            if (ActualizarBatch)
                            {
                                if (PreciosNewAndModifies.update != null && PreciosNewAndModifies.update.Count > 0)
                                {
                                    await IntegraWC.UpdateProductsV2(PreciosNewAndModifies, parms);
                                }
                            }
                        }
                        #endregion

                        #region Controlamos que quede bien la tabla VERSIONSINCRO
                        if (localTableVersionSincro == null)
                        {
                            // The long change-tracking version is cast to int for storage.
                            localTableVersionSincro = new versionsincro { tabla = EntityName, numversion = (int)currentServerVersion, fechahora = currentServerLastDateSync };
                            UOW.versionsincroRepo.Add(localTableVersionSincro);
                        }
                        else
                        {
                            localTableVersionSincro.numversion = (int)currentServerVersion;
                            localTableVersionSincro.fechahora = currentServerLastDateSync;

                            UOW.versionsincroRepo.Update(localTableVersionSincro);
                        }

                        // This point is reached only if every upload succeeded; otherwise the
                        // stored version stays put and the same changes are selected next run.
                        await UOW.SaveAsync();
                        #endregion
                    }
                }
                else
                {
                    // When ChangesOnly is set, the download is skipped.
                    if (!ChangesOnly) //La descarga inicial de todos los precios sólo se hace una vez.
						await fnDescargarPreciosDesdeWooCommerce();
				}

                // Finally change state to synced
                State = SyncState.Completed;
            }
            catch (Exception err)
            {
                string DetError = err.Message;
                // The inner exception's message takes the place of the outer one when there is
                // one.
                if (err.InnerException != null)
                    DetError = err.InnerException.Message;

                string MensajeError = $"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {DetError}. Detalle de excepción: {err.ToString()} ";

                // Failure leaves versionsincro unchanged for this table.
                State = SyncState.Failed;
            }
		}

        /// <summary>
        /// Creates a local price for each shop product without variations whose SKU (or id, when
        /// the SKU is empty) names a local item with a tax rate and has no price at the same
        /// VAT-inclusive value. Existing prices are never updated.
        /// </summary>
        protected async Task fnDescargarPreciosDesdeWooCommerce()
        {
            WooCommerceIntegrationModel IntegraWC = (WooCommerceIntegrationModel)IntegrationModel;

            try
            {
                List<Product> Products = new List<Product>();
                Products = await IntegraWC.GetProducts();

                // All local prices are loaded so that duplicate checks happen in memory.
                List<precio> Precios = await UOW.PrecioRepo.GetQuery().ToListAsync();
                List<tariva> Tarivas = await UOW.TarIvaRepo.GetQuery().ToListAsync();

                List<precio> preciosAddList = new List<precio>();
                List<listprecio> listprecios = await UOW.ListPrecioRepo.GetQuery().ToListAsync();
                List<articulo> Articulos = await UOW.ArticuloRepo.GetQuery().ToListAsync();
                // The price list with codigo "001" is preferred, otherwise the first list; with no
                // lists at all, ListPrecioEmpresa is null.
                var ListPrecioEmpresa = listprecios.Where(l => l.codigo == "001").FirstOrDefault();
                if (ListPrecioEmpresa == null)
                    ListPrecioEmpresa = listprecios.Select(l => l).FirstOrDefault();

                foreach (Product prod in Products)
                {
                    #region Producto Simple y Producto con Variación (Sólo traemos los que no tienen variación)
                    //De esta forma creamos el registro del precio en ERP
                    if (prod.variations.Count == 0)
                    {
                        // The key is the SKU when it is non-empty, otherwise the product id as
                        // text.
                        string Pk = prod.sku != null && prod.sku != "" ? prod.sku : prod.id.ToString().Trim();

                        // A match needs both the same key and the same VAT-inclusive value, so an
                        // existing price at a different value does not stop a new row being added.
                        var match = Precios.FirstOrDefault(p => p.articuloID == Pk && p.valormiva == (prod?.regular_price ?? 0));

                        articulo Art = Articulos.Where(a => a.codigo == Pk).FirstOrDefault();
                        // A key with no local item, or an item with no tax rate, leaves TarIva
                        // null and that product is skipped.
                        tariva TarIva = Tarivas.Where(t => t.codigo == Art?.tarivaID).FirstOrDefault();

                        if (match == null && TarIva != null)
                        {
                            // Products without a price, or with a price of zero, are skipped.
                            if (prod?.regular_price > 0)
                            {
                                var IvaParaCalculo = TarIva.piva;

                                precio preciox = new precio()
                                {
                                    articuloID = Pk,
                                    valor = Math.Round((IvaParaCalculo > 0 ? Convert.ToDecimal(prod.regular_price) / (1 + (IvaParaCalculo / 100)) : prod.regular_price) ?? 0, 2),
                                    valormiva = Convert.ToDecimal(prod.regular_price),
                                    listprecioID = ListPrecioEmpresa.codigo
                                };

                                preciosAddList.Add(preciox);
                            }
                        }
                    }
                    #endregion
                }

                // New prices are inserted in one batch call, and only when there is at least one.
                if (preciosAddList.Count > 0)
                    await UOW.PrecioRepo.BatchDirectInsert(preciosAddList);

            }
            catch (Exception err)
            {
                string DetError = String.Empty;
                if (err.InnerException != null)
                    DetError = err.InnerException.Message;

                string MensajeError = $"Error sincronizando datos de tabla {EntityName} ------- ESTADO: {State.ToString()}  ------->>> {DetError}. Detalle de excepción: {err.ToString()} ";

                // The exception is rethrown, so the catch in SynchronizeAsync sets State to
                // Failed.
                throw;
            }
        }
    }
}
