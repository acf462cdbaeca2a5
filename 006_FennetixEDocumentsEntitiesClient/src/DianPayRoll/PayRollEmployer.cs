namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// PayRollEmployer
/// </summary>
public class PayRollEmployer
{
    /// <summary>
    /// Nota DIAN: Se debe informar este elemento cuando el documento electrónico de nómina individual lo está enviado un empleador jurídico.
    /// ---TipoEmpleador---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar este elemento cuando el documento electrónico de nómina individual lo está enviado un empleador natural
    /// ---PrimerApellido ---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string FirstLastName { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar este elemento cuando el documento electrónico de nómina individual lo está enviado un empleador natural
    /// ---SegundoApellido ---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string LastName { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar este elemento cuando el documento electrónico de nómina individual lo está enviado un empleador natural
    /// ---PrimerNombre ---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string FirstName { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar este elemento cuando el documento electrónico de nómina individual lo está enviado un empleador natural
    /// ---OtrosNombres ---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string? OtherNames { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al número de identificación del empleador
    /// ---NumeroIdentificacion---
    /// Tipo:(n) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public decimal IdentificationNumber { get; set; }
    /// <summary>
    /// Nota DIAN: Indicar el dígito de verificación de la identificación del empleador.
    /// ---DigitoVerificacion---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string? DV { get; set; }
    /// <summary>
    /// Nota DIAN: Se debe informar el código DANE de la ciudad o municipio dónde está ubicada la sede principal del empleador.
    /// ---LugarTrabajadorLugarDomicilio---
    /// Tipo:(s) - Longitud Mínima: 5 - Longitud Máxima: 5
    /// </summary>
    public string CityCode { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde a la Dirección de la sede principal del empleador.
    /// ---LugarTrabajadorDireccion---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public string Address { get; set; }
}
