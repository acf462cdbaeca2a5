/*
 * Holder with an int id and a nullable imptoimpuestoID of the same type, which is null when unset.
 */
namespace ERP.Entities.Mobile;

public partial class imptoimpuesto
{
    public int id { get; set; }
    public string codigo { get; set; }
    public bool esLibroVentas { get; set; }
    public int? imptoimpuestoID { get; set; }
    public string nombre { get; set; }
}
