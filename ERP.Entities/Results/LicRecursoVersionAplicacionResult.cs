namespace ERP.Entities.Results;

public partial class LicRecursoVersionAplicacionResult
{

}
