namespace ERP.Entities.Results.Payroll.Taxes;

public partial class ReteDeducMensualResult
{
    public decimal retededucmensual { get; set; }
}
