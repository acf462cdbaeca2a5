/*
 * Wraps one conceptoretecod entity in a single property of the same name.
 */
namespace ERP.Entities.Results.Payroll.Taxes;

public partial class ConceptoReteCodResult
{
    public conceptoretecod conceptoretecod { get; set; }
}
