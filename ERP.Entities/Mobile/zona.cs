/*
 * Data holder for a zona: codigo, nombre, a codigoPadre string and two further text fields.
 */
namespace ERP.Entities.Mobile;

public partial class zona
{
    public string codigo { get; set; }
    public string codigoPadre { get; set; }
    public string nombre { get; set; }
    public string pjlFile { get; set; }
    public string TargetOps { get; set; }
}
