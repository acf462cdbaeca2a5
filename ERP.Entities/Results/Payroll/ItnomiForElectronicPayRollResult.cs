namespace ERP.Entities.Results.Payroll;

/// <summary>
/// A settled payroll line (th.itnomi with its concept and contract) as the electronic-payroll
/// transform reads it (010 PayRollTransform): the concept's class, subclass and type codes
/// (ClaseConceptoNomina, SubClaseConceptoNomina, TiposConceptoNomina), its value, percentage and
/// hours, and the contract's data the line carries.
/// </summary>
public partial class ItnomiForElectronicPayRollResult
{
    public int ContratoId { get; set; }
    public string ConceptoNombre { get; set; }
    public string ClaseConcepto { get; set; }
    public string SubClaseConcepto { get; set; }
    public string TipoConcepto { get; set; }
    public decimal Valor { get; set; }
    public decimal? Porcentaje { get; set; }
    public decimal Horas { get; set; }
    public bool EsNovedad { get; set; }
    public DateTime? FechaInicioNovedad { get; set; }
    public DateTime? FechaFinNovedad { get; set; }
    /// <summary>Hours of the contract's working shift (a day), to turn hours into days.</summary>
    public decimal HorasTurnoLaboral { get; set; }
    public decimal CantidadHorasLaboradas { get; set; }
    public decimal SalarioBasico { get; set; }
}
