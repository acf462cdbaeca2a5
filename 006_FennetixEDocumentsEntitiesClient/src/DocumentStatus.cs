/*
 * Lists the states an electronic document can be in, each with a fixed integer and a Display
 * description readable through DataAnnotations. Values 1 to 8 run from creation through the
 * acquirer's responses to annulment, modification and deletion. An unset field defaults to 0,
 * NoDefinido.
 */
using System.ComponentModel.DataAnnotations;

namespace Fennetix.EDocuments.Entities.Client;
/// <summary>
/// Enum para los estados que del documento
/// </summary>
public enum DocumentStatus
{
    /// <summary>
    /// Estado por defecto
    /// </summary>
    NoDefinido = 0,
    /// <summary>
    /// Explicit numbers keep stored values stable if members are reordered.
    /// </summary>
    [Display(Description = "Creado pero no emitido a la DIRECCION DE IMPUESTOS")]
    Creado = 1,
    [Display(Description = "Emitido a la DIRECCION DE IMPUESTOS y al adquiriente")]
    Emitido = 2,
    [Display(Description = "El documento fue acusado por el adquiriente")]
    Acusado = 3,
    [Display(Description = "El documento fue aceptado por el adquiriente")]
    Aceptado = 4,
    [Display(Description = "El documento fue rechazado por el adquiriente")]
    Rechazado = 5,
    [Display(Description = "El documento fue anulado a través de una nota crédito")]
    Anulado = 6,
    [Display(Description = "El documento fue modificado desde la plataforma del PT")]
    Modificado = 7,
    [Display(Description = "El documento fue eliminado desde la plataforma del PT")]
    Eliminado = 8,
    /// <summary>
    /// Values 9 to 11 are in-progress steps: XML build, signing, then sending.
    /// </summary>
    [Display(Description = "El sistema está en proceso de construcción del XML")]
    EnProcesoGeneracionXML = 9,
    [Display(Description = "El sistema está en proceso de firmado del documento electrónico")]
    EnProcesoFirmado = 10,
    [Display(Description = "El sistema está en proceso de envio del documento electrónico a la DIRECCION DE IMPUESTOS")]
    EnProcesoDeEnvioDian = 11
}
