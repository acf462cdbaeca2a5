/*
 * Holds one payment line: the third party's ID, name, code, class, email and phone, its bank,
 * account type and account number, and the amount in totpagar.
 */
namespace ERP.Entities.Results.Payroll;

public partial class NomiOrdenPago_Result
{
    public string bancoID { get; set; }
    public string claseid { get; set; }
    public string codigo { get; set; }
    public string cuentabancaria { get; set; }
    public string email { get; set; }
    public string nomter { get; set; }
    public string telefono { get; set; }
    public string terceroID { get; set; }
    public string tipocuenta { get; set; }
    /// <summary>
    /// This is nullable, so a row with no amount gives null rather than zero. Coalesce it with ?? 0
    /// before adding it to a total.
    /// </summary>
    public decimal? totpagar { get; set; }
}
