namespace ERP.Entities.Mobile.DTO;

public partial class itcontabDTO
{

}
