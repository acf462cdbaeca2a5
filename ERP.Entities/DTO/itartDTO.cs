namespace ERP.Entities.DTO;

public partial class itartDTO
{

}
