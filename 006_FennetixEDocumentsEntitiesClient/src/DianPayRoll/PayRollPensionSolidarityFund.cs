namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PensionSolidarityFund
/// </summary>
public class PayRollPensionSolidarityFund
{
    /// <summary>
    /// Nota DIAN: Porcentaje de pensión solidaria que se encuentra descontado del empleado.
    ///  Ej. 25%
    /// </summary>
    public decimal Percentage { get; set; }
    /// <summary>
    /// Nota DIAN: Valor del descuento por concepto de la deducción de pensión solidaria al empleado
    /// </summary>
    public decimal DeductionValue { get; set; }
    /// <summary>
    /// Nota DIAN: Porcentaje del fondo de subsistencia que se encuentra descontado del empleado.
    /// </summary>
    public decimal DeductionPercentageSubsistence { get; set; }
    /// <summary>
    /// Nota DIAN: Valor del descuento por concepto de la deducción del fondo de subsistencia al empleado.
    /// </summary>
    public decimal DeductionSubsistenceValue { get; set; }
}
