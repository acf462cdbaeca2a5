namespace ERP.Entities.Results.Document;

public partial class QueueDocument
{
    public bool documento { get; set; }
    public bool documentoID { get; set; }
    public string estadofludoc { get; set; }
    public int estadoproceso { get; set; }
    public bool estadoshistoricos { get; set; }
    public string numero { get; set; }
    public string tipo { get; set; }
    public string TipoDoc { get; set; }
    public string versionfila { get; set; }
}
