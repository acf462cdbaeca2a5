namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PayrollWorkedTime
/// </summary>
public class PayrollWorkedTime
{
    /// <summary>
    /// Nota DIAN: Años laborados por el trabajador.
    /// Por el momento se maneja como decimal y no como int, ya que se esta usando el calculo con el
    /// operador %
    /// </summary>
    public decimal WorkedYears { get; set; }
    /// <summary>
    /// Nota DIAN: Meses laborados por el trabajador.
    /// Por el momento se maneja como decimal y no como int, ya que se esta usando el calculo con el
    /// operador %
    /// </summary>
    public decimal WorkedMonths { get; set; }
    /// <summary>
    /// Nota DIAN: Días laborados por el trabajador.
    /// Por el momento se maneja como decimal y no como int, ya que se esta usando el calculo con el
    /// operador %
    /// </summary>

    public decimal WorkedDays { get; set; }
}
