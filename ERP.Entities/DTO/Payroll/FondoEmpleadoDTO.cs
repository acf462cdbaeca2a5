namespace ERP.Entities.DTO.Payroll;

public partial class FondoEmpleadoDTO
{
    public bool calculado { get; set; }
    public string conceptonomina { get; set; }
    public DateTime fechafin { get; set; }
    public DateTime fechaini { get; set; }
    public DateTime FechaIniContrato { get; set; }
    public DateTime fhasta { get; set; }
    public int fondoID { get; set; }
    public decimal? horas { get; set; }
    public string itnomipadre { get; set; }
    public string nomfondo { get; set; }
    public decimal? porcen { get; set; }
    public string TerceroID { get; set; }
    public bool terceroID { get; set; }
    public string tipo { get; set; }
    public decimal valor { get; set; }
}
