/*
 * Row with an optional recursoID, an aplicacion int, and four int version parts: vmayor, vmenor,
 * vcompilacion and vrevision.
 */
namespace ERP.Entities.Results;

public partial class LicRecursoVersionAplicacionResult
{
    public int? recursoID { get; set; }
    public int aplicacion { get; set; }
    public int vmayor { get; set; }
    public int vmenor { get; set; }
    public int vcompilacion { get; set; }
    public int vrevision { get; set; }
}
