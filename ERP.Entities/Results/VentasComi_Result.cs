/*
 * Holds a sales row used for commission. It carries the article, warehouse, group, line, brand,
 * price list, seller group and document class, the quantities, and the item discount, cost and
 * subtotal. It also holds the invoice subtotal, total, discount, cash and credit amounts, and the
 * seller's cash and credit totals.
 */
namespace ERP.Entities.Results;

public partial class VentasComi_Result
{
    public string AntiguedadClienteEnMeses { get; set; }
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal cantidadkilos { get; set; }
    public decimal cantidadpres { get; set; }
    public string clasedoc { get; set; }
    public string formasdepagocodigoAGG { get; set; }
    public string grupoID { get; set; }
    public string grupovendID { get; set; }
    public string lineaID { get; set; }
    public string listprecioID { get; set; }
    public string marcaID { get; set; }
    /// <summary>
    /// pdto, vrdto, vrcostotal, vrsubtotal, vrdtofactura and vrtotventaNeta are nullable while the
    /// invoice totals are not, so coalesce them before summing.
    /// </summary>
    public decimal? pdto { get; set; }
    /// <summary>
    /// putilidaditem is a string, not a decimal.
    /// </summary>
    public string putilidaditem { get; set; }
    public string tipo { get; set; }
    public string vendedoresgrupo { get; set; }
    public decimal vrContadoFactura { get; set; }
    public decimal? vrcostotal { get; set; }
    public decimal vrCreditoFactura { get; set; }
    public decimal? vrdto { get; set; }
    public decimal? vrdtofactura { get; set; }
    public decimal? vrsubtotal { get; set; }
    public decimal vrsubtotalfactura { get; set; }
    public decimal vrtotalfactura { get; set; }
    public decimal vrtotContadoVendedor { get; set; }
    public decimal vrtotCreditoVendedor { get; set; }
    public decimal? vrtotventaNeta { get; set; }
}
