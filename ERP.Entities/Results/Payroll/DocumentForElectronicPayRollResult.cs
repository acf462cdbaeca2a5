/*
 * Payroll document with header keys, the employee and period results, and item and worker lists.
 * Both lists start empty, so readers can loop over them at once.
 * EmployedForElectronicPayRollResult and PayRollPeriodForElectronicPayRollResult start null and
 * must be checked. DocRela1ID is int?, so null means no related document is set.
 */
namespace ERP.Entities.Results.Payroll;

public partial class DocumentForElectronicPayRollResult
{
    public int DocNomiContratoID { get; set; }
    public int? DocRela1ID { get; set; }
    public EmployedForElectronicPayRollResult EmployedForElectronicPayRollResult { get; set; }
    public string EmpresaCodCiudad { get; set; }
    public DateTime Fecha { get; set; }
    public int Id { get; set; }
    public List<ItnomiForElectronicPayRollResult> ItnomiForElectronicPayRollResults { get; set; } = new List<ItnomiForElectronicPayRollResult>();
    public string Numero { get; set; }
    public PayRollPeriodForElectronicPayRollResult PayRollPeriodForElectronicPayRollResult { get; set; }
    public List<PayRollWorkerForElectronicPayRollResult> PayRollWorkerForElectronicPayRollResults { get; set; } = new List<PayRollWorkerForElectronicPayRollResult>();
    public int PeriodoNominaId { get; set; }
    public string SubTipodoc { get; set; }
    public string Tipo { get; set; }
}
