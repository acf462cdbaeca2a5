namespace ERP.Entities.Integration;

public partial class EstadoDocumento
{
    public string id { get; set; }
    public string nombre { get; set; }
}
