/*
 * Flat holder keyed by string codigo, with two independent account strings, cuentaID and
 * cuenta2ID.
 */
namespace ERP.Entities.Mobile;

public partial class concepto
{
    public string codigo { get; set; }
    public string cuenta2ID { get; set; }
    public string cuentaID { get; set; }
    public string detalle { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string tipo { get; set; }
}
