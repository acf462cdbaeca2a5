/*
 * Holds an application number with vmayor, vmenor, vcompilacion and vrevision as separate ints.
 */
namespace ERP.Entities.Results;

public partial class versionapp_Result
{
    public int aplicacion { get; set; }
    public int vmayor { get; set; }
    public int vmenor { get; set; }
    public int vcompilacion { get; set; }
    public int vrevision { get; set; }
}
