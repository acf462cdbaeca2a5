namespace ERP.Entities.Extended;

public partial class tipodocExtended
{

}
