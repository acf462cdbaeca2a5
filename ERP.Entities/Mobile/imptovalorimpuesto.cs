/*
 * Holds only an int id, which is zero until set.
 */
namespace ERP.Entities.Mobile;

public partial class imptovalorimpuesto
{
    public int id { get; set; }
}
