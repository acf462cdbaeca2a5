namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// BasicSalary
/// PayRollBasicSalary
/// </summary>
public class PayRollBasicSalary
{
    /// <summary>
    /// Nota DIAN: Corresponde a la cantidad de horas trabajadas por el empleado en un periodo de nómina.
    /// ---Tipo------------------------
    /// Human8
    /// ---Longitud Mínima---
    /// 1
    /// ---Longitud Máxima---
    /// 8
    /// ---Fraction ----------------------
    /// 6
    /// </summary>
    public decimal HoursWorked { get; set; }
    /// <summary>
    /// Nota DIAN: Corresponde al valor del salario que corresponde al tiempo trabajado de un periodo de nómina.
    /// ---Tipo------------------------
    /// Human
    /// ---Longitud Mínima---
    /// 1
    /// ---Longitud Máxima---
    /// 15
    /// ---Fraction ----------------------
    /// 3
    /// </summary>
    public decimal SalaryWorked { get; set; }
}
