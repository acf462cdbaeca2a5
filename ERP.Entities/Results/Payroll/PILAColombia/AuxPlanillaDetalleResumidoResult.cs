/*
 * A condensed payroll detail row keyed by ItId, carrying the third party, contract, work centre,
 * concept class and subclass, hours, days, base, value, basic salary, and the novelty flag and
 * identifiers.
 */
namespace ERP.Entities.Results.Payroll.PILAColombia;

public partial class AuxPlanillaDetalleResumidoResult
{
    public bool AplicaPorAusentismo_NoReportarHorasEnPlanoParaAportes { get; set; }
    public decimal Base { get; set; }
    public decimal CantHoraslab { get; set; }
    public int CentroTrabajoID { get; set; }
    public string ClaseConcepto { get; set; }
    /// <summary>
    /// ContratoID and NovedadID are nullable, while CentroTrabajoID and ItId are not, so those two
    /// read 0 when unset.
    /// </summary>
    public int? ContratoID { get; set; }
    public decimal Dias { get; set; }
    public bool EsNovedad { get; set; }
    public int ItId { get; set; }
    public int? NovedadID { get; set; }
    public string NumeroNovedad { get; set; }
    public decimal SalarioBasico { get; set; }
    public string SubClaseConcepto { get; set; }
    public string TerceroID { get; set; }
    public decimal Valor { get; set; }
}
