/*
 * Gathers, for one worker contract, the identification type and number, the name parts, address,
 * email and work city, the worker type and subtype, contract and link types, and the contract
 * dates. It also carries the integral-salary and pension-risk flags, and the payment data: medium,
 * bank, account type and account number.
 */
namespace ERP.Entities.Results.Payroll;

public partial class PayRollWorkerForElectronicPayRollResult
{
    public bool AltoRiesgoDePension { get; set; }
    public string CodigoCiudadDeTrabajo { get; set; }
    public string CodigoTrabajador { get; set; }
    public int ContratoId { get; set; }
    public string Direccion { get; set; }
    public string Email { get; set; }
    public bool EsSalarioIntegral { get; set; }
    /// <summary>
    /// This is non-nullable, so a row without an end date still holds a date; if unset, that date
    /// is DateTime.MinValue.
    /// </summary>
    public DateTime FechaFinContrato { get; set; }
    public DateTime FechaInicioContrato { get; set; }
    /// <summary>
    /// MedioPago is an int code, while the other type fields here are strings.
    /// </summary>
    public int MedioPago { get; set; }
    public string NombreBanco { get; set; }
    public string NumeroCuentaBancaria { get; set; }
    public string NumeroIdentificacion { get; set; }
    public string OtrosNombres { get; set; }
    public string PrimerApellido { get; set; }
    public string PrimerNombre { get; set; }
    public string SegundoApellido { get; set; }
    public string SubTipoTrabajador { get; set; }
    public string TipoContrato { get; set; }
    public string TipoCuentaBanco { get; set; }
    public string TipoIdentificacion { get; set; }
    public string TipoTrabajador { get; set; }
    public string TipoVinculacion { get; set; }
}
