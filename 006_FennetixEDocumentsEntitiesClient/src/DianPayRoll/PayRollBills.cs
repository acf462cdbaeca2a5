namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// BancaryBills
/// </summary>
public class PayRollBills
{
    /// <summary>
    /// Corresponde al concepto por servicios bancarios.
    /// </summary>
    public string Description { get; set; } = null!;
    /// <summary>
    /// Nota DIAN: Valor de la deducción por servicios bancarios.
    /// </summary>
    public decimal DeductionValue { get; set; }
}
