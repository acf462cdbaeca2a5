using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// IncapacityToWorks
/// </summary>
public class PayRollIncapacityToWork
{
    /// <summary>
    /// Nota DIAN: Fecha de inicio de la incapacidad en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime StarTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de fin de la incapacidad en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime EndTime { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad de días de incapacidad.
    /// </summary>
    public decimal Quantity { get; set; }
    /// <summary>
    /// Nota DIAN: Tipo de incapacidad.
    /// </summary>
    public PayrollIncapacityToWorkType Type { get; set; }
    /// <summary>
    /// Nota DIAN: Pago por concepto de incapacidad, en caso de presentarse deberá estar asociado a la incapacidad.
    /// </summary>
    public decimal Payment { get; set; }
}
