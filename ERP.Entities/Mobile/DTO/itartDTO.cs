namespace ERP.Entities.Mobile.DTO;

public partial class itartDTO
{
    public int documentID { get; set; }
}
