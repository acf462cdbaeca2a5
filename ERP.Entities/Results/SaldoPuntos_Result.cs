namespace ERP.Entities.Results;

public partial class SaldoPuntos_Result
{

}
