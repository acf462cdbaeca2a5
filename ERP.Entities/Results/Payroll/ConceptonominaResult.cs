namespace ERP.Entities.Results.Payroll;

public partial class ConceptonominaResult
{
    public string clase { get; set; }
    public string codigo { get; set; }
    public string codigoformula { get; set; }
    public conceptonomina conceptonomina { get; set; }
    public List<conceptonomina> ConceptosDependientes { get; set; }
    public decimal factorparticularredondeo { get; set; }
    public decimal factorparticularredondeobase { get; set; }
    public string formulaparticularredondeo { get; set; }
    public decimal formulaparticularredondeobase { get; set; }
    public string nombre { get; set; }
    public string SubClase { get; set; }
    public string tipo { get; set; }
    public decimal varbase { get; set; }
    public string varporcen { get; set; }
}
