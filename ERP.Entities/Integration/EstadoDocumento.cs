namespace ERP.Entities.Integration;

public partial class EstadoDocumento
{
    public DateTime fecha { get; set; }
    public short id { get; set; }
    public string nombre { get; set; }
    public string tipodoc { get; set; }
}
