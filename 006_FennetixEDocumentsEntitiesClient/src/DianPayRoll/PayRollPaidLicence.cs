namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// PayRollPaidLicence
/// </summary>
public class PayRollPaidLicence
{
    /// <summary>
    /// Nota DIAN: Fecha de inicio del permiso renumerado en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime StarTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de fin del permiso renumerado en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime EndTime { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad de días de permiso renumerado.
    /// </summary>
    public decimal Quantity { get; set; }
    /// <summary>
    /// Nota DIAN: Pago por concepto de permiso renumerado.
    /// </summary>
    public decimal Payment { get; set; }
}
