namespace ERP.Entities.Results;

public partial class versionapp_Result
{

}
