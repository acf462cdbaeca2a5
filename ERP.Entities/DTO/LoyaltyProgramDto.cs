// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class LoyaltyProgramDto
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string CostCenterCode { get; set; }
    public string CustomerIdentificationNumber { get; set; }
    public string CustomerName { get; set; }
}
