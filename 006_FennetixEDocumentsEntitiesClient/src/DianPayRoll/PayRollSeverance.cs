namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Severance
/// </summary>
public class PayRollSeverance
{
    /// <summary>
    /// Nota DIAN: Valor de Cesantías con relación al periodo de nómina
    /// </summary>
    public decimal Payment { get; set; }
    /// <summary>
    /// Nota DIAN: Porcentaje sobre el valor de cesantía..
    /// </summary>
    public decimal Percentage { get; set; }
    /// <summary>
    /// Nota DIAN: Valor de los intereses por Cesantías.
    /// </summary>
    public decimal InterestPayment { get; set; }
}
