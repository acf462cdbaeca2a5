namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Bonuses
/// </summary>
public class PayRollBonuses
{
    /// <summary>
    /// Nota DIAN: Corresponde al pago salarial por bonificaciones.
    /// </summary>
    public decimal SalaryPaiment { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al pago no salarial por bonificaciones.
    /// </summary>
    public decimal NonSalaryPaiment { get; set; }
}
