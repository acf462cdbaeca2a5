/*
 * Describes one detail row of a payroll concept: base, percentage, value, days, worked days and
 * basic salary as decimals, the concept's class, parent class and type, the contract and parent
 * item, and EsNovedad with the novelty ID, number and start and end dates.
 */
namespace ERP.Entities.Results.Payroll.PILAColombia;

public partial class AuxPlanillaDetalleResult
{
    public decimal Base { get; set; }
    public decimal CantDiasLab { get; set; }
    public string ClaseConcepto { get; set; }
    public string Clasepadre { get; set; }
    public int? ContratoID { get; set; }
    public decimal Dias { get; set; }
    public bool EsNovedad { get; set; }
    /// <summary>
    /// These dates are non-nullable, so an unset date reads DateTime.MinValue rather than null.
    /// </summary>
    public DateTime FechaFinNov { get; set; }
    public DateTime FechaIniNov { get; set; }
    public int? ItnomiPadreID { get; set; }
    public int? NovedadID { get; set; }
    public string NumeroNovedad { get; set; }
    public decimal Porcen { get; set; }
    public decimal SalarioBasico { get; set; }
    public string TipoConcepto { get; set; }
    public decimal Valor { get; set; }
}
