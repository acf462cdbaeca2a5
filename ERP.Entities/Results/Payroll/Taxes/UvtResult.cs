namespace ERP.Entities.Results.Payroll.Taxes;

public partial class UvtResult
{
    public decimal uvt { get; set; }
}
