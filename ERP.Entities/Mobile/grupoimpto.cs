/*
 * Holds an int Id, a nombre and two dates, with no logic.
 */
namespace ERP.Entities.Mobile;

public partial class grupoimpto
{
    public int Id { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string nombre { get; set; }
}
