/*
 * Same members as the Integration ccosto, so values copy across one property at a time without
 * conversion.
 */
namespace ERP.Entities.Mobile;

public partial class ccosto
{
    public string codigo { get; set; }
    public string areadatos { get; set; }
    public int? areadatosID { get; set; }
    public string ccostopadre { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string nombre { get; set; }
}
