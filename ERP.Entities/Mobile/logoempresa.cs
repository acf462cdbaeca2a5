/*
 * Holds a logo string for each empresaID, with its own int id.
 */
namespace ERP.Entities.Mobile;

public partial class logoempresa
{
    public int id { get; set; }
    public int empresaID { get; set; }
    public string logo { get; set; }
}
