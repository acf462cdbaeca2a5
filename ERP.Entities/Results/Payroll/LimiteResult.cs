namespace ERP.Entities.Results.Payroll;

public partial class LimiteResult
{

}
