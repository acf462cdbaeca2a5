namespace Fennetix.EDocuments.Constants.DianUbl;

/// <summary>
/// Response status codes compared as strings. The private constructor prevents instances.
/// </summary>
public sealed class ResponseStatusCode
{
    /// <summary>
    /// Procesado correctamente.
    /// </summary>
    public const string ProcesadoCorrectamente = "00";
    /// <summary>
    /// NSU no encontrado
    /// </summary>
    public const string NSUNoEncontrado = "66";
    /// <summary>
    /// Track ID no encontrado
    /// </summary>
    public const string TrackIdNoEncontrado = "90";
    /// <summary>
    /// Procesado con Errores
    /// </summary>
    public const string ErroresEnCampos = "99";
    /// <summary>
    /// Confirmación de recibido ciclo factura electrónica
    /// </summary>
    public const string AcknowledgmentReceiptElectronicSalesInvoice = "030";
    /// <summary>
    /// Reclamo ciclo factura electrónica
    /// </summary>
    public const string ElectronicSalesInvoiceClaim = "031";
    /// <summary>
    /// Recibo del bien y aceptación de la prestación del servicio
    /// </summary>
    public const string ReceiptGoodProvisionService = "032";
    /// <summary>
    /// Aceptación expresa
    /// </summary>
    public const string VoiceAcceptance = "033";
    /// <summary>
    /// Aceptación táctica o presunta
    /// </summary>
    public const string TacitAcceptance = "034";

    private ResponseStatusCode()
    {
    }
}
