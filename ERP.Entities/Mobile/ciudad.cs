/*
 * Holder with a long id; dptoID is a string here, while dpto's own id is an int.
 */
namespace ERP.Entities.Mobile;

public partial class ciudad
{
    public long id { get; set; }
    public string codigo { get; set; }
    public string dptoID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string nombre { get; set; }
    public int posicion { get; set; }
}
