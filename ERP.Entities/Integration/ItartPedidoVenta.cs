/*
 * Plain holder for one order line, with article, warehouse, price list and tax keys next to
 * quantity and money amounts. No amount is derived from another here, so every value is set by the
 * caller.
 */
namespace ERP.Entities.Integration;

public partial class ItartPedidoVenta
{
    /// <summary>
    /// areadatosID and catalogoID are nullable, unlike the other integer fields.
    /// </summary>
    public int? areadatosID { get; set; }
    /// <summary>
    /// Carries an Articulo object next to the articuloID string, and nothing here keeps the two in
    /// step.
    /// </summary>
    public Articulo articulo { get; set; }
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal cantidadpres { get; set; }
    public int? catalogoID { get; set; }
    public bool Crear { get; set; }
    public string datosextra { get; set; }
    public string detalle { get; set; }
    public int documentID { get; set; }
    public int id { get; set; }
    public string listprecioID { get; set; }
    public string Nit_TerceroPasivoPtos { get; set; }
    public string NombreCatalogo { get; set; }
    public int orden { get; set; }
    public string tarivaID { get; set; }
    public short tipoit { get; set; }
    public decimal vrdescuento { get; set; }
    public decimal vrimpuesto { get; set; }
    public decimal vringresoredepunto { get; set; }
    public decimal vrprecio { get; set; }
    public decimal vrsubtotal { get; set; }
    public decimal vrtotal { get; set; }
}
