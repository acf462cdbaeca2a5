namespace ERP.Entities.Results;

public partial class UsuarioSQL_Result
{

}
