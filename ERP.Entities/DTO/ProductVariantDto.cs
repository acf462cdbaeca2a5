namespace ERP.Entities.DTO;

public partial class ProductVariantDto
{
    public int AccountingModelId { get; set; }
    public string AccountingModelName { get; set; }
    public int BrandId { get; set; }
    public string BrandName { get; set; }
    public int CategoryId { get; set; }
    public string CategoryName { get; set; }
    public string Code { get; set; }
    public string Code2 { get; set; }
    public string Depth { get; set; }
    public string Height { get; set; }
    public bool IsExpiry { get; set; }
    public bool IsHighAmount { get; set; }
    public bool IsInactive { get; set; }
    public bool IsValueVoucher { get; set; }
    public string LastCostAmount { get; set; }
    public string LastCostAmountWithVAT { get; set; }
    public string LongDescription { get; set; }
    public string LongDescription2 { get; set; }
    public string Name { get; set; }
    public int ProductLineId { get; set; }
    public string ProductLineName { get; set; }
    public string ProductType { get; set; }
    public string ProductVariantLoyaltyPrograms { get; set; }
    public string ShortName { get; set; }
    public string SupplierPurchaseAgreements { get; set; }
    public string SupplierRef { get; set; }
    public string TaxGroup { get; set; }
    public int TaxGroupID { get; set; }
    public string TaxGroupName { get; set; }
    public string VATPercentage { get; set; }
    public string Volume { get; set; }
    public string WarrantyObservations { get; set; }
    public decimal Weight { get; set; }
}
