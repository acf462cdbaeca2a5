/*
 * Data holder for a tarete record. Compared with tarbomb it adds a decimal baseminima, an int
 * tiporetencion and two optional int links.
 */
namespace ERP.Entities.Mobile;

public partial class tarete
{
    public string codigo { get; set; }
    public decimal baseminima { get; set; }
    /// <summary>
    /// claseimpuesto and impuestoID are int?, so null is kept apart from 0.
    /// </summary>
    public int? claseimpuesto { get; set; }
    public string cuentaID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public int? impuestoID { get; set; }
    public string nombre { get; set; }
    public decimal porcentaje { get; set; }
    public int tiporetencion { get; set; }
}
