namespace ERP.Entities.Results;

public partial class DataCredito_Result
{

}
