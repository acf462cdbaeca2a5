/*
 * Holds a collection row used for commission: days and days overdue, payment form, seller group,
 * sellers, price list, balance, payment, discounts, retentions, subtotal and total, and the period
 * strings.
 */
namespace ERP.Entities.Results;

public partial class RecaudoComi_Result
{
    /// <summary>
    /// AntiguedadClienteEnMeses, CxCPeriodo and pRecaudoPeriodo are strings, so numeric use of them
    /// needs parsing.
    /// </summary>
    public string AntiguedadClienteEnMeses { get; set; }
    public string CxCPeriodo { get; set; }
    public decimal dias { get; set; }
    public decimal diasmora { get; set; }
    public decimal DiasVencidaFactura { get; set; }
    public string fpagoID { get; set; }
    public string grupovendID { get; set; }
    public string listprecioID { get; set; }
    public string pRecaudoPeriodo { get; set; }
    public decimal RecaudoTotalPeriodo { get; set; }
    public decimal? saldo { get; set; }
    public string vendedoresgrupo { get; set; }
    public decimal? vrabono { get; set; }
    public decimal vrdescuentos { get; set; }
    public decimal vrretenciones { get; set; }
    public decimal? vrsubtotal { get; set; }
    public decimal vrtotal { get; set; }
}
