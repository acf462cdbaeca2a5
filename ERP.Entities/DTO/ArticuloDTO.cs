namespace ERP.Entities.DTO;

public partial class ArticuloDTO
{
    public List<object> ProductCustomAttributeValues { get; set; }
}
