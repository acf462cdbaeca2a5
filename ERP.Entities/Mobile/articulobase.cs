/*
 * Flat holder for one articulobase row, with no logic; articulobasepadreID is a nullable long, the
 * same type as id, and it stays null when unset.
 */
namespace ERP.Entities.Mobile;

public partial class articulobase
{
    public long id { get; set; }
    public long? articulobasepadreID { get; set; }
    public string articulobases { get; set; }
    public string codigo { get; set; }
    public string descripcion { get; set; }
    /// <summary>
    /// All four dates are non-nullable, so an unset one reads as DateTime.MinValue.
    /// </summary>
    public DateTime fbaja { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime finto { get; set; }
    public DateTime fupdate { get; set; }
    public string nombrebusqueda { get; set; }
    public int relacioninstanciatipo { get; set; }
    public int tipoproducto { get; set; }
}
