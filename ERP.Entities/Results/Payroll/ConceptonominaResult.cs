/*
 * Result for a payroll concept with its codes, class, formula names, rounding factors and formulas
 * for the value and its base, plus the conceptonomina entity. ConceptosDependientes has no
 * initializer, unlike the lists in other results. It is null until assigned, so readers must check
 * it.
 */
namespace ERP.Entities.Results.Payroll;

public partial class ConceptonominaResult
{
    public string clase { get; set; }
    public string codigo { get; set; }
    public string codigoformula { get; set; }
    public conceptonomina conceptonomina { get; set; }
    public List<conceptonomina> ConceptosDependientes { get; set; }
    public int factorparticularredondeo { get; set; }
    public int factorparticularredondeobase { get; set; }
    public string formulaparticularredondeo { get; set; }
    public string formulaparticularredondeobase { get; set; }
    public string nombre { get; set; }
    public string nomformula { get; set; }
    public string SubClase { get; set; }
    public string tipo { get; set; }
    public string varbase { get; set; }
    public string varporcen { get; set; }
}
