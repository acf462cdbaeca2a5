/*
 * One dated Valor with its day count, base salary, Detalle text and a second monthly value.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ValorParaPromedio
{
    public string Detalle { get; set; }
    public decimal Dias { get; set; }
    public DateTime Fecha { get; set; }
    public decimal SalarioBase { get; set; }
    public decimal Valor { get; set; }
    public decimal ValorDevMesSinPrestaciones { get; set; }
}
