namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// AnotherConcepts
/// </summary>
public class PayRollAnotherConcept
{
    /// <summary>
    /// Nota DIAN: Corresponde a la descripción del concepto salarial.
    /// </summary>
    public string ConceptDescription { get; set; } = null!;
    /// <summary>
    /// Nota DIAN: Corresponde al valor del concepto salarial.
    /// </summary>
    public decimal SalaryPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al valor del concepto no salarial.
    /// </summary>
    public decimal NonSalaryPayment { get; set; }
}
