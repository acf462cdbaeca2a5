using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// PayRollPaternityMaternityLicence
/// </summary>
public class PayRollPaternityMaternityLicence
{
    /// <summary>
    /// Nota DIAN: Fecha de inicio de la licencia por maternidad o paternidad en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime StarTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de fin de la licencia por maternidad o paternidad en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime EndTime { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad de días de la licencia por maternidad o paternidad
    /// </summary>
    public decimal Quantity { get; set; }
    /// <summary>
    /// Nota DIAN: Tipo de licencia por maternidad o paternidad
    /// </summary>
    public PayrollIncapacityToWorkType Type { get; set; }
    /// <summary>
    /// Nota DIAN: Pago por concepto de licencia por maternidad o paternidad
    /// </summary>
    public decimal Payment { get; set; }
}
