namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PensionFund
/// </summary>
public class PayRollPensionFund
{
    /// <summary>
    /// Nota DIAN: Porcentaje de pensión que se encuentra descontado del empleado,
    /// </summary>
    public decimal Percentage { get; set; }
    /// <summary>
    /// Nota DIAN: Valor del descuento por concepto de la deducción de pensión al empleado.
    /// </summary>
    public decimal DeductionValue { get; set; }
}
