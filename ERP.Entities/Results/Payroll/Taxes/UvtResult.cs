/*
 * Wraps one uvt entity in a single property of the same name.
 */
namespace ERP.Entities.Results.Payroll.Taxes;

public partial class UvtResult
{
    public uvt uvt { get; set; }
}
