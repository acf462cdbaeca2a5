namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Primas
/// </summary>
public class PayRollAwards
{
    /// <summary>
    /// Nota DIAN: Cantidad de días de prima de servicio
    /// </summary>
    public decimal Quantity { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al Pago Salarial de Prima
    /// </summary>
    public decimal SalaryPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al Pago NO Salarial de Prima
    /// </summary>
    public decimal NonSalaryPayment { get; set; }
}
