/*
 * One tax applied to an item line: the tribute code held as Id, an evidence flag, taxable and tax
 * amounts with foreign counterparts, a percent, per-unit base and amount, and a detail string.
 */
using Fennetix.EDocuments.Constants.DianUbl;

namespace Fennetix.EDocuments.Entities.Client;

public class TaxesInformation
{
    public TaxTributeCode Id { get; set; }
    public bool TaxEvidenceIndicator { get; set; }
    public decimal TaxableAmount { get; set; }
    public decimal ForeignTaxableAmount { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal ForeignTaxAmount { get; set; }
    public decimal Percent { get; set; }
    /// <summary>
    /// Non-nullable here, unlike the matching fields in Invoicetaxtotal, so an unset value is 0.
    /// </summary>
    public decimal BaseUnitMeasure { get; set; }
    public decimal PerUnitAmount { get; set; }
    public string TaxDetail { get; set; }
}
