/*
 * Flat holder keyed by string codigo. It keeps both cuentagcaID (an int) and cuentagcacodigo, and
 * tarseleccionitemID beside tarseleccionitemname, with nothing keeping either pair consistent.
 */
namespace ERP.Entities.Mobile;

public partial class linea
{
    public string codigo { get; set; }
    public string action { get; set; }
    public string cuentagcacodigo { get; set; }
    public int cuentagcaID { get; set; }
    public string descripcion { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string grupoID { get; set; }
    /// <summary>
    /// lineaID is a string separate from codigo, and the two can be set independently.
    /// </summary>
    public string lineaID { get; set; }
    public int lineatipoID { get; set; }
    public string nombre { get; set; }
    public string TargetOps { get; set; }
    public int tarseleccionitemID { get; set; }
    public string tarseleccionitemname { get; set; }
    public string tipo { get; set; }
}
