namespace ERP.Entities.DTO;

public partial class TaxGroupDetailDto
{
    public int Id { get; set; }
    public string TaxCode { get; set; }
}
