/*
 * Holds an int id, a bool activo and two dates.
 */
namespace ERP.Entities.Mobile;

public partial class grupopromo
{
    public int id { get; set; }
    public bool activo { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
}
