/*
 * A codigo with its cuentaID, porcentaje and baseminima, all plain fields.
 */
namespace ERP.Entities.DTO.Taxes;

public partial class TaReteSearchDTO
{
    public string codigo { get; set; }
    public string cuentaID { get; set; }
    public decimal porcentaje { get; set; }
    public decimal baseminima { get; set; }
}
