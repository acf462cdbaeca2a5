/*
 * Holds a payroll period's id with its start and end dates.
 */
namespace ERP.Entities.Results.Payroll;

public partial class PayRollPeriodForElectronicPayRollResult
{
    public DateTime FechaFin { get; set; }
    public DateTime FechaInicio { get; set; }
    public int PeriodoId { get; set; }
}
