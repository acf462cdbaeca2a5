/*
 * Flat holder keyed by string codigo, with bool flags that default to false, creadopor and
 * modifipor strings, and two non-nullable dates.
 */
namespace ERP.Entities.Mobile;

public partial class listprecio
{
    public string codigo { get; set; }
    public bool comun { get; set; }
    public string creadopor { get; set; }
    public bool esprebase { get; set; }
    public bool exclumovil { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public bool inactivo { get; set; }
    public bool interad { get; set; }
    public string modifipor { get; set; }
    public string nombre { get; set; }
}
