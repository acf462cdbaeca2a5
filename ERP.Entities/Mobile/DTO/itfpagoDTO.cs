namespace ERP.Entities.Mobile.DTO;

public partial class itfpagoDTO
{
    public int documentID { get; set; }
}
