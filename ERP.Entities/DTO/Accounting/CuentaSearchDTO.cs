/*
 * Two strings, codigo and nombre, with no validation; either may be null.
 */
namespace ERP.Entities.DTO.Accounting;

public partial class CuentaSearchDTO
{
    public string codigo { get; set; }
    public string nombre { get; set; }
}
