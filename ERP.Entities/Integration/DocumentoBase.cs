namespace ERP.Entities.Integration;

/// <summary>Header fields every document received through the integration API carries (sales and purchase orders).</summary>
public class DocumentoBase
{
    public int? areadatosID { get; set; }
    public int? docrelaID { get; set; }
    public string fecha { get; set; }
    public string numero { get; set; }
    public string terceroID1 { get; set; }
    public string terceroID2 { get; set; }
    public string tipo { get; set; }
}
