// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class TaxGroupDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public List<TaxGroupDetailDto> TaxGroupDetails { get; set; }
}
