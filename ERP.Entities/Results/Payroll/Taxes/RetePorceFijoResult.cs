namespace ERP.Entities.Results.Payroll.Taxes;

public partial class RetePorceFijoResult
{
    public decimal reteporcefijo { get; set; }
}
