/*
 * Plain data holder for a tarbomb record: string codigo, nombre and cuentaID, two timestamps and a
 * decimal porcentaje.
 */
namespace ERP.Entities.Mobile;

public partial class tarbomb
{
    public string codigo { get; set; }
    public string cuentaID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string nombre { get; set; }
    public decimal porcentaje { get; set; }
}
