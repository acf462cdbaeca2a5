/*
 * Flat holder keyed by string codigo; areadatosID and dptoID are nullable ints, and tercero is a
 * string, not an object reference.
 */
namespace ERP.Entities.Mobile;

public partial class bodega
{
    public string codigo { get; set; }
    public int? areadatosID { get; set; }
    public string creadopor { get; set; }
    public int? dptoID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string modifipor { get; set; }
    public string nombre { get; set; }
    public string responsa { get; set; }
    public string tercero { get; set; }
}
