/*
 * Holds only an int id, which defaults to zero until set.
 */
namespace ERP.Entities.Mobile;

public partial class articulotiporelacion
{
    public int id { get; set; }
}
