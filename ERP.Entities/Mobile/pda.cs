/*
 * Holds codigo, nombre, an int empresaID and a vendedorID string.
 */
namespace ERP.Entities.Mobile;

public partial class pda
{
    public string codigo { get; set; }
    public int empresaID { get; set; }
    public string nombre { get; set; }
    public string vendedorID { get; set; }
}
