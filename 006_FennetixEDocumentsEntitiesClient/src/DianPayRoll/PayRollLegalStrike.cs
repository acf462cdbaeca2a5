namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// LegalStrike
/// </summary>
public class PayRollLegalStrike
{
    /// <summary>
    /// Nota DIAN: Fecha de inicio de huelga legal en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime StarTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha de fin de huelga legal en el formato (AAAA-MM-DD).
    /// </summary>
    public DateTime EndTime { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad de días que dura la huelga legal.
    /// </summary>
    public decimal Quantity { get; set; }
}
