namespace ERP.Entities.DTO;

public partial class TaxCodeDto
{
    public string Code { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }
}
