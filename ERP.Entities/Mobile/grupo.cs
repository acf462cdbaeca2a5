/*
 * Flat holder keyed by string codigo; grupopadre is a string code, and action and TargetOps are
 * free strings.
 */
namespace ERP.Entities.Mobile;

public partial class grupo
{
    public string codigo { get; set; }
    public string action { get; set; }
    public int empresaID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string grupopadre { get; set; }
    public string nombre { get; set; }
    public string TargetOps { get; set; }
}
