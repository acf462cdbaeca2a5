using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PayrollPeriod
/// </summary>
public class PayRollPeriod
{
    /// <summary>
    /// Nota DIAN: Fecha de inicio del trabajador en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime WorkStartDate { get; set; }
    /// <summary>
    /// Fecha de retiro del colaborador formato (AAAA-MM-DD)
    /// </summary>
    public DateTime? WorkWithdrawalDate { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de inicio de liquidación del periodo de nómina, en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime PayrollSettlementStartDate { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha final de liquidación del periodo de nómina, en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime PayrollSettlementEndDate { get; set; }
    /// <summary>
    /// Nota DIAN: Tiempo laborado, años, meses y días, completos por el trabajador.
    /// </summary>
    public PayrollWorkedTime WorkedTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de generación del documento electrónico de nómina a nivel de sistema, en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime DocumentGenerationDate { get; set; }
    /// <summary>
    /// Nota DIAN: Código de periodicidad de la emisión de nómina.
    /// </summary>
    public PayRollPeriodType PayRollPeriodCode { get; set; }
}
