/*
 * One document-level tax total, kept in BaseDocument.TotalInvoiceTaxes. It holds a tribute code,
 * an evidence flag, taxable and tax amounts in local and foreign forms, a percent, and an optional
 * per-unit base, unit code and amount.
 */
using Fennetix.EDocuments.Constants.DianUbl;

namespace Fennetix.EDocuments.Entities.Client;

public class Invoicetaxtotal
{
    public TaxTributeCode TaxTributeCode { get; set; }
    public bool TaxEvidenceIndicator { get; set; }
    public decimal TaxableAmount { get; set; }
    public decimal ForeignTaxableAmount { get; set; }    
    public decimal TaxAmount { get; set; }
    public decimal ForeignTaxAmount { get; set; }
    public decimal Percent { get; set; }
    public decimal? BaseUnitMeasure { get; set; }
    public string MeasureUnitCode { get; set; }
    public decimal? PerUnitAmount { get; set; }
    public string TaxDetail { get; set; }
}
