namespace ERP.Entities.Results.Payroll.Taxes;

public partial class ConceptoReteCodResult
{
    public string conceptoretecod { get; set; }
}
