namespace ERP.Entities.DTO;

public partial class ProductVariantLoyaltyProgramDto
{
    public string Active { get; set; }
    public int CostCenterId { get; set; }
    public int Id { get; set; }
    public string LoyaltyProgramCode { get; set; }
    public int LoyaltyProgramId { get; set; }
    public string ProductVariantCode { get; set; }
}
