// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class ProductVariantDto
{
    /// <summary>
    /// Code is the only identifier of the variant itself; brand, category, product line, accounting
    /// model and tax group each arrive as an id plus a name, flattened onto this class.
    /// </summary>
    public string Code { get; set; }
    public string Name { get; set; }
    public string ShortName { get; set; }
    public string ProductType { get; set; }
    public string Code2 { get; set; }
    public string SupplierRef { get; set; }
    public bool IsInactive { get; set; }
    public decimal LastCostAmount { get; set; }
    /// <summary>
    /// LastCostAmountWithVAT is stored, not computed from LastCostAmount and VATPercentage, so the
    /// three can disagree if only one is changed.
    /// </summary>
    public decimal LastCostAmountWithVAT { get; set; }
    public decimal VATPercentage { get; set; }
    public string BrandId { get; set; }
    public string BrandName { get; set; }
    public string CategoryId { get; set; }
    public string CategoryName { get; set; }
    public string ProductLineId { get; set; }
    public string ProductLineName { get; set; }
    public string AccountingModelId { get; set; }
    public string AccountingModelName { get; set; }
    public int? TaxGroupID { get; set; }
    public string TaxGroupName { get; set; }
    /// <summary>
    /// TaxGroup, TaxGroupID and TaxGroupName are set independently; nothing here keeps the nested
    /// object and the flat fields in step.
    /// </summary>
    public TaxGroupDto TaxGroup { get; set; }
    public string WarrantyObservations { get; set; }
    public string LongDescription { get; set; }
    public string LongDescription2 { get; set; }
    public decimal Weight { get; set; }
    public decimal Height { get; set; }
    public decimal Depth { get; set; }
    public decimal Volume { get; set; }
    public bool IsExpiry { get; set; }
    public bool IsHighAmount { get; set; }
    public bool IsValueVoucher { get; set; }
    /// <summary>
    /// Both lists start null, so check them before adding or enumerating.
    /// </summary>
    public List<SupplierPurchaseAgreementDto> SupplierPurchaseAgreements { get; set; }
    public List<ProductVariantLoyaltyProgramDto> ProductVariantLoyaltyPrograms { get; set; }
}
