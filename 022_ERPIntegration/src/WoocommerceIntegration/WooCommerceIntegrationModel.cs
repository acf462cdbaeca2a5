/*
 * Reads product categories, tax rates, products, attributes and terms, customers and orders from a
 * WooCommerce REST store, and sends product creates and updates back, so that a synchronization
 * base class can compare them with local ERP entities. GetRemoteTable chooses a fetch method from
 * the local entity's type name and returns its list. Requests go either through the typed WC
 * client or through the raw API client. Raw responses first have byte order mark and zero-width
 * space characters removed, and orders and products also have empty numeric fields set to "0.00",
 * before JSON deserialization. The constructor assigns only WC and the settings, so API must be
 * set before any raw-request method runs.
 */
using Fennetix.Common.Data.Core.Exceptions;
using Fennetix.Common.DataIO.File.HEC;
using Fennetix.Common.DataIO.File.Systems;
using Fennetix.Common.DataIO.Synchronization;
using Fennetix.Common.DataIO.Synchronization.Error;
using Fennetix.Common.DataIO.Synchronization.Transformers.Type;
using Fennetix.Common.Synchronization.Sync.Models;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Integration.Core;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Order = WooCommerceNET.WooCommerce.v3.Order;
using ProductCategory = WooCommerceNET.WooCommerce.v3.ProductCategory;
using ERP.Core.ProdConstants;
using Fennetix.Common.Data.Core;

namespace ERP.Integration.WoocommerceIntegration 
{
    public class WooCommerceIntegrationModel : IntegrationModelBase
    {
        #region Variables publicas
        /// <summary>
        /// Raw REST client behind every SendHttpClientRequest call and every DeserializeJSon call;
        /// nothing here assigns it.
        /// </summary>
        public RestAPI API { get; set; }
        /// <summary>
        /// Typed client, used only by GetProducts, GetProductsV3 and GetProductAttributesV2;
        /// responses fetched through it skip the JSON repair steps.
        /// </summary>
        public WCObject WC { get; set; }
        public string Url { get; set; }
        public string Url2 { get; set; }
        public string UrlUAP { get; set; }
        public bool is_ssl { get; set; }
        /// <summary>
        /// Supplies the ManageStock default that the product repair writes in place of stock flags
        /// that are not booleans.
        /// </summary>
        public WoocommerceSettings WoocommerceSettings { get; set; }
        #endregion

        #region Constructor
        public WooCommerceIntegrationModel(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoWEFDC, WCObject wc) : base(uow, delegateCreateUoWEFDC)
        {
            // Settings are built from the same unit of work passed to the base class.
            WoocommerceSettings = new WoocommerceSettings(uow);
            WC = wc;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The only override here: the base synchronization calls it to get the remote list for one
        /// local entity type. The local entities, changesOnly and last_Sync_Version are not passed
        /// on, and the chosen method decides the filtering.
        /// </summary>
        public async override Task<List<TRemote>> GetRemoteTable<TLocal, TRemote>(Type localType, List<TLocal> localEntities, bool changesOnly, int last_Sync_Version, DateTime last_Sync_Date)
        {
            object remoteEntities = null;
            // Types are matched by simple name, not by Type identity, so any class named grupo
            // matches whatever its namespace.
            if (localType.Name == (typeof(grupo).Name))
            {
                remoteEntities = await GetProductCategories(last_Sync_Date);
            }
            else if (localType.Name == (typeof(tariva).Name))
            {
                remoteEntities = await GetTaxes(last_Sync_Date);
            }
            else if (localType.Name == (typeof(articulo).Name))
            {
                // articulo, articulorelacion and artvalortexto all map to the same full product
                // listing, so each of these syncs downloads every product again.
                remoteEntities = await GetProducts(null, last_Sync_Date);
            }
            else if (localType.Name == (typeof(articulorelacion).Name))
            {
                remoteEntities = await GetProducts(null, last_Sync_Date);
            }
            else if (localType.Name == (typeof(artvalortexto).Name))
            {
                remoteEntities = await GetProducts(null, last_Sync_Date);
            }

            else
            {
                // Any other entity type stops the sync with an exception rather than returning an
                // empty list.
                throw new Exception($"La sincronización de la entidad no se ha configurado. Entidad: {localType.Name}. Sincronizacion Base.");
            }
            // The cast succeeds only when TRemote matches the list the branch built, for example
            // ProductCategory for grupo or TaxRate for tariva; otherwise it throws
            // InvalidCastException.
            return (List<TRemote>)remoteEntities;
        }

        #endregion

        #region Private
        #region Order
        /// <summary>
        /// Pages through orders 50 at a time, using offset, until a page comes back empty. For 120
        /// orders the offsets are 0, 50, 100 and 120, the counts are 50, 50, 20 and 0, and four
        /// requests return all 120. The optional id, status and include values are added to every
        /// page's query.
        /// </summary>
        public async Task<List<Order>> GetOrdersCustom(int? id = null, DateTime? LastDateSync = null, string status = null, string ids = null)
        {
            List<Order> Orders = new List<Order>();
            int offsetOrders = 0;
            int productsCount = 1;
            while (productsCount > 0)
            {
                // A fresh dictionary per page, so the offset key is never added twice to the same
                // dictionary.
                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("per_page", "50");
                parms.Add("offset", $"{offsetOrders}");
                if (id != null)
                {
                    parms.Add("id", id.HasValue ? id.ToString() : null);
                }
                if (!string.IsNullOrEmpty(status))
                {
                    parms.Add("status", status);
                }
                if (!string.IsNullOrEmpty(ids))
                {
                    // ids is sent unchanged as the include filter, so the caller formats the list.
                    parms.Add("include", ids);
                }
                List<Order> orderGani = await GetOrdersCustom(parms);
                // The page count drives both the loop exit and the next offset, so a short page
                // still costs one more request that returns zero.
                productsCount = orderGani.Count;
                offsetOrders += productsCount;
                Orders.AddRange(orderGani);
            }
            return Orders;
        }
        /// <summary>
        /// Fetches one page of orders as raw JSON and makes the blank amount fields deserialize as
        /// numbers by rewriting them to "0.00" before DeserializeJSon runs.
        /// </summary>
        private async Task<List<Order>> GetOrdersCustom(Dictionary<string, string> parms = null)
        {
            string responseModel = await API.SendHttpClientRequest("orders", RequestMethod.GET, String.Empty, parms);

            // Strips BOM and zero-width space characters; left in the body, they would make
            // JArray.Parse fail.
            responseModel = Regex.Replace(responseModel, @"\uFEFF?\u200B?", "");
            JArray orders = JArray.Parse(responseModel);

            // Values(key) yields that property's token from each order object. Convert.ToString
            // gives "" for a JSON null, so both null and "" become "0.00", while "12.50" is kept.
            foreach (var item in orders.Values("cart_tax"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            foreach (var item in orders.Values("discount_tax"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            foreach (var item in orders.Values("discount_total"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            foreach (var item in orders.Values("shipping_tax"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            foreach (var item in orders.Values("shipping_total"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            foreach (var item in orders.Values("total"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            foreach (var item in orders.Values("total_tax"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            // coupon lines
            foreach (var items in orders.Values("coupon_lines"))
            {
                // Each order's coupon_lines value is an array, and this inner loop visits each
                // coupon object in it; the discount and discount_tax keys must be present, or the
                // JValue cast fails.
                foreach (var item in items)
                {
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["discount"]).Value)))
                    {
                        item["discount"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["discount_tax"]).Value)))
                    {
                        item["discount_tax"] = "0.00";
                    }
                }
            }
            // fee lines
            foreach (var items in orders.Values("fee_lines"))
            {
                // Same repair for each fee line's total and total_tax strings.
                foreach (var item in items)
                {
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["total"]).Value)))
                    {
                        item["total"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["total_tax"]).Value)))
                    {
                        item["total_tax"] = "0.00";
                    }
                }
            }
            // line items
            var lineItems = orders.Values("line_items");
            foreach (var items in lineItems)
            {
                // Line items get subtotal, total and total_tax defaulted, for example a free item
                // with total "" deserializes as 0.00.
                foreach (var item in items)
                {
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["subtotal"]).Value)))
                    {
                        item["subtotal"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["total"]).Value)))
                    {
                        item["total"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["total_tax"]).Value)))
                    {
                        item["total_tax"] = "0.00";
                    }
                }
            }
            //shipping lines
            var leg = orders.Values("shipping_lines");
            foreach (var items in leg)
            {
                // Each shipping line gets its total and total_tax defaulted in the same way.
                foreach (var item in items)
                {
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["total"]).Value)))
                    {
                        item["total"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["total_tax"]).Value)))
                    {
                        item["total_tax"] = "0.00";
                    }
                    foreach (var itemTax in orders.Values("taxes"))
                    {
                        foreach (var itemTaxP in itemTax)
                        {
                            if (String.IsNullOrEmpty(Convert.ToString(((JValue)itemTaxP["subtotal"]).Value)))
                            {
                                itemTaxP["subtotal"] = "0.00";
                            }
                            if (String.IsNullOrEmpty(Convert.ToString(((JValue)itemTax["total"]).Value)))
                            {
                                itemTaxP["total"] = "0.00";
                            }

                        }
                    }
                }
            }
            // taxes lines
            foreach (var items in orders.Values("tax_lines"))
            {
                // Tax lines repair shipping_tax_total and tax_total.
                foreach (var item in items)
                {
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["shipping_tax_total"]).Value)))
                    {
                        item["shipping_tax_total"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["tax_total"]).Value)))
                    {
                        item["tax_total"] = "0.00";
                    }
                }
            }
            // fees taxes lines
            foreach (var it in orders.Values("fee_lines"))
            {
                // Fee lines are walked a second time, for the taxes array inside each fee line, so
                // that each tax entry's subtotal is defaulted.
                foreach (var items in it.Values("taxes"))
                {
                    foreach (var item in items)
                    {
                        if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["subtotal"]).Value)))
                        {
                            item["subtotal"] = "0.00";
                        }
                    }
                }
            }
            // The patched tree is serialized again, because DeserializeJSon takes a string, not a
            // JArray.
            responseModel = orders.ToString();
            return API.DeserializeJSon<List<Order>>(responseModel);
        }
        #endregion
        #region ProductCategories
        /// <summary>
        /// Makes a single request with per_page 100 and no offset, so only what that one response
        /// holds is returned. The date argument is not forwarded.
        /// </summary>
        public async Task<List<ProductCategory>> GetProductCategories(DateTime? LastDateSync = null)
        {
            List<ProductCategory> Categories = new List<ProductCategory>();
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("per_page", "100");

            List<ProductCategory> ProductsCategorias = await GetProductCategoriesFix(parms);
            Categories.AddRange(ProductsCategorias);
            return Categories;
        }
        #endregion

        #region Products
        /// <summary>
        /// Offset-paged product listing through the typed WC client, 100 per request, stopping on
        /// the first empty page; passing a sku adds it as a filter to every page.
        /// </summary>
        public async Task<List<Product>> GetProducts(string sku = null, DateTime? LastDateSync = null)
        {
            List<Product> Products = new List<Product>();
            int offsetProducts = 0;
            int productsCount = 1;

            while (productsCount > 0)
            {
                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("per_page", "100");
                parms.Add("offset", $"{offsetProducts}");

                if (sku != null)
                {
                    parms.Add("sku", sku);
                }

                // The typed client deserializes the response itself, so
                // GetJsonResultProductsRepaired is not applied to these products.
                List<Product> listado = await WC.Product.GetAll(parms); ;
                productsCount = listado.Count;
                offsetProducts += productsCount;

                Products.AddRange(listado);
            }

            return Products;
        }
        /// <summary>
        /// Raw single-page product fetch that runs the product repair before deserializing; unlike
        /// the other raw fetches, it does not strip BOM or zero-width characters first.
        /// </summary>
        private async Task<List<Product>> GetProductsFixNewAPI0(Dictionary<string, string> parms = null)
        {
            string responseModel = await API.SendHttpClientRequest("products", RequestMethod.GET, String.Empty, parms);

            responseModel = GetJsonResultProductsRepaired(responseModel);

            return API.DeserializeJSon<List<Product>>(responseModel);
        }

        //v3
        public async Task<List<Product>> GetProductsV3(string sku = null, DateTime? LastDateSync = null)
        {
            List<Product> Products = new List<Product>();
            int offsetProducts = 0;
            int productsCount = 1;

            // Same offset loop and page size as GetProducts, with the same typed client call.
            while (productsCount > 0)
            {
                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("per_page", "100");
                parms.Add("offset", $"{offsetProducts}");

                if (sku != null)
                {
                    parms.Add("sku", sku);
                }

                List<Product> listado = await WC.Product.GetAll(parms); ;
                productsCount = listado.Count;
                offsetProducts += productsCount;

                Products.AddRange(listado);
            }

            return Products;
        }

        /// <summary>
        /// Raw single-page product fetch that strips BOM and zero-width characters and then repairs
        /// the JSON; paging is left to whatever parms the caller passes.
        /// </summary>
        private async Task<List<Product>> GetProductsV2FixNewAPI0(Dictionary<string, string> parms = null)
        {
            string responseModel = string.Empty;
            responseModel = await API.SendHttpClientRequest("products", RequestMethod.GET, String.Empty, parms);
            responseModel = Regex.Replace(responseModel, @"\uFEFF?\u200B?", "");

            responseModel = GetJsonResultProductsRepaired(responseModel);

            return API.DeserializeJSon<List<Product>>(responseModel);
        }
        /// <summary>
        /// Create, update and batch update return the raw response body, so any parsing or error
        /// handling is left to the caller.
        /// </summary>
        public async Task<string> PostProductV2(Product p, Dictionary<string, string> parms = null)
        {
            return await API.SendHttpClientRequest("products", RequestMethod.POST, p, parms);
        }
        public async Task<string> UpdateProductV2(int productid, Product p, Dictionary<string, string> parms = null)
        {
            return await API.SendHttpClientRequest("products/" + productid.ToString(), RequestMethod.PUT, p, parms);
        }
        /// <summary>
        /// Sends the whole ProductBatch to products/batch in one PUT request.
        /// </summary>
        public async Task<string> UpdateProductsV2(ProductBatch pb, Dictionary<string, string> parms = null)
        {
            return await API.SendHttpClientRequest("products/batch", RequestMethod.PUT, pb, parms);
        }

        /// <summary>
        /// Normalizes a JSON array of products. Blank weight and dimension values become "0.00". A
        /// manage_stock value that bool.TryParse rejects, such as null, "" or "yes", is replaced
        /// with the configured ManageStock value. The same rules apply to each variation.
        /// </summary>
        private string GetJsonResultProductsRepaired(string json)
        {
            JArray products = JArray.Parse(json);
            foreach (var item in products.Values("weight"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)item).Value)))
                {
                    ((JValue)item).Value = "0.00";
                }
            }
            foreach (var item in products.Values("manage_stock"))
            {
                bool manage_stock;
                // Convert.ToString turns a JSON true into "True", which TryParse accepts, so real
                // booleans are kept.
                if (!(bool.TryParse(Convert.ToString(((JValue)item).Value), out manage_stock)))
                {
                    ((JValue)item).Value = WoocommerceSettings.ManageStock.Value;
                }
            }
            // Here Values yields each product's dimensions object, and its width, height and
            // length keys are patched in place.
            foreach (var items in products.Values("dimensions"))
            {
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)items["width"]).Value)))
                {
                    items["width"] = "0.00";
                }
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)items["height"]).Value)))
                {
                    items["height"] = "0.00";
                }
                if (String.IsNullOrEmpty(Convert.ToString(((JValue)items["length"]).Value)))
                {
                    items["length"] = "0.00";
                }
            }
            var lineItems = products.Values("variations");
            // Each product's variations array is handled separately: weight on each variation,
            // then dimensions and manage_stock read from that array through Values.
            foreach (var variations in lineItems)
            {
                foreach (var item in variations)
                {
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)item["weight"]).Value)))
                    {
                        item["weight"] = "0.00";
                    }
                }
                foreach (var items in variations.Values("dimensions"))
                {
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)items["width"]).Value)))
                    {
                        items["width"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)items["height"]).Value)))
                    {
                        items["height"] = "0.00";
                    }
                    if (String.IsNullOrEmpty(Convert.ToString(((JValue)items["length"]).Value)))
                    {
                        items["length"] = "0.00";
                    }
                }
                foreach (var item in variations.Values("manage_stock"))
                {
                    bool manage_stock;
                    if (!(bool.TryParse(Convert.ToString(((JValue)item).Value), out manage_stock)))
                    {
                        ((JValue)item).Value = WoocommerceSettings.ManageStock.Value;
                    }
                }
            }
            json = products.ToString();
            return json;
        }
        #endregion

        #region ProductAttributeTerms
        /// <summary>
        /// Lists the attributes, then fetches the terms of each attribute one after another and
        /// merges them into one list, so the request count grows with the number of attributes.
        /// </summary>
        public async Task<List<ProductAttributeTerm>> GetProductAttributeTermsAll(DateTime? LastDateSync = null)
        {

            List<ProductAttributeTerm> ProductsAtributesList = new List<ProductAttributeTerm>();
            List<ProductAttribute> lista_attribute = await GetProductAttributes();
            foreach (var attribute in lista_attribute)
            {
                List<ProductAttributeTerm> atributes = await GetProductAttributeTermsPaginado((int)attribute.id);
                ProductsAtributesList.AddRange(atributes);
            }
            return ProductsAtributesList;
        }
        /// <summary>
        /// Offset-paged term fetch for one attribute. No per_page is sent, so the page size is the
        /// service default, and the loop ends on the first empty page.
        /// </summary>
        public async Task<List<ProductAttributeTerm>> GetProductAttributeTermsPaginado(int attributeID, DateTime? LastDateSync = null)
        {
            int offsetx = 0;
            Dictionary<string, string> parms = new Dictionary<string, string>();
            int productsCount = 1;

            List<ProductAttributeTerm> ProductAttributeTermJSON = new List<ProductAttributeTerm>();
            while (productsCount > 0)
            {
                // The dictionary is rebuilt each page, because Add would throw on a second
                // "offset" key.
                parms = new Dictionary<string, string>();
                parms.Add("offset", $"{offsetx}");
                List<ProductAttributeTerm> productsAttribute = await GetProductAttributeTermsCustom(attributeID, parms);

                productsCount = productsAttribute.Count;
                offsetx += productsCount;
                ProductAttributeTermJSON.AddRange(productsAttribute);
            }
            return ProductAttributeTermJSON;
        }
        /// <summary>
        /// Raw request to the attribute's terms endpoint, with BOM and zero-width characters
        /// stripped; it does no field repair.
        /// </summary>
        private async Task<List<ProductAttributeTerm>> GetProductAttributeTermsCustom(int attributeid, Dictionary<string, string> parms = null)
        {
            string responseModel = await API.SendHttpClientRequest("products/attributes/" + attributeid.ToString() + "/terms", RequestMethod.GET, String.Empty, parms);
            responseModel = Regex.Replace(responseModel, @"\uFEFF?\u200B?", "");
            return API.DeserializeJSon<List<ProductAttributeTerm>>(responseModel);
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Typed-client attribute listing, a single request of up to 100.
        /// </summary>
        public async Task<List<ProductAttribute>> GetProductAttributesV2(DateTime? LastDateSync = null)
        {
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("per_page", "100");
            return await WC.Attribute.GetAll(parms);
        }
        /// <summary>
        /// Raw-client version of the attribute listing, used by GetProductAttributeTermsAll; also a
        /// single request of up to 100.
        /// </summary>
        public async Task<List<ProductAttribute>> GetProductAttributes(DateTime? LastDateSync = null)
        {
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("per_page", "100");
            return await GetProductAttributesFix(parms);
        }

        public async Task<List<ProductAttribute>> GetProductAttributesFix(Dictionary<string, string> parms = null)
        {
            string responseModel = await API.SendHttpClientRequest("products/attributes", RequestMethod.GET, String.Empty, parms);
            responseModel = Regex.Replace(responseModel, @"\uFEFF?\u200B?", "");
            return API.DeserializeJSon<List<ProductAttribute>>(responseModel);
        }
        #endregion

        #region v2
        /// <summary>
        /// Single tax-rate request with per_page 100 and no offset, used by GetRemoteTable for
        /// tariva.
        /// </summary>
        public async Task<List<TaxRate>> GetTaxes(DateTime? LastDateSync = null)
        {
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("per_page", "100");
            return await GetTaxRatesCustom(parms);
        }

        public async Task<List<TaxRate>> GetTaxRatesCustom(Dictionary<string, string> parms = null)
        {
            string responseModel = await API.SendHttpClientRequest("taxes", RequestMethod.GET, String.Empty, parms);
            responseModel = Regex.Replace(responseModel, @"\uFEFF?\u200B?", "");
            return API.DeserializeJSon<List<TaxRate>>(responseModel);
        }
        #endregion

        /// <summary>
        /// Reads every artvalortexto row from the local database through the unit of work, not from
        /// WooCommerce, with no date filter.
        /// </summary>
        public async Task<List<artvalortexto>> GetArtvalor(DateTime? LastDateSync = null)
        {
            return await UOW.ArtValorTextoRepo.GetQuery().ToListAsync();
        }
        #endregion

        #region Extensibility

        /// <summary>
        /// Fetches one customer by numeric id through the raw client, stripping BOM and zero-width
        /// characters before deserializing a single object.
        /// </summary>
        public async Task<Customer> GetCustomer(int id, Dictionary<string, string> parms = null)
        {
            string responseModel = await API.SendHttpClientRequest("customers/" + id.ToString(), RequestMethod.GET, String.Empty, parms);

            responseModel = Regex.Replace(responseModel, @"\uFEFF?\u200B?", "");

            return API.DeserializeJSon<Customer>(responseModel);
        }
        /// <summary>
        /// Raw category request; the returned list is whatever one response holds, given the parms
        /// passed, such as the per_page value GetProductCategories sends.
        /// </summary>
        public async Task<List<ProductCategory>> GetProductCategoriesFix(Dictionary<string, string> parms = null)
        {
            string responseModel = await API.SendHttpClientRequest("products/categories", RequestMethod.GET, String.Empty, parms);

            responseModel = Regex.Replace(responseModel, @"\uFEFF?\u200B?", "");

            return API.DeserializeJSon<List<ProductCategory>>(responseModel);
        }

        #endregion
    }
}
