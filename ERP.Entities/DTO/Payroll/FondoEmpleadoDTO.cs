/*
 * Links a terceroID to a fondoID with the fund's name, a tipo code and two dates.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class FondoEmpleadoDTO
{
    public DateTime FechaIniContrato { get; set; }
    public DateTime fhasta { get; set; }
    public string fondoID { get; set; }
    public string nomfondo { get; set; }
    public string terceroID { get; set; }
    public string tipo { get; set; }
}
