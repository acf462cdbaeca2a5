/*
 * Carries one person's identification number, DV, names, surnames, city code and address, all as
 * strings that stay null until assigned.
 */
namespace ERP.Entities.Results.Payroll;

public partial class EmployedForElectronicPayRollResult
{
    public string Apellido1 { get; set; }
    public string Apellido2 { get; set; }
    public string CodCiudad { get; set; }
    public string Direccion { get; set; }
    public string DV { get; set; }
    public string NombreORazonSocial { get; set; }
    public string NumeroIdentificacion { get; set; }
    public string OtrosNombresOSegundoNombre { get; set; }
}
