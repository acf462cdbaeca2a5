// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class TaxGroupDetailDto
{
    public int Id { get; set; }
    public TaxCodeDto TaxCode { get; set; }
}
