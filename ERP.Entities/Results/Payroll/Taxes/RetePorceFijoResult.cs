/*
 * Wraps one reteporcefijo entity in a single property of the same name.
 */
namespace ERP.Entities.Results.Payroll.Taxes;

public partial class RetePorceFijoResult
{
    public reteporcefijo reteporcefijo { get; set; }
}
