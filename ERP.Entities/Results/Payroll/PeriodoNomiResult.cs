/*
 * Holds a payroll period: its id, start and end dates, diasapagar and periocidadnominaID.
 */
namespace ERP.Entities.Results.Payroll;

public partial class PeriodoNomiResult
{
    public int diasapagar { get; set; }
    public DateTime fechafin { get; set; }
    public DateTime fechainicio { get; set; }
    public int id { get; set; }
    public int periocidadnominaID { get; set; }
}
