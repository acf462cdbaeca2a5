namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// HealthDeduction
/// </summary>
public class PayRollHealthDeduc
{
    /// <summary>
    /// Nota DIAN: Porcentaje de deducción de salud que se encuentra descontado del empleado.
    /// </summary>
    public decimal Percentage { get; set; }
    /// <summary>
    /// Nota DIAN: Valor del descuento por concepto de la deducción de salud al empleado.
    /// </summary>
    public decimal DeductionValue { get; set; }
}
