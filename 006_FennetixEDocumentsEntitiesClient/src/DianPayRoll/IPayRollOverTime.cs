namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// Shared shape of the overtime and surcharge entries. Start and end are nullable, so an entry may
/// carry only Quantity, Percentage and Payment; readers must handle missing times.
/// </summary>
public interface IPayRollOverTime
{
    /// <summary>
    /// Nota DIAN: Fecha y hora de inicio de las Horas extras o domincales en el formato (AAAAAMMDDhhmmss-zh:zm).
    /// </summary>
    DateTime? StarTime { get; set; }
    /// <summary>
    /// Nota DIAN: Fecha y hora de fin de las Horas extras o dominicales para el documento electrónico de nómina en el formato (AAAAAMMDDhhmmss-zh:zm).
    /// </summary>
    DateTime? EndTime { get; set; }
    /// <summary>
    /// Nota DIAN: Cantidad de horas extras o dominicales 
    /// </summary>
    decimal Quantity { get; set; }
    /// <summary>
    /// Nota DIAN: El porcentaje de recargo de las horas extras o dominicales
    /// </summary>
    decimal Percentage { get; set; }
    /// <summary>
    /// Nota DIAN: El pago de las horas extras o dominicales
    /// </summary>
    decimal Payment { get; set; }
}
