namespace ERP.Entities.DTO;

public partial class ProductCustomAttributeValueDto
{
    public string AttributeName { get; set; }
    public string AttributeValue { get; set; }
    public int Id { get; set; }
    public int ProductVariantId { get; set; }
}
