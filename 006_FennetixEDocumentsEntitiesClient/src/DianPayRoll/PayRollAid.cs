namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Aids
/// </summary>
public class PayRollAid
{
    /// <summary>
    /// Nota DIAN: Pago salarial por concepto de auxilios
    /// </summary>
    public decimal SalaryPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Pago no salarial por concepto de auxilios
    /// </summary>
    public decimal NonSalaryPayment { get; set; }
}
