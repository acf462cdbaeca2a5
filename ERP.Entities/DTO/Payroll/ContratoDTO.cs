/*
 * Flattens one contrato for payroll work: identifiers, state and dates sit beside display names
 * and the day, hour and salary figures a liquidation reads. Many amounts are nullable decimals, so
 * a missing value stays null rather than reading as zero. fechaini and fechafin are plain DateTime
 * and hold DateTime.MinValue when never set.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ContratoDTO
{
    public string areacostoID { get; set; }
    public decimal? auxtransAplica { get; set; }
    public decimal? DiasLiquidar { get; set; }
    public decimal DiasMesLaboral { get; set; }
    public decimal Diasparavaca { get; set; }
    public decimal Diasvaca { get; set; }
    public string estado { get; set; }
    public DateTime fechafin { get; set; }
    public DateTime fechaini { get; set; }
    public DateTime? Ffinindemnizacion { get; set; }
    public decimal HorasMesLaboral { get; set; }
    public decimal HorasTurnoLaboral { get; set; }
    public decimal HorasTurnoLaboralAPagar { get; set; }
    public int id { get; set; }
    public ERP.Entities.Results.NomiResuLiquidaNomina_Result InfoAjusteFinal { get; set; }
    public string Motivoretiro { get; set; }
    public string nomareacosto { get; set; }
    public string nomempleado { get; set; }
    public string NominaID { get; set; }
    public string nomnomina { get; set; }
    public string NumContrato { get; set; }
    public decimal? porceriesgo { get; set; }
    public decimal? saldo { get; set; }
    public decimal? salfacprestAplica { get; set; }
    public decimal? sueldobasicoperiodo { get; set; }
    /// <summary>
    /// Starts as an empty list, unlike the other collections in these DTOs, so salary periods can
    /// be added without a null check.
    /// </summary>
    public List<HistoSalarioDTO> SueldosbasicosAplican { get; set; } = new List<HistoSalarioDTO>();
    public string TerceroID { get; set; }
    public string Tipocontrato { get; set; }
    public string tipocotizante { get; set; }
    public string Tipoliquidacion { get; set; }
    public string Tipovinculacion { get; set; }
}
