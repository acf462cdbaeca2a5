/*
 * Holds a retention rule row: the third party, its start date, and procedimiento as a short.
 */
namespace ERP.Entities.Results.Payroll.Taxes;

public partial class RetePoliticaAplicaResult
{
    public DateTime fechainicio { get; set; }
    public short procedimiento { get; set; }
    public string terceroID { get; set; }
}
