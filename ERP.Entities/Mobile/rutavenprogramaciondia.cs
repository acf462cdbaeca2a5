namespace ERP.Entities.Mobile;

public partial class rutavenprogramaciondia
{

}
