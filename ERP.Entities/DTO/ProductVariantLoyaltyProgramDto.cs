// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class ProductVariantLoyaltyProgramDto
{
    public int Id { get; set; }
    public int LoyaltyProgramId { get; set; }
    public string ProductVariantCode { get; set; }
    public string CostCenterId { get; set; }
    public string LoyaltyProgramCode { get; set; }
    public bool Active { get; set; }
}
