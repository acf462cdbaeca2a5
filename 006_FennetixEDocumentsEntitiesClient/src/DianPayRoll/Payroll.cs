namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// Nómina
/// </summary>
public class Payroll : BaseDocument
{
    /// <summary>
    /// Grupo de entidades para informacion General de la nomina
    /// </summary>
    public Payrollgeneralinformation PayrollGeneralInformation { get; set; }
    /// <summary>
    /// Información de mandato de la nómina.
    /// </summary>
    public object? PayrollMandateInformation { get; set; }
}
