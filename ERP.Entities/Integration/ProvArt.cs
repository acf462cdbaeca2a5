namespace ERP.Entities.Integration;

/// <summary>One supplier-agreement line as the integration API sees it: the provart header with one of its provartdetalle rows.</summary>
public class ProvArt
{
    public int id { get; set; }
    public string articuloID { get; set; }
    public string proveedorID { get; set; }
    public string refprovee { get; set; }
    public bool activo { get; set; }
    public DateTime fechadesde { get; set; }
    public DateTime fechahasta { get; set; }
    public string ciudadID { get; set; }
    public decimal vrcosto { get; set; }
    public int? tarivafleteID { get; set; }
    public decimal vrcostoflete { get; set; }
}
