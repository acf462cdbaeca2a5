namespace ERP.Entities.Results.Payroll;

public partial class RetePoliticaAplicaResult
{
    public DateTime fechainicio { get; set; }
    public string procedimiento { get; set; }
    public string terceroID { get; set; }
}
