namespace ERP.Constants.WooCommerce;

/// <summary>Estado de existencias de un producto WooCommerce (stock_status).</summary>
public static class StockStatus
{
    public static readonly CodNom InStock = new CodNom("instock", "En existencia");
}
