namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// UnPaidLicences
/// </summary>
public class PayRollUnPaidLicence
{
    /// <summary>
    /// Nota DIAN: Fecha de inicio del permiso NO renumerado en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime StarTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de fin del permiso NO renumerado en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime EndTime { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad de días de permiso NO renumerado.
    /// </summary>
    public decimal Quantity { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad diferencia entre días de licencias renumeradas y NO renumeradas.
    /// </summary>
    public decimal NoPayed { get; set; }
}
