namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Transport
/// PayRollTransport
/// </summary>
public class PayRollTransport
{
    /// <summary>
    /// Nota DIAN: Pago Auxilio de Transporte.
    /// </summary>
    public decimal TransportationAid { get; set; }
    /// <summary>
    /// Nota DIAN: Viáticos de manutención » pago salarial.
    /// </summary>
    public decimal ViaticsMaintenanceAccommodationSalary { get; set; }
    /// <summary>
    /// Nota DIAN: Viáticos de manutención » pago no salarial.
    /// </summary>
    public decimal ViaticsMaintenanceNonSalaryAccommodationSalary { get; set; }
}
