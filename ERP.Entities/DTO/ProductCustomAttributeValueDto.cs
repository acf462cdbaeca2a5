// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class ProductCustomAttributeValueDto
{
    public int Id { get; set; }
    public int ProductVariantId { get; set; }
    public string AttributeName { get; set; }
    public string AttributeValue { get; set; }
}
