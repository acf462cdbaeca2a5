/*
 * Holds a string codigo and two non-nullable dates.
 */
namespace ERP.Entities.Mobile;

public partial class grupoter
{
    public string codigo { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
}
