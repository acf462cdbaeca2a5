namespace ERP.Entities.DTO.Payroll;

public partial class ResulComiDTO
{
    public string idpadre { get; set; }
    public string resulcomi { get; set; }
}
