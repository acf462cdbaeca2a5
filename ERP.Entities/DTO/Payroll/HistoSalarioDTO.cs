/*
 * Pairs a histosalario entity with a date range and a salariobasico amount.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class HistoSalarioDTO
{
    public DateTime fechadesde { get; set; }
    public DateTime fechahasta { get; set; }
    public histosalario histosalario { get; set; }
    public decimal salariobasico { get; set; }
}
