// Stand-in for the WooCommerceNET v3 data classes (the WooCommerceNET library is not served by any registry):
// the resources of the WooCommerce REST API v3 (wp-json/wc/v3) with their JSON field names, as part 022 reads
// and writes them. Money, weights and rates travel as text (see DecimalAsStringConverter); ids are int?.
using WooCommerceNET.Base;

namespace WooCommerceNET.WooCommerce.v3
{
    public class MetaData
    {
        public int? id { get; set; }
        public string key { get; set; }
        public object value { get; set; }
    }

    public class ProductMeta : MetaData { }
    public class VariationMeta : MetaData { }
    public class OrderMeta : MetaData { }
    public class CustomerMeta : MetaData { }
    public class ProductCategoryMeta : MetaData { }

    public class ProductDimension
    {
        public decimal? length { get; set; }
        public decimal? width { get; set; }
        public decimal? height { get; set; }
    }

    public class VariationDimension : ProductDimension { }

    public class ProductImage
    {
        public int? id { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_modified { get; set; }
        public string src { get; set; }
        public string name { get; set; }
        public string alt { get; set; }
        public int? position { get; set; }
    }

    public class VariationImage : ProductImage { }

    public class ProductCategoryLine
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
    }

    public class ProductTagLine
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
    }

    /// <summary>An attribute as set on a product: global (id of products/attributes) or custom (id 0, name only).</summary>
    public class ProductAttributeLine
    {
        public int? id { get; set; }
        public string name { get; set; }
        public int? position { get; set; }
        public bool? visible { get; set; }
        public bool? variation { get; set; }
        public List<string> options { get; set; }
    }

    public class ProductDefaultAttribute
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string option { get; set; }
    }

    public class VariationAttribute
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string option { get; set; }
    }

    public class ProductDownload
    {
        public string id { get; set; }
        public string name { get; set; }
        public string file { get; set; }
    }

    public class Product
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string permalink { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_created_gmt { get; set; }
        public DateTime? date_modified { get; set; }
        public DateTime? date_modified_gmt { get; set; }
        /// <summary>simple, grouped, external or variable.</summary>
        public string type { get; set; }
        /// <summary>draft, pending, private or publish.</summary>
        public string status { get; set; }
        public bool? featured { get; set; }
        public string catalog_visibility { get; set; }
        public string description { get; set; }
        public string short_description { get; set; }
        public string sku { get; set; }
        public decimal? price { get; set; }
        public decimal? regular_price { get; set; }
        public decimal? sale_price { get; set; }
        public DateTime? date_on_sale_from { get; set; }
        public DateTime? date_on_sale_to { get; set; }
        public string price_html { get; set; }
        public bool? on_sale { get; set; }
        public bool? purchasable { get; set; }
        public int? total_sales { get; set; }
        public bool? @virtual { get; set; }
        public bool? downloadable { get; set; }
        public List<ProductDownload> downloads { get; set; }
        public int? download_limit { get; set; }
        public int? download_expiry { get; set; }
        public string external_url { get; set; }
        public string button_text { get; set; }
        /// <summary>taxable, shipping or none.</summary>
        public string tax_status { get; set; }
        public string tax_class { get; set; }
        public bool? manage_stock { get; set; }
        public decimal? stock_quantity { get; set; }
        /// <summary>instock, outofstock or onbackorder.</summary>
        public string stock_status { get; set; }
        public string backorders { get; set; }
        public bool? backorders_allowed { get; set; }
        public bool? backordered { get; set; }
        public bool? sold_individually { get; set; }
        public decimal? weight { get; set; }
        public ProductDimension dimensions { get; set; }
        public bool? shipping_required { get; set; }
        public bool? shipping_taxable { get; set; }
        public string shipping_class { get; set; }
        public int? shipping_class_id { get; set; }
        public bool? reviews_allowed { get; set; }
        public decimal? average_rating { get; set; }
        public int? rating_count { get; set; }
        public List<int> related_ids { get; set; }
        public List<int> upsell_ids { get; set; }
        public List<int> cross_sell_ids { get; set; }
        public int? parent_id { get; set; }
        public string purchase_note { get; set; }
        public List<ProductCategoryLine> categories { get; set; }
        public List<ProductTagLine> tags { get; set; }
        public List<ProductImage> images { get; set; }
        public List<ProductAttributeLine> attributes { get; set; }
        public List<ProductDefaultAttribute> default_attributes { get; set; }
        public List<int> variations { get; set; }
        public List<int> grouped_products { get; set; }
        public int? menu_order { get; set; }
        public List<ProductMeta> meta_data { get; set; }
    }

    public class ProductBatch : BatchObject<Product> { }

    public class Variation
    {
        public int? id { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_modified { get; set; }
        public string description { get; set; }
        public string permalink { get; set; }
        public string sku { get; set; }
        public decimal? price { get; set; }
        public decimal? regular_price { get; set; }
        public decimal? sale_price { get; set; }
        public DateTime? date_on_sale_from { get; set; }
        public DateTime? date_on_sale_to { get; set; }
        public bool? on_sale { get; set; }
        public string status { get; set; }
        public bool? purchasable { get; set; }
        public bool? @virtual { get; set; }
        public bool? downloadable { get; set; }
        public List<ProductDownload> downloads { get; set; }
        public int? download_limit { get; set; }
        public int? download_expiry { get; set; }
        public string tax_status { get; set; }
        public string tax_class { get; set; }
        public object manage_stock { get; set; }
        public decimal? stock_quantity { get; set; }
        public string stock_status { get; set; }
        public string backorders { get; set; }
        public bool? backorders_allowed { get; set; }
        public bool? backordered { get; set; }
        public decimal? weight { get; set; }
        public VariationDimension dimensions { get; set; }
        public string shipping_class { get; set; }
        public int? shipping_class_id { get; set; }
        public VariationImage image { get; set; }
        public List<VariationAttribute> attributes { get; set; }
        public int? menu_order { get; set; }
        public List<VariationMeta> meta_data { get; set; }
    }

    public class VariationBatch : BatchObject<Variation> { }

    public class ProductCategory
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public int? parent { get; set; }
        public string description { get; set; }
        /// <summary>default, products, subcategories or both.</summary>
        public string display { get; set; }
        public ProductImage image { get; set; }
        public int? menu_order { get; set; }
        public int? count { get; set; }
    }

    public class ProductCategoryBatch : BatchObject<ProductCategory> { }

    public class ProductTag
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string description { get; set; }
        public int? count { get; set; }
    }

    /// <summary>A global product attribute (products/attributes).</summary>
    public class ProductAttribute
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string type { get; set; }
        public string order_by { get; set; }
        public bool? has_archives { get; set; }
    }

    /// <summary>A value of a global attribute (products/attributes/{id}/terms).</summary>
    public class ProductAttributeTerm
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string description { get; set; }
        public int? menu_order { get; set; }
        public int? count { get; set; }
    }

    public class TaxRate
    {
        public int? id { get; set; }
        public string country { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string city { get; set; }
        public List<string> postcodes { get; set; }
        public List<string> cities { get; set; }
        /// <summary>Percentage, sent as text (e.g. "19.0000").</summary>
        public string rate { get; set; }
        public string name { get; set; }
        public int? priority { get; set; }
        public bool? compound { get; set; }
        public bool? shipping { get; set; }
        public int? order { get; set; }
        [Newtonsoft.Json.JsonProperty("class")]
        public string _class { get; set; }
    }

    public class TaxClass
    {
        public string slug { get; set; }
        public string name { get; set; }
    }

    public class BillingAddress
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string country { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
    }

    public class ShippingAddress
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string country { get; set; }
        public string phone { get; set; }
    }

    public class CustomerBilling : BillingAddress { }
    public class CustomerShipping : ShippingAddress { }
    public class OrderBilling : BillingAddress { }
    public class OrderShipping : ShippingAddress { }

    public class Customer
    {
        public int? id { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_modified { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string role { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public CustomerBilling billing { get; set; }
        public CustomerShipping shipping { get; set; }
        public bool? is_paying_customer { get; set; }
        public string avatar_url { get; set; }
        public List<CustomerMeta> meta_data { get; set; }
    }

    public class OrderTaxItem
    {
        public int? id { get; set; }
        public decimal? total { get; set; }
        public decimal? subtotal { get; set; }
    }

    public class OrderLineItem
    {
        public int? id { get; set; }
        public string name { get; set; }
        public int? product_id { get; set; }
        public int? variation_id { get; set; }
        public decimal? quantity { get; set; }
        public string tax_class { get; set; }
        public decimal? subtotal { get; set; }
        public decimal? subtotal_tax { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
        public List<OrderTaxItem> taxes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
        public string sku { get; set; }
        public decimal? price { get; set; }
    }

    public class OrderTaxLine
    {
        public int? id { get; set; }
        public string rate_code { get; set; }
        /// <summary>Id of the tax rate applied, kept as its text (the shop compares it with tariva.codigo_externo).</summary>
        public string rate_id { get; set; }
        public string label { get; set; }
        public bool? compound { get; set; }
        public decimal? tax_total { get; set; }
        public decimal? shipping_tax_total { get; set; }
        public decimal? rate_percent { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class OrderShippingLine
    {
        public int? id { get; set; }
        public string method_title { get; set; }
        public string method_id { get; set; }
        public string instance_id { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
        public List<OrderTaxItem> taxes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class OrderFeeLine
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string tax_class { get; set; }
        public string tax_status { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
        public List<OrderTaxItem> taxes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class OrderCouponLine
    {
        public int? id { get; set; }
        public string code { get; set; }
        public decimal? discount { get; set; }
        public decimal? discount_tax { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class OrderRefundLine
    {
        public int? id { get; set; }
        public string reason { get; set; }
        public decimal? total { get; set; }
    }

    public class Order
    {
        public int? id { get; set; }
        public int? parent_id { get; set; }
        public string number { get; set; }
        public string order_key { get; set; }
        public string created_via { get; set; }
        public string version { get; set; }
        /// <summary>pending, processing, on-hold, completed, cancelled, refunded, failed or trash.</summary>
        public string status { get; set; }
        public string currency { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_created_gmt { get; set; }
        public DateTime? date_modified { get; set; }
        public DateTime? date_modified_gmt { get; set; }
        public decimal? discount_total { get; set; }
        public decimal? discount_tax { get; set; }
        public decimal? shipping_total { get; set; }
        public decimal? shipping_tax { get; set; }
        public decimal? cart_tax { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
        public bool? prices_include_tax { get; set; }
        public int? customer_id { get; set; }
        public string customer_ip_address { get; set; }
        public string customer_user_agent { get; set; }
        public string customer_note { get; set; }
        public OrderBilling billing { get; set; }
        public OrderShipping shipping { get; set; }
        public string payment_method { get; set; }
        public string payment_method_title { get; set; }
        public string transaction_id { get; set; }
        public DateTime? date_paid { get; set; }
        public DateTime? date_paid_gmt { get; set; }
        public DateTime? date_completed { get; set; }
        public DateTime? date_completed_gmt { get; set; }
        public string cart_hash { get; set; }
        public List<OrderMeta> meta_data { get; set; }
        public List<OrderLineItem> line_items { get; set; }
        public List<OrderTaxLine> tax_lines { get; set; }
        public List<OrderShippingLine> shipping_lines { get; set; }
        public List<OrderFeeLine> fee_lines { get; set; }
        public List<OrderCouponLine> coupon_lines { get; set; }
        public List<OrderRefundLine> refunds { get; set; }
        public bool? set_paid { get; set; }
    }

    public class OrderBatch : BatchObject<Order> { }

    public class OrderNote
    {
        public int? id { get; set; }
        public string author { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_created_gmt { get; set; }
        public string note { get; set; }
        public bool? customer_note { get; set; }
        public bool? added_by_user { get; set; }
    }

    public class OrderRefund
    {
        public int? id { get; set; }
        public DateTime? date_created { get; set; }
        public decimal? amount { get; set; }
        public string reason { get; set; }
        public int? refunded_by { get; set; }
        public List<OrderMeta> meta_data { get; set; }
        public List<OrderLineItem> line_items { get; set; }
        public bool? api_refund { get; set; }
    }
}
