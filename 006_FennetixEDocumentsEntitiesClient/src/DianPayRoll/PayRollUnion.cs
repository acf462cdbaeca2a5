namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// Union
/// </summary>
public class PayRollUnion
{
    /// <summary>
    /// Nota DIAN: Porcentaje de cotización a sindicatos que se encuentra descontado del empleado.
    /// </summary>
    public decimal Percentage { get; set; }
    /// <summary>
    /// Nota DIAN: Valor del descuento por concepto de la cotización a sindicatos/sindicatos por parte del empleado.
    /// </summary>
    public decimal DeductionValue { get; set; }
}
