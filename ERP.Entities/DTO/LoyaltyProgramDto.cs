namespace ERP.Entities.DTO;

public partial class LoyaltyProgramDto
{
    public string Code { get; set; }
    public string CostCenterCode { get; set; }
    public string CustomerIdentificationNumber { get; set; }
    public string CustomerName { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
}
