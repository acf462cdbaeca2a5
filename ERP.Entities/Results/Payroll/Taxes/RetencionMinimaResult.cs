namespace ERP.Entities.Results.Payroll.Taxes;

public partial class RetencionMinimaResult
{

}
