/*
 * Wraps a periodonomi entity alongside start and end dates and a day count.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class PeriodoNomiDTO
{
    public decimal dias { get; set; }
    public DateTime fechafin { get; set; }
    public DateTime fechainicio { get; set; }
    public periodonomi periodonomi { get; set; }
}
