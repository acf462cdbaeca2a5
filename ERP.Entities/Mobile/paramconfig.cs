/*
 * Holds a string id with a string valor; no parsing is done here.
 */
namespace ERP.Entities.Mobile;

public partial class paramconfig
{
    public string id { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string valor { get; set; }
}
