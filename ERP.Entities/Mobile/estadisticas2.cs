namespace ERP.Entities.Mobile;

public partial class estadisticas2
{

}
