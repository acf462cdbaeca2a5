using Fennetix.EDocuments.Constants.DianUbl;

namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;

/// <summary>
/// PayrollGeneralInformation
/// </summary>
public class Payrollgeneralinformation
{
    /// <summary>
    /// Número para identificar la nomina al usuario
    /// </summary>
    public string? PayrollNumber { get; set; }
    /// <summary>
    /// Número para identificar la Prenómina al usuario
    /// </summary>
    public string? PrepayrollNumber { get; set; }
    /// <summary>
    /// Número de Autorización número autorizado a un pago, bien sea por concepto de Servicios o Nomina
    /// </summary>
    public string? PayrollAuthorizationNumber { get; set; }
    /// <summary>
    /// Corresponde al numero de dias no laborados en una nomina de servicios
    /// </summary>
    public int? DaysOff { get; set; }
    /// <summary>
    /// Corresponde al codigo de la divisa o moneda manejada en una nomina válida de los tipos (USD, $ ,EUR), 
    /// si este campo se omite se tomara por defecto el valor de $ (Pesos Colombianos)
    /// </summary>
    public string? Currency { get; set; }
    /// <summary>
    /// Corresponde al valor de la cotización con respecto a la divisa, 
    /// si este campo se omite se tomara por defecto el valor de 1
    /// </summary>
    public decimal ExchangeRate { get; set; }
    /// <summary>
    /// Corresponde al dia de la actualización de la divisa.
    /// </summary>
    public DateTime? ExchangeRateDate { get; set; }
    /// <summary>
    /// Nota opcional informativo para el registro de nota en la factura
    /// </summary>
    public string? Note { get; set; }
    /// <summary>
    /// Corresponde al fecha de pago de la nomina, 
    /// si se omite se tomara la fecha actual
    /// </summary>
    public DateTime? PayrollDueDate { get; set; }
    /// <summary>
    /// Corresponde al periodo de desde de inicio de tiempo de pago
    /// </summary>
    public DateTime? PayrollPeriodFrom { get; set; }
    /// <summary>
    /// Corresponde al periodo de hasta de inicio de tiempo de pago
    /// </summary>
    public DateTime? PayrollPeriodTo { get; set; }
    /// <summary>
    /// Nota: Tipo de nomina que se expidio.
    /// </summary>
    public DocumentType CustomizationID { get; set; }
    /// <summary>
    /// Este parametro lo usa FenneTix en caso de que se este enviando un documento fuera del FW 
    /// y se necesite preguntar en la BD si la Resolución actual del sistema está Asociada a este Documento Electrónico
    /// </summary>
    public bool ExternalGR { get; set; }
}
