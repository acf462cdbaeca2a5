namespace ERP.Entities.DTO;

public partial class itfpagoDTO
{

}
