namespace ERP.Entities.Results;

public partial class Usuarios_Result
{

}
