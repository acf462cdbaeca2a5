/*
 * Data holder linking a terceroID to a grupoterID, with an int id and two timestamps.
 */
namespace ERP.Entities.Mobile;

public partial class tergrupo
{
    public int id { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string grupoterID { get; set; }
    public string terceroID { get; set; }
}
