/*
 * Result with codigo and nombre, and an int? modeloprecioID that is null when none is set.
 */
namespace ERP.Entities.Results.Article;

public partial class ListprecioResult
{
    public string codigo { get; set; }
    public int? modeloprecioID { get; set; }
    public string nombre { get; set; }
}
