namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// BONOS EPCTVs
/// Electronic Paper Service Voucher Check Card Voucher Etc.
/// </summary>
public class PayRollElectronicPaperServiceVoucherCheckCardVoucherEtc
{
    /// <summary>
    /// Nota DIAN: Pago salarial
    /// </summary>
    public decimal SalaryPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Pago no-salarial
    /// </summary>
    public decimal NonSalaryPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Pago salarial Alimentación
    /// </summary>
    public decimal SalaryFoodPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Pago no-salarial Alimentación
    /// </summary>
    public decimal NonSalaryFoodPayment { get; set; }
}
