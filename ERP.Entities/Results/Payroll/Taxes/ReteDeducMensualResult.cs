/*
 * Wraps one retededucmensual entity in a single property of the same name.
 */
namespace ERP.Entities.Results.Payroll.Taxes;

public partial class ReteDeducMensualResult
{
    public retededucmensual retededucmensual { get; set; }
}
