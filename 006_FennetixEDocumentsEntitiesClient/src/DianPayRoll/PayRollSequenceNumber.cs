namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// NumeroSecuenciaNomina
/// </summary>
public class PayRollSequenceNumber
{
    /// <summary>
    /// Nota DIAN: Debe concatenar el prefijo seguido del consecutivo del documento electrónico de nómina individual
    /// </summary>
    public string WorkerCode { get; set; }
    /// <summary>
    /// Nota DIAN: Prefijo del documento electrónico de nómina individual
    /// </summary>
    public string Prefix { get; set; }
    /// <summary>
    /// Nota DIAN: Consecutivo del documento electrónico de nómina individual
    /// </summary>
    public decimal Consecutive { get; set; }
}
