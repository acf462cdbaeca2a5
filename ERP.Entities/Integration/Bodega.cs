namespace ERP.Entities.Integration;

/// <summary>A warehouse as the integration API sends and receives it (the columns of table bodega).</summary>
public class Bodega
{
    public string codigo { get; set; }
    public string nombre { get; set; }
    public int? areadatosID { get; set; }
    public string dptoID { get; set; }
    public string responsa { get; set; }
}
