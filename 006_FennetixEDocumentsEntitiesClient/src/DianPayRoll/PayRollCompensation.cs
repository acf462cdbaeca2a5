namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Compensation
/// </summary>
public class PayRollCompensation
{
    /// <summary>
    /// Ordinaria
    /// Nota DIAN: Pago por compensación ordinaria
    /// </summary>
    public decimal OrdinaryPayment { get; set; }
    /// <summary>
    /// Extraordinaria
    /// Nota DIAN: Pago por compensación extraordinaria
    /// </summary>
    public decimal ExtraordinaryPayment { get; set; }
}
