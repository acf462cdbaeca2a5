/*
 * Holder with an int id, string codigo, nombre and paisID, and two dates.
 */
namespace ERP.Entities.Mobile;

public partial class dpto
{
    public int id { get; set; }
    public string codigo { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string nombre { get; set; }
    public string paisID { get; set; }
}
