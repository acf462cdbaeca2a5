namespace ERP.Entities.Results;

public partial class LicRecursoVersionAplicacionResult
{
    public int vmayor { get; set; }
    public int vmenor { get; set; }
    public int vcompilacion { get; set; }
    public int vrevision { get; set; }
}
