/*
 * Holds codigo and nombre like the Integration Marca, plus two dates and TargetOps.
 */
namespace ERP.Entities.Mobile;

public partial class marca
{
    public string codigo { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string nombre { get; set; }
    public string TargetOps { get; set; }
}
