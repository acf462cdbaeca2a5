// hand-written: the product variant as the integration API returns it (NewSalesOrderService.GetProductVariantById),
// the variant DTO plus its custom attribute values.
namespace ERP.Entities.DTO;

public partial class ArticuloDTO : ProductVariantDto
{
    public List<ProductCustomAttributeValueDto> ProductCustomAttributeValues { get; set; } = new List<ProductCustomAttributeValueDto>();
}
