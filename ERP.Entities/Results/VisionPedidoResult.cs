/*
 * Holds one line of an order view: document type, number and date, client, seller and price list,
 * article, barcode, presentation, code and detail, quantity, unit value, VAT rate ID, VAT percent
 * and value, and total.
 */
namespace ERP.Entities.Results;

public partial class VisionPedidoResult
{
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal cantidadpres { get; set; }
    public string clienteID { get; set; }
    public string codbar { get; set; }
    public int codigo { get; set; }
    public string detalle { get; set; }
    public DateTime fecha { get; set; }
    public string listprecioID { get; set; }
    public string nombrepres { get; set; }
    public string numero { get; set; }
    /// <summary>
    /// All amounts here are non-nullable decimals, so any unset amount reads 0.
    /// </summary>
    public decimal piva { get; set; }
    public string tarivaID { get; set; }
    public string tipo { get; set; }
    public string vendedorID { get; set; }
    public decimal vriva { get; set; }
    public decimal vrtotal { get; set; }
    public decimal vrunit { get; set; }
}
