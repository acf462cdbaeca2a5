namespace ERP.Entities.Results;

/// <summary>A warehouse as the purchasing screens list it (projected by name from bodega).</summary>
public partial class BodegaSearchResult
{
    public string Codigo { get; set; }
    public string Nombre { get; set; }
    public int? areadatosID { get; set; }
    public string responsa { get; set; }
}
