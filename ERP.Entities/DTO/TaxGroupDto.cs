namespace ERP.Entities.DTO;

public partial class TaxGroupDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string TaxGroupDetails { get; set; }
}
