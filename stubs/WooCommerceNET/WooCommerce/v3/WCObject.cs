// Stand-in for WooCommerceNET.WooCommerce.v3.WCObject (the WooCommerceNET library is not served by any
// registry): the v3 endpoints that part 022 calls, each a REST resource of the shop's wp-json/wc/v3 API.
using WooCommerceNET.Base;

namespace WooCommerceNET.WooCommerce.v3
{
    public class WCObject
    {
        public RestAPI API { get; }

        public WCObject(RestAPI api)
        {
            // This throws ArgumentNullException on a null api and accepts any api. The library's
            // constructor instead reads the API version and throws when it is not v3, a check this
            // stub leaves out.
            API = api ?? throw new ArgumentNullException(nameof(api));
            Product = new WCProductItem(api);
            Category = new WCItem<ProductCategory>(api, "products/categories");
            Tag = new WCItem<ProductTag>(api, "products/tags");
            Attribute = new WCAttributeItem(api);
            Order = new WCOrderItem(api);
            Customer = new WCItem<Customer>(api, "customers");
            TaxRate = new WCItem<TaxRate>(api, "taxes");
            TaxClass = new WCItem<TaxClass>(api, "taxes/classes");
        }

        public WCProductItem Product { get; }
        public WCItem<ProductCategory> Category { get; }
        public WCItem<ProductTag> Tag { get; }
        public WCAttributeItem Attribute { get; }
        public WCOrderItem Order { get; }
        public WCItem<Customer> Customer { get; }
        public WCItem<TaxRate> TaxRate { get; }
        public WCItem<TaxClass> TaxClass { get; }

        /// <summary>products, with products/{id}/variations.</summary>
        public class WCProductItem : WCItem<Product>
        {
            public WCProductItem(RestAPI api) : base(api, "products")
            {
                Variations = new WCSubItem<Variation>(api, "products", "variations");
            }

            public WCSubItem<Variation> Variations { get; }
        }

        /// <summary>products/attributes, with products/attributes/{id}/terms.</summary>
        public class WCAttributeItem : WCItem<ProductAttribute>
        {
            public WCAttributeItem(RestAPI api) : base(api, "products/attributes")
            {
                Terms = new WCSubItem<ProductAttributeTerm>(api, "products/attributes", "terms");
            }

            public WCSubItem<ProductAttributeTerm> Terms { get; }
        }

        /// <summary>orders, with orders/{id}/notes and orders/{id}/refunds.</summary>
        public class WCOrderItem : WCItem<Order>
        {
            public WCOrderItem(RestAPI api) : base(api, "orders")
            {
                Notes = new WCSubItem<OrderNote>(api, "orders", "notes");
                Refunds = new WCSubItem<OrderRefund>(api, "orders", "refunds");
            }

            public WCSubItem<OrderNote> Notes { get; }
            public WCSubItem<OrderRefund> Refunds { get; }
        }
    }
}
