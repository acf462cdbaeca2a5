namespace ERP.Entities.DTO.Accounting;

public partial class AtfAssetSearchDTO
{

}
