namespace ERP.Entities.Results.Payroll.PILAColombia;

public partial class AuxPlanillaDetalleResult
{
    public decimal Base { get; set; }
    public decimal CantDiasLab { get; set; }
    public string ClaseConcepto { get; set; }
    public string Clasepadre { get; set; }
    public int ContratoID { get; set; }
    public decimal Dias { get; set; }
    public bool EsNovedad { get; set; }
    public DateTime fdesde { get; set; }
    public DateTime FechaFinNov { get; set; }
    public DateTime FechaIniNov { get; set; }
    public DateTime fhasta { get; set; }
    public int id { get; set; }
    public string IncapacidadTemporalenfermedadGeneral { get; set; }
    public int? ItnomiPadreID { get; set; }
    public int NDiasCotizadosSalud { get; set; }
    public string NIdentificacionCotizante { get; set; }
    public int NovedadID { get; set; }
    public decimal Porcen { get; set; }
    public string Retiro { get; set; }
    public object SalarioBasico { get; set; }
    public string SubClaseConcepto { get; set; }
    public string terceroID { get; set; }
    public string tipo { get; set; }
    public string TipoConcepto { get; set; }
    public decimal Valor { get; set; }
    public string VariacionPermanenteSalarios { get; set; }
}
